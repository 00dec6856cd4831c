/*
 * Hosts a gsGridViewVariable grid and a gsScroller on the content canvas, with a popup menu opened
 * from the scroller. InitializeLayout configures the grid, sets up the scroller for
 * GridScrollerBarMode, builds the popup and hooks events. InitializeStyle then sizes and places
 * both from innerSize, Caption and ElementClass. Deleting, Ordenando, Items and the item methods
 * pass through to the grid. Pressing a scroller button disables the parent window and opens the
 * menu; closing the menu enables the window again. Grid item clicks are re-raised as this
 * control's own events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
namespace pellaVo.WPF
{
    public class gsEditGridViewVariable : gsEditBaseControl
    {
        private gsEnum.ButtonsGridModeEnum buttonsGridMode;
        /// <summary>
        /// Defaults to FullNormal. It chooses the scroller set-up applied in InitializeLayout and
        /// the sizes used in InitializeStyle.
        /// </summary>
        private gsEnum.gsGridViewScrollerBarModeEnum gridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
        private gsEnum.gsGridOrderModeEnum gridOrderMode;
        protected List<gsGridViewItem> items;
        /// <summary>
        /// allowDeleting starts true and allowSorting starts false. Each one only enables or
        /// disables its popup entry when the menu opens; neither changes the grid directly.
        /// </summary>
        private bool allowDeleting = true;
        private bool deleting;
        private bool ordenando;
        private bool allowSorting = false;
        protected gsGridViewVariable _ContentGridView;
        protected gsScroller _ContentGridViewScroller;
        public gsPopupMenu gsPM;

        /// <summary>
        /// ButtonsGridMode and GridOrderMode are copied into the grid only in InitializeLayout, so
        /// they must be set before layout runs; later changes do not reach the grid in this code.
        /// </summary>
        public gsEnum.ButtonsGridModeEnum ButtonsGridMode
        {
            get { return buttonsGridMode; }
            set { buttonsGridMode = value; }
        }

        /// <summary>
        /// The state lives in the grid, not in the deleting field. The setter writes only when the
        /// value differs, so assigning the current value does nothing.
        /// </summary>
        public bool Deleting
        {
            get
            {
                return _ContentGridView.Deleting;
            }
            set
            {
                if (_ContentGridView.Deleting != value) { _ContentGridView.Deleting = value; }
            }
        }
        /// <summary>
        /// Ordenando reads and writes the grid's Editing flag. The ORDENAR popup entry toggles it.
        /// </summary>
        public bool Ordenando
        {
            get
            {
                return _ContentGridView.Editing;
            }
            set
            {
                if (_ContentGridView.Editing != value) { _ContentGridView.Editing = value; }
            }
        }

        public string ElementClass
        {
            get { return elementClass; }
            set { elementClass = value; }
        }


        private string elementClass = "";

        public gsEnum.gsGridOrderModeEnum GridOrderMode
        {
            get { return gridOrderMode; }
            set { gridOrderMode = value; }
        }


        public gsEnum.gsGridViewScrollerBarModeEnum GridScrollerBarMode
        {
            get { return gridScrollerBarMode; }
            set { gridScrollerBarMode = value; }
        }

       

        /// <summary>
        /// Items returns the grid's own list, and the setter replaces that list on the grid; the
        /// items field plays no part.
        /// </summary>
        public List<gsGridViewItem> Items
        {
            get
            {
                return _ContentGridView.GridItems;
            }
            set
            {
                _ContentGridView.GridItems = value;
            }
        }

        public bool AllowDeleting
        {
            get
            {
                return allowDeleting;
            }
            set
            {
                allowDeleting = value;
            }
        }
        public bool AllowSorting
        {
            get
            {
                return allowSorting;
            }
            set
            {
                allowSorting = value;
            }
        }

        /// <summary>
        /// The constructor only creates the grid and the scroller; InitializeLayout configures them
        /// and adds them to the canvas. The default look is a one-unit border over black at 0.3
        /// opacity, which InitializeStyle replaces for the ElementClass names it knows.
        /// </summary>
        public gsEditGridViewVariable()
            : base()
        {
            elementBorderThickness = new System.Windows.Thickness(1);
            elementBackground = new SolidColorBrush(Colors.Black);
            elementBackground.Opacity = 0.3;
            _ContentGridView = new gsGridViewVariable();
            _ContentGridViewScroller = new gsScroller();
        }

        protected override void InitializeLayout()
        {
            // This runs only once ComponentInitialized is true, after the base layout.
            if (ComponentInitialized == true)
            {
                base.InitializeLayout();
                _ContentGridView.BeginInit();
                _ContentGridView.ButtonsGridMode = ButtonsGridMode;
                _ContentGridView.GridOrderMode = GridOrderMode;
                // These sizes are provisional; InitializeStyle later overwrites the grid's width
                // and height from innerSize.
                _ContentGridView.Width = 70; 
                _ContentGridView.Height = 400;
                _ContentGridView.ElementBackground = new SolidColorBrush(Colors.Transparent);
                _ContentGridView.ElementBorderThickness = new Thickness(0);
                _ContentGridView.EndInit();
                // Every case follows the same order: configure the scroller inside
                // BeginInit/EndInit, hand it to the grid, arrange it, then add it to the canvas.
                // The cases differ in ScrollWidth and ScrollHeight, and LitleH sets no height here
                // because InitializeStyle gives it 30. None has no case, so in that mode the
                // scroller is neither handed to the grid nor added to the canvas.
                switch (GridScrollerBarMode)
                {
                    case gsEnum.gsGridViewScrollerBarModeEnum.FullWide:
                        _ContentGridViewScroller.BeginInit();
                        _ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Wider;
                        _ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Full;
                        _ContentGridViewScroller.Height = 400;
                        _ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                        _ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                        _ContentGridViewScroller.EndInit();
                        _ContentGridView.Scroller = _ContentGridViewScroller;
                        _ContentGridViewScroller.ArrangeGridColsAndRows();
                        _ContentCanvas.Children.Add(_ContentGridViewScroller);
                        break;
                    case gsEnum.gsGridViewScrollerBarModeEnum.FullNormal:
                        _ContentGridViewScroller.BeginInit();
                        _ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
                        _ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Full;
                        _ContentGridViewScroller.Height = 400;
                        _ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                        _ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                        _ContentGridViewScroller.EndInit();
                        _ContentGridView.Scroller = _ContentGridViewScroller;
                        _ContentGridViewScroller.ArrangeGridColsAndRows();
                        _ContentCanvas.Children.Add(_ContentGridViewScroller);
                        break;
                    case gsEnum.gsGridViewScrollerBarModeEnum.LitleV:
                        _ContentGridViewScroller.BeginInit();
                        _ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
                        _ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Basic;
                        _ContentGridViewScroller.Height = 400;
                        _ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                        _ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                        _ContentGridViewScroller.EndInit();
                        _ContentGridView.Scroller = _ContentGridViewScroller;
                        _ContentGridViewScroller.ArrangeGridColsAndRows();
                        _ContentCanvas.Children.Add(_ContentGridViewScroller);
                        break;
                    case gsEnum.gsGridViewScrollerBarModeEnum.LitleH:
                        _ContentGridViewScroller.BeginInit();
                        _ContentGridViewScroller.ScrollWidth = gsScroller.ScrollWidthEnum.Normal;
                        _ContentGridViewScroller.ScrollHeight = gsScroller.ScrollHeightEnum.Horizontal;
                        _ContentGridViewScroller.ElementBackground = new SolidColorBrush(Colors.Transparent);
                        _ContentGridViewScroller.ElementBorderThickness = new Thickness(0);
                        _ContentGridViewScroller.EndInit();
                        _ContentGridView.Scroller = _ContentGridViewScroller;
                        _ContentGridViewScroller.ArrangeGridColsAndRows();
                        _ContentCanvas.Children.Add(_ContentGridViewScroller);
                        break;
                }                
                // The grid is added after the scroller, so with equal z-index it is drawn on top
                // wherever the two overlap.
                _ContentCanvas.Children.Add(_ContentGridView);

                // The popup must exist before the scroller's ButtonAction can fire, because that
                // handler reads gsPM. CreatePopup also makes the scroller the menu's placement
                // target.
                CreatePopup();
                _ContentGridView.OnButtonsGridItemClick += new gsGridViewVariable.ButtonsGridItemClick(_ContentGridView_OnButtonsGridItemClick);
                _ContentGridView.OnButtonsGridItemHoldClick += new gsGridViewVariable.ButtonsGridItemHoldClick(_ContentGridView_OnButtonsGridItemHoldClick);
                // This is attached in every mode, including None, where InitializeStyle hides the
                // scroller.
                _ContentGridViewScroller.ButtonAction += new gsScroller.gsScrollerEvent(_ContentUnitsScroller_ButtonAction);
            }
        }

        /// <summary>
        /// Opens the menu next to the pressed scroller element. The parent window stays disabled
        /// until gsPM_Closed enables it again, so the rest of the window takes no input while the
        /// menu is open.
        /// </summary>
        private void _ContentUnitsScroller_ButtonAction(object sender)
        {
            ((Window)ParentWindow).IsEnabled = false;
            // Entry states are refreshed on every opening, so a change to AllowDeleting or
            // AllowSorting shows the next time the menu opens. The codes must match the ones given
            // in CreatePopup.
            if (AllowDeleting){gsPM.GetPopupMenuItemByCodigo("DELETE").IsEnabled = true;}else{gsPM.GetPopupMenuItemByCodigo("DELETE").IsEnabled = false;}
            if (AllowSorting){gsPM.GetPopupMenuItemByCodigo("ORDENAR").IsEnabled = true;}else{gsPM.GetPopupMenuItemByCodigo("ORDENAR").IsEnabled = false;}
            gsCore.RepositionPopup(gsPM, (UIElement)sender, gsCore.PopupAlignEnum.Left);
            gsPM.IsOpen = true;
        }

        /// <summary>
        /// Sizes and places the scroller and the grid from innerSize. Example: with innerSize 300
        /// by 400, a caption and FullNormal, posicionDiffTop is 16 and the scroller is 30 by 384 at
        /// (265, 16). The grid is 300 - 10 - 35 = 255 wide and 384 high at (5, 16), leaving five
        /// units between it and the scroller and five at the right edge.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized == true)
            {
                try
                {
                    base.InitializeStyle();
                    int widthCol = 0;
                    int posicionDiffTop;
                    // A caption gets 16 units at the top; without one, only a 3-unit margin is
                    // kept. Null and the empty string are treated the same.
                    if ((Caption == "" || Caption == null))
                    {
                        posicionDiffTop = 3;
                    }
                    else
                    {
                        posicionDiffTop = 16;
                    }
                        // Only the three names below change the background. Any other
                        // ElementClass, including the default empty string, leaves the earlier
                        // brush in place.
                        switch (ElementClass)
                        {
                            case "Green":
                                // This is a vertical gradient with a hard step between 0.15 and
                                // 0.17, giving a flat top band about 15% of the height above a
                                // darker body.
                                LinearGradientBrush gColor = new LinearGradientBrush();
                                gColor.StartPoint = new Point(0, 0);
                                gColor.EndPoint = new Point(0, 1);
                                // Only the Blue and Gray themes add stops; for any other theme
                                // value this brush has no gradient stops.
                                switch (gsCore.ApplicationTheme)
                                {
                                    case gsCore.ApplicationThemeEnum.Blue:
                                        {
                                            gColor.GradientStops.Add(new GradientStop(Colors.Green, 0.0));
                                            gColor.GradientStops.Add(new GradientStop(Colors.Green, 0.15));
                                            gColor.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.17));
                                            gColor.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1.0));
                                        }; break;
                                    case gsCore.ApplicationThemeEnum.Gray:
                                        {
                                            gColor.GradientStops.Add(new GradientStop(Color.FromRgb(179, 228, 255), 0));
                                            gColor.GradientStops.Add(new GradientStop(Color.FromRgb(179, 228, 255), 0.15));
                                            gColor.GradientStops.Add(new GradientStop(Color.FromRgb(13, 92, 178), 0.17));
                                            gColor.GradientStops.Add(new GradientStop(Color.FromRgb(13, 92, 178), 1.0));
                                        }; break;
                                }
                                gColor.Opacity = 0.7;
                                elementBackground = gColor;
                                _ContentBorder.Background = elementBackground;
                                break;
                            case "LightBlue":
                                LinearGradientBrush gColorLightBlue = new LinearGradientBrush();
                                gColorLightBlue.StartPoint = new Point(0, 0);
                                gColorLightBlue.EndPoint = new Point(0, 1);
                                // Same layout as Green but with a thinner band that ends at 0.1
                                // and steps at 0.12. It uses grays whatever the theme.
                                gColorLightBlue.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0));
                                gColorLightBlue.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.1));
                                gColorLightBlue.GradientStops.Add(new GradientStop(Colors.Gray, 0.12));
                                gColorLightBlue.GradientStops.Add(new GradientStop(Colors.Gray, 1.0));
                                gColorLightBlue.Opacity = 0.7;
                                elementBackground = gColorLightBlue;
                                _ContentBorder.Background = elementBackground;
                                break;
                    case "LightBlueWhite":
                                LinearGradientBrush gColorLightBlueWhite = new LinearGradientBrush();
                                gColorLightBlueWhite.StartPoint = new Point(0, 0);
                                gColorLightBlueWhite.EndPoint = new Point(0, 1);
                                // The band here ends at 0.08. Unlike the other classes, this one
                                // also sets the grid's own background to white.
                                gColorLightBlueWhite.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.0));
                                gColorLightBlueWhite.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.08));
                                gColorLightBlueWhite.GradientStops.Add(new GradientStop(Colors.Gray, 0.1));
                                gColorLightBlueWhite.GradientStops.Add(new GradientStop(Colors.Gray, 1.0));
                                gColorLightBlueWhite.Opacity = 0.7;
                                elementBackground = gColorLightBlueWhite;
                                _ContentBorder.Background = elementBackground;

                                _ContentGridView.ElementBackground = new SolidColorBrush(Colors.White);
                                break;
                        }
                        // widthCol is the horizontal space kept for the scroller. It is the
                        // scroller's width plus a 5-unit gap, except in LitleH, where it equals
                        // the 90-unit width.
                        switch (GridScrollerBarMode)
                        {
                            // None keeps no column for the scroller and hides it, so the grid
                            // spans the whole inner width minus the two 5-unit margins.
                            case gsEnum.gsGridViewScrollerBarModeEnum.None:
                                widthCol = 0;
                                _ContentGridViewScroller.Width = 40;
                                _ContentGridViewScroller.Height = innerSize.Height - posicionDiffTop;
                                PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 45, posicionDiffTop);
                                _ContentGridViewScroller.Visibility = System.Windows.Visibility.Hidden;
                                break;
                            case gsEnum.gsGridViewScrollerBarModeEnum.FullWide:
                                widthCol = 45;
                                _ContentGridViewScroller.Width = 40;
                                _ContentGridViewScroller.Height = innerSize.Height - posicionDiffTop;
                                PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 45, posicionDiffTop);
                                _ContentGridViewScroller.Visibility = System.Windows.Visibility.Visible;
                                break;
                            case gsEnum.gsGridViewScrollerBarModeEnum.FullNormal:
                                widthCol = 35;
                                _ContentGridViewScroller.Width = 30;
                                _ContentGridViewScroller.Height = innerSize.Height - posicionDiffTop;
                                PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 35, posicionDiffTop);
                                _ContentGridViewScroller.Visibility = System.Windows.Visibility.Visible;
                                break;
                            case gsEnum.gsGridViewScrollerBarModeEnum.LitleV:
                                widthCol = 35;
                                _ContentGridViewScroller.Width = 30;
                                _ContentGridViewScroller.Height = innerSize.Height - posicionDiffTop;
                                PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 35, posicionDiffTop);
                                _ContentGridViewScroller.Visibility = System.Windows.Visibility.Visible;
                                break;
                            // LitleH gives a short 90 by 30 scroller at the top right. The grid
                            // still uses the full height, and its right edge meets the scroller's
                            // left edge at innerSize.Width - 95.
                            case gsEnum.gsGridViewScrollerBarModeEnum.LitleH:
                                widthCol = 90;
                                _ContentGridViewScroller.Width = 90;
                                _ContentGridViewScroller.Height = 30;
                                PosicionaLeftTop(_ContentGridViewScroller, innerSize.Width - 95, posicionDiffTop);
                                _ContentGridViewScroller.Visibility = System.Windows.Visibility.Visible;
                                break;

                        }
                        // The 10 covers the 5-unit margin on each side; the grid starts at x = 5,
                        // below the space kept for the caption.
                        _ContentGridView.Width = innerSize.Width - 10 - widthCol;
                        _ContentGridView.Height = innerSize.Height - posicionDiffTop;
                        PosicionaLeftTop(_ContentGridView, 5,posicionDiffTop);
                        // The scroller is arranged again here because its size has just changed.
                        _ContentGridViewScroller.ArrangeGridColsAndRows();
                }
                catch
                {
                }
            }
        }

        public void CreateComponent()
        {
        }

        #region LOCALES
        /// <summary>
        /// These item and navigation methods pass straight to the grid and add no checks of their
        /// own.
        /// </summary>
        public void AddItem(gsGridViewItem VI)
        {
            _ContentGridView.AddItem(VI);
        }
        public void ClearItems()
        {
            _ContentGridView.ClearItems();
        }
        public void ReplaceItems(List<gsGridViewItem> nuevo)
        {
            _ContentGridView.ReplaceItems(nuevo);
        }
        public void RemoveItem(gsGridViewItem gi)
        {
            _ContentGridView.RemoveItem(gi);
        }
        public void CloseEditor()
        {
        }
        public void Freeze()
        {
            _ContentGridView.Freeze();
        }

        public void UnFreeze()
        {
            _ContentGridView.UnFreeze();
        }

        public void GotoItem(int position)
        {
            _ContentGridView.GotoItem(position);
        }

        public void GotoItem(gsGridViewItem linea)
        {
            _ContentGridView.GotoItem(linea);
        }
        #endregion

        #region POPUP
        /// <summary>
        /// Builds the menu as one column of eight rows, matching the eight entries added between
        /// Freeze and UnFreeze. Three entries share the code "2" and the text "_", and the click
        /// handler has no action for them. The codes Principio, Final, DELETE and ORDENAR are the
        /// ones the click handler and ButtonAction look up.
        /// </summary>
        private void CreatePopup()
        {
            gsPM = new gsPopupMenu();
            gsPM.ContextMenuClosing += new ContextMenuEventHandler(gsPM_ContextMenuClosing);
            gsPM.Closed += new EventHandler(gsPM_Closed);
            gsPM.WindowWidth = 220;
            gsPM.WindowHeight = 250;
            gsPM.MenuCols = 1;
            gsPM.MenuRows = 8;
            gsPM.EndInit();
            gsPM.Freeze();
            CreatePopupMenuItem(214, 28, "Principio", 0, gsLanguaje.GetLanguajeString("Ir al principio"));
            CreatePopupMenuItem(214, 28, "Final", 1, gsLanguaje.GetLanguajeString("Ir al Final"));
            CreatePopupMenuItem(214, 28, "2", 2, "_");
            CreatePopupMenuItem(214, 28, "DELETE", 3, gsLanguaje.GetLanguajeString("Eliminar líneas"));
            CreatePopupMenuItem(214, 28, "2", 4, "_");
            CreatePopupMenuItem(214, 28, "ORDENAR", 5, gsLanguaje.GetLanguajeString("Ordenar líneas"));
            CreatePopupMenuItem(214, 28, "2", 6, "_");
            // Salir has no case in gsPM_MenuItemClick, so choosing it only closes the menu.
            CreatePopupMenuItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
            gsPM.UnFreeze();
            // With StaysOpen set, a click outside does not close the menu; choosing any entry
            // closes it, because the click handler sets IsOpen to false first.
            gsPM.StaysOpen = true;
            gsPM.PlacementTarget = _ContentGridViewScroller;
            // Placement is absolute; gsCore.RepositionPopup sets the position each time
            // ButtonAction opens the menu.
            gsPM.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            gsPM.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(gsPM_MenuItemClick);
        }
        /// <summary>
        /// gsPM must already exist, so this works only after CreatePopup has created it. The entry
        /// is configured inside BeginInit/EndInit, added to the menu and also returned to the
        /// caller.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu giMenu = new gsGridViewItemMenu();
            giMenu.BeginInit();
            giMenu.Width = Width;
            giMenu.Height = Height;
            giMenu.ItemCodigo = ItemCodigo;
            giMenu.ItemOrder = ItemOrder;
            giMenu.ItemText = ItemText;
            giMenu.EndInit();
            gsPM.AddItem(giMenu);
            return giMenu;
        }
        private void gsPM_MenuItemClick(object sender, string codigo)
        {
            // The menu is closed before any action, so every entry ends it, including entries with
            // no case below.
            gsPM.IsOpen = false;
            switch (codigo)
            {
                case "Principio":
                    _ContentGridView.ScrollFirstRow();
                    return;
                case "Final":
                    _ContentGridView.ScrollLastRow();
                    return;
                case "DELETE":
                    // DELETE and ORDENAR toggle the grid's modes through Deleting and Ordenando,
                    // so choosing the same entry again turns the mode back off.
                    Deleting = !Deleting;
                    return;
                case "ORDENAR":
                    Ordenando = !Ordenando;
                    return;
            }
        }
        /// <summary>
        /// Undoes the disabling done in _ContentUnitsScroller_ButtonAction and returns focus
        /// through gsCore.FocusMain.
        /// </summary>
        private void gsPM_Closed(object sender, EventArgs e)
        {
            ((Window)ParentWindow).IsEnabled = true;
            gsCore.FocusMain();
        }
        private void gsPM_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {

        }
        #endregion
        #region EventHandling
        public event ButtonsGridItemClick OnButtonsGridItemClick;
        public delegate void ButtonsGridItemClick(object sender, string ButtonCodigo);
        public event ButtonsGridItemHoldClick OnButtonsGridItemHoldClick;
        public delegate void ButtonsGridItemHoldClick(object sender, string ButtonCodigo);
        /// <summary>
        /// Both handlers pass on the grid's sender and button code unchanged, so subscribers
        /// receive the inner grid as sender rather than this control. Nothing is raised when there
        /// are no subscribers.
        /// </summary>
        void _ContentGridView_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            if (OnButtonsGridItemHoldClick != null)
            {
                OnButtonsGridItemHoldClick(sender, ButtonCodigo);
            }
        }
        void _ContentGridView_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (OnButtonsGridItemClick != null)
            {
                OnButtonsGridItemClick(sender, ButtonCodigo);
            }
        }

        #endregion
        /// <summary>
        /// Runs the base teardown first, then empties the menu and the grid and drops the
        /// references. After this, members that use _ContentGridView or gsPM, such as Items,
        /// Deleting or the item methods, can no longer be used.
        /// </summary>
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            gsPM.PopupItems.Clear();
            gsPM = null;
            _ContentGridView.ClearItems();
            _ContentGridView = null;
            _ContentGridViewScroller = null;
        }
        /// <summary>
        /// Overridden with an empty body, so the base class's handling of IsEnabledChanged does not
        /// run for this control.
        /// </summary>
        protected override void gsEditBaseControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }
    }
}
