/*
 * Shows one line of a document as a grid row: product image, whole and fractional units, unit
 * price, product name, discount and line total on a canvas, plus a delete button. Assigning
 * ItemDocumentoLinea subscribes to the record's change event and fills every label at once. Each
 * later change refills the labels, may rebuild the image from the record's bytes, and turns the
 * name label green after raising OnBeforeAnnimateModificaction. The child controls are created in
 * the constructor but only added and styled once the base reports ComponentInitialized.
 * RenderImage picks border and background brushes from enabled state, drag state, selection, grid
 * mode and the highlight flag, and clicking the delete button raises OnLineaDocumentoDelete.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using pellaVo.Persistence;
using System.IO;
using System.Windows.Documents;
using pellaVo.Nano;

namespace pellaVo.WPF
{
  public class gsGridViewItemLineaDocumento : gsGridViewItem
  {
    /// <summary>
    /// Last image assigned through ItemImage; the setter also pushes it to _ContentImage.
    /// </summary>
    private System.Windows.Media.ImageSource itemImage;
    /// <summary>
    /// Text brush stored by ElementTextColor; the shown code only stores it and re-runs the style.
    /// </summary>
    private System.Windows.Media.Brush elementTextColor;

    /// <summary>
    /// Record whose fields fill the labels; its change event drives every refresh of the row.
    /// </summary>
    private gsDocumentoLinea itemDocumentoLinea;

    public Brush ElementTextColor
    {
      get { return elementTextColor; }
      // Re-running InitializeStyle re-arranges the children, but it does nothing until the base
      // reports ComponentInitialized.
      set { 
        elementTextColor = value;
        InitializeStyle();
      }
    }
    public ImageSource ItemImage
    {
      get
      {
        return itemImage;
      }
      set
      {
        itemImage = value;
        // Pushes the picture straight to the image control, then SetImage re-renders the row's
        // brushes.
        if (_ContentImage != null)
        {
          _ContentImage.Source = itemImage;
        }
        SetImage();

      }
    }
    public gsDocumentoLinea ItemDocumentoLinea
    {
      get
      {
        return itemDocumentoLinea;
      }
      set
      {
        // The value must not be null: the setter subscribes to its DocumentoLineaRecordChanged
        // event and then calls the handler directly with a null sender, so the labels are filled
        // right away instead of waiting for the first change.
        itemDocumentoLinea = value;
        itemDocumentoLinea.DocumentoLineaRecordChanged += new gsDocumentoLinea.gsDocumentoLineaHandler(itemDocumentoLinea_DocumentoLineaRecordChanged);
        itemDocumentoLinea_DocumentoLineaRecordChanged(null);
      }
    }

    /// <summary>
    /// Switching grid mode only needs a repaint, because RenderImage reads GridViewMode to choose
    /// between the selected, normal and edit looks.
    /// </summary>
    protected override void SetGridViewMode()
    {
      RenderImage();
    }
    /// <summary>
    /// Empty because the row shows no single text; its labels are filled from the record in
    /// itemDocumentoLinea_DocumentoLineaRecordChanged.
    /// </summary>
    protected override void SetText()
    {
    }

    private void SetImage()
    {
        RenderImage();
    }

    /// <summary>
    /// Keeps the record's Linea number in step with the row's position; it is skipped while no
    /// record is attached.
    /// </summary>
    protected override void SetLineaOrder()
    {
      if (ItemDocumentoLinea != null)
      {
        ItemDocumentoLinea.Linea = this.ItemOrder;
      }
    }

    /// <summary>
    /// Refills every label from the record; the sender argument is not read, so the direct call
    /// from the ItemDocumentoLinea setter with null behaves the same as a real change.
    /// </summary>
    void itemDocumentoLinea_DocumentoLineaRecordChanged(gsDocumentoLinea sender)
    {
      _ContentLabelArticulo.Text = ItemDocumentoLinea.NombreArticulo;
      decimal p, d;
      // BreakNumber supplies the whole part, and the fractional part is then recomputed as
      // Unidades minus that whole part. Example: 3.5 units gives p = 3 and d = 0.5; -3.5 gives p =
      // -3 and d = -0.5.
      BreakNumber(ItemDocumentoLinea.Unidades, out p, out d);
      d = ItemDocumentoLinea.Unidades - p;
      // The whole part is shown with group separators, so 1234 appears as 1,234 in an English
      // culture.
      _ContentLabelUnidades.Text = p.ToString("##,##0", System.Globalization.CultureInfo.CurrentCulture);
      // The format has no integer digit placeholder, so 0.5 shows as .500 (using the culture's
      // decimal separator), followed by the translated unit abbreviation.
      _ContentLabelUnidadesDecimales.Text = d.ToString(".##0", System.Globalization.CultureInfo.CurrentCulture) + " " + gsLanguaje.GetLanguajeString("Unid.");
      // Both prices use the current culture's currency format; the unit price is prefixed with x
      // so the row reads as units times price.
      _ContentLabelPrecioUnitario.Text = "x " + ItemDocumentoLinea.ImporteArticulo.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
      _ContentLabelPrecioTotal.Text = ItemDocumentoLinea.ImporteTotal.ToString("C");
      // A zero discount leaves the label blank; otherwise the percentage is negated for display,
      // so 10 becomes -10.00%.
      if (ItemDocumentoLinea.PorcentajeDescuento == 0)
      {
        _ContentLabelDescuento.Text = "";
      }
      else
      {
        _ContentLabelDescuento.Text = (-1M * ItemDocumentoLinea.PorcentajeDescuento).ToString("##0.00") + "%";
      }

      // When product images are turned off globally, the picture is left as it is.
      if (!gsCore.NoProductsImages)
      {
        if (ItemDocumentoLinea.ImagenArticulo != null)
        {
          // _Foto holds the byte array last decoded, and the comparison is by reference, so the
          // bitmap is rebuilt only when the record hands over a different array, not on every
          // field change.
          if (_Foto != ItemDocumentoLinea.ImagenArticulo)
          {
            // Decodes the stored bytes into a BitmapImage and assigns a clone through ItemImage,
            // which also updates the image control and re-renders.
            System.IO.MemoryStream imm1 = new System.IO.MemoryStream(ItemDocumentoLinea.ImagenArticulo);
            BitmapImage im2 = new BitmapImage();
            im2.BeginInit();
            im2.StreamSource = imm1;
            im2.EndInit();
            this.ItemImage = im2.Clone();
            im2 = null;
            _Foto = ItemDocumentoLinea.ImagenArticulo;
          }
        }
        else
        {
          // A record without image bytes clears the picture.
          this.ItemImage = null;
        }
      }

      // Runs after every refresh, including the first fill when a record is attached, so a newly
      // attached line is flagged too.
      AnnimateModification();
    }

    /// <summary>
    /// Raised at the start of AnnimateModification, before the name label turns green.
    /// </summary>
    public delegate void BeforeAnnimateModificactionHandler(gsGridViewItemLineaDocumento sender);
    public event BeforeAnnimateModificactionHandler OnBeforeAnnimateModificaction;

    /// <summary>
    /// Marks the row as just changed by giving the product name label a light-green background,
    /// which stays until ResetAnnimateModification.
    /// </summary>
    public void AnnimateModification()
    {
      BeforeAnnimateModificaction(this);
      if(_ContentLabelArticulo!=null)
      _ContentLabelArticulo.Background = lgb_LIGHTGREEN;
    }

    public void ResetAnnimateModification()
    {
      // Assigns only when the background is a different brush object, comparing by reference
      // against the shared transparent brush.
      if (_ContentLabelArticulo != null && _ContentLabelArticulo.Background != lgb_TRANSPARENT)
        _ContentLabelArticulo.Background = lgb_TRANSPARENT;
    }

    /// <summary>
    /// Forwards to subscribers with this row as the sender; the sender parameter is not used.
    /// </summary>
    private void BeforeAnnimateModificaction(object sender)
    {
      if (OnBeforeAnnimateModificaction != null)
      {
        OnBeforeAnnimateModificaction(this);
      }
    }
 
    /// <summary>
    /// Splits the culture-formatted text of p at the first decimal separator, so with '.' as
    /// separator 12.75 gives i = 12 and d = 75, the fractional digits read as a whole number. A
    /// value with no separator parses entirely into i, and d is 0.
    /// </summary>
    private void BreakNumber(decimal p, out decimal i, out decimal d)
    {
      string pp = p.ToString();
      string sd = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
      string sg = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
      int j = pp.IndexOf(sd);
      pp.Replace(sg, "");
      if (j >= 0)
      {
        i = decimal.Parse(pp.Substring(0, j));
        d = decimal.Parse(pp.Substring(j + 1));
      }
      else
      {
        decimal.TryParse(pp, out i);
        d = 0;
      }

    }

    /// <summary>
    /// Builds the fixed look of a row 25 units high and creates its child controls; they are only
    /// placed on the canvas later, in InitializeLayout.
    /// </summary>
    public gsGridViewItemLineaDocumento()
    {
      this.Height                 = 25;
      elementTextColor            = new SolidColorBrush(Colors.Black);
      elementBorderBrush          = new SolidColorBrush(Colors.Transparent);
      elementBorderCornerRadius = new CornerRadius(5);
      elementBorderThickness      = new Thickness(1);

      // The selected and normal gradients are identical; dragging fades to light blue, and editing
      // and highlighting share the same orange gradient.
      lgb_Normal                = new LinearGradientBrush();
      lgb_Normal.GradientStops.Add(new GradientStop(Colors.White, 0.0));
      lgb_Normal.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0)); 
      lgb_Selected                = new LinearGradientBrush();
      lgb_Selected.GradientStops.Add(new GradientStop(Colors.White, 0.0));
      lgb_Selected.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
      lgb_Dragging                = new LinearGradientBrush();
      lgb_Dragging.GradientStops.Add(new GradientStop(Colors.White, 0.0));
      lgb_Dragging.GradientStops.Add(new GradientStop(Colors.LightBlue, 1.0));
      lgb_Editing                = new LinearGradientBrush();
      lgb_Editing.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
      lgb_Editing.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));
      lgb_Resaltado = new LinearGradientBrush();
      lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.Orange, 0.0));
      lgb_Resaltado.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1.0));

      elementBackground             = lgb_Normal;



      // Rows start selected, so the Normal drag-state branch of RenderImage shows the selected or
      // normal look rather than the unselected one.
      itemSelected = true;

      // Brushes used by AnnimateModification and ResetAnnimateModification for the name label
      // background.
      lgb_LIGHTGREEN            = new SolidColorBrush(Colors.LightGreen);
      lgb_TRANSPARENT            = new SolidColorBrush(Colors.Transparent);

      _ContentImage = new System.Windows.Controls.Image();
      _ContentButtonDelete = new System.Windows.Controls.Button();
      _ContentButtonDelete.Click += new RoutedEventHandler(_ContentButtonDelete_Click);
      _ContentLabelUnidades = new System.Windows.Controls.TextBlock();
      _ContentLabelUnidadesDecimales = new System.Windows.Controls.TextBlock();
      _ContentLabelArticulo = new System.Windows.Controls.TextBlock();
      _ContentLabelPrecioUnitario = new System.Windows.Controls.TextBlock();
      _ContentLabelPrecioTotal = new System.Windows.Controls.TextBlock();
      _ContentLabelDescuento = new System.Windows.Controls.TextBlock();

      RenderTransform = new ScaleTransform();
    }

    /// <summary>
    /// Byte array most recently decoded into ItemImage; compared by reference to avoid decoding the
    /// same image again.
    /// </summary>
    private byte[] _Foto = null;

    public delegate void LineaDocumentoDeleteHandler(gsGridViewItemLineaDocumento sender);
    public event LineaDocumentoDeleteHandler OnLineaDocumentoDelete;
    
    /// <summary>
    /// Only raises the event; removing the line is left to its subscribers.
    /// </summary>
    private void _ContentButtonDelete_Click(object sender, RoutedEventArgs e)
    {
      if (OnLineaDocumentoDelete != null)
      {
        OnLineaDocumentoDelete(this);
      }
    }

    /// <summary>
    /// Copies the base item fields from org and clears prepared; the record, image and brushes come
    /// from this() rather than from org.
    /// </summary>
    public gsGridViewItemLineaDocumento(gsGridViewItemLineaDocumento org)
      : this()
    {
      itemCodigo = org.itemCodigo;
      itemOrder = org.itemOrder;
      itemText = org.itemText;
      itemState = org.itemState;
      itemRender = org.itemRender;
      itemSelectable = org.itemSelectable;
      this.itemSelected = org.ItemSelected;
      this.prepared = false;
    }

    /// <summary>
    /// Adds the children only once the base has built _ContentCanvas; the image goes in first, so
    /// the labels and the delete button are drawn above it.
    /// </summary>
    protected override void InitializeLayout()
    {
      if (ComponentInitialized)
      {
        base.InitializeLayout();

        _ContentCanvas.Children.Add(_ContentImage);

        //texto de unidades//
        _ContentLabelUnidades.Background = new SolidColorBrush(Colors.Transparent);
        _ContentLabelUnidades.TextAlignment = TextAlignment.Right;
        _ContentLabelUnidades.FontSize = 12;
        _ContentLabelUnidades.FontWeight = FontWeights.Bold;
        //texto de unidades decimales//
        _ContentLabelUnidadesDecimales.Background = new SolidColorBrush(Colors.Transparent);
        _ContentLabelUnidadesDecimales.FontSize = 10;
        //texto de articulo//
        _ContentLabelArticulo.Background = new SolidColorBrush(Colors.Transparent);
        _ContentLabelArticulo.FontSize = 12;
        //texto de precio unitario//
        _ContentLabelPrecioUnitario.Background = new SolidColorBrush(Colors.Transparent);
        _ContentLabelPrecioUnitario.FontSize = 12;
        //texto de precio total//
        _ContentLabelPrecioTotal.Background = new SolidColorBrush(Colors.Transparent);
        _ContentLabelPrecioTotal.TextAlignment = TextAlignment.Right;
        _ContentLabelPrecioTotal.FontSize = 14;
        _ContentLabelPrecioTotal.Foreground = new SolidColorBrush(Colors.Navy);
        _ContentLabelPrecioTotal.FontWeight = FontWeights.Bold;
        //texto de descuento//
        _ContentLabelDescuento.Background = new SolidColorBrush(Colors.Transparent);
        _ContentLabelDescuento.TextAlignment = TextAlignment.Right;
        _ContentLabelDescuento.FontSize = 12;
        _ContentLabelDescuento.Foreground = new SolidColorBrush(Colors.Red);
        _ContentLabelDescuento.FontWeight = FontWeights.Normal;

        _ContentCanvas.Children.Add(_ContentLabelUnidades);
        _ContentCanvas.Children.Add(_ContentLabelUnidadesDecimales);
        _ContentCanvas.Children.Add(_ContentLabelArticulo);
        _ContentCanvas.Children.Add(_ContentLabelPrecioUnitario);
        _ContentCanvas.Children.Add(_ContentLabelPrecioTotal);
        _ContentCanvas.Children.Add(_ContentLabelDescuento);
        // Added last, so the delete button is drawn on top of the labels it overlaps.
        _ContentCanvas.Children.Add(_ContentButtonDelete);
      }
    }
    /// <summary>
    /// Applies base styling and then the fixed child layout, again only after ComponentInitialized.
    /// </summary>
    protected override void InitializeStyle()
    {
      if (ComponentInitialized)
      {
        base.InitializeStyle();
        ArrangeChildElements();
      }
    }

    protected override void ArrangeChildElements()
    {
      // Places the children at fixed canvas positions from left to right: units at 1, decimals at
      // 65, unit price at 113, name at 183, discount at 303 and total at 333. Any exception in
      // this block is caught and ignored.
      base.ArrangeChildElements();
      try
      {
        // The canvas fills the border minus the left thickness taken twice, applied to both sizes:
        // a 400 by 25 border with thickness 1 gives a 398 by 23 canvas.
        _ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
        _ContentCanvas.Height = this._ContentBorder.Height - this.ElementBorderThickness.Left * 2;

        // The image is a square 4 units smaller than the canvas height, placed at 2,2 so it has a
        // 2-unit margin.
        _ContentImage.Width = _ContentCanvas.Height - 4;
        _ContentImage.Height = _ContentCanvas.Height - 4;

        _ContentLabelUnidades.Padding = new Thickness(0);
        _ContentLabelUnidades.Width = 62;
        _ContentLabelUnidades.Height = 20;
        _ContentLabelUnidadesDecimales.Padding = new Thickness(0);
        _ContentLabelUnidadesDecimales.Width = 50;
        _ContentLabelUnidadesDecimales.Height = 20;
        _ContentLabelArticulo.Padding = new Thickness(0);
        _ContentLabelArticulo.Width = 120;
        _ContentLabelArticulo.Height = 16;
        _ContentLabelArticulo.MaxHeight = 20;
        _ContentLabelPrecioUnitario.Padding = new Thickness(0);
        _ContentLabelPrecioUnitario.Width = 80;
        _ContentLabelPrecioUnitario.Height = 20;
        _ContentLabelPrecioTotal.Padding = new Thickness(0);
        _ContentLabelPrecioTotal.Width = 100;
        _ContentLabelPrecioTotal.Height = 20;
        _ContentLabelDescuento.Padding = new Thickness(0);
        _ContentLabelDescuento.Width = 50;
        _ContentLabelDescuento.Height = 20;
        _ContentButtonDelete.Width = 60;
        _ContentButtonDelete.Height = 30;
        // The label text and style are fetched again from the language table and the resource
        // dictionary every time the layout runs.
        _ContentButtonDelete.Content = gsLanguaje.GetLanguajeString("Borrar");
        _ContentButtonDelete.Style = (Style)gsDictionaryManager.Resource("gsDeleteButton");


        PosicionaLeftTop(_ContentImage, 2, 2);
        PosicionaLeftTop(_ContentLabelUnidades, 1, 6);

        PosicionaLeftTop(_ContentLabelUnidadesDecimales, 65, 8);

        PosicionaLeftTop(_ContentLabelPrecioUnitario, 113, 6);

        PosicionaLeftTop(_ContentLabelArticulo, 183, 6);

        PosicionaLeftTop(_ContentLabelDescuento, 303, 6);

        PosicionaLeftTop(_ContentLabelPrecioTotal, 333, 5);
        // The delete button sits over the right end of the row, centred vertically.
        PosicionaLeftTop(_ContentButtonDelete, this.Width - _ContentButtonDelete.Width - 8, this.Height / 2 - _ContentButtonDelete.Height / 2);
      }
      catch 
      {
      }
    }

    /// <summary>
    /// Chooses the border and background for the current state, but only after the base reports
    /// StyleInitialized. Disabled rows go to RenderImageDisabled, which paints nothing; otherwise
    /// the drag state decides.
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
          switch (this.dragState)
          {
            case DragStateEnum.Normal:
              // Selected rows show the selected look only in the three selection grid modes; in
              // any other mode they use RenderImageNormal, which also handles edit mode and
              // highlighting.
              if (itemSelected)
              {
                if (this.GridViewMode == gsEnum.ButtonsGridModeEnum.Selection
                    || this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONE
                    || this.GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS)
                {
                  RenderImageSelected();
                }
                else
                {
                  RenderImageNormal();
                }
              }
              else
              {
                RenderImageUnselected();
              }
              break;
            case DragStateEnum.Drag:
              RenderImageDragging();
              break;
          }
          // The delete button's visibility is set on every enabled render, whatever the drag
          // state.
          if (Deleting)
          {
            _ContentButtonDelete.Visibility = Visibility.Visible;
          }
          else
          {
            _ContentButtonDelete.Visibility = Visibility.Collapsed;
          }
        
        }
      }
    }

    /// <summary>
    /// The highlight flag set by ResaltarElemento overrides grid mode and gives a navy border with
    /// the orange highlight gradient. Otherwise the border is transparent, edit mode gets the
    /// orange gradient and every other mode gets the normal one.
    /// </summary>
    protected override void RenderImageNormal()
    {
      try
      {
        this.Opacity = 1;
        if (!resaltarelemento)
        {
          elementBorderBrush = new SolidColorBrush(Colors.Transparent);
          _ContentBorder.BorderBrush = ElementBorderBrush;

          gsEnum.ButtonsGridModeEnum m = this.GridViewMode;
          switch (m)
          {
            case gsEnum.ButtonsGridModeEnum.Edit:
              elementBackground = lgb_Editing;
              _ContentBorder.Background = ElementBackground;
              break;
            default:
              elementBackground = lgb_Normal;
              _ContentBorder.Background = ElementBackground;
              break;
          }
        }
        else
        {
          elementBorderBrush = new SolidColorBrush(Colors.Navy);
          _ContentBorder.BorderBrush = ElementBorderBrush;

          elementBackground = lgb_Resaltado;
          _ContentBorder.Background = ElementBackground;

        }
      }
      catch { }
    }
    /// <summary>
    /// Orange border over the selected gradient; SetStyleClick applies the same look.
    /// </summary>
    protected override void RenderImageSelected()
    {
      try
      {
        this.Opacity = 1;
        elementBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
        _ContentBorder.BorderBrush = ElementBorderBrush;

        elementBackground = lgb_Selected;
        _ContentBorder.Background = ElementBackground;
      }
      catch { }
    }

    /// <summary>
    /// Transparent border over the normal gradient, the same as non-highlighted normal mode apart
    /// from the border brush opacity.
    /// </summary>
    protected override void RenderImageUnselected()
    {
      try
      {
        this.Opacity = 1;
        elementBorderBrush = new SolidColorBrush(Colors.Transparent);
        elementBorderBrush.Opacity = 0.3;
        _ContentBorder.BorderBrush = ElementBorderBrush;

        elementBackground = lgb_Normal;
        _ContentBorder.Background = ElementBackground;
      }
      catch { }
    }
    /// <summary>
    /// Green border over the white-to-light-blue gradient; SetStyleClickHold applies the same look.
    /// </summary>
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
    /// <summary>
    /// Leaves the current brushes untouched, so a disabled row keeps whatever look it last had.
    /// </summary>
    protected override void RenderImageDisabled()
    {
    }
 
    /// <summary>
    /// Press feedback: after the base handling it paints the selected look directly, without going
    /// through RenderImage.
    /// </summary>
    protected override void SetStyleClick()
    {
      base.SetStyleClick();
      elementBorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 130, 32));
      _ContentBorder.BorderBrush = ElementBorderBrush;

      elementBackground = lgb_Selected;
      _ContentBorder.Background = ElementBackground;
    }

    protected override void SetStyleClickHold()
    {
      base.SetStyleClickHold();
      elementBorderBrush = new SolidColorBrush(Colors.Green);
      _ContentBorder.BorderBrush = ElementBorderBrush;

      elementBackground = lgb_Dragging;
      _ContentBorder.Background = ElementBackground;
    }

    /// <summary>
    /// Restores the delete control's size, passes the release to the base handler and marks the
    /// event handled so it does not bubble to parent elements.
    /// </summary>
    private void _ContentImageDelete_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      Set_DELETE_StyleNormal();
      base.OnMouseLeftButtonUp(e);
      e.Handled = true;
    }

    /// <summary>
    /// Shrinks the delete control while pressed, passes the press to the base handler and marks the
    /// event handled.
    /// </summary>
    private void _ContentImageDelete_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      Set_DELETE_StyleSelected();
      base.OnMouseLeftButtonDown(e);
      e.Handled = true;
    }

    /// <summary>
    /// Leaving with the button down also restores the size, so the control does not stay shrunk.
    /// </summary>
    private void _ContentImageDelete_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
      Set_DELETE_StyleNormal();
      e.Handled = true;
    }

    /// <summary>
    /// Each call installs a new ScaleTransform centred on the button and animates both axes from 1
    /// to 0.95 over 100 ms, easing in then out. One animation object drives X and Y so they stay in
    /// step.
    /// </summary>
    protected virtual void Set_DELETE_StyleSelected()
    {
      System.Windows.Media.Animation.DoubleAnimation ann1 = new System.Windows.Media.Animation.DoubleAnimation();
      _Completed3 = false;
      ann1.Completed += new EventHandler(annSize_Completed3);
      ann1.From = 1;
      ann1.To = 0.95;
      ann1.AccelerationRatio = 0.4;
      ann1.DecelerationRatio = 0.6;
      ann1.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
      ann1.AutoReverse = false;
      ann1.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

      System.Windows.Media.ScaleTransform scale = new System.Windows.Media.ScaleTransform();
      _ContentButtonDelete.RenderTransform = scale;
      scale.CenterX = _ContentButtonDelete.Width / 2;
      scale.CenterY = _ContentButtonDelete.Height / 2;
      scale.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleXProperty, ann1, System.Windows.Media.Animation.HandoffBehavior.Compose);
      scale.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleYProperty, ann1, System.Windows.Media.Animation.HandoffBehavior.Compose);
    }

    /// <summary>
    /// Records that the shrink animation has finished.
    /// </summary>
    private void annSize_Completed3(object sender, EventArgs e)
    {
      if (!_Completed3)
      {
        _Completed3 = true;
      }
    }

    /// <summary>
    /// Mirror of Set_DELETE_StyleSelected: it animates from 0.95 back to 1 on a new transform.
    /// </summary>
    protected virtual void Set_DELETE_StyleNormal()
    {
      System.Windows.Media.Animation.DoubleAnimation ann1 = new System.Windows.Media.Animation.DoubleAnimation();
      _Completed = false;
      ann1.Completed += new EventHandler(annSize_Completed);
      ann1.From = 0.95;
      ann1.To = 1;
      ann1.AccelerationRatio = 0.4;
      ann1.DecelerationRatio = 0.6;
      ann1.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 100));
      ann1.AutoReverse = false;
      ann1.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

      System.Windows.Media.ScaleTransform scale = new System.Windows.Media.ScaleTransform();
      _ContentButtonDelete.RenderTransform = scale;
      scale.CenterX = _ContentButtonDelete.Width / 2;
      scale.CenterY = _ContentButtonDelete.Height / 2;
      scale.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleXProperty, ann1, System.Windows.Media.Animation.HandoffBehavior.Compose);
      scale.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleYProperty, ann1, System.Windows.Media.Animation.HandoffBehavior.Compose);
    }

    /// <summary>
    /// Completion flags for the grow and shrink animations, reset when each one starts and set by
    /// its Completed handler.
    /// </summary>
    bool _Completed = false;
    bool _Completed3 = true;

    private void annSize_Completed(object sender, EventArgs e)
    {
      if (!_Completed)
      {
        _Completed = true;
      }
    }
    /// <summary>
    /// Highlight flag, set by ResaltarElemento, cleared by NormalizarElemento and read by
    /// RenderImageNormal.
    /// </summary>
    bool resaltarelemento = false;

    /// <summary>
    /// Gradients built once in the constructor and shared by all render methods.
    /// </summary>
    LinearGradientBrush lgb_Normal;
    LinearGradientBrush lgb_Selected;
    LinearGradientBrush lgb_Dragging;
    LinearGradientBrush lgb_Editing;
    LinearGradientBrush lgb_Resaltado;
    SolidColorBrush lgb_LIGHTGREEN;
    SolidColorBrush lgb_TRANSPARENT;

    private System.Windows.Controls.TextBlock _ContentLabelDescuento;
    private System.Windows.Controls.TextBlock _ContentLabelUnidades;
    private System.Windows.Controls.TextBlock _ContentLabelUnidadesDecimales;
    private System.Windows.Controls.TextBlock _ContentLabelArticulo;
    private System.Windows.Controls.TextBlock _ContentLabelPrecioUnitario;
    private System.Windows.Controls.TextBlock _ContentLabelPrecioTotal;
    private System.Windows.Controls.Image _ContentImage;
    private System.Windows.Controls.Button _ContentButtonDelete;
    private System.Windows.Controls.AccessText _ContentTextArticulo;

    /// <summary>
    /// Turns highlighting on and paints a navy border with the dragging gradient at once, then
    /// re-renders. Only RenderImageNormal reads the flag, so the final brushes depend on which path
    /// RenderImage takes; RenderImageNormal, for example, replaces the gradient with the orange
    /// highlight one.
    /// </summary>
    public void ResaltarElemento()
    {
      resaltarelemento                = true;
      elementBorderBrush              = new SolidColorBrush(Colors.Navy);
      _ContentBorder.BorderBrush      = ElementBorderBrush;

      elementBackground               = lgb_Dragging;
      _ContentBorder.Background       = ElementBackground;
      RenderImage();
    }
    /// <summary>
    /// Turns highlighting off, paints the transparent-border normal look and re-renders from the
    /// current state.
    /// </summary>
    public void NormalizarElemento()
    {
      resaltarelemento                = false;
      elementBorderBrush              = new SolidColorBrush(Colors.Transparent);
      _ContentBorder.BorderBrush      = ElementBorderBrush;

      elementBackground               = lgb_Normal;
      _ContentBorder.Background       = ElementBackground;
      RenderImage();
    }
  }
}
