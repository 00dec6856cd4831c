/*
 * Shows one payment line of a gsPartePago as a row in a grid, with the payment method's name, the
 * amount as currency, the method's image and a delete button. Assigning ItemParteLineaPago
 * subscribes to the record's change event and fills the row at once. Each later change refills the
 * labels, decodes the image bytes, raises OnBeforeAnnimateModificaction and then tints the method
 * label light green until ResetAnnimateModification is called. Layout and style build on the base
 * item: InitializeLayout and InitializeStyle do nothing until ComponentInitialized, and
 * RenderImage does nothing until StyleInitialized. RenderImage picks border and background brushes
 * from the enabled state, drag state, selection and grid mode, and shows the delete button only
 * while Deleting; a click on it raises OnLineaCobroDelete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public class gsGridViewItemLineaPagoParte : gsGridViewItem
    {
        /// <summary>
        /// Text color for the row; setting it runs InitializeStyle, which re-arranges and
        /// re-renders once the component is initialized.
        /// </summary>
        private Brush elementTextColor;
        /// <summary>
        /// Image of the payment method, decoded from the record's bytes, or null when the record
        /// has none.
        /// </summary>
        private ImageSource itemImage;
        /// <summary>
        /// The payment line shown by this row; its change event drives every label refresh.
        /// </summary>
        private gsPartePago itemParteLineaPago;
        /// <summary>
        /// Background gradients, one per visual state; the editing one runs orange to dark orange
        /// and the others white to light gray.
        /// </summary>
        private LinearGradientBrush lgb_Normal;
        private LinearGradientBrush lgb_Selected;
        private LinearGradientBrush lgb_Dragging;
        private LinearGradientBrush lgb_Editing;
        private Label _ContentLabelDivisa;
        private Label _ContentLabelFormaDePago;
        private Label _ContentLabelImporteDivisa;
        private Label _ContentLabelImporteTotal;
        private Image _ContentImage;
        private Button _ContentButtonDelete;
        /// <summary>
        /// Set to true by the completion handlers of the delete-button scale animations.
        /// </summary>
        private bool _Completed;
        private bool _Completed3;

        public Brush ElementTextColor
        {
            get { return elementTextColor; }
            set
            {
                elementTextColor = value;
                // Re-applies the style so the new color takes effect; before ComponentInitialized
                // this call does nothing.
                InitializeStyle();
            }
        }
        public ImageSource ItemImage
        {
            get { return itemImage; }
            set
            {
                itemImage = value;
                // The image control is created in the constructor, so the guard only matters if
                // the setter runs during base construction.
                if (_ContentImage != null) _ContentImage.Source = itemImage;
                SetImage();
            }
        }
        public gsPartePago ItemParteLineaPago
        {
            get { return itemParteLineaPago; }
            // The record must not be null, since the handler is attached to it; the handler is
            // called once with a null sender so the labels and image fill at once, without waiting
            // for the first change.
            set { itemParteLineaPago = value; itemParteLineaPago.PartePagoRecordChanged += new gsPartePago.gsPartePagoHandler(itemParteLineaPago_ParteLineaPagoRecordChanged); itemParteLineaPago_ParteLineaPagoRecordChanged(null); }
        }

        /// <summary>
        /// A change of grid mode can switch a selected row between the selected and normal looks,
        /// so it re-renders.
        /// </summary>
        protected override void SetGridViewMode()
        {
            RenderImage();
        }
        /// <summary>
        /// Left empty because the labels are filled from the payment record in the change handler
        /// rather than from the item text.
        /// </summary>
        protected override void SetText()
        {
        }
        private void SetImage()
        {
            RenderImage();
        }
        /// <summary>
        /// Keeps the record's Linea equal to the row's position, so reordering rows renumbers the
        /// payment lines; it is skipped while no record is assigned.
        /// </summary>
        protected override void SetLineaOrder()
        {
            if (ItemParteLineaPago != null)
            {
                ItemParteLineaPago.Linea = ItemOrder;
            }
        }
        /// <summary>
        /// Ignores its sender and always reads the current ItemParteLineaPago; the labels already
        /// exist because the constructor creates them.
        /// </summary>
        private void itemParteLineaPago_ParteLineaPagoRecordChanged(gsPartePago sender)
        {
            _ContentLabelFormaDePago.Content = ItemParteLineaPago.MedioPago_Nombre;
            // Both amount labels show the same Importe, formatted as currency in the current
            // culture; under en-US, 12.5 becomes "$12.50".
            _ContentLabelImporteDivisa.Content = ItemParteLineaPago.Importe.ToString("C");
            _ContentLabelImporteTotal.Content = ItemParteLineaPago.Importe.ToString("C");

            if (ItemParteLineaPago.MedioPago_Imagen != null)
            {
                // The first stream serves only as a source for ToArray and is disposed afterwards.
                // The decoder reads from the second stream, built over a copy of the bytes, which
                // is left open for the BitmapImage.
                System.IO.MemoryStream MemoryStream_Imagenproducto = new System.IO.MemoryStream(ItemParteLineaPago.MedioPago_Imagen);
                System.Windows.Media.Imaging.BitmapImage image_prod = new System.Windows.Media.Imaging.BitmapImage();
                image_prod.BeginInit();
                image_prod.StreamSource = new System.IO.MemoryStream(MemoryStream_Imagenproducto.ToArray());
                image_prod.EndInit();
                ItemImage = image_prod;
                MemoryStream_Imagenproducto.Dispose();
            }
            else
            {
                // Clearing the image also clears the image control through the ItemImage setter.
                ItemImage = null;
            }
            // Every refresh, including the initial fill from the setter, ends with the row
            // highlighted.
            AnnimateModification();
        }

        /// <summary>
        /// The event fires before the tint is applied, so handlers run while the label still has
        /// its previous background.
        /// </summary>
        protected void AnnimateModification()
        {
            BeforeAnnimateModificaction(this);
            if (_ContentLabelFormaDePago != null)
            {
                _ContentLabelFormaDePago.Background = new SolidColorBrush(Colors.LightGreen);
            }
        }
        public delegate void BeforeAnnimateModificactionHandler(gsGridViewItemLineaPagoParte sender);
        public event BeforeAnnimateModificactionHandler OnBeforeAnnimateModificaction;
        private void BeforeAnnimateModificaction(object sender)
        {
            // Always passes this row as the sender, whatever object reached this method.
            if (OnBeforeAnnimateModificaction != null) OnBeforeAnnimateModificaction(this);
        }

        /// <summary>
        /// Undoes the light green tint by making the label background transparent; nothing in this
        /// class calls it, so the owner decides when the highlight ends.
        /// </summary>
        public void ResetAnnimateModification()
        {
            if (_ContentLabelFormaDePago != null)
            {
                _ContentLabelFormaDePago.Background = new SolidColorBrush(Colors.Transparent);
            }
        }
        #region Animations
        /// <summary>
        /// Splits a decimal into its integer part and its fractional digits, read as a whole
        /// number, by cutting its text at the current culture's decimal separator. With separator
        /// ",", 12.50 gives "12,50", so i = 12 and d = 50; 12.05 gives d = 5, because leading zeros
        /// are lost. For -1.5 only i carries the sign (-1, 5).
        /// </summary>
        private void BreakNumber(decimal p, out decimal i, out decimal d)
        {
            string s = p.ToString();
            string ds = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string gs = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
            int pos = s.IndexOf(ds);
            s.Replace(gs, "");
            if (pos >= 0)
            {
                i = decimal.Parse(s.Substring(0, pos));
                d = decimal.Parse(s.Substring(pos + 1));
            }
            else
            {
                // With no separator, for example 7, the whole text is the integer part and the
                // fraction is 0; a text that fails to parse leaves i at 0.
                decimal.TryParse(s, out i);
                d = 0;
            }
        }
        #endregion
        /// <summary>
        /// Builds all child controls here, so the record-change handler can write to the labels
        /// even before InitializeLayout adds them to the canvas. itemSelected starts true, so in
        /// the selection modes a new row first renders with the selected look.
        /// </summary>
        public gsGridViewItemLineaPagoParte()
            : base()
        {
            this.Height = 40;
            elementTextColor = new SolidColorBrush(Colors.Black);
            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderCornerRadius = new CornerRadius(5);
            elementBorderThickness = new Thickness(1);


            lgb_Normal = new LinearGradientBrush();
            lgb_Normal.GradientStops.Add(new GradientStop(Colors.White, 0));
            lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGray, 1));

            lgb_Selected = new LinearGradientBrush();
            lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0));
            lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1));

            lgb_Dragging = new LinearGradientBrush();
            lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0));
            lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightGray, 1));

            lgb_Editing = new LinearGradientBrush();
            lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0));
            lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));

            // The row starts with the normal gradient until RenderImage picks a state.
            elementBackground = lgb_Normal;

            itemSelected = true;

            _ContentImage = new Image();
            _ContentButtonDelete = new Button();
            // A click raises OnLineaCobroDelete with this row; the owner decides what deleting
            // means.
            _ContentButtonDelete.Click += new RoutedEventHandler(_ContentButtonDelete_Click);
            _ContentLabelDivisa = new Label();
            _ContentLabelFormaDePago = new Label();
            _ContentLabelImporteDivisa = new Label();
            _ContentLabelImporteTotal = new Label();
            // Gives the whole row a scale transform that other code can animate; the delete button
            // gets its own transform during its press animation.
            this.RenderTransform = new ScaleTransform();


        }

        public event LineaCobroDeleteHandler OnLineaCobroDelete;

        public delegate void LineaCobroDeleteHandler(gsGridViewItemLineaPagoParte sender);

        private void _ContentButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (OnLineaCobroDelete != null) OnLineaCobroDelete(this);
        }
        /// <summary>
        /// Copies only the base item fields. The payment record, the image and the event
        /// subscriptions are not copied, so the caller must assign ItemParteLineaPago and subscribe
        /// again.
        /// </summary>
        public gsGridViewItemLineaPagoParte(gsGridViewItemLineaPagoParte org)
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
        /// <summary>
        /// Children are added only after the base layout call, and only once the component is
        /// initialized; calling it earlier does nothing.
        /// </summary>
        protected override void InitializeLayout()
        {

            if (ComponentInitialized)
            {
                base.InitializeLayout();

                // The image is added first, so the labels and button added later draw above it
                // where they overlap.
                _ContentCanvas.Children.Add(_ContentImage);

                _ContentLabelDivisa.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabelDivisa.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabelDivisa.HorizontalContentAlignment = HorizontalAlignment.Right;
                _ContentLabelDivisa.FontSize = 12;
                _ContentLabelDivisa.FontWeight = FontWeights.Bold;

                _ContentLabelFormaDePago.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabelFormaDePago.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabelFormaDePago.HorizontalContentAlignment = HorizontalAlignment.Left;
                _ContentLabelFormaDePago.FontSize = 16;
                _ContentLabelFormaDePago.FontWeight = FontWeights.Bold;

                _ContentLabelImporteDivisa.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabelImporteDivisa.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabelImporteDivisa.HorizontalContentAlignment = HorizontalAlignment.Left;
                _ContentLabelImporteDivisa.FontSize = 12;

                _ContentLabelImporteTotal.Background = new SolidColorBrush(Colors.Transparent);
                _ContentLabelImporteTotal.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabelImporteTotal.HorizontalContentAlignment = HorizontalAlignment.Right;
                _ContentLabelImporteTotal.FontSize = 16;
                _ContentLabelImporteTotal.Foreground = new SolidColorBrush(Colors.Navy);
                _ContentLabelImporteTotal.FontWeight = FontWeights.Bold;

                _ContentCanvas.Children.Add(_ContentLabelFormaDePago);
                _ContentCanvas.Children.Add(_ContentLabelImporteTotal);
                _ContentCanvas.Children.Add(_ContentButtonDelete);

                // Applies the first look after the children exist; it does nothing until the style
                // is initialized.
                RenderImage();
            }
        }
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                // Sizes and positions the children before rendering, so the delete button's
                // centered position uses the current sizes.
                ArrangeChildElements();
                RenderImage();
            }
        }
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();
            try
            {
                // Fits the canvas inside the border by subtracting twice the left border thickness
                // from both dimensions; a 300-wide border with thickness 1 gives a 298-wide
                // canvas.
                _ContentCanvas.Width = _ContentBorder.Width - ElementBorderThickness.Left * 2;
                _ContentCanvas.Height = _ContentBorder.Height - ElementBorderThickness.Left * 2;
                _ContentImage.Width = 36;
                _ContentImage.Height = 36;

                _ContentLabelDivisa.Padding = new Thickness(0);
                _ContentLabelDivisa.Width = 62;
                _ContentLabelDivisa.Height = 20;
                _ContentLabelFormaDePago.Padding = new Thickness(0);
                _ContentLabelFormaDePago.Width = 120;
                _ContentLabelFormaDePago.Height = 20;
                _ContentLabelFormaDePago.MaxHeight = 20;
                _ContentLabelImporteDivisa.Padding = new Thickness(0);
                _ContentLabelImporteDivisa.Width = 100;
                _ContentLabelImporteDivisa.Height = 20;
                _ContentLabelImporteTotal.Padding = new Thickness(0);
                _ContentLabelImporteTotal.Width = 100;
                _ContentLabelImporteTotal.Height = 20;

                _ContentButtonDelete.Width = 60;
                _ContentButtonDelete.Height = 30;
                // The button text is looked up through the language table on every arrange, so it
                // follows the current language.
                _ContentButtonDelete.Content = gsLanguaje.GetLanguajeString("Borrar");
                _ContentButtonDelete.Style = (Style)gsDictionaryManager.Resource("gsDeleteButton");

                PosicionaLeftTop(_ContentImage, 2, 2);
                PosicionaLeftTop(_ContentLabelDivisa, 28, 2);
                PosicionaLeftTop(_ContentLabelImporteDivisa, 145, 2);
                PosicionaLeftTop(_ContentLabelFormaDePago, 45, 10);
                PosicionaLeftTop(_ContentLabelImporteTotal, 160, 10);
                // Right-aligns the delete button 8 units from the row's edge and centers it
                // vertically. With Height 40 and a button height of 30 the top is 5; with Width
                // 400 the left is 332. The position depends on Width having been set.
                PosicionaLeftTop(_ContentButtonDelete, this.Width - _ContentButtonDelete.Width - 8, this.Height / 2 - _ContentButtonDelete.Height / 2);


            }
            catch { }
        }
        /// <summary>
        /// Being disabled overrides everything. Otherwise, in the Normal drag state an unselected
        /// row gets the unselected look; a selected row gets the selected look in SelectionONE,
        /// SelectionONEPLUS or Selection mode, and otherwise the normal look, which in Edit mode
        /// becomes orange. The Drag state uses the dragging look, and any other drag state leaves
        /// the brushes unchanged.
        /// </summary>
        protected override void RenderImage()
        {
            if (StyleInitialized)
            {
                if (!this.IsEnabled)
                {
                    RenderImageDisabled();
                }
                else
                {
                    switch (dragState)
                    {
                        case DragStateEnum.Normal:
                            {
                                if (!itemSelected)
                                {
                                    RenderImageUnselected();
                                }
                                else
                                {
                                    if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE ||
                                        GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS ||
                                        GridViewMode == gsEnum.ButtonsGridModeEnum.Selection)
                                    {
                                        RenderImageSelected();
                                    }
                                    else
                                    {
                                        RenderImageNormal();
                                    }
                                }
                                break;
                            }
                        case DragStateEnum.Drag:
                            {
                                RenderImageDragging();
                                break;
                            }
                    }
                }
                // Delete-button visibility is set in every state, including disabled, and Hidden
                // keeps its layout space.
                if (Deleting)
                {
                    _ContentButtonDelete.Visibility = Visibility.Visible;
                }
                else
                {
                    _ContentButtonDelete.Visibility = Visibility.Hidden;
                }
            }
        }
        protected override void RenderImageNormal()
        {
            try
            {

                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                // Only the normal look distinguishes Edit mode, giving the row the orange editing
                // gradient.
                if (GridViewMode == gsEnum.ButtonsGridModeEnum.Edit)
                {
                    elementBackground = lgb_Editing;
                    _ContentBorder.Background = ElementBackground;
                }
                else
                {
                    elementBackground = lgb_Normal;
                    _ContentBorder.Background = ElementBackground;
                }
            }
            catch { }
        }
        protected override void RenderImageSelected()
        {
            try
            {
                this.Opacity = 1;
                // Uses the same border color as SetStyleClick, so a pressed row looks like a
                // selected one.
                elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = lgb_Selected;
                _ContentBorder.Background = ElementBackground;
            }
            catch { }
        }
        protected override void RenderImageUnselected()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                // The opacity is applied to a transparent brush, so the border stays invisible.
                elementBorderBrush.Opacity = 0.3;
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = lgb_Normal;
                _ContentBorder.Background = ElementBackground;
            }
            catch { }
        }
        protected override void RenderImageDragging()
        {
            try
            {
                this.Opacity = 1;
                elementBorderBrush = new SolidColorBrush(Colors.Green);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = lgb_Dragging;
                _ContentBorder.Background = ElementBackground;
            }
            catch { }
        }
        protected override void RenderImageDisabled()
        {
            try
            {
                // The disabled look halves the row's opacity, dimming all of its children.
                this.Opacity = 0.5;
                elementBorderBrush = new SolidColorBrush(Colors.Transparent);
                _ContentBorder.BorderBrush = ElementBorderBrush;
                elementBackground = lgb_Normal;
                _ContentBorder.Background = ElementBackground;
            }
            catch { }
        }
        /// <summary>
        /// The pressed look matches RenderImageSelected; it is applied after the base click
        /// handling.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = lgb_Selected;
            _ContentBorder.Background = ElementBackground;
        }
        protected override void SetStyleClickHold()
        {
            // The click-and-hold look matches RenderImageDragging, with a green border and the
            // dragging gradient.
            base.SetStyleClickHold();
            elementBorderBrush = new SolidColorBrush(Colors.Green);
            _ContentBorder.BorderBrush = ElementBorderBrush;
            elementBackground = lgb_Dragging;
            _ContentBorder.Background = ElementBackground;
        }
        #region Animation
        /// <summary>
        /// Restores the delete button to full size on release, passes the release on to the row's
        /// own mouse handling, then marks the event handled so it stops routing.
        /// </summary>
        private void _ContentImageDelete_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Set_DELETE_StyleNormal();
            base.OnMouseLeftButtonUp(e);
            e.Handled = true;
        }

        private void _ContentImageDelete_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Shrinks the delete button on press before the row's own mouse-down handling runs.
            Set_DELETE_StyleSelected();
            base.OnMouseLeftButtonDown(e);
            e.Handled = true;
        }
        private void _ContentImageDelete_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the button while it is pressed restores its size, so it does not stay
            // shrunk.
            Set_DELETE_StyleNormal();
            e.Handled = true;
        }

        /// <summary>
        /// Scales the delete button from 1.0 to 0.95 over 100 ms, spending the first 40% speeding
        /// up and the last 60% slowing down. A fresh transform centered on the button (30, 15 for a
        /// 60 by 30 button) replaces any earlier one, so the button shrinks around its middle.
        /// </summary>
        protected virtual void Set_DELETE_StyleSelected()
        {
            System.Windows.Media.Animation.DoubleAnimation annimation = new System.Windows.Media.Animation.DoubleAnimation();
            _Completed3 = false;
            annimation.Completed += new EventHandler(annSize_Completed3);
            annimation.From = 1.0;
            annimation.To = 0.95;
            // Set the animation to speed up and then slow down.
            annimation.AccelerationRatio = 0.4;
            annimation.DecelerationRatio = 0.6;
            // Set the full length of time that the animation will run.
            annimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            annimation.AutoReverse = false;
            annimation.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

            ScaleTransform skt = new ScaleTransform();
            _ContentButtonDelete.RenderTransform = skt;
            skt.CenterX = _ContentButtonDelete.Width / 2;
            skt.CenterY = _ContentButtonDelete.Height / 2;
            skt.BeginAnimation(ScaleTransform.ScaleXProperty, annimation, System.Windows.Media.Animation.HandoffBehavior.Compose);
            skt.BeginAnimation(ScaleTransform.ScaleYProperty, annimation, System.Windows.Media.Animation.HandoffBehavior.Compose);
        }
        /// <summary>
        /// Records that the shrink animation finished; the flag is reset each time a new shrink
        /// starts.
        /// </summary>
        private void annSize_Completed3(object sender, EventArgs e)
        {
            if (!_Completed3)
            {
                _Completed3 = true;
            }
        }
        /// <summary>
        /// Scales the delete button from 0.95 back to 1.0 over 100 ms. Its explicit From value and
        /// fresh transform mean it always starts from 0.95, even when interrupting a shrink
        /// partway.
        /// </summary>
        protected virtual void Set_DELETE_StyleNormal()
        {
            System.Windows.Media.Animation.DoubleAnimation annimation = new System.Windows.Media.Animation.DoubleAnimation();
            _Completed = false;
            annimation.Completed += new EventHandler(annSize_Completed);
            annimation.From = 0.95;
            annimation.To = 1.0;
            // Set the animation to speed up and then slow down.
            annimation.AccelerationRatio = 0.4;
            annimation.DecelerationRatio = 0.6;
            // Set the full length of time that the animation will run.
            annimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
            annimation.AutoReverse = false;
            annimation.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

            ScaleTransform skt = new ScaleTransform();
            _ContentButtonDelete.RenderTransform = skt;
            skt.CenterX = _ContentButtonDelete.Width / 2;
            skt.CenterY = _ContentButtonDelete.Height / 2;
            skt.BeginAnimation(ScaleTransform.ScaleXProperty, annimation, System.Windows.Media.Animation.HandoffBehavior.Compose);
            skt.BeginAnimation(ScaleTransform.ScaleYProperty, annimation, System.Windows.Media.Animation.HandoffBehavior.Compose);
        }
        /// <summary>
        /// Records that the restore animation finished; Set_DELETE_StyleNormal resets the flag
        /// before each run.
        /// </summary>
        private void annSize_Completed(object sender, EventArgs e)
        {
            if (!_Completed)
            {
                _Completed = true;
            }
        }
        #endregion
    }
}
