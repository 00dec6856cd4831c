using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace pellaVo.WPF
{
    /// <summary>
    /// Summary description for RTFLabel.
    /// </summary>
    public class gsRTFLabel : Canvas
    {
        private string text;

        /// <summary>
        /// Rebuilt on every render from the current text and size.
        /// </summary>
        protected FormattedText _ContentText;

        private Brush textColor;
        private double textSize;
        private System.Windows.TextAlignment textAlignment;

        public string Text
        {
            get { return text; }
            set
            {
                this.text = value;
            }
        }

        public Brush TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
        public double TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }
        public System.Windows.TextAlignment TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; }
        }

        public gsRTFLabel()
        {
            this.text = "";
            this.textColor = new SolidColorBrush(System.Windows.Media.Colors.White);
            this.textSize = 14.0;
            this.textAlignment = System.Windows.TextAlignment.Center;

        }
       
        /// <summary>
        /// Rendering del componente
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            // The text is stripped of tags and laid out again on each render, so changes to Text,
            // TextColor or TextAlignment only show after the control is invalidated.
            base.OnRender(dc);

            // Delete tags from string.
            string textToWrite = DeleteAllTags(this.Text);

            // Create text to paint
            this._ContentText = new System.Windows.Media.FormattedText(
                                                                        textToWrite,
                                                                        System.Globalization.CultureInfo.CurrentCulture,
                                                                        System.Windows.FlowDirection.LeftToRight,
                                                                        new Typeface("Verdana"),
                                                                        this.TextSize,
                                                                        this.TextColor);

            
            // Width and Height bound the text only when they are set; left as NaN, WPF would
            // reject them as text limits, so the text is then not bounded.
            if (!double.IsNaN(this.Width)) this._ContentText.MaxTextWidth = this.Width;
            if (!double.IsNaN(this.Height)) this._ContentText.MaxTextHeight = this.Height;
            // Text that overflows the box is cut at a word boundary and ends with an ellipsis.
            this._ContentText.Trimming = System.Windows.TextTrimming.WordEllipsis;

            this._ContentText.TextAlignment = this.TextAlignment;
                
            // Paiting the control in DC
            dc.DrawText(this._ContentText, new System.Windows.Point(0, 0));
        }

        /// <summary>
        /// Returns the string unchanged
        /// </summary>
        /// <param name="Origen"></param>
        /// <returns></returns>
        private string PreFormatString(string Origen)
        {
            string Processed;

            Processed = Origen;

            return Processed;
        }

        /// <summary>
        /// Returns the origin string unchanged
        /// </summary>
        /// <param name="Origen">Origin string</param>
        /// <param name="_Tag">Opening tag</param>
        /// <param name="_UnTag">Close tag</param>
        /// <returns>The origin string</returns>
        private string ComposeTagUnTag (string Origen, string _Tag, string _UnTag)
        {
            string Processed;

            Processed = Origen;

            return Processed;
        }

        /// <summary>
        /// Delete all tags
        /// </summary>
        /// <param name="Origen">String for delete tags</param>
        /// <returns>New string like a text</returns>
        private string DeleteAllTags (string Origen)
        {
            string Processed;
            
            Processed = Origen;

            // Delete negrita
            Processed = this.DeleteTagUnTag (Processed, "<b>", "</b>");

            // Delete subrallado
            Processed = this.DeleteTagUnTag (Processed, "<u>", "</u>");

            // Delete cursiva
            Processed = this.DeleteTagUnTag (Processed, "<i>", "</i>");


            return Processed;
        }

        /// <summary>
        /// Delete a tag from string
        /// </summary>
        /// <param name="Origen">Origin string</param>
        /// <param name="_Tag">Open tag</param>
        /// <param name="_UnTag">Close tag</param>
        /// <returns>New string without specify tag</returns>
        private string DeleteTagUnTag (string Origen, string _Tag, string _UnTag)
        {
            string Processed;
            
            Processed = Origen;
            // A null Text passes through as null.
            if (Processed != null)
            {
                Processed = Processed.Replace(_Tag, "");
                Processed = Processed.Replace(_UnTag, "");
            }

            return Processed;
        }
    
    }
}
