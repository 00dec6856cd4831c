/*
 * A borderless popup that hosts a variable-height button grid and passes grid clicks on as menu
 * events carrying the item code. Items are added through AddItem or CreatePopupMenuItem straight
 * into the grid's list, which PopupItems exposes. When the grid reports its content height, the
 * popup resizes its own window to fit and tells the grid. Clicking an item coded "Salir" closes
 * the popup after the event has been raised.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsPopupMenu : gsBasePopupBorderless
    {
        /// <summary>
        /// Refers to the grid's own GridItems list, taken in the constructor. Adding to either one
        /// adds to both, and InitializeStyle gives the same list back to the grid.
        /// </summary>
        private List<gsGridViewItem> popupItems;
        public List<gsGridViewItem> PopupItems
        {
            get { return popupItems; }
        }

        private int menuCols;
        public int MenuCols
        {
            get { return menuCols;}
            set { menuCols = value;  }
        }
        
        private int menuRows;
        public int MenuRows
        {
            get { return menuRows;}
            set { menuRows = value;  }
        }
        
        private int menuCellsWidth;
        public int MenuCellsWidth
        {
            get { return menuCellsWidth;}
            set { menuCellsWidth = value;  }
        }
        
        private int menuCellsHeight;
        public int MenuCellsHeight
        {
            get { return menuCellsHeight;}
            set { menuCellsHeight  = value;  }
        }

        private string popupCodigo;
        public string PopupCodigo
        {
            get { return popupCodigo; }
            set { popupCodigo = value; }
        }

        private object popupObject;
        public object PopupObject
        {
            get { return popupObject; }
            set { popupObject = value; }
        }

        protected gsGridViewVariable _ContentGridView;

        public event gsPopupMenuEventClick MenuItemClick;
        public event gsPopupMenuEventClick MenuItemHoldClick;

        /// <summary>
        /// The string is the ItemCodigo of the grid item that was clicked.
        /// </summary>
        public delegate void gsPopupMenuEventClick(object sender, string codigo);

        public gsPopupMenu()
            : base()
        {
            _ContentGridView = new gsGridViewVariable();
            _ContentGridView.AutoHeight = true;
            _ContentGridView.OnAutoHeight += new gsGridViewVariable.AutoHeightHandler(_ContentGridView_OnAutoHeight);
            _ContentGridView.OnButtonsGridItemClick += new gsGridViewVariable.ButtonsGridItemClick(_ContentGridView_OnButtonsGridItemClick);
            _ContentGridView.OnButtonsGridItemHoldClick += new gsGridViewVariable.ButtonsGridItemHoldClick(_ContentGridView_OnButtonsGridItemHoldClick);
            
            // Both cell sizes start at 0.
            MenuCellsWidth = 0;
            MenuCellsHeight = 0;

            this.popupItems = _ContentGridView.GridItems;
        }

        /// <summary>
        /// Passes the grid's hold click on unchanged. Nothing is raised if no handler is attached.
        /// </summary>
        void _ContentGridView_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            if (MenuItemHoldClick != null)
                MenuItemHoldClick(sender, ButtonCodigo);
        }

        /// <summary>
        /// Subscribers are notified before the popup closes, so they still see the "Salir" click.
        /// The comparison is exact and case-sensitive.
        /// </summary>
        void _ContentGridView_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (MenuItemClick != null)
                MenuItemClick(sender, ButtonCodigo);

            if (ButtonCodigo == "Salir") IsOpen = false;
        }

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                _ContentCanvas.Children.Add(_ContentGridView);
            }
        }

        /// <summary>
        /// The grid gets a transparent, borderless look and the popup's inner size. EndInit runs
        /// before the item list is handed over.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();

                _ContentGridView.ElementBackground = new SolidColorBrush(Colors.Transparent);
                _ContentGridView.ElementBorderBrush = new SolidColorBrush(Colors.White);
                _ContentGridView.ElementBorderCornerRadius = new CornerRadius(0);
                _ContentGridView.ElementBorderThickness = new Thickness(0);
                _ContentGridView.Width = InnerSize.Width;
                _ContentGridView.Height = InnerSize.Height;
                _ContentGridView.EndInit();
                _ContentGridView.GridItems=popupItems;
            }
        }

        
        /// <summary>
        /// Turns the grid's content height into a window height. For example, VSize 200, border
        /// thickness 1 and all paddings 0 gives 200 + 2 + 2 = 204. Only base.InitializeStyle is
        /// called, not this class's override, so the grid is resized to the new InnerSize without
        /// running EndInit or reassigning its items again.
        /// </summary>
        private void _ContentGridView_OnAutoHeight(object sender, double VSize)
        {
            this.WindowHeight = VSize + ElementBorderThickness.Top*2
                - ElementBorderPadding.Top * 2 - ElementPadding.Top * 2 - ElementExternalPadding.Top * 2 + 2;
            base.InitializeStyle();

            _ContentGridView.Width = InnerSize.Width;
            _ContentGridView.Height = InnerSize.Height;
            _ContentGridView.Resized(VSize);

        }

        public void AddItem(gsGridViewItem gi)
        {
            _ContentGridView.AddItem(gi);
        }

        public void Freeze()
        {
            _ContentGridView.Freeze();
        }

        public void UnFreeze()
        {
            _ContentGridView.UnFreeze();
        }

        /// <summary>
        /// The properties are set between BeginInit and EndInit, so the item is fully configured
        /// before it joins the grid. The new item is returned for further changes.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu LTitem = new gsGridViewItemMenu();
            LTitem.BeginInit();
            LTitem.Width = Width;
            LTitem.Height = Height;
            LTitem.ItemCodigo = ItemCodigo;
            LTitem.ItemOrder = ItemOrder;
            LTitem.ItemText = ItemText;
            LTitem.EndInit();
            AddItem(LTitem);
            return LTitem;
        }
        /// <summary>
        /// Returns the first item whose ItemCodigo matches exactly, or null if none does. Every
        /// entry in PopupItems must be a gsGridViewItemMenu, because the foreach casts each one and
        /// throws on any other item type.
        /// </summary>
        public gsGridViewItemMenu GetPopupMenuItemByCodigo(string codigo)
        {
            foreach (gsGridViewItemMenu o in PopupItems)
            {
                if (o.ItemCodigo==codigo)
                { return o; }
            }
            return null;
        }
		        

    }
}
