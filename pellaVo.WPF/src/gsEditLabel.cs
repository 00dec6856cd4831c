/*
 * Shows a styled text label inside the canvas and border provided by the base editor. The
 * constructor sets theme-based defaults, and InitializeLayout creates the TextBlock.
 * InitializeStyle sizes and places it, binds it to a data field when the editor names one, then
 * calls SetCaption. SetCaption picks the font, alignment and border look from a label class name
 * and, when no field is bound, fills the text from Caption, resolving help references. Work on the
 * TextBlock waits until ComponentInitialized is true, and SetCurrentValue does nothing once
 * DestroyComponent has cleared it.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Data;
using System.Xml.Serialization;
using System.ComponentModel;

namespace pellaVo.WPF
{
    public class gsEditLabel : gsEditBaseControl
    {
        /// <summary>
        /// Created in InitializeLayout and set to null in DestroyComponent; SetCaption is guarded
        /// by ComponentInitialized and SetCurrentValue by a null check.
        /// </summary>
        private TextBlock _ContentLabel;

        // Propiedades publicas
        private string caption;
        /// <summary>
        /// Assigning a caption re-runs SetCaption at once, so later changes show immediately;
        /// before ComponentInitialized the value is only stored and is applied from
        /// InitializeStyle.
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; SetCaption(); }
        }
        private double textSize;
        /// <summary>
        /// Only stored; the size reaches the TextBlock at the next SetCaption call, and only for
        /// label classes that read it rather than a fixed size such as 18 or 36.
        /// </summary>
        public double TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }
        private Brush textColor;
        /// <summary>
        /// Only stored; SetCaption uses it as the foreground and, for the Bordered classes, also as
        /// the border brush.
        /// </summary>
        public Brush TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
        private TextAlignment textHAlignment;
        /// <summary>
        /// Only stored; SetCaption applies it for Normal, the Transparent and Bordered classes and
        /// the default case, while the Left and Right classes force their own alignment.
        /// </summary>
        public TextAlignment TextHAlignment
        {
            get { return textHAlignment; }
            set { textHAlignment = value; }
        }
        /// <summary>
        /// Used only when there is no Editor; with an Editor, Editor.LabelClass is used instead. A
        /// null or unknown name falls to the default case.
        /// </summary>
        public string LabelClass;

        public gsEditLabel()
            : base()
        {

            // Black at 15 percent opacity gives a faint shade over whatever lies behind the
            // control.
            this.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            this.ElementBackground.Opacity = 0.15;

            this.ElementBorderThickness = new System.Windows.Thickness(1);


            // Only the Blue and Gray themes choose a text colour here; the backing fields are set
            // directly, so SetCaption does not run from the constructor.
            switch (gsCore.ApplicationTheme)
            {
                case gsCore.ApplicationThemeEnum.Blue:
                    this.textColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    break;
                case gsCore.ApplicationThemeEnum.Gray:
                    this.textColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                    break;
            }
            this.textSize = 14;
            this.textHAlignment = TextAlignment.Center;
        }

        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();

                // Left alignment is only a starting value; every branch of SetCaption sets
                // TextAlignment again.
                _ContentLabel = new TextBlock();
                _ContentLabel.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                _ContentLabel.TextAlignment = TextAlignment.Left;
                _ContentLabel.Margin = new Thickness(0);

                _ContentCanvas.Children.Add(_ContentLabel);
            }
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                try
                {
                    // A height of 0 becomes 40 before the base style runs, so the label gets a
                    // usable size.
                    if (this.Height == 0)
                        this.Height = 40;

                    base.InitializeStyle();

                    // innerSize is read after base.InitializeStyle, and a 5-unit margin on each
                    // side is kept: an inner size of 200 by 40 gives a 190 by 30 TextBlock placed
                    // at (5, 5).
                    _ContentLabel.Width = innerSize.Width - 10;
                    _ContentLabel.Height = innerSize.Height - 10;
                    // The Transparent and Bordered label classes replace this thickness later in
                    // SetCaption.
                    _ContentBorder.BorderThickness = this.ElementBorderThickness;

                    // When the editor names a field, the text is bound TwoWay to that property of
                    // DataSource; SetCaption then leaves the text alone, so the bound value is not
                    // overwritten.
                    if (Editor != null && Editor.EditorField != null)
                    {
                        Binding bin = new Binding();
                        bin.Source = DataSource;
                        bin.Mode = System.Windows.Data.BindingMode.TwoWay;
                        bin.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        bin.Path = new System.Windows.PropertyPath(Editor.EditorField.FieldName);

                        _ContentLabel.SetBinding(TextBlock.TextProperty, bin);
                    }
                    // Runs after the binding so the class styling, and the caption when nothing is
                    // bound, apply to the finished TextBlock.
                    this.SetCaption();

                    this.PosicionaLeftTop(_ContentLabel, 5, 5);

                }
                catch
                {
                }
            }
        }

        public void CreateComponent()
        {
        }

        /// <summary>
        /// Called from InitializeStyle and from the Caption setter. Does nothing before
        /// ComponentInitialized, and any exception is swallowed, leaving the label as it was.
        /// </summary>
        private void SetCaption()
        {
            if (this.ComponentInitialized)
            {
                try
                {
                    string labelClass;
                    if (this.Editor != null)
                    {
                        labelClass = this.Editor.LabelClass;
                    }
                    else
                    {
                        labelClass = this.LabelClass;
                    }


                    // Names match exactly and are case-sensitive. The Transparent classes clear
                    // the border background and, unless Bordered, its thickness. The Bordered
                    // classes draw a 1-unit frame in the text colour, and Red and Green fill it
                    // with a gradient.
                    switch (labelClass)
                    {
                        case "Normal":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            break;
                        case "LeftNormal":
                            _ContentLabel.TextAlignment = System.Windows.TextAlignment.Left;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            break;
                        case "LeftBig":
                            _ContentLabel.TextAlignment = System.Windows.TextAlignment.Left;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = 18;
                            break;
                        case "LeftNormalTransparent":
                            _ContentLabel.TextAlignment = System.Windows.TextAlignment.Left;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = 14;

                            // Clearing the base border hides the faint background and the frame
                            // set by the constructor and InitializeStyle.
                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(0);

                            break;
                        case "LeftBigTransparent":
                            _ContentLabel.TextAlignment = System.Windows.TextAlignment.Left;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = 36;

                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(0);
                            break;
                        case "RightBigTransparent":
                            _ContentLabel.TextAlignment = System.Windows.TextAlignment.Right;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = 36;

                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(0);
                            break;
                        case "Transparent":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            _ContentLabel.Padding = new System.Windows.Thickness(0);

                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(0);

                            break;
                        case "TransparentBold":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            _ContentLabel.FontWeight = FontWeights.Bold;
                            _ContentLabel.Padding = new System.Windows.Thickness(0);

                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(0);

                            break;
                        case "TransparentCentered":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            _ContentLabel.Padding = new System.Windows.Thickness(0);

                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(0);

                            _ContentLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            break;
                        case "TransparentCenteredBoldBordered":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            _ContentLabel.FontWeight = FontWeights.Bold;
                            _ContentLabel.Padding = new System.Windows.Thickness(0);

                            _ContentBorder.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(1);
                            _ContentBorder.BorderBrush = this.TextColor;

                            _ContentLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            break;
                        case "RedCenteredBoldBordered":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            _ContentLabel.FontWeight = FontWeights.Bold;
                            _ContentLabel.Padding = new System.Windows.Thickness(0);

                            // Runs from red at offset 0 to dark red at offset 1 along the brush's
                            // default diagonal, filling the area behind the bold text.
                            LinearGradientBrush redBrush = new LinearGradientBrush();
                            redBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Red, 0));
                            redBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkRed, 1));

                            _ContentBorder.Background = redBrush;
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(1);
                            _ContentBorder.BorderBrush = this.TextColor;

                            _ContentLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            break;
                        case "GreenCenteredBoldBordered":
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            _ContentLabel.FontWeight = FontWeights.Bold;
                            _ContentLabel.Padding = new System.Windows.Thickness(0);

                            LinearGradientBrush greenBrush = new LinearGradientBrush();
                            greenBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.Green, 0));
                            greenBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.DarkGreen, 1));

                            _ContentBorder.Background = greenBrush;
                            _ContentBorder.BorderThickness = new System.Windows.Thickness(1);
                            _ContentBorder.BorderBrush = this.TextColor;

                            _ContentLabel.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            break;

                        // A null or unknown class name uses the configurable alignment, colour and
                        // size and leaves the border unchanged.
                        default:
                            _ContentLabel.TextAlignment = this.TextHAlignment;
                            _ContentLabel.Foreground = this.TextColor;
                            _ContentLabel.FontSize = this.TextSize;
                            break;
                    }


                    // Applies to every class: long text wraps, and text too tall for the height is
                    // cut with an ellipsis at a character.
                    _ContentLabel.TextWrapping = TextWrapping.Wrap;
                    _ContentLabel.TextTrimming = TextTrimming.CharacterEllipsis;

                    // Text comes from Caption only when there is no Editor or the Editor has no
                    // field; otherwise the binding from InitializeStyle supplies it. A null
                    // Caption keeps the current text.
                    if (this.Editor == null)
                    {
                        if (this.Caption != null)
                        {
                            // Marked captions go to gsLanguaje.GetHelpString after the first 8
                            // characters, the length of "HELPREF:", are dropped, so "HELPREF:Save"
                            // looks up "Save".
                            if (this.Caption.Contains("HELPREF:"))
                            {
                                _ContentLabel.Text = gsLanguaje.GetHelpString(this.Caption.Remove(0, 8));
                            }
                            else
                            {
                                _ContentLabel.Text = this.Caption;
                            }
                        }
                    }
                    else
                    {
                        // Same caption and help-reference handling as above, for an editor that
                        // has no bound field.
                        if ((this.Editor.EditorField == null) && (this.Caption != null))
                        {
                            if (this.Caption.Contains("HELPREF:"))
                            {
                                _ContentLabel.Text = gsLanguaje.GetHelpString(this.Caption.Remove(0, 8));
                            }
                            else
                            {
                                _ContentLabel.Text = this.Caption;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The base teardown runs first; clearing the TextBlock afterwards turns SetCurrentValue
        /// into a no-op.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            this._ContentLabel = null;
        }


        /// <summary>
        /// Writes the value straight into the TextBlock; a value that is not a string throws at the
        /// cast.
        /// </summary>
        public override void SetCurrentValue(object value)
        {
            if (_ContentLabel != null)
            {
                this._ContentLabel.Text = ((string)value);
            }
        }
    }
}
