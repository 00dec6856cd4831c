/*
 * Places a WPF Calendar inside the shared edit-control frame. The constructor creates the calendar
 * with no border and a transparent background. Once ComponentInitialized is true, InitializeLayout
 * adds the calendar to the content canvas and InitializeStyle sizes, scales and positions it.
 * Callers read and write the date through GetSelectedDate and SetSelectedDate.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace pellaVo.WPF
{
    public class gsEditCalendar : gsEditBaseControl
    {
        protected Calendar _ContentCalendar;

        /// <summary>
        /// The control starts at 200 by 200. The calendar is only created here; it joins the canvas
        /// and gets its size later, in the layout and style steps.
        /// </summary>
        public gsEditCalendar()
            : base()
        {
            this.Width = 200;
            this.Height = 200;
            elementBorderThickness = new System.Windows.Thickness(0);
            elementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentCalendar = new Calendar();
        }

        protected override void InitializeLayout()
        {
            // This is guarded by ComponentInitialized, so the calendar is added only after the
            // base layout for an initialized control has run.
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();
                _ContentCanvas.Children.Add(_ContentCalendar);
            }
        }
        public event ButtonClickHandler OnButtonClick;
        public delegate void ButtonClickHandler(object sender);
        void _ContentButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnButtonClick != null)
            {
                OnButtonClick(this);
            }
        }


        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                try
                {
                    base.InitializeStyle();
                    // The size is half of innerSize, because the 2x transform below draws the calendar
                    // at twice this size, so it fills the inner area.
                    _ContentCalendar.Width = innerSize.Width / 2;
                    // Twenty units are kept at the top, matching the top offset given to
                    // PosicionaLeftTop below. For example, an inner area of 400 by 300 gives a 200
                    // by 140 calendar, which is drawn at 400 by 280 starting at y = 20 and so ends
                    // at 300.
                    _ContentCalendar.Height = (innerSize.Height - 20) / 2;
                    _ContentCalendar.DataContext = DataSource;
                    _ContentCalendar.HorizontalAlignment = HorizontalAlignment.Left;
                    _ContentCalendar.HorizontalContentAlignment = HorizontalAlignment.Left;

                    // Scaling about the origin (0, 0) keeps the top-left corner fixed, so the
                    // offset set next still marks where the enlarged calendar begins.
                    _ContentCalendar.RenderTransform = new ScaleTransform(2, 2, 0, 0);
                    PosicionaLeftTop(_ContentCalendar, 0, 20);
                }
                catch
                {
                }
            }
        }

        private void SetButtonText()
        {
        }

        public void CreateComponent()
        {
        }

        #region LOCALES
        #region Automatic code

        /// <summary>
        /// When nothing is selected this returns DateTime.Now, time of day included, instead of
        /// null, so the result always has a value.
        /// </summary>
        public DateTime? GetSelectedDate()
        {
            if (_ContentCalendar.SelectedDate.HasValue)
            {
                return _ContentCalendar.SelectedDate;
            }
            else
            {
                return new DateTime?(DateTime.Now);
            }
        }
        /// <summary>
        /// Selects the date and shows its month, so GetSelectedDate returns it.
        /// </summary>
        public void SetSelectedDate(DateTime fecha)
        {
            _ContentCalendar.SelectedDate=fecha;
            _ContentCalendar.DisplayDate=fecha;
        }
        #endregion
        #endregion
    }
}
