/*
 * Builds a picker dialog with three image sources: a catalog, a directory and a colour palette.
 * Each source sits on its own canvas frame, and a one-row button menu shows one frame at a time.
 * Every query method scans the menu items and keeps the ItemOrder of the last selected item. It
 * then sends 0 to the catalog panel, 1 to the directory panel and 2 to the colours panel; any
 * other value gives null or false. On Aceptar the dialog checks that the active panel has an
 * image, records IsColor, adds a directory image to the local catalog, and closes with
 * DialogResult true. The second class is a grid item whose label has rounded bottom corners and
 * whose border and label background change colour with each render state.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DevExpress.Data;
using System.ComponentModel;
using System.Windows.Threading;

namespace pellaVo.WPF
{
    /// <summary>
    /// Dialog card that hosts the three selector panels and reports the chosen image, image buffer
    /// or colour back to the caller.
    /// </summary>
    public class gsWindowCardSelectorImage : gsWindowCard
    {
        /// <summary>
        /// The three frames are added to the inherited _ContentCanvas and are shown one at a time
        /// by the menu handler; all three share the same size and position.
        /// </summary>
        protected Canvas _ContentFrameDirectory;
        protected Canvas _ContentFrameCatalog;
        protected Canvas _ContentFrameColors;
        protected gsEditGridView _ContentMenu;

        /// <summary>
        /// Panels are created in the constructor but only attached to their frames in
        /// InitializeLayout through FrameOwner and WindowOwner.
        /// </summary>
        protected gsPanelDirectoryImage _ContentDirectoryImage;
        protected gsPanelCatalog _ContentCatalog;
        protected gsPanelColors _ContentColors;

        /// <summary>
        /// Copied into the catalog panel during InitializeLayout, so it must be set before layout
        /// runs to have any effect.
        /// </summary>
        public string DefaultSection;

        /// <summary>
        /// Set by GetImageSourceBuffer, GetImageSourceBufferNR and the Aceptar path; it is true
        /// only when the colours tab (order 2) is the selected one.
        /// </summary>
        public bool IsColor;

        /// <summary>
        /// Width passed to GetCurrentImageBuffer when a directory image is added to the local
        /// catalog on Aceptar. GetImageSourceBuffer resets it to 200 and GetImageSourceBufferNR
        /// overwrites it with its argument.
        /// </summary>
        int MAXWIDTH = 200;

        /// <summary>
        /// Sets the defaults (directory kind, 800 by 650) and creates the child controls without
        /// placing them. The other constructors chain here, so their size and kind values override
        /// these defaults.
        /// </summary>
        public gsWindowCardSelectorImage() : base()
        {
            Kind = gsEnum.CardKind.Directory;
            this.windowWidth = 800;
            this.windowHeight = 650;

            // The handler clears Cancel, so a close request goes ahead unless a handler that runs
            // afterwards sets it again.
            this.Closing += new System.ComponentModel.CancelEventHandler(gsWindowCardSelectorImage_Closing);

            _ContentFrameDirectory = new Canvas();
            _ContentFrameCatalog = new Canvas();
            _ContentFrameColors = new Canvas();
            _ContentMenu = new gsEditGridView();

            _ContentDirectoryImage = new gsPanelDirectoryImage();
            _ContentCatalog = new gsPanelCatalog();
            _ContentColors= new gsPanelColors();
        }

        void gsWindowCardSelectorImage_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
        }


        /// <summary>
        /// The direct cast throws InvalidCastException if the caller object is not a Window.
        /// </summary>
        public gsWindowCardSelectorImage(object _TheCallerForm) : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
        }

        public gsWindowCardSelectorImage(int msgWidth, int msgHeight) : this()
        {
            this.windowWidth = msgWidth;
            this.windowHeight = msgHeight;
        }

        public gsWindowCardSelectorImage(object _TheCallerForm, int msgWidth, int msgHeight) : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            this.windowWidth = msgWidth;
            this.windowHeight = msgHeight;
        }

        /// <summary>
        /// Same as the sized constructor, but it also replaces the default Directory kind with the
        /// given one.
        /// </summary>
        public gsWindowCardSelectorImage(object _TheCallerForm, int msgWidth, int msgHeight, gsEnum.CardKind fMK) : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            this.windowWidth = msgWidth;
            this.windowHeight = msgHeight;
            Kind = fMK;

        }

        /// <summary>
        /// Runs only once ComponentInitialized is true. Frames go onto the canvas first, then the
        /// menu, then each panel is bound to its frame. Only the catalog frame starts visible,
        /// which matches the first menu tab being preselected.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                this._ContentCanvas.Children.Add(_ContentFrameDirectory);
                this._ContentCanvas.Children.Add(_ContentFrameColors);
                this._ContentCanvas.Children.Add(_ContentFrameCatalog);

                // The menu sits at top 60 with six columns in one row, and SelectionONE mode keeps
                // one tab selected. Only three of the six cells are filled by CrearBotonesMenu.
                _ContentMenu.BeginInit();
                _ContentMenu.Editor = null;
                _ContentMenu.Caption = "";
                _ContentMenu.Top = 60;
                _ContentMenu.Left = 5;
                _ContentMenu.Width = 760;
                _ContentMenu.Height = 36;
                _ContentMenu.GridItemsType = "Button";
                _ContentMenu.GridCellsCanDecreaseSize = true;
                _ContentMenu.GridCellsCanIncreaseSize = true;
                _ContentMenu.GridCols = 6;
                _ContentMenu.GridRows = 1;
                _ContentMenu.GridItemsWidth = 110;
                _ContentMenu.GridItemsHeight = 28;
                _ContentMenu.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
                _ContentMenu.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
                _ContentMenu.Parent = _ContentCanvas;
                _ContentMenu.ParentWindow = this;
                // Wired before EndInit so that tab clicks reach the frame switch once the menu is
                // built.
                _ContentMenu.OnButtonsGridItemClick += new gsEditGridView.ButtonsGridItemClick(_ContentMenu_OnButtonsGridItemClick);
                _ContentMenu.EndInit();
                // Buttons are added after EndInit, when the menu's layout is already configured.
                CrearBotonesMenu();

                // DefaultSection is assigned between BeginInit and EndInit, so the panel sees it
                // while finishing initialisation.
                _ContentCatalog.BeginInit();
                _ContentCatalog.DefaultSection = this.DefaultSection;
                this._ContentCatalog.WindowOwner = this;
                this._ContentCatalog.FrameOwner = _ContentFrameCatalog;
                _ContentCatalog.EndInit();
                _ContentFrameCatalog.Visibility = Visibility.Visible;
                
                                
                _ContentColors.BeginInit();
                this._ContentColors.WindowOwner = this;
                this._ContentColors.FrameOwner = _ContentFrameColors;
                _ContentColors.EndInit();
                _ContentFrameColors.Visibility = Visibility.Hidden;
                

                _ContentDirectoryImage.BeginInit();
                this._ContentDirectoryImage.WindowOwner = this;
                this._ContentDirectoryImage.FrameOwner = _ContentFrameDirectory;
                _ContentDirectoryImage.EndInit();
                _ContentFrameDirectory.Visibility = Visibility.Hidden;
                
            }
        }

        /// <summary>
        /// Maps the clicked button's code to frame visibility. Codes "0", "1" and "2" match the
        /// ItemCodigo values set in CrearBotonesMenu; any other code leaves every frame as it was.
        /// </summary>
        void _ContentMenu_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            switch (ButtonCodigo)
            {
                case "0":
                    _ContentFrameCatalog.Visibility = Visibility.Visible;
                    _ContentFrameColors.Visibility = Visibility.Hidden;
                    _ContentFrameDirectory.Visibility = Visibility.Hidden;
                    break;
                case "1":
                    _ContentFrameCatalog.Visibility = Visibility.Hidden;
                    _ContentFrameColors.Visibility = Visibility.Hidden;
                    _ContentFrameDirectory.Visibility = Visibility.Visible;
                    break;
                case "2":
                    _ContentFrameCatalog.Visibility = Visibility.Hidden;
                    _ContentFrameColors.Visibility = Visibility.Visible;
                    _ContentFrameDirectory.Visibility = Visibility.Hidden;
                    break;
                
            }
        }

        /// <summary>
        /// Each frame takes the full inner width and is placed 100 pixels down, leaving room for
        /// the menu row. Its height also loses 60 more pixels below; for example, an inner height
        /// of 600 gives 600 - 100 - 60 = 440.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                
                _ContentFrameCatalog.Width = this.InnerSize.Width;                
                _ContentFrameCatalog.Height = this.InnerSize.Height - 100 - 60;
                this.PosicionaLeftTop(_ContentFrameCatalog, 0, 100);
                
                _ContentFrameColors.Width = this.InnerSize.Width;
                _ContentFrameColors.Height = this.InnerSize.Height - 100 - 60;
                this.PosicionaLeftTop(_ContentFrameColors, 0, 100);

                _ContentFrameDirectory.Width = this.InnerSize.Width;                
                _ContentFrameDirectory.Height = this.InnerSize.Height - 100 - 60;
                this.PosicionaLeftTop(_ContentFrameDirectory, 0, 100);                
            }
        }

        /// <summary>
        /// Freeze and UnFreeze bracket the additions so the menu is updated once at the end.
        /// ItemCodigo is the string the click handler switches on, and ItemOrder is the integer
        /// that the query methods switch on. Both follow the same 0, 1, 2 order.
        /// </summary>
        private void CrearBotonesMenu()
        {

            _ContentMenu.Freeze();

            gsGridViewItemTab ti_X1 = new gsGridViewItemTab();
            ti_X1.BeginInit();
            ti_X1.ItemCodigo = "0";
            ti_X1.ItemOrder = 0;
            ti_X1.Height = 28;
            ti_X1.Width = 110;
            ti_X1.ItemText = gsLanguaje.GetLanguajeString("Catálogo");
            // Only the catalog tab starts selected, in step with the catalog frame being the one
            // visible after InitializeLayout.
            ti_X1.ItemSelected = true;
            ti_X1.EndInit();
            _ContentMenu.AddItem(ti_X1);

            ti_X1 = new gsGridViewItemTab();
            ti_X1.BeginInit();
            ti_X1.ItemCodigo = "1";
            ti_X1.ItemOrder = 1;
            ti_X1.Height = 28;
            ti_X1.Width = 110;
            ti_X1.ItemText = gsLanguaje.GetLanguajeString("Directorio");
            ti_X1.ItemSelected = false;
            ti_X1.EndInit();
            _ContentMenu.AddItem(ti_X1);

            ti_X1 = new gsGridViewItemTab();
            ti_X1.BeginInit();
            ti_X1.ItemCodigo = "2";
            ti_X1.ItemOrder = 2;
            ti_X1.Height = 28;
            ti_X1.Width = 110;
            ti_X1.ItemText = gsLanguaje.GetLanguajeString("Colores");
            ti_X1.ItemSelected = false;
            ti_X1.EndInit();
            _ContentMenu.AddItem(ti_X1);


            _ContentMenu.UnFreeze();
        }



        /// <summary>
        /// The loop keeps the ItemOrder of the last selected item. With the Directorio tab selected
        /// the result is 1, so the directory panel's image is returned; with nothing selected the
        /// result stays -1 and null is returned.
        /// </summary>
        public ImageSource GetImageSource()
        {
            int result = -1;
            foreach(gsGridViewItemTab ti in _ContentMenu.Items)
                if (ti.ItemSelected)
                {
                    result = ti.ItemOrder;
                }
            switch (result)
            {
                case 0:
                    return _ContentCatalog.GetCurrentImage();                    
                case 1:
                    return _ContentDirectoryImage.GetCurrentImage();                    
                case 2:
                    return _ContentColors.GetCurrentImage();
                
                default:
                    return null;
            }
        }

        /// <summary>
        /// MaxWidth is used only in the directory branch; the catalog and colours panels return
        /// their image unchanged.
        /// </summary>
        public ImageSource GetImageSource(int MaxWidth)
        {
            int result = -1;
            foreach (gsGridViewItemTab ti in _ContentMenu.Items)
                if (ti.ItemSelected)
                {
                    result = ti.ItemOrder;
                }
            switch (result)
            {
                case 0:
                    return _ContentCatalog.GetCurrentImage();
                case 1:
                    return _ContentDirectoryImage.GetCurrentImage(MaxWidth);
                case 2:
                    return _ContentColors.GetCurrentImage();

                default:
                    return null;
            }
        }

        /// <summary>
        /// IsColor is set as a side effect before dispatching. The directory branch also resets
        /// MAXWIDTH to 200, so a later Aceptar adds the directory image to the catalog at that
        /// width.
        /// </summary>
        public byte[] GetImageSourceBuffer()
        {
            int result = -1;
            foreach (gsGridViewItemTab ti in _ContentMenu.Items)
                if (ti.ItemSelected)
                {
                    result = ti.ItemOrder;
                }

            if (result == 2) 
            {
                IsColor = true;
            }
            else
            {
                IsColor = false;
            }

            switch (result)
            {
                case 0:
                    return _ContentCatalog.GetCurrentImageBuffer();
                case 1:
                    MAXWIDTH = 200;
                    return _ContentDirectoryImage.GetCurrentImageBuffer();
                case 2:
                    return _ContentColors.GetCurrentImageBuffer();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Like GetImageSourceBuffer, but the directory branch uses the NR buffer call. It also
        /// stores the width in MAXWIDTH; for example, a call with 400 on the directory tab makes a
        /// later Aceptar pass 400 to GetCurrentImageBuffer.
        /// </summary>
        public byte[] GetImageSourceBufferNR(int MaxImageWidth)
        {
            int result = -1;
            foreach (gsGridViewItemTab ti in _ContentMenu.Items)
                if (ti.ItemSelected)
                {
                    result = ti.ItemOrder;
                }

            if (result == 2)
            {
                IsColor = true;
            }
            else
            {
                IsColor = false;
            }

            switch (result)
            {
                case 0:
                    return _ContentCatalog.GetCurrentImageBuffer();
                case 1:
                    MAXWIDTH = MaxImageWidth;
                    return _ContentDirectoryImage.GetCurrentImageBufferNR(MaxImageWidth);
                case 2:
                    return _ContentColors.GetCurrentImageBuffer();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the colours tab yields a colour; the catalog, directory and unselected cases all
        /// return null.
        /// </summary>
        public Color? GetCurrentColor()
        {
            int result = -1;
            foreach (gsGridViewItemTab ti in _ContentMenu.Items)
                if (ti.ItemSelected)
                {
                    result = ti.ItemOrder;
                }
            switch (result)
            {
                case 0:
                    return null;
                case 1:
                    return null;
                case 2:
                    return _ContentColors.GetCurrentColor();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Dispatches on the clicked button's Name; names other than Aceptar and Cancelar are
        /// ignored.
        /// </summary>
        protected override void gsMessageDialog_Click(object sender)
        {
            int result;
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    // Same selected-tab scan as the query methods; the result drives both IsColor
                    // and the catalog-addition branch below.
                    result = -1;
                    foreach (gsGridViewItemTab ti in _ContentMenu.Items)
                        if (ti.ItemSelected)
                        {
                            result = ti.ItemOrder;
                        }
                    if (result == 2)
                    {
                        IsColor = true;
                    }
                    else
                    {
                        IsColor = false;
                    }

                    // If the active panel has no image, nothing happens and the dialog stays open
                    // for another choice.
                    if (CanCloseCard())
                    {
                        //Añade la imagen de directorio al catálogo local
                        if (result == 1)
                        { Persistence.gsCore.AddImageToCatalog(_ContentDirectoryImage.GetCurrentImageBuffer(MAXWIDTH)); }
                        // The owner is notified first, then the closing animation runs, and
                        // DialogResult becomes the value ShowDialog returns to the caller.
                        OnWindowCardClick(ButtonKindEnum.Aceptar);
                        RunDownAnnimation();
                        this.DialogResult = true;
                        this.Close();
                    }

                    break;
                // Cancel skips CanCloseCard, so it closes whatever the panels hold, and
                // DialogResult false is returned to the caller.
                case "Cancelar":
                        OnWindowCardClick(ButtonKindEnum.Cancelar);
                        RunDownAnnimation();
                        this.DialogResult = false;
                        this.Close();
                        break;
            }
        }


        /// <summary>
        /// Returns true only when the active panel's GetCurrentImage is non-null; the colours tab
        /// is checked by its image, not by GetCurrentColor. If no tab is selected it returns false.
        /// </summary>
        protected bool CanCloseCard()
        {
            int result = -1;
            foreach (gsGridViewItemTab ti in _ContentMenu.Items)
                if (ti.ItemSelected)
                {
                    result = ti.ItemOrder;
                }
            switch (result)
            {
                case 0:
                    if (_ContentCatalog.GetCurrentImage() != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }                    
                case 1:
                    if (_ContentDirectoryImage.GetCurrentImage() != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }                    
                case 2:
                    if (_ContentColors.GetCurrentImage() != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }                    
                default:
                    return false;
            }
        }
    }

    #region Colores

    /// <summary>
    /// Grid item that shows its text in a label pinned to the bottom of the cell, with the label
    /// background tied to the item's render state.
    /// </summary>
    public class gsGridViewItemColour : gsGridViewItem
    {
        protected Color itemColor;
        /// <summary>
        /// Plain field-backed property; setting it does not trigger a redraw.
        /// </summary>
        public Color ItemColor
        {
            get { return itemColor; }
            set { itemColor = value; }
        }
        /// <summary>
        /// Puts the raw itemText into the AccessText that serves as the label's content.
        /// </summary>
        protected override void SetText()
        {
            this._ContentText.Text = this.itemText;
        }
        

        /// <summary>
        /// Both setters call InitializeStyle, which rearranges and re-renders the item, so a new
        /// brush is applied right away once the component is initialised.
        /// </summary>
        private Brush elementButtonTextBackground = null;
        private Brush elementButtonTextForeground = null;

        public Brush ElementButtonTextBackground
        {
            get { return elementButtonTextBackground; }
            set 
            { 
                elementButtonTextBackground = value;
                InitializeStyle(); 
            }
        }

        public Brush ElementButtonTextForeground
        {
            get { return elementButtonTextForeground; }
            set 
            { 
                elementButtonTextForeground = value;
                InitializeStyle(); 
            }
        }

        /// <summary>
        /// The border is never placed in the tree; it only acts as the visual source of the label's
        /// opacity mask.
        /// </summary>
        Border _LabelMaskBorder;
        Label _ContentLabel;
        AccessText _ContentText;

        /// <summary>
        /// Defaults: border thickness 2, a white opaque label background and navy text. The label
        /// controls are created here but added to the canvas in InitializeLayout.
        /// </summary>
        public gsGridViewItemColour()
            : base()
        {
            this.elementBorderThickness = new Thickness(2);
            this.elementButtonTextBackground = new SolidColorBrush(Colors.White);
            this.elementButtonTextBackground.Opacity = 1;
            this.elementButtonTextForeground = new SolidColorBrush(Colors.Navy);
            this._LabelMaskBorder = new Border();
            this._ContentLabel = new Label();
            this._ContentText = new AccessText();
        }

        /// <summary>
        /// Copies the item's state fields from the source item and marks it unprepared. ItemColor
        /// and the text brushes are not copied; they keep the defaults set by the chained
        /// constructor.
        /// </summary>
        public gsGridViewItemColour(gsGridViewItemColour org)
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
        /// A white border with 10-pixel rounded bottom corners becomes a VisualBrush opacity mask,
        /// so the label shows through only that shape. Its first width is Width minus four border
        /// thicknesses, for example 110 - 4 * 2 = 102; ArrangeChildElements later resets it to the
        /// canvas width.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
                _LabelMaskBorder.CornerRadius = new CornerRadius(0, 0, 10, 10);
                _LabelMaskBorder.Width = this.Width - (ElementBorderThickness.Left * 4);
                _LabelMaskBorder.Height = 100;
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.VerticalContentAlignment = VerticalAlignment.Top;
                _ContentLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
                _ContentLabel.Foreground = ElementButtonTextForeground;
                // The negative margin lets the text extend 4 pixels into the label's padding on
                // each side. Wrapping with character ellipsis keeps long text inside the label's
                // height limit.
                _ContentText.Margin = new Thickness(-4, -4, -4, -4);
                _ContentText.TextAlignment = TextAlignment.Center;
                _ContentText.TextWrapping = TextWrapping.Wrap;
                _ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
                _ContentLabel.Content = _ContentText;
                this._ContentCanvas.Children.Add(_ContentLabel);
            }
        }

        /// <summary>
        /// The item is arranged before it is rendered, so the render-state methods work on labels
        /// that are already sized.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();

                this.ArrangeChildElements();
                this.RenderImage();
            }
        }

        /// <summary>
        /// The canvas is the border size minus two thicknesses on each axis, and the height also
        /// uses the Left thickness. For example, a 110 by 80 border with thickness 2 gives 106 by
        /// 76. The label then fills the width, is capped at half the height (38), and is anchored
        /// to the bottom-left corner. Any exception during this is swallowed.
        /// </summary>
        protected override void ArrangeChildElements()
        {
            base.ArrangeChildElements();

            try
            {
                _ContentLabel.Background = ElementButtonTextBackground;
                _ContentLabel.Foreground = ElementButtonTextForeground;
                _ContentCanvas.Width = _ContentBorder.Width - (ElementBorderThickness.Left * 2);
                _ContentCanvas.Height = _ContentBorder.Height - (ElementBorderThickness.Left * 2);
                _LabelMaskBorder.Width = _ContentCanvas.Width;
                _LabelMaskBorder.Height = 100;
                _ContentLabel.Width = _ContentCanvas.Width;
                _ContentLabel.MaxHeight = _ContentCanvas.Height / 2;
                _ContentLabel.SetValue(Canvas.LeftProperty, (double)0);
                _ContentLabel.SetValue(Canvas.BottomProperty, (double)0);
            }
            catch
            {
            }
        }
        #region render

        
        /// <summary>
        /// Each render state replaces both the border brush and the stored label background with a
        /// new opaque brush, then pushes that brush to the label. Normal uses white.
        /// </summary>
        protected override void RenderImageNormal()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                this.elementButtonTextBackground = new SolidColorBrush(Colors.White);
                this.elementButtonTextBackground.Opacity = 1;
                _ContentLabel.Background = ElementButtonTextBackground;

            }
            catch
            { }
        }
        /// <summary>
        /// Dragging uses green for both the border and the label background.
        /// </summary>
        protected override void RenderImageDragging()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Green);
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Green);
                this.elementButtonTextBackground.Opacity = 1;
                _ContentLabel.Background = ElementButtonTextBackground;

            }
            catch
            { }
        }

        /// <summary>
        /// Disabled uses gray for both the border and the label background.
        /// </summary>
        protected override void RenderImageDisabled()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                this.elementButtonTextBackground = new SolidColorBrush(Colors.Gray);
                this.elementButtonTextBackground.Opacity = 1;
                _ContentLabel.Background = ElementButtonTextBackground;    

            }
            catch
            { }
        }

        /// <summary>
        /// Unselected looks the same as normal: white border and white label background.
        /// </summary>
        protected override void RenderImageUnselected()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Colors.White);
                this.elementButtonTextBackground = new SolidColorBrush(Colors.White);
                this.elementButtonTextBackground.Opacity = 1;
                _ContentLabel.Background = ElementButtonTextBackground;                
            }
            catch
            { }
        }

        /// <summary>
        /// Selected uses RGB 245, 130, 32 for both the border and the label background;
        /// SetStyleClick reuses this colour.
        /// </summary>
        protected override void RenderImageSelected()
        {
            try
            {
                _ContentBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this.elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
                this.elementButtonTextBackground.Opacity = 1;
                _ContentLabel.Background = ElementButtonTextBackground;

            }
            catch
            { }
        }
        #endregion

        #region StyleClick

        /// <summary>
        /// After the base click style, the label background takes the same colour as the selected
        /// state.
        /// </summary>
        protected override void SetStyleClick()
        {
            base.SetStyleClick();
            this.elementButtonTextBackground = new SolidColorBrush(Color.FromRgb(245, 130, 32));
            this.elementButtonTextBackground.Opacity = 1;
            _ContentLabel.Background = ElementButtonTextBackground;
        }

        /// <summary>
        /// Click-and-hold uses green for the label background, as dragging does.
        /// </summary>
        protected override void SetStyleClickHold()
        {
            base.SetStyleClickHold();
            this.elementButtonTextBackground = new SolidColorBrush(Colors.Green);
            this.elementButtonTextBackground.Opacity = 1;
            _ContentLabel.Background = ElementButtonTextBackground;
        }

        #endregion
    }
    #endregion
}
