/*
 * Shows a set of action buttons in a gsGridView on the control's content canvas and reports clicks
 * by item code. Buttons come either from a fixed set of navigation and editing actions, whose text
 * and image SetImage chooses, or from a gsAction record. Either way each button is added to both
 * the grid and gsActionsCollection, and its ItemOrder is its index in that list. The grid appears
 * and forwards clicks only once InitializeLayout has put it on the canvas and hooked its click
 * event.
 */
using System;
using System.IO.Packaging;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Componente ToolBar que contiene acciones sobre un editor de datos
    /// </summary>
    public class gsToolBar : gsEditBaseControl
    {
        //Elementos GUI
        protected gsGridView _ContentGrid;
        //Variables internas
        public List<gsGridViewItemButtonToolBar> gsActionsCollection;
        protected string ToolBarResource;
        /// <summary>
        /// Size given to each new button; a change affects only buttons added afterwards.
        /// </summary>
        private double itemWidth = 60;
        private double itemHeight = 80;
        //Eventos
        public delegate void ToolBarButtonClickHandler(Object sender, string ItemCodigo);
        /// <summary>
        /// Raised with the grid's sender and the clicked item's code; nothing is raised when no
        /// handler is attached.
        /// </summary>
        public event ToolBarButtonClickHandler OnToolBarButtonClick;
        //Propiedades
        protected double ItemWidth
        {
            get { return this.itemWidth; }
            set { this.itemWidth = value; }
        }
        protected double ItemHeight
        {
            get { return this.itemHeight; }
            set { this.itemHeight = value; }
        }
        //--------------------------------------------------------
        public gsToolBar()
        {
            // The list and the grid are created here, so actions can be added right after
            // construction, before initialization.
            this.gsActionsCollection = new List<gsGridViewItemButtonToolBar>();            
            this._ContentGrid = new gsGridView();
            this.ElementBorderThickness = new Thickness(0.0);
            // The toolbar has no border and a black background at 10% opacity.
            this.ElementBackground = new SolidColorBrush(Colors.Black);
            this.ElementBackground.Opacity = 0.1;
        }
        //--------------------------------------------------------
        public gsToolBar(int NumColums, int NumRows)
            : this()
        {
            // Chains to the default constructor first, so the grid exists before its column and
            // row counts are set.
            this._ContentGrid.GridCols = NumColums;
            this._ContentGrid.GridRows = NumRows;
        }
        //--------------------------------------------------------
        protected override void InitializeLayout()
        {
            // Must run first, because the base creates _ContentCanvas, which the grid is added to
            // below.
            base.InitializeLayout();

            this._ContentGrid.BeginInit();
            this._ContentGrid.ElementBorderThickness = new Thickness(0.0);
            this._ContentGrid.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentGrid.GridCellsHeight = 0;
            this._ContentGrid.GridCellsWidth = 0;
            // The first size is the whole control; InitializeStyle later narrows it to innerSize.
            this._ContentGrid.Width = this.Width;
            this._ContentGrid.Height = this.Height;
            this._ContentGrid.EndInit();
            // Clicks on any grid item reach the handler below.
            this._ContentGrid.OnButtonsGridItemClick +=new gsGridView.ButtonsGridItemClick(_ContentGrid_OnButtonsGridItemClick);
            
            this._ContentCanvas.Children.Add(this._ContentGrid);
        }
        //--------------------------------------------------------
        void _ContentGrid_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            if (this.OnToolBarButtonClick != null)
            {
                // The grid's sender is passed on unchanged, so handlers get that sender rather
                // than this toolbar.
                this.OnToolBarButtonClick(sender, ButtonCodigo);
            }
        }
        //--------------------------------------------------------
        protected override void InitializeStyle()
        {
            base.InitializeStyle();
            // Position and size are set after base styling, so the grid fills the inner area that
            // base.InitializeStyle leaves.
            this.PosicionaLeftTop(this._ContentGrid, 0, 0);
            this._ContentGrid.Width = this.innerSize.Width;
            this._ContentGrid.Height = this.innerSize.Height;
        }
        //--------------------------------------------------------
        protected override void DestroyComponent()
        {
            base.DestroyComponent();
            // Once the grid and the list are released, AddStandardAction and AddCustomAction can
            // no longer complete.
            this._ContentGrid.ClearItems();
            this._ContentGrid = null;
            this.gsActionsCollection.Clear();
            this.gsActionsCollection = null;
        }
        //--------------------------------------------------------
        /// <summary>
        /// Añade un método a la toolbar que puede realizar el mismo método que
        /// un navegador estándar o un formulario.
        /// </summary>
        /// <param name="Codigo"></param>
        /// <param name="tba"></param>
        public void AddStandardAction(string Codigo, gsEnum.ToolBarAction tba)
        {
            gsGridViewItemButtonToolBar buttonGrid = new gsGridViewItemButtonToolBar();

            buttonGrid.Width = this.ItemWidth;
            buttonGrid.Height = this.ItemHeight;
            buttonGrid.ItemCodigo = Codigo;
            // The order is the list count before adding: the first action gets 0 and the third
            // gets 2, matching its index in gsActionsCollection; Codigo is not checked for
            // duplicates.
            buttonGrid.ItemOrder = this.gsActionsCollection.Count;
            // Preview, Print and Help leave the text and image unset, which gives a blank button.
            this.SetImage(buttonGrid, tba);
            // Each button is marked selected and finalised with EndInit before it goes into the
            // grid.
            buttonGrid.ItemSelected = true;
            buttonGrid.EndInit();

            this._ContentGrid.AddItem(buttonGrid);
            gsActionsCollection.Add(buttonGrid);
        }
        //--------------------------------------------------------
        /// <summary>
        /// Añade una acción definidaen en un recurso de datos del tipo gsAction
        /// </summary>
        /// <param name="action">Acción a añadir</param>
        public void AddCustomAction(gsAction action)
        {
            gsGridViewItemButtonToolBar buttonGrid = new gsGridViewItemButtonToolBar();

            buttonGrid.Width = this.ItemWidth;
            buttonGrid.Height = this.ItemHeight;
            buttonGrid.ItemCodigo = action.Codigo;
            buttonGrid.ItemOrder = this.gsActionsCollection.Count;
            // The caption is translated, while ItemCodigo keeps the raw code that click handlers
            // receive.
            buttonGrid.ItemText = gsLanguaje.GetLanguajeString(action.Caption);
            if (action.BitmapResource != null)
            {
                // The image is assigned only when present; a resource that is not a BitmapSource
                // throws on this cast.
                buttonGrid.ItemImage = (BitmapSource)action.BitmapResource;
            }
            buttonGrid.ItemSelected = true;
            // Disabled actions are still added and still take a place in the order.
            buttonGrid.IsEnabled = action.IsEnabled;
            buttonGrid.EndInit();

            this._ContentGrid.AddItem(buttonGrid);
            gsActionsCollection.Add(buttonGrid);
        }
        //--------------------------------------------------------
        private void SetImage(gsGridViewItemButtonToolBar gsbg, gsEnum.ToolBarAction tba)
        {
            // Navigation images are loaded by file name through gsResourceManager, while Insert,
            // Edit and Delete use images held by gsCore; each text is a literal key translated
            // through gsLanguaje.
            switch (tba)
            {
                case gsEnum.ToolBarAction.First:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Primero");                    
                    gsbg.ItemImage = gsResourceManager.getResourceBitmapImageByName("first.png");
                    break;
                case gsEnum.ToolBarAction.Prior:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Anterior");                    
                    gsbg.ItemImage = gsResourceManager.getResourceBitmapImageByName("prev.png");
                    break;
                case gsEnum.ToolBarAction.Next:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Siguiente");            
                    gsbg.ItemImage = gsResourceManager.getResourceBitmapImageByName("next.png");
                    break;
                case gsEnum.ToolBarAction.Last:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Último");                    
                    gsbg.ItemImage = gsResourceManager.getResourceBitmapImageByName("last.png");
                    break;
                case gsEnum.ToolBarAction.Insert:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Insertar");                    
                    gsbg.ItemImage = gsCore.ToolBar_Add;
                    break;
                case gsEnum.ToolBarAction.Edit:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Editar");                    
                    gsbg.ItemImage = gsCore.ToolBar_Edit;
                    break;
                case gsEnum.ToolBarAction.Delete:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Eliminar");                    
                    gsbg.ItemImage = gsCore.ToolBar_Delete;
                    break;
                case gsEnum.ToolBarAction.Preview:
                    break;
                case gsEnum.ToolBarAction.Print:
                    break;
                case gsEnum.ToolBarAction.Help:
                    break;
                case gsEnum.ToolBarAction.Ok:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Aceptar");
                    gsbg.ItemImage = gsResourceManager.getResourceBitmapImageByName("ok.png");
                    break;
                case gsEnum.ToolBarAction.Cancel:
                    gsbg.ItemText = gsLanguaje.GetLanguajeString("Cancelar");             
                    gsbg.ItemImage = gsResourceManager.getResourceBitmapImageByName("cancel.png");
                    break;
                default:
                    break;
            }
        }
        //--------------------------------------------------------
        protected override void Resized()
        {
            // Resizing gives the grid the full control size, not innerSize; InitializeStyle brings
            // it back to the inner size when it next runs.
            this._ContentGrid.Width = this.Width;
            this._ContentGrid.Height = this.Height;
        }
        //--------------------------------------------------------
        public void Show()
        {
        }
        //--------------------------------------------------------
        public void CreateGrid()
        {
        }
        //--------------------------------------------------------
    }

}
