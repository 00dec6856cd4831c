/*
 * Edits the layout of one zone. The left canvas shows the floor plus the puestos and decorations
 * read from Rows, and the right grid lists each available puesto as a rendered image. A grid click
 * either creates a numbered decoration or opens a popup that places an unplaced zone row, or a
 * puesto returned by OnCreateNewPuestoClick, at the canvas centre, with the clicked button's code
 * as its graphic. Rows, Table and Zona must be set before InitializeStyle runs, and
 * _containerPulsado carries the clicked button into later creations. On Aceptar, SaveChanges
 * writes the canvas back into the rows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Data;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    /// <summary>
    /// Placed rows are read with Field&lt;decimal&gt; for XPOS, YPOS, WIDTH and HEIGHT. Those
    /// columns must therefore hold decimals for every FLOOR row and for every PTO or DEC row that
    /// has a Codigo_Grafico, because a DBNull there makes Field&lt;decimal&gt; throw.
    /// </summary>
    public class gsWindowCardDesigner : gsWindowCard
    {       
        /// <summary>
        /// Right-hand grid of buttons: FLOOR plus one button per puesto in gsCore.Puestos.Puestos,
        /// filled by FillRepository.
        /// </summary>
        protected gsEditGridView _ContentRepository;
        /// <summary>
        /// Editable canvas area. SaveChanges compares its ContainerItems against Rows by
        /// ItemCodigo.
        /// </summary>
        protected gsContainerView _ContentContainer;

        /// <summary>
        /// New rows come from Table.NewRow and are added through this collection, which only works
        /// when it is Table.Rows. Rows.Find passes (Zona, code), so the table's primary key must
        /// have exactly those two columns.
        /// </summary>
        public DataRowCollection Rows;
        public DataTable Table;
        /// <summary>
        /// Zone code written into Zona_Codigo of added rows and used as the first key value in
        /// Rows.Find.
        /// </summary>
        public string Zona;

        /// <summary>
        /// Puesto looked up by the code of the last grid button clicked.
        /// </summary>
        private pellaVo.Persistence.gsPuesto _puestoPulsado;
        /// <summary>
        /// Last grid button clicked. Its ItemCodigo becomes the DecoratorName, the graphic, of
        /// every puesto or decoration created afterwards, so menu actions rely on a click having
        /// set it first.
        /// </summary>
        private gsGridViewItemArticulo _containerPulsado;
        
        /// <summary>
        /// Placement popup, rebuilt by every CreateMenu call.
        /// </summary>
        private gsPopupMenu gsPM;
        /// <summary>
        /// Delete popup, rebuilt by every CreateMenuDelete call.
        /// </summary>
        private gsPopupMenu gsPMItem;

        /// <summary>
        /// Only sizes the window and creates the two child controls; InitializeLayout and
        /// InitializeStyle configure them.
        /// </summary>
        public gsWindowCardDesigner()
        {
            this.Kind = gsEnum.CardKind.None;

            windowWidth = 882d;
            windowHeight = 690d;
            _ContentContainer = new gsContainerView();
            _ContentRepository = new gsEditGridView();
        }

        public gsWindowCardDesigner(object _TheCallerForm) : this()
        {
            // The caller must be a Window, or the cast throws.
            this.TheCallerWindow = (Window)_TheCallerForm;
        }
        
        /// <summary>
        /// The BeginInit calls here are matched by EndInit in InitializeStyle, so InitializeLayout
        /// must run first. Both methods do nothing until ComponentInitialized is true.
        /// </summary>
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();
                // Control principal del ContainerView
                _ContentContainer.BeginInit();
                _ContentContainer.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
                _ContentContainer.OnContainerViewItemDeleteClick += _ContentContainer_OnContainerViewItemDeleteClick;
                // The canvas is added to _ContentCanvas as a child, while the repository instead
                // gets _ContentCanvas as its Parent.
                _ContentCanvas.Children.Add(_ContentContainer);                

                // Repositorio de los Puestos con los que se puede amueblar la tienda
                _ContentRepository.BeginInit();
                _ContentRepository.ParentWindow = this;
                _ContentRepository.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.Normal;
                _ContentRepository.GridCols = 2;
                _ContentRepository.GridRows = 7;
                _ContentRepository.Parent = this._ContentCanvas;
                _ContentRepository.OnButtonsGridItemClick += _ContentRepository_OnButtonsGridItemClick;
            }
        }

        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();                                

                // The sizes leave room for the 225-wide repository. With an InnerSize.Width of
                // 870, the canvas is 630 wide at left 5 (ending at 635) and the repository sits at
                // 870 - 225 - 5 = 640, leaving a 5-pixel gap. Both start 65 from the top and end
                // 50 above the bottom.
                _ContentContainer.Width = this.InnerSize.Width - 240d;
                _ContentContainer.Height = this.InnerSize.Height - 115d;
                this._ContentContainer.EndInit();

                _ContentRepository.Width = 225d;
                _ContentRepository.Height = this.InnerSize.Height - 115d;
                this._ContentRepository.EndInit();

                // El elemento Suelo
                gsContainerViewItemFloor gsC = new gsContainerViewItemFloor();
                gsC.BeginInit();
                gsC.ItemCodigo = "FLOOR";
                gsC.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
                gsC.ItemWidth = 400d;
                gsC.ItemHeight = 400d;
                gsC.ItemXPos = 15d;
                gsC.ItemYPos = 15d;
                gsC.Reposiciona(gsC.ItemXPos, gsC.ItemYPos);
                foreach (DataRow dR in Rows)
                {
                    if (dR.Field<string>("Codigo") == "FLOOR")
                        gsC.Reposiciona(Convert.ToDouble(dR.Field<decimal>("XPOS")), Convert.ToDouble(dR.Field<decimal>("YPOS")), Convert.ToDouble(dR.Field<decimal>("WIDTH")), Convert.ToDouble(dR.Field<decimal>("HEIGHT")));
                }
                gsC.EndInit();
                _ContentContainer.AddItem(gsC);

                // Puestos existentes en la Zona
                foreach (DataRow dR in Rows)
                {
                    // FLOOR is skipped because it was placed above. Rows without a Codigo_Grafico
                    // are zone entries not yet placed; they stay off the canvas and are offered
                    // later by CreateMenu.
                    if (dR.Field<string>("Codigo") != "FLOOR" && !dR.IsNull("Codigo_Grafico") && dR.Field<string>("Codigo_Grafico") != "")
                    {
                        // Only PTO rows become puesto items and DEC rows decoration items; any
                        // other Tipo is ignored.
                        switch (dR.Field<string>("Tipo"))
                        {
                            case "PTO":
                                gsContainerViewItemPuesto gsP = new gsContainerViewItemPuesto();
                                gsP.BeginInit();
                                gsP.ItemCodigo = dR.Field<string>("Codigo");
                                gsP.ItemSelected = true;
                                gsP.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
                                gsP.DecoratorName = dR.Field<string>("Codigo_Grafico");
                                gsP.ItemPuestoName = dR.Field<string>("Nombre");
                                gsP.EndInit();
                                _ContentContainer.AddItem(gsP);
                                gsP.Reposiciona(Convert.ToDouble(dR.Field<decimal>("XPOS")), Convert.ToDouble(dR.Field<decimal>("YPOS")), Convert.ToDouble(dR.Field<decimal>("WIDTH")), Convert.ToDouble(dR.Field<decimal>("HEIGHT")));
                                break;

                            case "DEC":
                                gsContainerViewItemDecoration gsD = new gsContainerViewItemDecoration();
                                gsD.BeginInit();
                                gsD.ItemCodigo = dR.Field<string>("Codigo");
                                gsD.ItemSelected = true;
                                gsD.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
                                gsD.DecoratorName = dR.Field<string>("Codigo_Grafico");
                                gsD.ItemPuestoName = dR.Field<string>("Nombre");
                                gsD.EndInit();
                                _ContentContainer.AddItem(gsD);
                                gsD.Reposiciona(Convert.ToDouble(dR.Field<decimal>("XPOS")), Convert.ToDouble(dR.Field<decimal>("YPOS")), Convert.ToDouble(dR.Field<decimal>("WIDTH")), Convert.ToDouble(dR.Field<decimal>("HEIGHT")));
                                break;
                        }
                    }
                }
                // Called once, after every stored item has been added.
                _ContentContainer.ArrangeItems();

                FillRepository();

                PosicionaLeftTop(_ContentContainer, 5d, 65d);
                PosicionaLeftTop(_ContentRepository, this.InnerSize.Width - _ContentRepository.Width - 5d, 65d);

                IsPuestosNoConfigurados();
            }
        }

        /// <summary>
        /// Returns null here; derived designers can override it.
        /// </summary>
        public virtual object GetCurrentConfig()
        {
            return null;
        }

        /// <summary>
        /// Adds buttons between Freeze and UnFreeze. FLOOR gets ItemOrder 0, then each puesto gets
        /// 1, 2, 3 … in the order gsCore.Puestos.Puestos enumerates them.
        /// </summary>
        public void FillRepository()
        {
            _ContentRepository.Freeze();
            // El elemento FLOOR
            gsGridViewItemArticulo gsG = new gsGridViewItemArticulo();
            gsG.BeginInit();
            gsG.Width = 78d;
            gsG.Height = 74d;
            gsG.ItemCodigo = "FLOOR";
            gsG.ItemText = gsLanguaje.GetLanguajeString("Suelo");
            gsG.ItemOrder = 0;
            gsG.ItemSelected = false;
            gsG.EndInit();
            _ContentRepository.AddItem(gsG);

            int i = 1;
            // Todos los puestos que tenemos disponibles
            foreach (pellaVo.Persistence.gsPuesto gsP in pellaVo.Persistence.gsCore.Puestos.Puestos)
            {
                // RetrieveImage supplies XAML whose root must be a Viewbox, or the cast throws.
                // The Viewbox is stretched uniformly into the puesto's own Width and Height before
                // being rendered to a bitmap.
                Viewbox dV = (Viewbox)XamlReader.Load(gsP.RetrieveImage());
                dV.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                dV.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                dV.Stretch = System.Windows.Media.Stretch.Uniform;
                dV.Width = Convert.ToDouble(gsP.Width);
                dV.Height = Convert.ToDouble(gsP.Height);

                gsG = new gsGridViewItemArticulo();
                gsG.BeginInit();
                gsG.Width = 78d;
                gsG.Height = 74d;
                gsG.ElementBorderThickness = new Thickness(0d);
                gsG.ItemCodigo = gsP.Codigo;
                gsG.ItemSelected = false;
                gsG.ItemText = gsLanguaje.GetLanguajeString(gsP.Nombre);
                gsG.ItemOrder = i;
                gsG.ItemImage = ConvertToImage(dV);
                // IsDecorator is carried in ItemFavorito, which the grid click handler uses to
                // choose between creating a decoration and opening the placement menu.
                gsG.ItemFavorito = gsP.IsDecorator;
                gsG.EndInit();
                _ContentRepository.AddItem(gsG);
                i++;
            }

            _ContentRepository.UnFreeze();
        }

        #region Convertir Elementos a Imagenes
        /// <summary>
        /// Measuring with infinite space yields the element's natural size, which Arrange then
        /// applies so the element can render. The bitmap is scaled by the gsScreen factors in both
        /// pixels and DPI, so its logical size is unchanged: a 100×50 element with factor 1.5
        /// becomes 150×75 pixels at 144 DPI, still 100×50 device-independent units. The (int) casts
        /// truncate fractional pixels.
        /// </summary>
        public System.Windows.Media.Imaging.RenderTargetBitmap ConvertToImage(UIElement elemento)
        {
            elemento.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
            elemento.Arrange(new Rect(0, 0, elemento.DesiredSize.Width, elemento.DesiredSize.Height));

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)(elemento.DesiredSize.Width * gsScreen.xFactor), (int)(elemento.DesiredSize.Height * gsScreen.yFactor), 96d * gsScreen.xFactor, 96d * gsScreen.yFactor, PixelFormats.Pbgra32);

            renderBitmap.Render(elemento);

            return renderBitmap;
        }

        /// <summary>
        /// Renders exactly like ConvertToImage, then encodes one PNG frame into a new MemoryStream.
        /// Save leaves the stream positioned at its end; SaveChanges only calls ToArray, which
        /// copies the whole buffer regardless of position.
        /// </summary>
        public MemoryStream ConvertToStream(UIElement elemento)
        {
            elemento.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
            elemento.Arrange(new Rect(0, 0, elemento.DesiredSize.Width, elemento.DesiredSize.Height));

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)(elemento.DesiredSize.Width * gsScreen.xFactor), (int)(elemento.DesiredSize.Height * gsScreen.yFactor), 96d * gsScreen.xFactor, 96d * gsScreen.yFactor, PixelFormats.Pbgra32);

            renderBitmap.Render(elemento);

            PngBitmapEncoder pngImage = new PngBitmapEncoder();
            pngImage.Frames.Add(BitmapFrame.Create(renderBitmap));
            MemoryStream mR = new MemoryStream();
            pngImage.Save(mR);

            return mR;
        }

        /// <summary>
        /// Builds the image of the first puesto whose Codigo equals the argument, the same way
        /// FillRepository does. Returns null when no puesto matches.
        /// </summary>
        public MemoryStream ConvertPuestoToStream(string Codigo)
        {
            foreach (pellaVo.Persistence.gsPuesto gsP in pellaVo.Persistence.gsCore.Puestos.Puestos)
            {
                if (gsP.Codigo == Codigo)
                {
                    Viewbox dV = (Viewbox)XamlReader.Load(gsP.RetrieveImage());
                    dV.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    dV.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                    dV.Stretch = System.Windows.Media.Stretch.Uniform;
                    dV.Width = Convert.ToDouble(gsP.Width);
                    dV.Height = Convert.ToDouble(gsP.Height);

                    return ConvertToStream(dV);
                }
            }
            return null;
        }        
        #endregion

        #region Gestio dels events
        /// <summary>
        /// The clicked button and its puesto are stored before anything else, so even a FLOOR click
        /// updates them. FLOOR then does nothing, because the floor item always exists.
        /// </summary>
        private void _ContentRepository_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            _puestoPulsado = gsContainerViewItem.GetPuestoByName(ButtonCodigo);
            _containerPulsado = (gsGridViewItemArticulo)sender;
            
            if (ButtonCodigo == "FLOOR")
                return;

            // Non-decorator buttons open the placement menu; decorator buttons create a decoration
            // with a fresh code and no menu.
            if (!((gsGridViewItemArticulo)sender).ItemFavorito)
            {
                CreateMenu(sender, ButtonCodigo);
                return;
            } else {
                // Busco el máximo para el codigo del decorador siguiente
                string UltimoCodigo = "DEC00000";
                foreach (gsContainerViewItem cI in _ContentContainer.ContainerItems)
                {
                    if (cI.GetType().Name == "gsContainerViewItemDecoration" && cI.ItemCodigo.Substring(0, 3) == "DEC" && cI.ItemCodigo.CompareTo(UltimoCodigo) >= 1)
                        UltimoCodigo = cI.ItemCodigo;
                }
                string sigCodigo = "DEC" + (Convert.ToInt32(UltimoCodigo.Substring(3, 5)) + 1).ToString("00000");

                CreateDecorator(sigCodigo);
            }
        }
        #endregion

        private void IsPuestosNoConfigurados()
        {
        }

        /// <summary>
        /// Lists every zone row whose Codigo has no item on the canvas, in Rows order with
        /// ItemOrder 0, 1, 2 …. A separator (996) follows only when at least one such row was
        /// added, then NUEVO PUESTO (997), another separator (998) and Salir (999). Each row item
        /// keeps its DataRow so the click handler can read Tipo and Nombre.
        /// </summary>
        private void CreateMenu(object sender, string ButtonCodigo)
        {
            gsPM = new gsPopupMenu();
            gsPM.Closed += gsPM_Closed;
            gsPM.WindowWidth = 220d;
            gsPM.WindowHeight = 100d;
            gsPM.EndInit();
            gsPM.Freeze();

            // Recorro el DataTable de las zonas, y si no se ha colocado en esa zona, le creo una opción
            int i = 0;
            foreach (DataRow dR in this.Rows)
            {
                bool isStacked = false;
                foreach (gsContainerViewItem cI in _ContentContainer.ContainerItems)
                {
                    if (cI.ItemCodigo == dR.Field<string>("Codigo"))
                        isStacked = true;
                }

                if (!isStacked)
                {
                    gsGridViewItemMenu gV = CreatePopupMenuItem(214, 28, dR.Field<string>("Codigo"), i, dR.Field<string>("Nombre"));
                    gV.Row = dR;
                    i++;
                }
            }

            if (gsPM.PopupItems.Count > 0)
                CreatePopupMenuItem(214, 28, "_", 996, "_");

            CreatePopupMenuItem(214, 28, "NUEVO PUESTO", 997, gsLanguaje.GetLanguajeString("Nuevo Puesto"));
            CreatePopupMenuItem(214, 28, "_", 998, "_");
            CreatePopupMenuItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));

            gsPM.UnFreeze();

            gsPM.StaysOpen = true;
            gsPM.MenuItemClick += gsPM_MenuItemClick;

            // The window stays disabled while the popup is open; gsPM_Closed re-enables it.
            this.IsEnabled = false;

            gsCore.RepositionPopup(gsPM, (gsGridViewItem)sender, gsCore.PopupAlignEnum.Right);            
            gsPM.IsOpen = true;            
        }

        private void gsPM_MenuItemClick(object sender, string codigo)
        {
            // Salir and separator items only close the menu.
            if (codigo != "Salir" && codigo != "_")
            {
                if (codigo == "NUEVO PUESTO")
                {
                    // The menu is closed before OnCreateNewPuestoClick is asked for a code; a null
                    // or empty code adds nothing.
                    gsPM.IsOpen = false;

                    string codigoNuevo = CreateNewPuesto();
                    if (codigoNuevo != null && codigoNuevo != "")
                    {
                        gsContainerViewItemPuesto gsM = new gsContainerViewItemPuesto();
                        gsM.BeginInit();
                        gsM.ItemCodigo = codigoNuevo;
                        gsM.ItemSelected = true;
                        gsM.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
                        gsM.DecoratorName = this._containerPulsado.ItemCodigo;                        
                        // The name is filled only if the handler already added a row keyed by
                        // (Zona, new code). Find throws if Table has no primary key.
                        DataRow dRTemp = this.Rows.Find(new object[] { Zona, codigoNuevo });
                        if (dRTemp != null)
                            gsM.ItemPuestoName = dRTemp.Field<string>("Nombre");
                        gsM.EndInit();
                        _ContentContainer.AddItem(gsM);
                        // Centres the item: a 630×575 canvas and a 100×80 item give (265, 247.5).
                        gsM.Reposiciona(_ContentContainer.Width / 2d - gsM.Width / 2d, _ContentContainer.Height / 2d - gsM.Height / 2d);
                    }
                }
                else
                {
                    // The sender is the clicked menu item. Only rows with Tipo PTO create a
                    // puesto, so other rows listed in the menu do nothing when chosen.
                    switch(((gsGridViewItemMenu)sender).Row.Field<string>("Tipo"))
                    {
                        case "PTO":
                            gsContainerViewItemPuesto gsM = new gsContainerViewItemPuesto();
                            gsM.BeginInit();
                            gsM.ItemCodigo = ((gsGridViewItemMenu)sender).ItemCodigo;
                            gsM.ItemSelected = true;
                            gsM.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
                            gsM.DecoratorName = this._containerPulsado.ItemCodigo;
                            gsM.ItemPuestoName = ((gsGridViewItemMenu)sender).Row.Field<string>("Nombre");                                                        
                            gsM.EndInit();
                            _ContentContainer.AddItem(gsM);
                            gsM.Reposiciona(_ContentContainer.Width / 2d - gsM.Width / 2d, _ContentContainer.Height / 2d - gsM.Height / 2d);                                                        
                            break;
                    }

                }
                IsPuestosNoConfigurados();
            }

            gsPM.IsOpen = false;
        }

        /// <summary>
        /// Adds a decoration with the given code, using the last clicked button as its graphic and
        /// centred like placed puestos. It has no row until SaveChanges adds one with Tipo DEC and
        /// its code as Nombre.
        /// </summary>
        private void CreateDecorator(string codigo)
        {
            gsContainerViewItemDecoration gsD = new gsContainerViewItemDecoration();
            gsD.BeginInit();
            gsD.ItemCodigo = codigo;
            gsD.ItemSelected = true;
            gsD.ContainerViewMode = gsEnum.gsContainerViewModeEnum.Editing;
            gsD.DecoratorName = this._containerPulsado.ItemCodigo;
            gsD.EndInit();
            _ContentContainer.AddItem(gsD);
            IsPuestosNoConfigurados();
            gsD.Reposiciona(_ContentContainer.Width / 2d - gsD.Width / 2d, _ContentContainer.Height / 2d - gsD.Height / 2d);                        
        }


        private void gsPM_Closed(object sender, EventArgs e)
        {
            this.IsEnabled = true;
        }

        /// <summary>
        /// Adds to gsPM, so CreateMenu must have created gsPM first.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu gV = new gsGridViewItemMenu();
            gV.BeginInit();
            gV.Width = Width;
            gV.Height = Height;
            gV.ItemCodigo = ItemCodigo;
            gV.ItemOrder = ItemOrder;
            gV.ItemText = ItemText;
            gV.EndInit();
            gsPM.AddItem(gV);
            return gV;
        }
               
        /// <summary>
        /// Aceptar writes the canvas into Rows before closing with DialogResult true. Cancelar
        /// closes with false without calling SaveChanges. Buttons with other names are ignored.
        /// </summary>
        protected override void gsMessageDialog_Click(object sender)
        {
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    this.SaveChanges();
                    this.RunDownAnnimation();
                    this.DialogResult = true;
                    this.Close();
                    break;

                case "Cancelar":
                    this.RunDownAnnimation();
                    this.DialogResult = false;
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Works in three passes over Rows and the canvas items, matched by Codigo and ItemCodigo.
        /// Rows with no item are deleted or cleared, rows with an item take its placement and
        /// image, and items with no row get new rows.
        /// </summary>
        protected void SaveChanges()
        {
            // Meto todos los elementos eliminados en la tabla, en estado Deleted
            for (int i = 0; i < this.Rows.Count; i++)
            {
                // Rows already deleted are skipped because their fields can no longer be read.
                if (Rows[i].RowState == DataRowState.Deleted)
                    continue;
                bool isStacked = false;
                foreach (gsContainerViewItem cI in _ContentContainer.ContainerItems)
                {
                    if (cI.ItemCodigo == Rows[i].Field<string>("Codigo"))
                        isStacked = true;
                }
                if (!isStacked)
                {   
                    // Only PTO rows survive removal from the canvas. Their placement, graphic and
                    // image are set to null, so they count as unplaced again and reappear in
                    // CreateMenu.
                    if(Rows[i].Field<string>("Tipo") != "PTO")
                    {
                    Rows[i].Delete();
                    // Deleting a row that was added and never accepted removes it from the
                    // collection and shifts later indices, so the scan restarts from 0 after each
                    // delete. Rows already Deleted are skipped on the next scan.
                    i = -1;
                    } else {
                        Rows[i].BeginEdit();
                        Rows[i].SetField<string>("Codigo_Grafico", null);
                        Rows[i].SetField<double?>("XPOS", null);
                        Rows[i].SetField<double?>("YPOS", null);
                        Rows[i].SetField<double?>("WIDTH", null);
                        Rows[i].SetField<double?>("HEIGHT", null);
                        Rows[i].SetField<byte[]>("Imagen", null);
                        Rows[i].EndEdit();
                    }
                }
            }

            // Meto los que se han modificado en el estado de modified y los nuevos en el del add
            foreach (DataRow dR in this.Rows)
            {
                bool isStacked = false;
                foreach (gsContainerViewItem cI in _ContentContainer.ContainerItems)
                {
                    if (dR.RowState != DataRowState.Deleted && cI.ItemCodigo == dR.Field<string>("Codigo"))
                    {
                        switch (cI.GetType().Name)
                        {
                            case"gsContainerViewItemPuesto":
                            dR.BeginEdit();
                            dR.SetField<string>("Codigo_Grafico", ((gsContainerViewItemPuesto)cI).DecoratorName);
                            dR.SetField<double>("XPOS", (double)cI.GetValue(Canvas.LeftProperty));
                            dR.SetField<double>("YPOS", (double)cI.GetValue(Canvas.TopProperty));
                            dR.SetField<double>("WIDTH", cI.Width);
                            dR.SetField<double>("HEIGHT", cI.Height);
                            // ToArray needs a puesto whose Codigo equals DecoratorName. When none
                            // matches, ConvertPuestoToStream returns null and this call throws
                            // NullReferenceException.
                            dR.SetField<byte[]>("Imagen", ConvertPuestoToStream(((gsContainerViewItemPuesto)cI).DecoratorName).ToArray());
                            dR.EndEdit();
                            break;

                            case "gsContainerViewItemDecoration":
                            dR.BeginEdit();
                            dR.SetField<string>("Codigo_Grafico", ((gsContainerViewItemDecoration)cI).DecoratorName);
                            dR.SetField<double>("XPOS", (double)cI.GetValue(Canvas.LeftProperty));
                            dR.SetField<double>("YPOS", (double)cI.GetValue(Canvas.TopProperty));
                            dR.SetField<double>("WIDTH", cI.Width);
                            dR.SetField<double>("HEIGHT", cI.Height);
                            dR.SetField<byte[]>("Imagen", ConvertPuestoToStream(((gsContainerViewItemDecoration)cI).DecoratorName).ToArray());
                            dR.EndEdit();                                
                            break;

                            // The floor row keeps FLOOR as its graphic and gets no image.
                            case "gsContainerViewItemFloor":
                            dR.BeginEdit();
                            dR.SetField<string>("Codigo_Grafico", "FLOOR");
                            dR.SetField<double>("XPOS", (double)cI.GetValue(Canvas.LeftProperty));
                            dR.SetField<double>("YPOS", (double)cI.GetValue(Canvas.TopProperty));
                            dR.SetField<double>("WIDTH", cI.Width);
                            dR.SetField<double>("HEIGHT", cI.Height);
                            dR.EndEdit();                                
                            break;
                        }
                        isStacked = true;
                    }
                }
            }                        

            // Only decoration and floor items without a live row get a new one; a puesto item
            // whose code has no row in Rows is not added.
            foreach (gsContainerViewItem cI in _ContentContainer.ContainerItems)
            {
                bool isStacked = false;
                foreach (DataRow dR in this.Rows)
                {
                    if (dR.RowState != DataRowState.Deleted && cI.ItemCodigo == dR.Field<string>("Codigo"))
                        isStacked = true;
                }
                if (!isStacked)
                {
                    switch (cI.GetType().Name)
                    {
                        case "gsContainerViewItemDecoration":
                            DataRow drD = this.Table.NewRow();
                            drD.SetField<string>("Zona_Codigo", Zona);
                            drD.SetField<string>("Codigo", cI.ItemCodigo);
                            drD.SetField<string>("Nombre", cI.ItemCodigo);
                            drD.SetField<string>("Tipo", "DEC");
                            drD.SetField<string>("Codigo_Grafico", ((gsContainerViewItemDecoration)cI).DecoratorName);
                            drD.SetField<double>("XPOS", (double)cI.GetValue(Canvas.LeftProperty));
                            drD.SetField<double>("YPOS", (double)cI.GetValue(Canvas.TopProperty));
                            drD.SetField<double>("WIDTH", cI.Width);
                            drD.SetField<double>("HEIGHT", cI.Height);
                            drD.SetField<string>("Agrupable", "N");
                            drD.SetField<byte[]>("Imagen", this.ConvertPuestoToStream(((gsContainerViewItemDecoration)cI).DecoratorName).ToArray());
                            this.Rows.Add(drD);
                            drD.EndEdit();
                            break;

                        case "gsContainerViewItemFloor":
                            DataRow drF = this.Table.NewRow();
                            drF.SetField<string>("Zona_Codigo", Zona);
                            drF.SetField<string>("Codigo", "FLOOR");
                            drF.SetField<string>("Nombre", "FLOOR");
                            drF.SetField<string>("Tipo", "FLO");
                            drF.SetField<string>("Codigo_Grafico", "FLOOR");
                            drF.SetField<double>("XPOS", (double)cI.GetValue(Canvas.LeftProperty));
                            drF.SetField<double>("YPOS", (double)cI.GetValue(Canvas.TopProperty));
                            drF.SetField<double>("WIDTH", cI.Width);
                            drF.SetField<double>("HEIGHT", cI.Height);
                            drF.SetField<string>("Agrupable", "N");
                            drF.SetField<byte[]>("Imagen", null);
                            this.Rows.Add(drF);
                            drF.EndEdit();
                            break;
                    }
                }
            }
        }
        #region Gestion de Eventos
        /// <summary>
        /// The floor can never be deleted; any other item is removed only after confirmation in
        /// DeleteElement.
        /// </summary>
        private void _ContentContainer_OnContainerViewItemDeleteClick(object sender, string CodigoItem)
        {
            if (CodigoItem != "FLOOR")
            {
                DeleteElement(CodigoItem);
                IsPuestosNoConfigurados();            
            }
        }
        
        /// <summary>
        /// A hold on any item except the floor opens the delete popup next to it.
        /// </summary>
        private void _ContentContainer_OnContainerViewItemHoldClick(object sender, string CodigoItem)
        {
            if (CodigoItem != "FLOOR")
                CreateMenuDelete(sender, CodigoItem);
        }

        /// <summary>
        /// Builds a one-column, three-row popup with Delete (order 0), separator '6' (998) and
        /// Salir (999). The window stays disabled until gsPMItem_Closed runs.
        /// </summary>
        private void CreateMenuDelete(object sender, string ButtonCodigo)
        {
            gsPMItem = new gsPopupMenu();
            gsPMItem.Closed += gsPMItem_Closed;
            gsPMItem.WindowWidth = 180d;
            gsPMItem.MenuCols = 1;
            gsPMItem.Freeze();

            CreatePopupMenuDeleteItem(140, 26, "Delete", 0, gsLanguaje.GetLanguajeString("Eliminar")); 
            CreatePopupMenuDeleteItem(140, 26, "6", 998, "_");
            CreatePopupMenuDeleteItem(140, 26, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));

            gsPMItem.WindowHeight = 118d;
            gsPMItem.MenuRows = 3;

            gsPMItem.EndInit();
            gsPMItem.UnFreeze();

            gsPMItem.StaysOpen = true;
            gsPMItem.MenuItemClick += gsPMItem_MenuItemClick;

            this.IsEnabled = false;

            gsCore.RepositionPopup(gsPMItem, (gsGridViewItem)sender, gsCore.PopupAlignEnum.Right);            
            gsPMItem.IsOpen = true;
        }

        /// <summary>
        /// Codes other than Salir and the '6' separator are passed to DeleteElement as an item
        /// code, then the popup closes.
        /// </summary>
        private void gsPMItem_MenuItemClick(object sender, string codigo)
        {
            if (codigo != "Salir" && codigo != "6")
            {
                DeleteElement(codigo);
                IsPuestosNoConfigurados();
            }

            gsPMItem.IsOpen = false;
        }

        /// <summary>
        /// Acts on the first item with the given code. The window is disabled while the modal
        /// confirmation is shown and enabled again whatever the answer; a null dialog result counts
        /// as no.
        /// </summary>
        private void DeleteElement(string codigo)
        {
            foreach (gsContainerViewItem cI in _ContentContainer.ContainerItems)
            {
                if (cI.ItemCodigo == codigo)
                {
                    this.IsEnabled = false;
                    gsWindowMessage gsForm = new gsWindowMessage(this);
                    gsForm.BeginInit();
                    gsForm.Kind = gsMessage.MensajeKind.Information;
                    gsForm.Message = gsLanguaje.GetLanguajeString("¿Desea eliminar el elemento?");
                    gsForm.StackTrace = "";
                    gsForm.EndInit();
                    bool? result = gsForm.ShowDialog();
                    if (result ?? false)
                    {
                        _ContentContainer.RemoveItem(cI);
                        IsPuestosNoConfigurados();
                    }
                    this.IsEnabled = true;
                    // Leaves the loop right after the match, so the enumeration does not continue
                    // over the collection that RemoveItem may have changed.
                    break;
                }
            }
        }

        private void gsPMItem_Closed(object sender, EventArgs e)
        {
            this.IsEnabled = true;
        }

        /// <summary>
        /// Same as CreatePopupMenuItem, but adds to gsPMItem, which CreateMenuDelete must have
        /// created.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuDeleteItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu gV = new gsGridViewItemMenu();
            gV.BeginInit();
            gV.Width = Width;
            gV.Height = Height;
            gV.ItemCodigo = ItemCodigo;
            gV.ItemOrder = ItemOrder;
            gV.ItemText = ItemText;
            gV.EndInit();
            gsPMItem.AddItem(gV);
            return gV;
        }

        /// <summary>
        /// Subscribers return the code of the puesto they created, or null or empty to cancel. With
        /// several subscribers, only the last one's return value is used.
        /// </summary>
        public event CreateNewpuestoClick OnCreateNewPuestoClick;
            public delegate string CreateNewpuestoClick(object sender);

        /// <summary>
        /// Returns null when nobody has subscribed, which the NUEVO PUESTO branch treats as a
        /// cancel.
        /// </summary>
        protected string CreateNewPuesto()
        {
            if (OnCreateNewPuestoClick != null)
                return OnCreateNewPuestoClick(this);
            return null;
        }
        #endregion

    }
}
