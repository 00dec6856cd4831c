/*
 * Displays one ticket line as a WPF row and keeps the row in step with a gsTicketLinea, refreshing
 * every label whenever that line raises TicketLineaRecordChanged. Each refresh fills in the name,
 * units, prices, discount and product image. It rebuilds the TextBlocks for supplements and
 * modifiers only when their counts change, then recomputes the row height. The line's Tipo chooses
 * the palette held in the lgb_ gradient fields, and the RenderImage overrides apply that palette
 * to _ContentBorder according to enabled, drag, selection and highlight state. Controls are
 * created in the constructor, added to _ContentCanvas by InitializeLayout and positioned by
 * ArrangeChildElements; the delete button and each refresh raise public events.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Globalization;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Row for a single ticket line. The controls are built in the constructor, attached to
    /// _ContentCanvas once ComponentInitialized is true, and laid out with absolute Canvas
    /// coordinates through PosicionaLeftTop.
    /// </summary>
    public class gsGridViewItemLineaTicket : gsGridViewItem
    {
        #region Propiedades/Eventos

        /// <summary>
        /// Last IsPackComplete value repainted for a Tipo "2" line. It starts as null, so the first
        /// ShowTipoLinea on such a line always differs and forces one RenderImage.
        /// </summary>
        private System.Nullable<bool> OldIsPackComplete = null;

        /// <summary>
        /// Text colour backing field. The constructor sets it to black by writing the field
        /// directly, which skips the setter's InitializeStyle call.
        /// </summary>
        private System.Windows.Media.Brush elementTextColor = null;
        // Color primario del texto
        /// <summary>
        /// Color primario del texto
        /// </summary>
        public System.Windows.Media.Brush ElementTextColor
        {
            get { return elementTextColor; }
            set
            {
                // The value is stored first so that the InitializeStyle call below sees it;
                // InitializeStyle does nothing until ComponentInitialized is true.
                elementTextColor = value;
                // Restyling here also re-runs ArrangeChildElements, so a colour change repositions
                // every child control.
                InitializeStyle();
            }
        }                

        private System.Windows.Media.ImageSource itemImage = null;
        // Source para la imagen de fondo
        /// <summary>
        /// Source para la imagen de fondo
        /// </summary>
        public System.Windows.Media.ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                // Stored before the control is updated; _ContentImage can be null after Dispose,
                // hence the check below.
                itemImage = value;
                if (_ContentImage != null)
                {
                    _ContentImage.Source = itemImage;
                }
                // SetImage just calls RenderImage, which repaints only after StyleInitialized is
                // true.
                SetImage();
            }
        }

        /// <summary>
        /// Starts with an empty gsTicketLinea so that code reading ItemTicketLinea has an object
        /// before one is assigned; this default instance is not subscribed to, so its changes do
        /// not refresh the row.
        /// </summary>
        private gsTicketLinea itemTicketLinea = new gsTicketLinea();
        // Propiedad de la G.ViewLínea del Ticket asociada a este GVI
        /// <summary>
        /// Propiedad de la G.ViewLínea del Ticket asociada a este GVI
        /// </summary>
        public gsTicketLinea ItemTicketLinea
        {
            get { return itemTicketLinea; }
            set
            {
                itemTicketLinea = value;
                // After assignment the row refreshes itself each time the line raises
                // TicketLineaRecordChanged.
                itemTicketLinea.TicketLineaRecordChanged += new gsTicketLinea.gsTicketLineaHandler(itemTicketLinea_TicketLineaRecordChanged);
                // Called at once with a null sender to fill the labels for the new line; the
                // handler never reads its sender, so null is fine.
                itemTicketLinea_TicketLineaRecordChanged(null);
            }
        }

        #endregion

        #region Members
        #region Render

        // Override: RenderGridViewMode - Render en función del modo del elemento
        protected override void SetGridViewMode()
        {
            // A change of grid mode only needs a repaint, because RenderImage chooses between the
            // selected and normal looks from GridViewMode.
            RenderImage();
        }
        // Override: SetText - No renderizado
        protected override void SetText()
        {
        }
        // SetImage - Pinta la imagen del elemento
        private void SetImage()
        {
            RenderImage();
        }
        // Override: SetLineaOrder - Asigna el orden a la línea del ticket
        protected override void SetLineaOrder()
        {
            // Copies the row's position into the line's Linea number, so reordering rows renumbers
            // the lines.
            if (ItemTicketLinea != null)
            {
                ItemTicketLinea.Linea = ItemOrder;
            }
        }

        #endregion
        #region Image

        /// <summary>
        /// The byte array last decoded into ItemImage. It is compared by reference, so a refresh
        /// whose ImagenArticulo is the same array object skips decoding the bitmap again.
        /// </summary>
        private byte[] _Foto = null;

        #endregion
        #region Linea

        // Load Línea
        private void itemTicketLinea_TicketLineaRecordChanged(gsTicketLinea sender)
        {
            // A non-empty custom Nombre takes priority over the article's NombreArticulo, for
            // example Nombre "Sin hielo" is shown instead of the catalogue name.
            if (ItemTicketLinea.Nombre != null && ItemTicketLinea.Nombre != "")
            {
                _ContentLabelArticulo.Text = ItemTicketLinea.Nombre;
            }
            else
            {
                _ContentLabelArticulo.Text = ItemTicketLinea.NombreArticulo;
            }
            // The same rule sets the background: light blue marks a renamed line, transparent a
            // plain one. The brushes are compared by reference against the cached instances, so
            // the background is only set when it is actually changing.
            if (ItemTicketLinea.Nombre == null || ItemTicketLinea.Nombre == "")
            {
                if (this._ContentLabelArticulo.Background != lgb_TRANSPARENT)
                {
                    this._ContentLabelArticulo.Background = lgb_TRANSPARENT;
                }
            }
            else
            {
                if (this._ContentLabelArticulo.Background != lgb_LIGHTBLUE)
                {
                    this._ContentLabelArticulo.Background = lgb_LIGHTBLUE;
                }
            }
            decimal Integer, Decimal;
            // BreakNumber supplies the whole part. For 2.5 units Integer becomes 2; its own
            // Decimal output is the digit string after the separator (5) and is replaced on the
            // next line.
            BreakNumber(ItemTicketLinea.Unidades, out Integer, out Decimal);
            // Recomputes the fraction arithmetically, so 2.5 units gives Decimal 0.5 whatever
            // BreakNumber returned. For -2.5, Integer is -2 and Decimal is -0.5.
            Decimal = ItemTicketLinea.Unidades - Integer;
            // "##,##0" always shows at least one digit and adds group separators, so 12345 reads
            // as 12,345 in a culture that uses a comma for grouping.
            _ContentLabelUnidades.Text = Integer.ToString("##,##0", CultureInfo.CurrentCulture);
            // The fraction is formatted without a leading integer digit and followed by the
            // localized "Unid." text, so the two unit labels read as one number.
            _ContentLabelUnidadesDecimales.Text = Decimal.ToString(".##0", CultureInfo.CurrentCulture) + " " + gsLanguaje.GetLanguajeString("Unid.");
            // The unit price is shown with an "x " prefix in the current culture's currency
            // format, as in "x 1,50 €".
            _ContentLabelPrecioUnitario.Text = "x " + ItemTicketLinea.ImporteArticulo.ToString("C", CultureInfo.CurrentCulture);
            // The "C" format without a culture argument also uses the current culture.
            _ContentLabelPrecioTotal.Text = ItemTicketLinea.ImporteTotal.ToString("C");
            // A zero discount leaves the label empty rather than showing 0.00%.
            if (ItemTicketLinea.PorcentajeDescuento == 0)
            {
                _ContentLabelDescuento.Text = "";
            }
            else
            {
                // The percentage is negated for display, so a PorcentajeDescuento of 10 shows as
                // "-10.00%".
                _ContentLabelDescuento.Text = (-1 * ItemTicketLinea.PorcentajeDescuento).ToString("##0.00") + "%";
            }

            // When the global NoProductsImages flag is set, no image work happens at all and
            // ItemImage keeps whatever it already had.
            if (!gsCore.NoProductsImages)
            {
                if (ItemTicketLinea.ImagenArticulo != null)
                {
                    // Asignamos el byte[]
                    if (_Foto != ItemTicketLinea.ImagenArticulo)
                    {
                        // The bytes are decoded through a MemoryStream into a BitmapImage, between
                        // BeginInit and EndInit as BitmapImage requires.
                        System.IO.MemoryStream ms = new System.IO.MemoryStream(ItemTicketLinea.ImagenArticulo);
                        BitmapImage im = new BitmapImage();
                        im.BeginInit();
                        im.CreateOptions = BitmapCreateOptions.None;
                        im.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.Default;
                        im.StreamSource = ms;
                        im.EndInit();
                        // A clone of the decoded bitmap goes through the ItemImage setter, which
                        // updates _ContentImage and repaints.
                        ItemImage = im.Clone();
                        im = null;
                        // The array is remembered only after a successful decode, so an exception
                        // while decoding leaves _Foto unchanged.
                        _Foto = ItemTicketLinea.ImagenArticulo;
                    }
                }
                else
                {
                    // A line without an image clears the picture; _Foto is left as it was.
                    ItemImage = null;
                }
            }

            // The narrow right-edge strip marks lines that carry any modifiers.
            if (ItemTicketLinea.HasModificadores())
            {
                _ContentModificadores.Visibility = Visibility.Visible;
            }
            else
            {
                _ContentModificadores.Visibility = Visibility.Hidden;
            }

            // A Tipo "3" line shows the left badge with its GrupoPackNombre; every other Tipo
            // hides both badge parts.
            if (ItemTicketLinea.Tipo == "3")
            {
                _ContentPackItem.Visibility = Visibility.Visible;
                _ContentLabelTipoPack.Visibility = Visibility.Visible;
                _ContentLabelTipoPack.Text = ItemTicketLinea.GrupoPackNombre;
            }
            else
            {
                _ContentPackItem.Visibility = Visibility.Hidden;
                _ContentLabelTipoPack.Visibility = Visibility.Hidden;
            }
            
            // The order matters. ShowTipoLinea runs first because, for Tipo "3", it narrows
            // _ContentCanvas, and the supplement and modifier rows are positioned from that width.
            // ShowModificadores follows ShowSuplementos because it stacks its rows below the
            // supplements.
            ShowTipoLinea();
            ShowSuplementos();
            ShowModificadores();
            ShowTextoCocina();
            // Runs last, so its green name background replaces the blue or transparent one chosen
            // above until ResetAnnimateModification is called.
            AnnimateModification();
        }

        #endregion
        #region Detalles
        /// <summary>
        /// Number of supplement rows currently on the canvas. It decides whether ShowSuplementos
        /// must rebuild, and it bounds the repositioning loop in ArrangeChildElements.
        /// </summary>
        int NumSuplementosAnterior = 0;
        /// <summary>
        /// Name and amount TextBlocks for each supplement. Both arrays always share the length
        /// NumSuplementosAnterior after a rebuild.
        /// </summary>
        TextBlock[] _ContentLabelSuplementosNombre = null;
        TextBlock[] _ContentLabelSuplementosImporte = null;
        /// <summary>
        /// Mostramos los Suplementos de la línea
        /// </summary>
        protected void ShowSuplementos()
        {
            //Comprobamos que el numero de suplementos es igual o hay qeu renderizarlo
            if (NumSuplementosAnterior != ItemTicketLinea.GetSuplementos().Count)
            {
                // Removes the old TextBlocks from the canvas before the arrays are replaced;
                // otherwise they would stay drawn with no reference left to remove them later.
                for (int i = 0; i < NumSuplementosAnterior; i++)
                {
                    _ContentCanvas.Children.Remove(_ContentLabelSuplementosNombre[i]);
                    _ContentCanvas.Children.Remove(_ContentLabelSuplementosImporte[i]);
                    _ContentLabelSuplementosNombre[i] = null;
                    _ContentLabelSuplementosImporte[i] = null;
                }
                _ContentLabelSuplementosNombre = null;
                _ContentLabelSuplementosImporte = null;

                _ContentLabelSuplementosNombre = new TextBlock[ItemTicketLinea.GetSuplementos().Count];
                _ContentLabelSuplementosImporte = new TextBlock[ItemTicketLinea.GetSuplementos().Count];
                // Height grows 15 per supplement and per modifier over a 40 base. For example, 2
                // supplements and 1 modifier give 40 + 30 + 15 = 85.
                this.Height = 40 + (15 * ItemTicketLinea.GetSuplementos().Count) + (15 * ItemTicketLinea.GetModificadores().Count);

                for (int i = 0; i < ItemTicketLinea.GetSuplementos().Count; i++)
                {
                    _ContentLabelSuplementosNombre[i] = new TextBlock();
                    _ContentLabelSuplementosImporte[i] = new TextBlock();

                    // Each supplement gets a transparent 11-point pair, with the name left-aligned
                    // and the amount right-aligned.
                    _ContentLabelSuplementosNombre[i].Background = new SolidColorBrush(Colors.Transparent);
                    _ContentLabelSuplementosNombre[i].TextAlignment = TextAlignment.Left;
                    _ContentLabelSuplementosNombre[i].FontSize = 11;

                    _ContentLabelSuplementosImporte[i].Background = new SolidColorBrush(Colors.Transparent);
                    _ContentLabelSuplementosImporte[i].TextAlignment = TextAlignment.Right;
                    _ContentLabelSuplementosImporte[i].FontSize = 11;

                    // Added to the canvas before sizing and placing; being added after the main
                    // labels, they draw on top of them.
                    _ContentCanvas.Children.Add(_ContentLabelSuplementosNombre[i]);
                    _ContentCanvas.Children.Add(_ContentLabelSuplementosImporte[i]);

                    _ContentLabelSuplementosNombre[i].Padding = new Thickness(0);
                    _ContentLabelSuplementosNombre[i].Width = 100;
                    _ContentLabelSuplementosNombre[i].Height = 20;

                    _ContentLabelSuplementosImporte[i].Padding = new Thickness(0);
                    _ContentLabelSuplementosImporte[i].Width = 60;
                    _ContentLabelSuplementosImporte[i].Height = 20;

                    // Rows start at y 36, below the 40-high main row, and are 15 apart. Names sit
                    // 200 px and amounts 68 px from the canvas's right edge, so for a canvas 278
                    // wide the name is at x 78 and the amount at x 210.
                    PosicionaLeftTop(_ContentLabelSuplementosNombre[i], _ContentCanvas.Width - 200, 36 + (15 * i));
                    PosicionaLeftTop(_ContentLabelSuplementosImporte[i], _ContentCanvas.Width - 68, 36 + (15 * i));
                }
            }

            // Texts are refreshed on every call even when the count is unchanged, so edited
            // supplement names or amounts still show.
            for (int i = 0; i < ItemTicketLinea.GetSuplementos().Count; i++)
            {
                _ContentLabelSuplementosNombre[i].Text = ItemTicketLinea.GetSuplementos()[i].NombreArticulo;
                _ContentLabelSuplementosImporte[i].Text = ItemTicketLinea.GetSuplementos()[i].ImporteTotal.ToString("C");
            }

            // Stored last so that the next call, and ArrangeChildElements, see the number of
            // TextBlocks that really exist.
            NumSuplementosAnterior = ItemTicketLinea.GetSuplementos().Count;
        }

        /// <summary>
        /// Number of modifier rows currently on the canvas; it plays the same role as
        /// NumSuplementosAnterior.
        /// </summary>
        int NumModificadoresAnterior = 0;
        TextBlock[] _ContentLabelModificadoresNombre = null;
        // Mostramos los Modificadores de la línea
        protected void ShowModificadores()
        {
            //Comprobamos que el numero de modificadores es igual o hay qeu renderizarlo
            if (NumModificadoresAnterior != ItemTicketLinea.GetModificadores().Count)
            {
                for (int i = 0; i < NumModificadoresAnterior; i++)
                {
                    _ContentCanvas.Children.Remove(_ContentLabelModificadoresNombre[i]);
                    _ContentLabelModificadoresNombre[i] = null;
                }
                _ContentLabelModificadoresNombre = null;

                _ContentLabelModificadoresNombre = new TextBlock[ItemTicketLinea.GetModificadores().Count];
                // Tipo "3" rows use a 30 base height instead of 40, matching the shorter pack row
                // set in ShowTipoLinea. For example, 1 supplement and 2 modifiers give 30 + 15 +
                // 30 = 75.
                if (ItemTicketLinea.Tipo == "3")
                {
                    this.Height = 30 + (15 * ItemTicketLinea.GetSuplementos().Count) + (15 * ItemTicketLinea.GetModificadores().Count);
                }
                else
                {
                    this.Height = 40 + (15 * ItemTicketLinea.GetSuplementos().Count) + (15 * ItemTicketLinea.GetModificadores().Count);
                }

                for (int i = 0; i < ItemTicketLinea.GetModificadores().Count; i++)
                {
                    _ContentLabelModificadoresNombre[i] = new TextBlock();

                    _ContentLabelModificadoresNombre[i].Background = new SolidColorBrush(Colors.Transparent);
                    _ContentLabelModificadoresNombre[i].TextAlignment = TextAlignment.Left;
                    _ContentLabelModificadoresNombre[i].FontSize = 11;
                    // OrangeRed text sets modifiers apart from supplements, which keep the default
                    // foreground.
                    _ContentLabelModificadoresNombre[i].Foreground = new SolidColorBrush(Colors.OrangeRed);

                    _ContentCanvas.Children.Add(_ContentLabelModificadoresNombre[i]);

                    _ContentLabelModificadoresNombre[i].Padding = new Thickness(0);
                    _ContentLabelModificadoresNombre[i].Width = 100;
                    _ContentLabelModificadoresNombre[i].Height = 20;

                    if (ItemTicketLinea.Tipo == "3")
                    {
                        // Pack rows put modifiers 125 px from the right edge, starting at y 26
                        // below any supplement rows; with 1 supplement, modifier 0 sits at y 41.
                        PosicionaLeftTop(_ContentLabelModificadoresNombre[i], _ContentCanvas.Width - 125, 26 + (15 * ItemTicketLinea.GetSuplementos().Count) + (15 * i));
                    }
                    else
                    {
                        // Other rows stack modifiers below the supplements; with 2 supplements,
                        // modifier 0 goes to y 36 + 30 = 66, just under the supplement rows at 36
                        // and 51.
                        PosicionaLeftTop(_ContentLabelModificadoresNombre[i], _ContentCanvas.Width - 200, 36 + (15 * ItemTicketLinea.GetSuplementos().Count) + (15 * i));
                    }
                }
            }

            for (int i = 0; i < ItemTicketLinea.GetModificadores().Count; i++)
            {
                // Only NombreModificadorValor is shown; modifiers have no amount column.
                _ContentLabelModificadoresNombre[i].Text = ItemTicketLinea.GetModificadores()[i].NombreModificadorValor;
            }

            NumModificadoresAnterior = ItemTicketLinea.GetModificadores().Count;
        }

        #endregion
        #region Texto Cocina
        /// <summary>
        /// Mostramos del texto para cocina
        /// </summary>
        protected void ShowTextoCocina()
        {
            // Only the small orange marker is toggled here; the kitchen text itself is not
            // displayed by this row.
            if (string.IsNullOrEmpty(ItemTicketLinea.TextoCocina))
            {
                _ContentTextoCocina.Visibility = Visibility.Hidden;
            }
            else
            {
                _ContentTextoCocina.Visibility = Visibility.Visible;
            }
        }
        #endregion
        #region Tipo Linea
        // Pintamos el estado en función del Tipo de Linea
        protected void ShowTipoLinea()
        {
            // Each branch rebuilds all five state brushes, but only lgb_Normal varies by Tipo; the
            // selected, dragging, editing and highlighted palettes are the same in every case.
            if(ItemTicketLinea != null)
            {
                switch (ItemTicketLinea.Tipo)
                {
                    // Tipo "2": the normal background is a flat light green when the pack is
                    // complete and light salmon when it is not.
                    case "2": //Componente de Pack: Naranja si pack incompleto, Verdes si pack completo
                        this.lgb_Normal = new LinearGradientBrush();
                        if (ItemTicketLinea.IsPackComplete)
                        {
                            this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGreen, 0.0));
                            this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGreen, 1.0));
                        }
                        else
                        {
                            this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightSalmon, 0.0));
                            this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightSalmon, 1.0));
                        }
                        this.lgb_Selected = new LinearGradientBrush();
                        this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
                        this.lgb_Dragging = new LinearGradientBrush();
                        this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
                        this.lgb_Editing = new LinearGradientBrush();
                        this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                        this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
                        this.lgb_Resaltado = new LinearGradientBrush();
                        this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                        this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));


                        break;
                    // Tipo "3" rows are drawn as a flat light-blue strip indented 20 px.
                    case "3": //Azul claro
                        this.lgb_Normal = new LinearGradientBrush();
                        this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightBlue, 0.0));
                        this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
                        this.lgb_Selected = new LinearGradientBrush();
                        this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
                        this.lgb_Dragging = new LinearGradientBrush();
                        this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
                        this.lgb_Editing = new LinearGradientBrush();
                        this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                        this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
                        this.lgb_Resaltado = new LinearGradientBrush();
                        this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                        this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));

                        // Narrows the border by 20 px and the canvas by twice the left border
                        // thickness; for a 300-wide row with thickness 1 the border is 280 and the
                        // canvas 278.
                        this._ContentBorder.Width = this.Width - 20;
                        this._ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                        PosicionaLeftTop(this._ContentBorder, 20, 0);
                        // Units and name are placed right-aligned in one line at y 7: units at
                        // canvas width minus 192, name at canvas width minus 125 (86 and 153 for a
                        // 278 canvas).
                        PosicionaLeftTop(this._ContentLabelUnidades, this._ContentCanvas.Width - 125 - 62 - 5, 7);
                        PosicionaLeftTop(this._ContentLabelArticulo, this._ContentCanvas.Width - 125, 7);

                        // Pack rows hide the image, fractional units, prices and discount, so only
                        // units, name and the pack badge stay visible.
                        this._ContentImage.Visibility = Visibility.Hidden;
                        this._ContentLabelUnidadesDecimales.Visibility = Visibility.Hidden;
                        this._ContentLabelPrecioUnitario.Visibility = Visibility.Hidden;
                        this._ContentLabelDescuento.Visibility = Visibility.Hidden;
                        this._ContentLabelPrecioTotal.Visibility = Visibility.Hidden;
                        // Pack rows use the 30-pixel base height plus 15 per supplement and per
                        // modifier.
                        this.Height = 30 + (15 * ItemTicketLinea.GetSuplementos().Count) + (15 * ItemTicketLinea.GetModificadores().Count);

                        break;
                    // Any other Tipo, including null, gets the default white-to-grey palette.
                    default: // Estilo por defecto
                        this.lgb_Normal = new LinearGradientBrush();
                        this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
                        this.lgb_Selected = new LinearGradientBrush();
                        this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
                        this.lgb_Dragging = new LinearGradientBrush();
                        this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                        this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
                        this.lgb_Editing = new LinearGradientBrush();
                        this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                        this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
                        this.lgb_Resaltado = new LinearGradientBrush();
                        this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                        this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
                        break;
                }

                // The new brushes are only stored in fields here. A repaint is forced only for
                // Tipo "2" lines whose completeness changed since the last repaint; other types
                // pick up their palette on the next RenderImage.
                if (OldIsPackComplete != ItemTicketLinea.IsPackComplete && ItemTicketLinea.Tipo == "2")
                {
                    OldIsPackComplete = ItemTicketLinea.IsPackComplete;
                    RenderImage();
                }
            }
            else
            {
                // With no ticket line, the default palette is restored.
                this.lgb_Normal = new LinearGradientBrush();
                this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
                this.lgb_Selected = new LinearGradientBrush();
                this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
                this.lgb_Dragging = new LinearGradientBrush();
                this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
                this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
                this.lgb_Editing = new LinearGradientBrush();
                this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
                this.lgb_Resaltado = new LinearGradientBrush();
                this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
                this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
            }

        }




        #endregion
        #region Animación de nueva linea
        public delegate void BeforeAnnimateModificactionHandler(gsGridViewItemLineaTicket sender);
        /// <summary>
        /// Delegate field behind the OnBeforeAnnimateModificaction event.
        /// </summary>
        private BeforeAnnimateModificactionHandler _onBeforeAnnimateModificaction;
        /// <summary>
        /// Handlers are stored in _onBeforeAnnimateModificaction, which BeforeAnnimateModificaction invokes.
        /// </summary>
        public event BeforeAnnimateModificactionHandler OnBeforeAnnimateModificaction
        {
            add { _onBeforeAnnimateModificaction += value; }
            remove { _onBeforeAnnimateModificaction -= value; }
        }
        /// <summary>
        /// The sender argument is not used; listeners always receive this row.
        /// </summary>
        private void BeforeAnnimateModificaction(Object sender)
        {
            if (_onBeforeAnnimateModificaction != null)
            {
                _onBeforeAnnimateModificaction(this);
            }
        }

        /// <summary>
        /// Animamos el GV cuando se añade una linea
        /// </summary>
        public void AnnimateModification()
        {
            // Listeners are notified before the label turns green, so they still see the previous
            // background.
            BeforeAnnimateModificaction(this);

            if (this._ContentLabelArticulo != null)
            {
                // The green tint stays until ResetAnnimateModification is called; nothing in this
                // class starts a timer to clear it.
                this._ContentLabelArticulo.Background = lgb_LIGHTGREEN;
            }
        }
        /// <summary>
        /// Reseteamos la animación despues de haber terminado
        /// </summary>
        public void ResetAnnimateModification()
        {
            // Restores the name background with the same rule used during the refresh: light blue
            // for a custom Nombre, transparent otherwise, and transparent when no line is set.
            if (this._ContentLabelArticulo != null)
            {
                if (ItemTicketLinea != null)
                {
                    if (ItemTicketLinea.Nombre == null || ItemTicketLinea.Nombre == "")
                    {
                        if (this._ContentLabelArticulo.Background != lgb_TRANSPARENT)
                        {
                            this._ContentLabelArticulo.Background = lgb_TRANSPARENT;
                        }
                    }
                    else
                    {
                        if (this._ContentLabelArticulo.Background != lgb_LIGHTBLUE)
                        {
                            this._ContentLabelArticulo.Background = lgb_LIGHTBLUE;
                        }
                    }
                }
                else
                {
                    if (this._ContentLabelArticulo.Background != lgb_TRANSPARENT)
                    {
                        this._ContentLabelArticulo.Background = lgb_TRANSPARENT;
                    }
                }
            }
        }

        #endregion
        #region Utilidades

        /// <summary>
        /// State palettes applied by the RenderImage overrides. ShowTipoLinea replaces them with
        /// new instances on every refresh, and the constructor sets the defaults.
        /// </summary>
        private LinearGradientBrush lgb_Normal;
        private LinearGradientBrush lgb_Selected;
        private LinearGradientBrush lgb_Dragging;
        private LinearGradientBrush lgb_Editing;
        private LinearGradientBrush lgb_Resaltado;
        /// <summary>
        /// Solid brushes created once in the constructor. The name label checks its background
        /// against these exact instances, which only works because they are never replaced.
        /// </summary>
        private SolidColorBrush lgb_LIGHTGREEN;
        private SolidColorBrush lgb_TRANSPARENT;
        private SolidColorBrush lgb_LIGHTBLUE;


        /// <summary>
        /// Descompone un número en parte entera y parte decimal
        /// </summary>
        /// <param name="p">Número a descomponer</param>
        /// <param name="i">Parte Entera</param>
        /// <param name="d">Parte Decimal</param>
        private void BreakNumber(decimal p, out decimal i, out decimal d)
        {
            // Decimal's default ToString uses the current culture and adds no group separators, so
            // splitting at the culture's decimal separator gives the whole and fractional digit
            // strings.
            string m_p = p.ToString();
            string ds = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string mm = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            // j is -1 for integral values such as 3, which takes the else branch below.
            int j = m_p.IndexOf(ds);
            string m_p_without = m_p.Replace(mm, "");
            if (j >= 0)
            {
                // Parses the text before the separator, keeping its sign: "-2.5" gives -2.
                i = decimal.Parse(m_p.Substring(0, j));
                // Parses the digits after the separator as a whole number, so 2.5 gives 5 and 2.50
                // gives 50; the text's trailing zeros come from the decimal's scale.
                d = decimal.Parse(m_p.Substring(j + 1));
            }
            else
            {
                // TryParse leaves i at 0 if parsing fails, instead of throwing.
                decimal.TryParse(m_p, out i);
                d = 0;
            }
        }

        #endregion
        #region Controles

        /// <summary>
        /// Controles de nuestro Linea de GV
        /// </summary>
        protected Image _ContentImage = null;
        /// <summary>
        /// Delete button, shown only while Deleting is true; its Click raises OnLineaTicketDelete.
        /// </summary>
        protected Button _ContentButtonDelete = null;

        /// <summary>
        /// Bold whole-units label, right-aligned so its digits end next to the fractional label.
        /// </summary>
        protected TextBlock _ContentLabelUnidades = null;
        protected TextBlock _ContentLabelUnidadesDecimales = null;
        /// <summary>
        /// Article name label, also the target of the green modification tint.
        /// </summary>
        protected TextBlock _ContentLabelArticulo = null;
        protected TextBlock _ContentLabelPrecioUnitario = null;
        protected TextBlock _ContentLabelPrecioTotal = null;
        protected TextBlock _ContentLabelDescuento = null;
        /// <summary>
        /// A 5 px wide strip along the canvas's right edge, visible when the line has modifiers.
        /// </summary>
        protected Border _ContentModificadores = null;
        /// <summary>
        /// A 70 px wide badge at the left edge, shown for Tipo "3" lines, with
        /// _ContentLabelTipoPack drawn over it.
        /// </summary>
        protected Border _ContentPackItem = null;
        protected TextBlock _ContentLabelTipoPack = null;
        /// <summary>
        /// A 14 px square marker in the top-right corner, visible when the line has kitchen text.
        /// </summary>
        protected Border _ContentTextoCocina = null;

        #endregion
        #region Constructores

        /// <summary>
        /// Constructor de un nuevo GridViewITemLineaTicket
        /// </summary>
        public gsGridViewItemLineaTicket()
            : base()
        {
            // A 40 px base height, the same base that ShowSuplementos and ShowModificadores add 15
            // px per extra row to.
            this.Height = 40;
            
            // Fields are written directly rather than through their properties, so no
            // InitializeStyle or layout runs during construction.
            this.elementTextColor = new SolidColorBrush(Colors.Black);
            this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this.elementBorderCornerRadius = new CornerRadius(5);
            this.elementBorderThickness = new Thickness(1);

            this.lgb_Normal = new LinearGradientBrush();
            this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            this.lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
            this.lgb_Selected = new LinearGradientBrush();
            this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            this.lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
            this.lgb_Dragging = new LinearGradientBrush();
            this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            this.lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
            this.lgb_Editing = new LinearGradientBrush();
            this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            this.lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
            this.lgb_Resaltado = new LinearGradientBrush();
            this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            this.lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));

            // The row starts out painted with the default normal palette.
            this.elementBackground = lgb_Normal;

            // New rows start out selected; RenderImage draws the selected look only while
            // GridViewMode is one of the selection modes.
            this.itemSelected = true;

            // Cached label backgrounds, compared by reference in the refresh and in
            // ResetAnnimateModification.
            this.lgb_LIGHTGREEN = new SolidColorBrush(Colors.LightGreen);
            this.lgb_LIGHTBLUE = new SolidColorBrush(Colors.LightBlue);
            this.lgb_TRANSPARENT = new SolidColorBrush(Colors.Transparent);

            // Controls are only created here; InitializeLayout adds them to the canvas and
            // ArrangeChildElements sizes and places them.
            this._ContentImage = new Image();
            //
            this._ContentButtonDelete = new Button();
            // The click is wired once, here, so it stays attached for the life of the row.
            this._ContentButtonDelete.Click += new RoutedEventHandler(_ContentButtonDelete_Click);
            //
            this._ContentLabelUnidades = new TextBlock();
            this._ContentLabelUnidadesDecimales = new TextBlock();
            this._ContentLabelArticulo = new TextBlock();
            this._ContentLabelPrecioUnitario = new TextBlock();
            this._ContentLabelPrecioTotal = new TextBlock();
            this._ContentLabelDescuento = new TextBlock();
            this._ContentModificadores = new Border();
            this._ContentPackItem = new Border();
            this._ContentLabelTipoPack = new TextBlock();
            this._ContentTextoCocina = new Border();

            this.RenderTransform = new ScaleTransform();
        }

        #endregion
        #endregion

        #region Métodos

        /// <summary>
        /// Evento del botón de borrado
        /// </summary>
        public delegate void LineaTicketDeleteHandler(gsGridViewItemLineaTicket sender);
        /// <summary>
        /// Delegate field behind the OnLineaTicketDelete event.
        /// </summary>
        private LineaTicketDeleteHandler _onLineaTicketDelete;
        /// <summary>
        /// Handlers are stored in _onLineaTicketDelete. The delete button's Click invokes them with this row; the row
        /// does not remove itself.
        /// </summary>
        public event LineaTicketDeleteHandler OnLineaTicketDelete
        {
            add { _onLineaTicketDelete += value; }
            remove { _onLineaTicketDelete -= value; }
        }
        private void _ContentButtonDelete_Click(Object sender, RoutedEventArgs e)
        {
            // With no subscribers a click does nothing.
            if (_onLineaTicketDelete != null)
            {
                _onLineaTicketDelete(this);
            }
        }

        /// <summary>
        /// Copiador al estilo C/C++.
        /// </summary>
        /// <param name="org">Objeto a clonar</param>
        public gsGridViewItemLineaTicket(gsGridViewItemLineaTicket org)
            : this()
        {
            itemCodigo = org.itemCodigo;
            itemOrder = org.itemOrder;
            itemText = org.itemText;
            itemState = org.itemState;
            itemRender = org.itemRender;
            itemSelectable = org.itemSelectable;
            itemSelected = org.ItemSelected;
            // prepared is reset to false rather than copied.
            prepared = false;
        }
        #region IDispose - Dispose / Destructuctor

        /// <summary>
        /// Disposable pattern (1/3) - Call Dispose(true)
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because Dispose has already run the same cleanup.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposable pattern (2/3) - Destructuctor
        /// </summary>
        ~gsGridViewItemLineaTicket()
        {
            // The finalizer runs the same cleanup as Dispose.
            Dispose(false);
        }
        /// <summary>
        /// Nulls every control reference, only once because of the disposed flag; the disposing
        /// argument does not change what is done.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this._ContentImage = null;
                this._ContentButtonDelete = null;
                this._ContentLabelUnidades = null;
                this._ContentLabelUnidadesDecimales = null;
                this._ContentLabelArticulo = null;
                this._ContentLabelPrecioUnitario = null;
                this._ContentLabelPrecioTotal = null;
                this._ContentLabelDescuento = null;
                this._ContentModificadores = null;
                this._ContentPackItem = null;
                this._ContentLabelTipoPack = null;
                this._ContentTextoCocina = null;
                this.disposed = true;
            }
        }

        private Boolean disposed;
        #endregion
        #region Layout/Style/Language
        /// <summary>
        /// Override: InitializeLayout - Configura el Layout del elemento
        /// </summary>
        protected override void InitializeLayout()
        {
            // Does nothing before ComponentInitialized is true. The base layout runs first, and
            // the children are then added to _ContentCanvas.
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                // The image is added first, so every later child draws over it.
                this._ContentCanvas.Children.Add(this._ContentImage);
                //
                this._ContentLabelUnidades.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelUnidades.TextAlignment = TextAlignment.Right;
                this._ContentLabelUnidades.FontSize = 12;
                this._ContentLabelUnidades.FontWeight = FontWeights.Bold;
                //  
                this._ContentLabelUnidadesDecimales.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelUnidadesDecimales.TextAlignment = TextAlignment.Left;
                this._ContentLabelUnidadesDecimales.FontSize = 10;
                //  
                this._ContentLabelArticulo.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelArticulo.TextAlignment = TextAlignment.Left;
                this._ContentLabelArticulo.FontSize = 12;
                //  
                this._ContentLabelPrecioUnitario.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelPrecioUnitario.TextAlignment = TextAlignment.Left;
                this._ContentLabelPrecioUnitario.FontSize = 12;
                //  
                this._ContentLabelPrecioTotal.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelPrecioTotal.TextAlignment = TextAlignment.Right;
                this._ContentLabelPrecioTotal.FontSize = 14;
                this._ContentLabelPrecioTotal.Foreground = new SolidColorBrush(Colors.Navy);
                this._ContentLabelPrecioTotal.FontWeight = FontWeights.Bold;
                // 
                this._ContentLabelDescuento.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelDescuento.TextAlignment = TextAlignment.Right;
                this._ContentLabelDescuento.FontSize = 12;
                this._ContentLabelDescuento.Foreground = new SolidColorBrush(Colors.Red);
                this._ContentLabelDescuento.FontWeight = FontWeights.Normal;

                // Green-yellow strip whose corners are rounded only on the right, to follow the
                // row's right edge.
                this._ContentModificadores.Background = new SolidColorBrush(Colors.GreenYellow);
                this._ContentModificadores.BorderThickness = new Thickness(0);
                this._ContentModificadores.CornerRadius = new CornerRadius(0, 5, 5, 0);

                this._ContentTextoCocina.Background = new SolidColorBrush(Colors.Orange);
                this._ContentTextoCocina.BorderBrush = new SolidColorBrush(Colors.DarkOrange);
                this._ContentTextoCocina.BorderThickness = new Thickness(2);
                this._ContentTextoCocina.CornerRadius = new CornerRadius(2, 5, 2, 2);

                // Steel-blue badge rounded only on the left, matching the row's left edge.
                this._ContentPackItem.Background = new SolidColorBrush(Color.FromRgb(70, 143, 167));//Unico de momento.
                this._ContentPackItem.BorderThickness = new Thickness(0);
                this._ContentPackItem.CornerRadius = new CornerRadius(5,0,0,5);

                this._ContentLabelTipoPack.Background = new SolidColorBrush(Colors.Transparent);
                this._ContentLabelTipoPack.TextAlignment = TextAlignment.Left;
                this._ContentLabelTipoPack.FontSize = 12;
                this._ContentLabelTipoPack.Foreground = new SolidColorBrush(Colors.White);

                // Children with equal ZIndex draw in insertion order. The badge, strip and marker
                // therefore sit under the labels, the pack name draws over its badge, and the
                // delete button, added last, is on top.
                this._ContentCanvas.Children.Add(_ContentPackItem);
                this._ContentCanvas.Children.Add(_ContentModificadores);
                this._ContentCanvas.Children.Add(_ContentTextoCocina);
                this._ContentCanvas.Children.Add(this._ContentLabelUnidades);
                this._ContentCanvas.Children.Add(this._ContentLabelUnidadesDecimales);
                this._ContentCanvas.Children.Add(this._ContentLabelArticulo);
                this._ContentCanvas.Children.Add(this._ContentLabelPrecioUnitario);
                this._ContentCanvas.Children.Add(this._ContentLabelPrecioTotal);
                this._ContentCanvas.Children.Add(this._ContentLabelDescuento);
                this._ContentCanvas.Children.Add(this._ContentLabelTipoPack);
                this._ContentCanvas.Children.Add(this._ContentButtonDelete);
            }
        }
        /// <summary>
        /// Override: InitializeStyle - Inicializa los estilos del elemento
        /// </summary>
        protected override void InitializeStyle()
        {
            // Before ComponentInitialized is true the controls are not on the canvas yet, so both
            // the base style and the arrangement are skipped.
            if (ComponentInitialized)
            {
                base.InitializeStyle();

                ArrangeChildElements();
            }
        }
        /// <summary>
        /// Override: ArrangeChildElements - Posiciona los controles hijos.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            // Any exception is swallowed, and the steps after the failing one are skipped for this
            // call.
            try
            {
                // The canvas is the border's inner area, using twice the left border thickness; a
                // 40 high border with thickness 1 gives a 38 high canvas.
                this._ContentCanvas.Height = this._ContentBorder.Height - this.ElementBorderThickness.Left * 2;
                if (ItemTicketLinea != null)
                {
                    // Pack rows shrink the border by 20 px for the indent. This repeats what
                    // ShowTipoLinea sets, so a later re-arrange keeps the indent.
                    if (ItemTicketLinea.Tipo == "3")
                    {
                        this._ContentBorder.Width = this.Width - 20;
                        this._ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                    }
                    else
                    {
                        this._ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                    }
                }
                else
                {
                    this._ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
                }

                // The thumbnail is 36 by 34, fitting inside the 38 px canvas at offset 2.
                this._ContentImage.Width = 36;
                this._ContentImage.Height = 34;
                //
                this._ContentLabelUnidades.Padding = new Thickness(0);
                this._ContentLabelUnidades.Width = 62;
                this._ContentLabelUnidades.Height = 20;
                //  
                this._ContentLabelUnidadesDecimales.Padding = new Thickness(0);
                this._ContentLabelUnidadesDecimales.Width = 50;
                this._ContentLabelUnidadesDecimales.Height = 20;
                //  
                this._ContentLabelArticulo.Padding = new Thickness(0);
                this._ContentLabelArticulo.Width = 120;
                this._ContentLabelArticulo.Height = 16;
                this._ContentLabelArticulo.MaxHeight = 20;
                // 
                this._ContentLabelPrecioUnitario.Padding = new Thickness(0);
                this._ContentLabelPrecioUnitario.Width = 100;
                this._ContentLabelPrecioUnitario.Height = 20;
                // 
                this._ContentLabelPrecioTotal.Padding = new Thickness(0);
                this._ContentLabelPrecioTotal.Width = 100;
                this._ContentLabelPrecioTotal.Height = 20;
                // 
                this._ContentLabelDescuento.Padding = new Thickness(0);
                this._ContentLabelDescuento.Width = 100;
                this._ContentLabelDescuento.Height = 20;

                _ContentLabelTipoPack.Padding = new Thickness(0);
                _ContentLabelTipoPack.Width = 60;
                _ContentLabelTipoPack.Height = 20;

                this._ContentButtonDelete.Width = 60;
                this._ContentButtonDelete.Height = 30;
                // 
                this._ContentButtonDelete.Content = gsLanguaje.GetLanguajeString("Borrar");
                this._ContentButtonDelete.Style = (Style)gsDictionaryManager.Resource("gsDeleteButton");

                this._ContentModificadores.Width = 5;
                // The modifier strip and pack badge take the full canvas height, so they follow
                // any change to the row height on the next arrange.
                this._ContentModificadores.Height = this._ContentCanvas.Height;

                this._ContentTextoCocina.Width = 14;
                this._ContentTextoCocina.Height = 14;

                _ContentPackItem.Width = 70;
                _ContentPackItem.Height = _ContentCanvas.Height;

                // Default layout: units and prices on the top line, the name at y 18 below them,
                // and the total on the right at y 17.
                PosicionaLeftTop(this._ContentImage, 2, 2);
                PosicionaLeftTop(this._ContentLabelUnidades, 28, 2);
                PosicionaLeftTop(this._ContentLabelUnidadesDecimales, 92, 4);
                PosicionaLeftTop(this._ContentLabelPrecioUnitario, 145, 2);
                PosicionaLeftTop(this._ContentLabelArticulo, 45, 18);
                PosicionaLeftTop(this._ContentLabelDescuento, 150, 2);
                PosicionaLeftTop(this._ContentLabelPrecioTotal, 150, 17);
                // Right-aligns the delete button 8 px inside the row and centres it vertically;
                // for a 300 by 40 row it lands at x 232, y 5.
                PosicionaLeftTop(this._ContentButtonDelete, this.Width - this._ContentButtonDelete.Width - 8, this.Height / 2 - this._ContentButtonDelete.Height / 2);
                PosicionaLeftTop(this._ContentModificadores, _ContentCanvas.Width - 5, 0);
                PosicionaLeftTop(this._ContentTextoCocina, _ContentCanvas.Width - 14, 0);
                PosicionaLeftTop(this._ContentPackItem, 0,0);
                PosicionaLeftTop(this._ContentLabelTipoPack, 3, 7);
                // Pack rows reposition the border and the units and name labels to the indented
                // one-line layout, overriding the defaults set just above.
                if (ItemTicketLinea != null && ItemTicketLinea.Tipo == "3")
                {
                    PosicionaLeftTop(this._ContentBorder, 20, 0);
                    PosicionaLeftTop(this._ContentLabelUnidades, this._ContentCanvas.Width - 125 - 62 - 5, 7);
                    PosicionaLeftTop(this._ContentLabelArticulo, this._ContentCanvas.Width - 125, 7);

                    PosicionaLeftTop(this._ContentModificadores, _ContentCanvas.Width - 5, 0);
                    PosicionaLeftTop(this._ContentTextoCocina, _ContentCanvas.Width - 14, 0);
                    PosicionaLeftTop(_ContentPackItem, 0, 0);
                }

                // Existing supplement and modifier rows are repositioned with the stored counts,
                // so they follow a new canvas width without being rebuilt.
                for (int i = 0; i < NumSuplementosAnterior; i++)
                {
                    PosicionaLeftTop(this._ContentLabelSuplementosNombre[i], _ContentCanvas.Width - 200, 36 + (15 * i));
                    PosicionaLeftTop(this._ContentLabelSuplementosImporte[i], _ContentCanvas.Width - 68, 36 + (15 * i));
                }
                for (int i = 0; i < NumModificadoresAnterior; i++)
                {
                    if (ItemTicketLinea != null)
                    {
                        if (ItemTicketLinea.Tipo == "3")
                        {
                            // The same offsets as ShowModificadores, using NumSuplementosAnterior
                            // because these rows sit below the supplement rows currently on the
                            // canvas.
                            PosicionaLeftTop(this._ContentLabelModificadoresNombre[i], _ContentCanvas.Width - 125, 26 + (15 * NumSuplementosAnterior) + (15 * i));
                        }
                        else
                        {
                            PosicionaLeftTop(this._ContentLabelModificadoresNombre[i], _ContentCanvas.Width - 200, 36 + (15 * NumSuplementosAnterior) + (15 * i));
                        }
                    }
                    else
                    {
                        PosicionaLeftTop(this._ContentLabelModificadoresNombre[i], _ContentCanvas.Width - 200, 36 + (15 * NumSuplementosAnterior) + (15 * i));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Override: RenderImage - Pinta el elemento
        /// </summary>
        protected override void RenderImage()
        {
            // Nothing is painted until StyleInitialized is true.
            if (StyleInitialized)
            {
                #region Estilo en función de estado
                // A disabled row always gets the disabled look, whatever its drag or selection
                // state.
                if (!IsEnabled)
                {
                    RenderImageDisabled();
                }
                else
                {
                    switch (dragState)
                    {
                        case DragStateEnum.Normal:// Si el estado es normal
                            if (itemSelected) //Si está Seleccionado
                            {
                                // A selected row shows the orange selection look only in the three
                                // selection modes; in any other mode it is painted as normal.
                                if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE || this.GridViewMode == gsEnum.ButtonsGridModeEnum.Selection || this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                                {
                                    RenderImageSelected();
                                }
                                else
                                {
                                    RenderImageNormal();
                                }
                            }
                            else //Si no está Seleccionado
                            {
                                RenderImageUnselected();
                            }
                            break;
                        // Drag states other than Normal and Drag leave the current background
                        // unchanged.
                        case DragStateEnum.Drag: // Si el estado es Drag
                            RenderImageDragging();
                            break;
                    }
                }
                #endregion
                #region Renderizar el botón - Delete
                // The delete button's visibility follows Deleting on every repaint, independent of
                // the background state.
                if (Deleting) //Si el contenido mostrado es un botón de borrado
                {
                    _ContentButtonDelete.Visibility = Visibility.Visible;
                }
                else //Ocultamos el botón
                {
                    _ContentButtonDelete.Visibility = Visibility.Hidden;
                }
                #endregion
            }
        }
        /// <summary>
        /// Override: RenderImageNormal - Pinta el estado Normal del elemento
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1F;
                // The highlight set by ResaltarElemento takes priority over Edit mode, giving a
                // navy border and the highlight palette.
                if (!this.resaltarelemento)
                {
                    this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                    this._ContentBorder.BorderBrush = ElementBorderBrush;
                    // Edit mode swaps in the orange editing palette.
                    if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.Edit)
                    {
                        this.elementBackground = this.lgb_Editing;
                        this._ContentBorder.Background = ElementBackground;
                    }
                    else
                    {
                        this.elementBackground = this.lgb_Normal;
                        this._ContentBorder.Background = ElementBackground;
                    }
                }
                else
                {
                    // The highlighted look: a navy border with the lgb_Resaltado gradient.
                    this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Navy);
                    this._ContentBorder.BorderBrush = ElementBorderBrush;
                    this.elementBackground = this.lgb_Resaltado;
                    this._ContentBorder.Background = ElementBackground;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Override: RenderImageSelected - Pinta el estado Seleccionado del elemento
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1F;
                // The selected look: an orange RGB border over the white-to-grey selected palette.
                this.elementBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
                this._ContentBorder.BorderBrush = ElementBorderBrush;
                this.elementBackground = this.lgb_Selected;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Override: RenderImageUnselected - Pinta el estado No-Seleccionado del elemento
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1F;
                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                // Sets the opacity of a new transparent brush, so the border stays invisible
                // either way.
                this.elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = ElementBorderBrush;
                this.elementBackground = this.lgb_Normal;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Override: RenderImageDragging - Pinta el estado Arrastrando del elemento
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1F;
                this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = ElementBorderBrush;
                this.elementBackground = this.lgb_Dragging;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Override: RenderImageDisabled - Pinta el estado Deshabilitado del elemento
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                // A disabled row is drawn at half opacity with the normal palette and no border.
                this.Opacity = 0.5F;
                this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = ElementBorderBrush;
                this.elementBackground = this.lgb_Normal;
                this._ContentBorder.Background = ElementBackground;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Override: SetStyleClick - Estilo de elemento Clickado
        /// </summary>
        protected override void SetStyleClick()
        {
            // The base click style runs first, then the selected look is applied on top.
            base.SetStyleClick();

            this.elementBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
            this._ContentBorder.BorderBrush = ElementBorderBrush;
            this.elementBackground = this.lgb_Selected;
            this._ContentBorder.Background = ElementBackground;
        }
        /// <summary>
        /// Override: SetStyleClickHold - Estilo de elemento En proceso de eliminar
        /// </summary>
        protected override void SetStyleClickHold()
        {
            // The click-and-hold look reuses the green dragging border and palette.
            base.SetStyleClickHold();
            this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
            this._ContentBorder.BorderBrush = ElementBorderBrush;
            this.elementBackground = this.lgb_Dragging;
            this._ContentBorder.Background = ElementBackground;
        }
        /// <summary>
        /// Botón de borrado - MouseLeftButtonUp - Cancela la eliminación
        /// </summary>
        /// <param name="sender">Control sobre el que se produce el evento</param>
        /// <param name="e">Parámetros del evento</param>
        private void _ContentImageDelete_MouseLeftButtonUp(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Releasing restores the button's full scale, passes the event to the base handler,
            // and marks it handled so it does not route further.
            this.Set_DELETE_StyleNormal();
            base.OnMouseLeftButtonUp(e);
            e.Handled = true;
        }
        /// <summary>
        /// Botón de borrado - MouseLeftButtonDown - Se está pendiente de eliminar
        /// </summary>
        /// <param name="sender">Control sobre el que se produce el evento</param>
        /// <param name="e">Parámetros del evento</param>
        private void _ContentImageDelete_MouseLeftButtonDown(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Pressing shrinks the button slightly as press feedback before the base handler runs.
            this.Set_DELETE_StyleSelected();
            base.OnMouseLeftButtonDown(e);
            e.Handled = true;
        }
        /// <summary>
        /// Botón de borrado - MouseLeave - Sale del bóton fuera de lo que está permitido
        /// </summary>
        /// <param name="sender">Control sobre el que se produce el evento</param>
        /// <param name="e">Parámetros del evento</param>
        private void _ContentImageDelete_MouseLeave(Object sender, MouseEventArgs e)
        {
            // Leaving the button while pressed restores its size, so a press that drifts off the
            // button does not stay shrunk.
            this.Set_DELETE_StyleNormal();
            e.Handled = true;
        }


        protected virtual void Set_DELETE_StyleSelected()
        {
            // Shrinks the delete button from scale 1 to 0.95 over 100 ms, easing in for the first
            // 40 % and out for the last 60 %.
            DoubleAnimation da = new DoubleAnimation();
            this._Completed3 = false;
            da.Completed += new EventHandler(this.annSize_Completed3);
            da.From = 1;
            da.To = 0.95;
            da.AccelerationRatio = 0.4;
            da.DecelerationRatio = 0.6;
            da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            da.AutoReverse = false;
            da.RepeatBehavior = new RepeatBehavior(1);
            // A new ScaleTransform is installed on every call, centred on the button, so the
            // animation always starts from its From value rather than the previous scale.
            ScaleTransform st = new ScaleTransform();
            this._ContentButtonDelete.RenderTransform = st;
            st.CenterX = this._ContentButtonDelete.Width / 2;
            st.CenterY = this._ContentButtonDelete.Height / 2;
            // The same animation drives both axes, so the button shrinks uniformly.
            st.BeginAnimation(ScaleTransform.ScaleXProperty, da,HandoffBehavior.Compose);
            st.BeginAnimation(ScaleTransform.ScaleYProperty, da,HandoffBehavior.Compose);
        }
        /// <summary>
        /// Marks the shrink animation as finished; Set_DELETE_StyleSelected sets it back to false
        /// before starting a new one.
        /// </summary>
        private void annSize_Completed3(object sender, EventArgs e)
        {
            if (!_Completed3)
            {
                _Completed3 = true;
            }
        }
        protected virtual void Set_DELETE_StyleNormal()
        {
            // The reverse animation from 0.95 back to 1, with the same timing and easing as the
            // press.
            DoubleAnimation da = new DoubleAnimation();
            this._Completed = false;
            da.Completed += new EventHandler(this.annSize_Completed);
            da.From = 0.95;
            da.To =1;
            da.AccelerationRatio = 0.4;
            da.DecelerationRatio = 0.6;
            da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            da.AutoReverse = false;
            da.RepeatBehavior = new RepeatBehavior(1);
            ScaleTransform st = new ScaleTransform();
            this._ContentButtonDelete.RenderTransform = st;
            st.CenterX = this._ContentButtonDelete.Width / 2;
            st.CenterY = this._ContentButtonDelete.Height / 2;
            st.BeginAnimation(ScaleTransform.ScaleXProperty, da,HandoffBehavior.Compose);
            st.BeginAnimation(ScaleTransform.ScaleYProperty, da, HandoffBehavior.Compose);
        }
        /// <summary>
        /// Marks the restore animation as finished; Set_DELETE_StyleNormal resets it at the start.
        /// </summary>
        private void annSize_Completed(object sender, EventArgs e)
        {
            if (!_Completed)
            {
                _Completed = true;
            }
        }

        private bool _Completed;
        private bool _Completed3;

        #endregion
        #endregion

        #region Destacar ELemento
        /// <summary>
        /// Highlight flag read by RenderImageNormal; set by ResaltarElemento and cleared by
        /// NormalizarElemento.
        /// </summary>
        bool resaltarelemento = false;
        public void ResaltarElemento()
        {
            // Navy and the dragging palette are painted immediately, then RenderImage repaints
            // from state. A normal-state, unselected row ends up with the unselected look, a
            // selected row outside the selection modes gets the navy highlight palette, and one in
            // a selection mode gets the selected look.
            this.resaltarelemento = true;
            this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Navy);
            this._ContentBorder.BorderBrush = ElementBorderBrush;
            this.elementBackground = this.lgb_Dragging;
            this._ContentBorder.Background = ElementBackground;
            this.RenderImage();
        }

        public void NormalizarElemento()
        {
            // Clears the highlight and paints the transparent border and normal palette at once;
            // RenderImage then applies whatever the current state calls for.
            this.resaltarelemento = false;
            this.elementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentBorder.BorderBrush = ElementBorderBrush;
            this.elementBackground = this.lgb_Normal;
            this._ContentBorder.Background = ElementBackground;
            this.RenderImage();
        }
        #endregion
    }
}
