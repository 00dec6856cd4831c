/*
 * Shows one grid row as a fixed-layout card bound to a persistence record: a name label,
 * currency-formatted amounts, an optional image decoded from bytes, and a delete button. Assigning
 * ItemTicketLineaPago subscribes to the record's change event and refreshes the row at once, so
 * each raised TicketPagoRecordChanged repaints the labels, raises OnBeforeAnnimateModificaction
 * and tints the name label until ResetAnnimateModification. The base class drives
 * InitializeLayout, InitializeStyle, ArrangeChildElements and RenderImage, which act only once
 * ComponentInitialized or StyleInitialized is true. RenderImage picks border and background from
 * enabled state, drag state, selection and grid mode, and controls delete-button visibility.
 */
using System;
using System.Security.Permissions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace pellaVo.WPF
{
    public class gsGridViewItemLineaPago : gsGridViewItem
    {
        #region Items de la Clase

        private System.Windows.Media.Brush elementTextColor;

        private System.Windows.Media.ImageSource itemImage;

        /// <summary>
        /// The bound record; null until the ItemTicketLineaPago setter runs, so SetLineaOrder,
        /// RenderImage and RenderImageNormal each check for null before reading it.
        /// </summary>
        private Persistence.gsTicketPago itemTicketLineaPago;

        /// <summary>
        /// Setting the color reruns InitializeStyle, which rearranges and repaints the children;
        /// before the component is initialized that call does nothing.
        /// </summary>
        public Brush ElementTextColor
        {
            get { return elementTextColor; }
            set
            {
                elementTextColor = value;
                InitializeStyle();
            }
        }
        public System.Windows.Media.ImageSource ItemImage
        {
            get { return itemImage; }
            // Pushes the new source to the image control and then repaints through SetImage;
            // assigning null clears the picture shown.
            set
            {
                this.itemImage = value;
                if (_ContentImage != null)
                {
                    _ContentImage.Source = this.itemImage;
                }
                SetImage();
            }
        }

        public Persistence.gsTicketPago ItemTicketLineaPago
        {
            get { return itemTicketLineaPago; }
            // The value must not be null, because the setter subscribes to its change event
            // straight away and would throw a NullReferenceException.
            set
            {
                itemTicketLineaPago = value;
                itemTicketLineaPago.TicketPagoRecordChanged += new Persistence.gsTicketPago.gsTicketPagoHandler(itemTicketLineaPago_TicketLineaPagoRecordChanged);
                // Runs the change handler once directly with a null sender so the row shows the
                // record's data without waiting for a change; the handler never reads its sender.
                itemTicketLineaPago_TicketLineaPagoRecordChanged(null);
            }
        }

        /// <summary>
        /// A mode change only needs a repaint, since RenderImage and RenderImageNormal both branch
        /// on GridViewMode.
        /// </summary>
        protected override void SetGridViewMode()
        {
            RenderImage();
        }
        /// <summary>
        /// Left empty because the labels are filled from the bound record in the change handler,
        /// not from the base item text.
        /// </summary>
        protected override void SetText()
        {
        }
        private void SetImage()
        {
            RenderImage();
        }

        /// <summary>
        /// Copies the grid position into the record's Linea so the record's line number follows the
        /// row when it is reordered; with no record bound nothing happens.
        /// </summary>
        protected override void SetLineaOrder()
        {
            if (ItemTicketLineaPago != null)
            {
                ItemTicketLineaPago.Linea = ItemOrder;
            }
        }
        #endregion

        #region metodos.
        /// <summary>
        /// Refreshes labels and image from the bound record, then flags the row as modified; it
        /// runs for the initial assignment and for every later change event.
        /// </summary>
        private void itemTicketLineaPago_TicketLineaPagoRecordChanged(Persistence.gsTicketPago sender)
        {
            // Columna Concepto
            _ContentLabelFormaDePago.Content = ItemTicketLineaPago.MedioPago_Nombre;

            // The "C" format uses the current culture, so an Importe of 12.5 shows as "$12.50"
            // under en-US and as "12,50 €" under es-ES.
            _ContentLabelImporteDivisa.Content = ItemTicketLineaPago.Importe.ToString("C");

            _ContentLabelImporteTotal.Content = ItemTicketLineaPago.TotalRecibido.ToString("C");

            // Image bytes are copied with ToArray into a second stream that the BitmapImage reads
            // between BeginInit and EndInit; the first stream is disposed afterwards, and null
            // bytes clear the image instead.
            if (ItemTicketLineaPago.MedioPago_Imagen != null)
            {
                System.IO.MemoryStream valorblobmemorystream = new System.IO.MemoryStream(ItemTicketLineaPago.MedioPago_Imagen);
                BitmapImage myBitmapImage = new BitmapImage();
                myBitmapImage.BeginInit();
                myBitmapImage.StreamSource = new System.IO.MemoryStream(valorblobmemorystream.ToArray());
                myBitmapImage.EndInit();
                ItemImage = myBitmapImage;
                valorblobmemorystream.Dispose();
            }
            else
            {
                ItemImage = null;
            }

            // Called on every refresh, including the first one from the setter, so a newly bound
            // row also starts tinted.
            AnnimateModification();
        }

        /// <summary>
        /// Raises OnBeforeAnnimateModificaction before tinting, so subscribers run first and can,
        /// for example, reset other rows; the light green stays on the name label until
        /// ResetAnnimateModification is called.
        /// </summary>
        protected void AnnimateModification()
        {
            BeforeAnnimateModificaction(this);

            if (_ContentLabelFormaDePago != null)
            {
                this._ContentLabelFormaDePago.Background = (new SolidColorBrush(Colors.LightGreen));
            }
        }

        /// <summary>
        /// Signature of the event raised just before a row marks itself as modified; the sender is
        /// always this row.
        /// </summary>
        public delegate void BeforeAnnimateModificactionHandler(gsGridViewItemLineaPago sender);
        public event BeforeAnnimateModificactionHandler OnBeforeAnnimateModificaction;
        /// <summary>
        /// Ignores its own sender argument and passes this row to subscribers; with no subscribers
        /// nothing is raised.
        /// </summary>
        private void BeforeAnnimateModificaction(object sender)
        {
            if (OnBeforeAnnimateModificaction != null)
            {
                OnBeforeAnnimateModificaction(this);
            }
        }

        /// <summary>
        /// Removes the modification tint by setting the name label back to a transparent
        /// background.
        /// </summary>
        public void ResetAnnimateModification()
        {
            if (_ContentLabelFormaDePago != null)
            {
                this._ContentLabelFormaDePago.Background = (new SolidColorBrush(Colors.Transparent));
            }
        }

        /// <summary>
        /// Splits p into the part before and the part after the current culture's decimal
        /// separator, parsing each as a decimal. With "." as separator, 12.5 gives i = 12 and d =
        /// 5, and -3.25 gives i = -3 and d = 25; the digits after the separator are read as a whole
        /// number, so 12.05 also gives d = 5.
        /// </summary>
        private void BreakNumber(decimal p, out decimal i, out decimal d)
        {
            string sp = p.ToString();
            string separador = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string separadorM = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;

            int c = sp.IndexOf(separador);
            sp.Replace(separadorM, "");

            if (c >= 0)
            {
                i = decimal.Parse(sp.Substring(0, c));
                d = decimal.Parse(sp.Substring(c + 1));
            }
            else
            {
                // With no separator the whole string is parsed; if that parse fails, i is left at
                // 0 and d is always 0.
                decimal.TryParse(sp, out i);
                d = new decimal(0);
            }
        }
        #endregion


        #region Recursos Graficos.
        /// <summary>
        /// Backgrounds built once in the constructor and reassigned by the render methods; Normal,
        /// Selected and Dragging share the same white-to-light-gray stops, while Editing runs from
        /// orange to dark orange.
        /// </summary>
        private LinearGradientBrush lgb_Normal;  
        private LinearGradientBrush lgb_Selected;  
        private LinearGradientBrush lgb_Dragging;  
        private LinearGradientBrush lgb_Editing;
        private LinearGradientBrush lgb_NotDelete;
        #endregion

        #region Controles del Componente

        /// <summary>
        /// Child controls are created in the constructor so they exist before layout;
        /// InitializeLayout adds them to the base canvas and ArrangeChildElements sizes and places
        /// them.
        /// </summary>
        Label _ContentLabelDivisa;

        Label _ContentLabelFormaDePago;

        Label _ContentLabelImporteDivisa;
        Label _ContentLabelImporteTotal;
        Image _ContentImage;
        Button _ContentButtonDelete;
        #endregion

        /// <summary>
        /// Fixes the row height at 40, which ArrangeChildElements relies on to centre the 30-high
        /// delete button at a top of 40/2 - 30/2 = 5.
        /// </summary>
        public gsGridViewItemLineaPago()
        {
            Height = 40;

            elementTextColor = new SolidColorBrush(Colors.Black);
            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderCornerRadius = new CornerRadius(5);
            elementBorderThickness = new Thickness(1);

            lgb_Normal = new LinearGradientBrush();
            lgb_Normal.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGray, 1));

            lgb_Selected = new LinearGradientBrush();
            lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1));

            lgb_Dragging = new LinearGradientBrush();
            lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightGray, 1));

            lgb_Editing = new LinearGradientBrush();
            lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
            lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));

            elementBackground = lgb_Normal;
            // Rows start selected, so in a selection grid mode the first paint already uses the
            // selected border.
            itemSelected = true;

            _ContentImage = new Image();
            _ContentButtonDelete = new Button();
            // A click only raises OnLineaCobroDelete; removing the row and its record is left to
            // the subscriber.
            _ContentButtonDelete.Click += new RoutedEventHandler(_ContentButtonDelete_Click);
            _ContentLabelDivisa = new Label();
            _ContentLabelFormaDePago = new Label();
            _ContentLabelImporteDivisa = new Label();
            _ContentLabelImporteTotal = new Label();
            this.RenderTransform = new ScaleTransform();
        }


        public delegate void LineaCobroDeleteHandler(gsGridViewItemLineaPago sender);
        public event LineaCobroDeleteHandler OnLineaCobroDelete;
        /// <summary>
        /// Passes this row to any subscriber; with no subscribers the click does nothing.
        /// </summary>
        private void _ContentButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (OnLineaCobroDelete != null)
            {
                OnLineaCobroDelete(this);
            }
        }

        /// <summary>
        /// Copies the base item state fields from org, but not the bound record, image, colors or
        /// event subscribers, and resets prepared to false.
        /// </summary>
        public gsGridViewItemLineaPago(gsGridViewItemLineaPago org)
            : this()
        {
            this.itemCodigo = org.itemCodigo;
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.prepared = false;
        }

        #region implementacion
        /// <summary>
        /// Runs only after the component is initialized; the base call comes first because it
        /// builds _ContentCanvas, which the children are then added to. The image is added before
        /// the labels and button, so in the canvas it is drawn beneath them.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized == true)
            {
                // La GridViewImageItem se basa en todas sus propiedades para crear un contenido grafico y uno estatico
                base.InitializeLayout();

                this._ContentCanvas.Children.Add(this._ContentImage);

                this._ContentLabelDivisa.Background = (new SolidColorBrush(Colors.Transparent));
                this._ContentLabelDivisa.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
                this._ContentLabelDivisa.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                this._ContentLabelDivisa.FontSize = 12;
                this._ContentLabelDivisa.FontWeight = FontWeights.Bold;

                this._ContentLabelFormaDePago.Background = (new SolidColorBrush(Colors.Transparent));
                this._ContentLabelFormaDePago.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
                this._ContentLabelFormaDePago.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                this._ContentLabelFormaDePago.FontSize = 16;
                this._ContentLabelFormaDePago.FontWeight = FontWeights.Bold;

                this._ContentLabelImporteDivisa.Background = (new SolidColorBrush(Colors.Transparent));
                this._ContentLabelImporteDivisa.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
                this._ContentLabelImporteDivisa.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                this._ContentLabelImporteDivisa.FontSize = 12;

                this._ContentLabelImporteTotal.Background = (new SolidColorBrush(Colors.Transparent));
                this._ContentLabelImporteTotal.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
                this._ContentLabelImporteTotal.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                this._ContentLabelImporteTotal.FontSize = 16;
                this._ContentLabelImporteTotal.Foreground = (new SolidColorBrush(Colors.Navy));
                this._ContentLabelImporteTotal.FontWeight = FontWeights.Bold;

                this._ContentCanvas.Children.Add(this._ContentLabelFormaDePago);
                this._ContentCanvas.Children.Add(this._ContentLabelImporteTotal);
                this._ContentCanvas.Children.Add(this._ContentButtonDelete);

                // Paints the initial state once the children are on the canvas.
                this.RenderImage();

            }
        }
        /// <summary>
        /// Rearranges first so sizes and positions are set before RenderImage applies the
        /// background and border for the current state.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized == true)
            {
                // La GridViewImageItem se basa en todas sus propiedades para crear un contenido grafico y uno estatico
                base.InitializeStyle();

                this.ArrangeChildElements();
                this.RenderImage();
            }
        }

        /// <summary>
        /// Sizes the canvas inside the border by subtracting twice the left border thickness from
        /// both width and height, so a 200 x 40 border with thickness 1 gives a 198 x 38 canvas.
        /// Any exception is swallowed, leaving the controls as they were.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                this._ContentCanvas.Width = this._ContentBorder.Width - (this.ElementBorderThickness.Left * 2);
                this._ContentCanvas.Height = this._ContentBorder.Height - (this.ElementBorderThickness.Left * 2);
 
                this._ContentImage.Width = 36;
                this._ContentImage.Height = 36;

                this._ContentLabelDivisa.Padding = new Thickness(0);
                this._ContentLabelDivisa.Width = 62;
                this._ContentLabelDivisa.Height = 20;

                this._ContentLabelFormaDePago.Padding = new Thickness(0);
                this._ContentLabelFormaDePago.Width = 120;
                this._ContentLabelFormaDePago.Height = 20;
                this._ContentLabelFormaDePago.MaxHeight = 20;

                this._ContentLabelImporteDivisa.Padding = new Thickness(0);
                this._ContentLabelImporteDivisa.Width = 100;
                this._ContentLabelImporteDivisa.Height = 20;

                this._ContentLabelImporteTotal.Padding = new Thickness(0);
                this._ContentLabelImporteTotal.Width = 100;
                this._ContentLabelImporteTotal.Height = 20;

                this._ContentButtonDelete.Width = 60;
                this._ContentButtonDelete.Height = 30;

                // The button caption comes from the language lookup and its look from the shared
                // resource dictionary, so both follow the loaded language and resources.
                this._ContentButtonDelete.Content = gsLanguaje.GetLanguajeString("Borrar");
                this._ContentButtonDelete.Style = gsDictionaryManager.Resource("gsDeleteButton") as Style;

                //---------------------------------------------------------------------------------
                // Posiciona los controles
                //---------------------------------------------------------------------------------                

                this.PosicionaLeftTop(this._ContentImage, 2, 2);
                // The name label at left 45 sits just right of the 36-wide image placed at left 2,
                // and the total label at 160 follows the 120-wide name label.
                this.PosicionaLeftTop(this._ContentLabelDivisa, 28, 2);
                this.PosicionaLeftTop(this._ContentLabelImporteDivisa, 145, 2);
                this.PosicionaLeftTop(this._ContentLabelFormaDePago, 45, 10);
                this.PosicionaLeftTop(this._ContentLabelImporteTotal, 160, 10);

                // Right-aligns the delete button 8 units from the row edge and centres it
                // vertically; with Width 300 and Height 40 it lands at left 300 - 60 - 8 = 232 and
                // top 5.
                this.PosicionaLeftTop(this._ContentButtonDelete, (this.Width - this._ContentButtonDelete.Width) - 8, (this.Height / 2) - (this._ContentButtonDelete.Height / 2));

            }
            catch
            {

            }

        }
        /// <summary>
        /// Does nothing until the style is initialized. A disabled row always uses the disabled
        /// look; otherwise a selected row shows the selected look only in the three selection modes
        /// and the normal look in the rest, and any drag state other than Normal or Drag leaves the
        /// current look unchanged.
        /// </summary>
        protected override void RenderImage()
        {
            if (this.StyleInitialized == true)
            {


                if (this.IsEnabled == false)
                {
                    this.RenderImageDisabled();
                }
                else
                {
                    switch (this.dragState)
                    {
                        case DragStateEnum.Normal:
                            if (itemSelected)
                            {
                                if (GridViewMode == gsEnum.ButtonsGridModeEnum.Selection
                                    || GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS
                                    || GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE)
                                {
                                    this.RenderImageSelected();
                                }
                                else
                                {
                                    this.RenderImageNormal();
                                }
                            }
                            else
                            {
                                this.RenderImageUnselected();
                            }
                            break;
                        case DragStateEnum.Drag:
                            this.RenderImageDragging();
                            break;
                        default:
                            break;
                    }

                }
                // The delete button shows only while Deleting is true, and is hidden for a bound
                // record whose Estado is "T"; with no record bound it is shown.
                if (this.Deleting == true)
                {
                    if (ItemTicketLineaPago != null)
                    {
                      if (! (ItemTicketLineaPago.Estado == "T"))
                      {
                          _ContentButtonDelete.Visibility = System.Windows.Visibility.Visible;
                      }
                      else
                      {
                          _ContentButtonDelete.Visibility = System.Windows.Visibility.Hidden;
                      }
                    }
                    else
                    {
                        _ContentButtonDelete.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    this._ContentButtonDelete.Visibility = System.Windows.Visibility.Hidden;
                }



            }
        }
        /// <summary>
        /// In Edit mode the background is always the orange editing gradient; otherwise the same
        /// orange marks a record whose Estado is "T", and the gray normal gradient is used for
        /// other records or when no record is bound.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                switch (this.GridViewMode)
                {
                    case gsEnum.ButtonsGridModeEnum.Edit:
                        elementBackground = lgb_Editing;
                        this._ContentBorder.Background = this.ElementBackground;
                        break;
                    default:
                        // Si la Fline de cobro esta anulada se cambia el fondo.
                        if (ItemTicketLineaPago != null)
                        {
                            if (ItemTicketLineaPago.Estado == "T")
                            {
                                elementBackground = lgb_Editing;
                                this._ContentBorder.Background = this.ElementBackground;
                            }
                            else
                            {

                                elementBackground = lgb_Normal;
                                this._ContentBorder.Background = this.ElementBackground;
                            }
                        }
                        else
                        {
                            elementBackground = lgb_Normal;
                            this._ContentBorder.Background = this.ElementBackground;
                        }
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the RGB 245,130,32 border, the same one SetStyleClick applies; since lgb_Selected
        /// has the same stops as lgb_Normal, the border is what sets a selected row apart.
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Color.FromRgb((byte)245, (byte)130, (byte)32));
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = lgb_Selected;
                this._ContentBorder.Background = this.ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the border and restores the normal gradient for a row that is not selected.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            //cuando no la ha seleccionado tocar

            try
            {


                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                elementBorderBrush.Opacity = 0.3;
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = lgb_Normal;
                this._ContentBorder.Background = this.ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks a row being dragged with a green border over the dragging gradient, matching the
        /// look SetStyleClickHold applies.
        /// </summary>
        protected override void RenderImageDragging()
        {
            //cuando la selecciona
            try
            {
                this.Opacity = 1;

                elementBorderBrush = new SolidColorBrush(Colors.Green);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = lgb_Dragging;
                this._ContentBorder.Background = this.ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Halves the row's opacity and resets border and background to the normal look.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                this.Opacity = 0.5;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                this._ContentBorder.BorderBrush = this.ElementBorderBrush;
                elementBackground = lgb_Normal;
                this._ContentBorder.Background = this.ElementBackground;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the base click style first and then overrides border and background with the
        /// same look RenderImageSelected uses.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            elementBorderBrush = new SolidColorBrush(Color.FromRgb((byte)245, (byte)130, (byte)32));
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            elementBackground = lgb_Selected;
            this._ContentBorder.Background = this.ElementBackground;

        }

        /// <summary>
        /// Applies the base click-and-hold style first and then overrides it with the green
        /// dragging look.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            elementBorderBrush = new SolidColorBrush(Colors.Green);
            this._ContentBorder.BorderBrush = this.ElementBorderBrush;
            elementBackground = lgb_Dragging;
            this._ContentBorder.Background = this.ElementBackground;
        }
        #endregion

        #region animacion delete
        /// <summary>
        /// Restores the delete button's scale, passes the event to the base handler and marks it
        /// handled so it does not bubble further.
        /// </summary>
        private void _ContentImageDelete_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_DELETE_StyleNormal();
            base.OnMouseLeftButtonUp(e);
            e.Handled = true;
        }

        /// <summary>
        /// Shrinks the delete button on press, passes the event to the base handler and marks it
        /// handled.
        /// </summary>
        private void _ContentImageDelete_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_DELETE_StyleSelected();
            base.OnMouseLeftButtonDown(e);
            e.Handled = true;
        }

        /// <summary>
        /// Restores the scale when the pointer leaves, so a press dragged off the button does not
        /// leave it shrunk.
        /// </summary>
        private void _ContentImageDelete_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Set_DELETE_StyleNormal();
            e.Handled = true;
        }

        #region "animacion de SetFocus"

        /// <summary>
        /// Set to false when the press animation starts and to true when it completes.
        /// </summary>
        bool _Completed3;
        /// <summary>
        /// Shrinks the delete button from full size to 95% over 100 ms around its centre, which is
        /// (30, 15) for the 60 x 30 button. A fresh ScaleTransform replaces any earlier one each
        /// time, so the same animation drives both axes from a known start.
        /// </summary>
        protected virtual void Set_DELETE_StyleSelected()
        {

            System.Windows.Media.Animation.DoubleAnimation scaleAnim = new System.Windows.Media.Animation.DoubleAnimation();
            _Completed3 = false;
            scaleAnim.Completed += new EventHandler(annSize_Completed3);
            scaleAnim.From = 1;
            scaleAnim.To = 0.95;
            scaleAnim.AccelerationRatio = 0.4;
            scaleAnim.DecelerationRatio = 0.6;
            scaleAnim.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            scaleAnim.AutoReverse = false;
            scaleAnim.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

            ScaleTransform t = new System.Windows.Media.ScaleTransform();
            _ContentButtonDelete.RenderTransform = t;
            t.CenterX = _ContentButtonDelete.Width / 2;
            t.CenterY = _ContentButtonDelete.Height / 2;
            t.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleXProperty, scaleAnim, System.Windows.Media.Animation.HandoffBehavior.Compose);
            t.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleYProperty, scaleAnim, System.Windows.Media.Animation.HandoffBehavior.Compose);

        }
        /// <summary>
        /// Marks the press animation as finished; repeated completions leave the flag true.
        /// </summary>
        void annSize_Completed3(object sender, EventArgs e)
        {
            if (!_Completed3)
            {
                _Completed3 = true;
            }
        }
        /// <summary>
        /// Set to false when the release animation starts and to true when it completes.
        /// </summary>
        bool _Completed;
        /// <summary>
        /// Mirrors Set_DELETE_StyleSelected, scaling the delete button back from 95% to full size
        /// over 100 ms around its centre on a new transform.
        /// </summary>
        protected virtual void Set_DELETE_StyleNormal()
        {

            System.Windows.Media.Animation.DoubleAnimation scaleAnim = new System.Windows.Media.Animation.DoubleAnimation();
            _Completed = false;
            scaleAnim.Completed += new EventHandler(annSize_Completed);
            scaleAnim.From = 0.95;
            scaleAnim.To = 1;
            scaleAnim.AccelerationRatio = 0.4;
            scaleAnim.DecelerationRatio = 0.6;
            scaleAnim.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            scaleAnim.AutoReverse = false;
            scaleAnim.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

            ScaleTransform t = new System.Windows.Media.ScaleTransform();
            _ContentButtonDelete.RenderTransform = t;
            t.CenterX = _ContentButtonDelete.Width / 2;
            t.CenterY = _ContentButtonDelete.Height / 2;
            t.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleXProperty, scaleAnim, System.Windows.Media.Animation.HandoffBehavior.Compose);
            t.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleYProperty, scaleAnim, System.Windows.Media.Animation.HandoffBehavior.Compose);
        }
        /// <summary>
        /// Marks the release animation as finished; repeated completions leave the flag true.
        /// </summary>
        void annSize_Completed(object sender, EventArgs e)
        {
            if (!_Completed)
            {
                _Completed = true;
            }
        }
        #endregion
        #endregion
    }
}
