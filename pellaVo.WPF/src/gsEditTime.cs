/*
 * Shows a time of day as two read-only, zero-padded text boxes for hour and minute, each with up
 * and down buttons, and a colon between them. The constructor creates the child controls and seeds
 * them through SetValue. InitializeLayout adds them to _ContentCanvas and wires the buttons, and
 * InitializeStyle sizes and places them; both act only once ComponentInitialized is true. The box
 * texts are the only state: the buttons step them in place, SetValue writes them, and GetValue
 * parses them back and joins them to the current date.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Componente para editar tiempos
    /// Hora, Minutos
    /// </summary>
    public class gsEditTime : gsEditBaseControl
    {
        /// <summary>
        /// Componente de edicion de la parte de la hora
        /// </summary>
        private System.Windows.Controls.TextBox _ContentHour;
        /// <summary>
        /// Componente de edicion de la parte de los minutos
        /// </summary>
        private System.Windows.Controls.TextBox _ContentMinute;
        /// <summary>
        /// Botones para modificar la hora
        /// </summary>
        private System.Windows.Controls.Button _ContentHourButtonUp;
        /// <summary>
        /// Botones para modificar la hora
        /// </summary>
        private System.Windows.Controls.Button _ContentHourButtonDown;
        /// <summary>
        /// Botones para modificar los minutos
        /// </summary>
        private System.Windows.Controls.Button _ContentMinuteButtonUp;
        /// <summary>
        /// Botones para modificar los minutos
        /// </summary>
        private System.Windows.Controls.Button _ContentMinuteButtonDown;
        /// <summary>
        /// separador entre la hora y los minutos
        /// </summary>
        private System.Windows.Controls.Label _ContentSeparator;

        /// <summary>
        /// Wraps GetValue and SetValue. Reading it yields the current date with the shown hour and
        /// minute; writing it keeps only the hour and minute of the value given.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return this.GetValue();
            }
            set
            {
                this.SetValue(value);
            }
        }

        public gsEditTime()
        {
            // Fixed 320 by 100 size; the child row placed in InitializeStyle spans about 278
            // pixels of that width.
            this.Width = 320;
            this.Height = 100;
            // No border and a transparent background, so only the boxes, buttons and colon show.
            this.elementBorderThickness = new Thickness(0.0);
            this.elementBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);

            // The child controls exist from construction, so SetValue and GetValue work before
            // layout has run; they only appear once InitializeLayout adds them to the canvas.
            this._ContentHour = new System.Windows.Controls.TextBox();
            this._ContentMinute = new System.Windows.Controls.TextBox();
            this._ContentHourButtonUp = new System.Windows.Controls.Button();
            this._ContentHourButtonDown = new System.Windows.Controls.Button();
            this._ContentMinuteButtonUp = new System.Windows.Controls.Button();
            this._ContentMinuteButtonDown = new System.Windows.Controls.Button();
            this._ContentSeparator = new System.Windows.Controls.Label();
            // The boxes start at 00:00, so the arrow buttons and Time always read a number.
            this.SetValue(DateTime.Today);
        }

        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized == true)
            {
                // The base layout runs first, and the children are added to _ContentCanvas after
                // it.
                base.InitializeLayout();

                this._ContentHour.FontSize = 50;
                this._ContentHour.FontWeight = FontWeights.Bold;
                this._ContentHour.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                this._ContentHour.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

                this._ContentMinute.FontSize = 50;
                this._ContentMinute.FontWeight = FontWeights.Bold;
                this._ContentMinute.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                this._ContentMinute.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

                this._ContentHourButtonUp.FontSize = 30;
                this._ContentHourButtonUp.Content ="^";

                this._ContentHourButtonDown.FontSize = 30;
                // The down buttons use a "v" caption so they differ from the "^" up buttons.
                this._ContentHourButtonDown.Content = "v";
                
                this._ContentMinuteButtonUp.FontSize = 30;
                this._ContentMinuteButtonUp.Content = "^";

                this._ContentMinuteButtonDown.FontSize = 30;
                this._ContentMinuteButtonDown.Content = "v";

                this._ContentSeparator.FontSize = 50;
                this._ContentSeparator.Content = ":";
                this._ContentSeparator.FontWeight = FontWeights.Bold;
                this._ContentSeparator.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                this._ContentSeparator.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

                // The handlers are attached here rather than in the constructor, so the arrow
                // buttons do nothing until layout runs with ComponentInitialized true.
                this._ContentHourButtonUp.Click += new RoutedEventHandler(_ContentHourButtonUp_Click);
                this._ContentHourButtonDown.Click += new RoutedEventHandler(_ContentHourButtonDown_Click);
                this._ContentMinuteButtonUp.Click += new RoutedEventHandler(_ContentMinuteButtonUp_Click);
                this._ContentMinuteButtonDown.Click += new RoutedEventHandler(_ContentMinuteButtonDown_Click);

                // Children go into the canvas without coordinates; InitializeStyle sets their
                // Canvas positions later.
                this._ContentCanvas.Children.Add(this._ContentHour);
                this._ContentCanvas.Children.Add(this._ContentHourButtonUp);
                this._ContentCanvas.Children.Add(this._ContentHourButtonDown);
                this._ContentCanvas.Children.Add(this._ContentSeparator);
                this._ContentCanvas.Children.Add(this._ContentMinute);
                this._ContentCanvas.Children.Add(this._ContentMinuteButtonUp);
                this._ContentCanvas.Children.Add(this._ContentMinuteButtonDown);

            }
        }

        private void _ContentMinuteButtonDown_Click(object sender, RoutedEventArgs e)
        {
            // The text box always holds a number: it starts at 00 and is read-only, so only
            // these buttons and SetValue change it.
            Int16 tmp = Convert.ToInt16(this._ContentMinute.Text);
            // Stepping below 00 wraps to 59, so 00 becomes 59. The hour box is not touched, so
            // minutes never borrow from hours.
            tmp -= 1;
            if (tmp < 0)
            {
                tmp = 59;
            }
            // Format "00" keeps two digits, so 7 is written as "07".
            this._ContentMinute.Text = tmp.ToString("00");
        }

        private void _ContentMinuteButtonUp_Click(object sender, RoutedEventArgs e)
        {
            Int16 tmp = Convert.ToInt16(this._ContentMinute.Text);
            tmp += 1;
            // Stepping past 59 wraps to 00 without carrying into the hour: 59 becomes 00 while the
            // hour stays as it was.
            if (tmp > 59)
            {
                tmp = 0;
            }
            this._ContentMinute.Text = tmp.ToString("00");
        }

        private void _ContentHourButtonDown_Click(object sender, RoutedEventArgs e)
        {
            Int16 tmp = Convert.ToInt16(this._ContentHour.Text);

            tmp -= 1;
            // Hours run from 0 to 23, so stepping down from 00 gives 23.
            if (tmp < 0)
            {
                tmp = 23;
            }
            this._ContentHour.Text = tmp.ToString("00");
        }

        private void _ContentHourButtonUp_Click(object sender, RoutedEventArgs e)
        {
            Int16 tmp = Convert.ToInt16(this._ContentHour.Text);

            tmp += 1;
            // 23 steps up to 00. No date changes, because only the text is kept.
            if (tmp > 23)
            {
                tmp = 0;
            }
            this._ContentHour.Text = tmp.ToString("00");
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized == true)
            {
                try
                {
                    base.InitializeStyle();

                    this._ContentHour.Width = 80;
                    this._ContentHour.Height = 82;
                    // Read-only and out of the tab order, so the keyboard cannot put text into a
                    // box that Convert.ToInt16 in the handlers and GetValue must parse.
                    this._ContentHour.IsReadOnly = true;
                    this._ContentHour.IsTabStop = false;

                    this._ContentHourButtonUp.Width = 40;
                    this._ContentHourButtonUp.Height = 40;
                    
                    this._ContentHourButtonDown.Width = 40;
                    this._ContentHourButtonDown.Height = 40;

                    this._ContentMinute.Width = 80;
                    this._ContentMinute.Height = 80;
                    this._ContentMinute.IsReadOnly = true;
                    this._ContentMinute.IsTabStop = false;
                    
                    this._ContentMinuteButtonUp.Width = 40;
                    this._ContentMinuteButtonUp.Height = 40;

                    this._ContentMinuteButtonDown.Width = 40;
                    this._ContentMinuteButtonDown.Height = 40;

                    this._ContentSeparator.Foreground = new SolidColorBrush(Colors.White);
                    this._ContentSeparator.Width = 30;
                    this._ContentSeparator.Height = 80;

                    // The row runs left to right: hour box at 0 to 80, its buttons at 82, colon at
                    // 124 to 154, minute box at 156 to 236, and minute buttons at 238 to 278. Each
                    // up button sits at top 22 and each down button at 63, one pixel below the
                    // 40-pixel up button.
                    this.PosicionaLeftTop(this._ContentHour, 0, 22);
                    this.PosicionaLeftTop(this._ContentHourButtonUp, 82, 22);
                    this.PosicionaLeftTop(this._ContentHourButtonDown, 82, 63);

                    this.PosicionaLeftTop(this._ContentSeparator, 124, 22);

                    this.PosicionaLeftTop(this._ContentMinute, 156, 22);
                    this.PosicionaLeftTop(this._ContentMinuteButtonUp, 238, 22);
                    this.PosicionaLeftTop(this._ContentMinuteButtonDown, 238, 63);
                }
                catch
                {
                }
            }
        }

        public void SetValue(DateTime valor)
        {
            // Only Hour and Minute are kept, each padded to two digits. For example, 14:07:45 on
            // any date writes "14" and "07", dropping the date and the seconds.
            this._ContentHour.Text = valor.Hour.ToString("00");
            this._ContentMinute.Text = valor.Minute.ToString("00");
        }

        public DateTime GetValue()
        {
            // The date part comes from the clock at the moment of the call, and seconds are always
            // 0. For example, boxes "09" and "30" give today at 09:30:00.
            DateTime MyDate = DateTime.Now;
            return new DateTime(MyDate.Year, DateTime.Now.Month, DateTime.Now.Day, (int)Convert.ToInt16(this._ContentHour.Text), (int)Convert.ToInt16(this._ContentMinute.Text), 0);
        }

        public void CreateComponent()
        {

        }
    }
}
