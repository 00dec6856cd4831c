/*
 * Shows a row with plus and minus buttons that raise OnPlusMinusClick with code "0" for plus and
 * "1" for minus. The buttons are created in the constructor and added to the base canvas in
 * InitializeLayout once ComponentInitialized holds. ArrangeChildElements sizes and places them,
 * and InitializeStyle calls it before repainting. Normal and disabled rendering both end with the
 * same horizontal dark blue-grey gradient at full opacity.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
  public class gsGridViewItemMenuPlusMinus : gsGridViewItem
  {
    private System.Windows.Media.ImageSource itemImage;
    private System.Windows.Media.Brush elementTextColor;

    private System.Windows.Controls.Button _ContentButtonPlus;
    private System.Windows.Controls.Button _ContentButtonMinus;

    LinearGradientBrush lgb;

    /// <summary>
    /// Empty because the row shows no text.
    /// </summary>
    protected override void SetText()
    {
    }
    /// <summary>
    /// Stores the image and re-renders; the shown layout has no image control.
    /// </summary>
    public ImageSource ItemImage
    {
      get
      {
        return itemImage;
      }
      set
      {
        itemImage = value;
        SetImage();
      }
    }

    private void SetImage()
    {
        RenderImage();
    }
    
    public Brush ElementTextColor
    {
      get { return elementTextColor; }
      // Re-running InitializeStyle re-arranges and repaints, but it does nothing before
      // ComponentInitialized.
      set { 
        elementTextColor = value;
        InitializeStyle();
      }
    }



    /// <summary>
    /// A borderless, square-cornered row with a left-to-right gradient that starts selected.
    /// </summary>
    public gsGridViewItemMenuPlusMinus()
    {
      elementTextColor            = new SolidColorBrush(Colors.White);
      elementBorderBrush          = new SolidColorBrush(Colors.Black);
      elementBorderCornerRadius = new CornerRadius(0);
      elementBorderThickness      = new Thickness(0);
      lgb                         = new LinearGradientBrush();
      lgb.StartPoint              = new Point(0, 0);
      lgb.EndPoint                = new Point(1, 0);
      lgb.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(100, 115, 137), 0));
      lgb.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(21, 33, 49), 1));
      elementBackground           = lgb;
      itemSelected                = true;

      _ContentButtonPlus = new System.Windows.Controls.Button();
      _ContentButtonPlus.Click += new RoutedEventHandler(_ContentButtonPlus_Click);
      _ContentButtonMinus = new System.Windows.Controls.Button();
      _ContentButtonMinus.Click += new RoutedEventHandler(_ContentButtonMinus_Click);
    }
    /// <summary>
    /// codigo is "0" for the plus button and "1" for the minus button.
    /// </summary>
    public delegate void PlusMinusClickHandler(gsGridViewItemMenuPlusMinus sender, string codigo);
    public event PlusMinusClickHandler OnPlusMinusClick;

    private void _ContentButtonPlus_Click(object sender, RoutedEventArgs e)
    {
      if (OnPlusMinusClick != null)
      {
        OnPlusMinusClick(this, "0");
      }
    }

    private void _ContentButtonMinus_Click(object sender, RoutedEventArgs e)
    {
      if (OnPlusMinusClick != null)
      {
        OnPlusMinusClick(this, "1");
      }
    }


    /// <summary>
    /// Copies the base item fields from org and clears prepared; the brushes and buttons come from
    /// this().
    /// </summary>
    public gsGridViewItemMenuPlusMinus(gsGridViewItemMenuPlusMinus org)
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
    /// Adds both buttons to the base canvas and renders, only after ComponentInitialized.
    /// </summary>
    protected override void InitializeLayout()
    {
      if (ComponentInitialized)
      {
        base.InitializeLayout();

        _ContentCanvas.Children.Add(_ContentButtonPlus);
        _ContentCanvas.Children.Add(_ContentButtonMinus);

        //renderizado//

        RenderImage();
        }
    }

    protected override void InitializeStyle()
    {
      if (ComponentInitialized)
      {
        base.InitializeStyle();
        ArrangeChildElements();
        RenderImage();
      }
    }

    protected override void ArrangeChildElements()
    {
      base.ArrangeChildElements();
      try
      {
        _ContentCanvas.Width = this._ContentBorder.Width - this.ElementBorderThickness.Left * 2;
        _ContentCanvas.Height = this._ContentBorder.Height - this.ElementBorderThickness.Left * 2;

        _ContentButtonPlus.Width = 60;
        _ContentButtonPlus.Height = 30;
        _ContentButtonPlus.Content = "+";
        _ContentButtonPlus.Style   = (Style)gsDictionaryManager.Resource("gsGreenButton");
        

        _ContentButtonMinus.Width = 60;
        _ContentButtonMinus.Height = 30;
        _ContentButtonMinus.Content = "-";  
        _ContentButtonMinus.Style = (Style)gsDictionaryManager.Resource("gsDeleteButton");

        // The buttons are centred on the one-third and two-thirds points of the width and centred
        // vertically: in a 300 by 50 row, plus sits at 70,10 and minus at 170,10. Any exception in
        // this block is ignored.
        PosicionaLeftTop(_ContentButtonPlus, this.Width / 3 - _ContentButtonPlus.Width / 2, this.Height / 2 - _ContentButtonPlus.Height / 2);
        PosicionaLeftTop(_ContentButtonMinus, this.Width / 3 * 2 - _ContentButtonMinus.Width / 2, this.Height / 2 - _ContentButtonMinus.Height / 2);
      }
      catch { }
    }

    /// <summary>
    /// A disabled row looks identical to a normal one: base normal rendering, then the gradient and
    /// full opacity.
    /// </summary>
    protected override void RenderImageDisabled()
    {
      base.RenderImageNormal();
      _ContentBorder.Background = lgb;
      this.Opacity = 1;
    }

    /// <summary>
    /// Runs base normal rendering, then overrides the background with this row's gradient and
    /// restores full opacity.
    /// </summary>
    protected override void RenderImageNormal()
    {
      base.RenderImageNormal();
      _ContentBorder.Background = lgb;
      this.Opacity = 1;
    }

  }
}
