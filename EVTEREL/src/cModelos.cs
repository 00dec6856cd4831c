/*
 * Presents the active business models from CatalogoModelos as a grid of image buttons, preselects
 * the model stored in client configuration and, when the page is closed, saves the chosen model
 * code back to configuration. The constructor embeds an assistant page in the given canvas, and
 * every component created afterwards is placed inside that page. CreateLayout builds the label and
 * grid, fills the grid and restores the stored selection. CanClose compares the current choice
 * with ValorAnterior, which LoadSelection captured, to decide whether to save, ask first or
 * refuse. Close disposes the label and grid.
 */
namespace EVTEREL
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using pellaVo;
    using pellaVo.Abstract;
    using pellaVo.Data;
    using static pellaVo.gsEnum;
    using pellaVo.Persistence;
    using pellaVo.WPF;
    using System.Data;
	
    public class cModelos : gsGenericData
    {
        protected pAsistentePage pAP;
        protected gsAbstractEditGridView eGV;
        protected gsAbstractEditLabel aEL;
        /// <summary>
        /// Holds the model code that was stored in configuration when the page loaded. It stays
        /// empty when no stored code matched a grid item, and in that case CanClose saves without
        /// asking.
        /// </summary>
        protected string ValorAnterior = "";

        /// <summary>
        /// Replaces every child of the given canvas with the assistant page, then points
        /// this.Parent at the page's content canvas so that components created later land inside
        /// the page. The argument must be a Canvas or the casts throw.
        /// </summary>
        public cModelos(object theParent) : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = pellaVo.gsLanguaje.GetLanguajeString("Selección del Modelo de Negocio");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            this.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Selección del Modelo de Negocio";
            HelpMessage = "HELPMODELOS";
        }

        public override bool? CreateLayout(string id)
        {
            // Components must exist before the grid can be frozen and filled. The grid stays
            // frozen while items are added and preselected, then is unfrozen once.
            CreateComponents();
            eGV.Freeze();
            
            CreateModelos();
            LoadSelection();

            eGV.UnFreeze();

            return true;
        }

        protected void CreateComponents()
        {
            aEL = new gsAbstractEditLabel();
            aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
            aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90;
            aEL.Parent = this.Parent;
            aEL.Caption = pellaVo.gsLanguaje.GetHelpString("INFOMODELOS");
            aEL.CreateComponent();

            eGV = new gsAbstractEditGridView(this.Parent);
            eGV.ButtonsGridMode = ButtonsGridModeEnum.SelectionONE;
            eGV.Top = 170;
            eGV.Left = 212;
            eGV.Width = 600;
            eGV.Height = 400;
            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;
            eGV.GridCols = 2;
            eGV.GridRows = 2;
            eGV.Parent = this.Parent;
            eGV.ParentWindow = WindowParent;
            eGV.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
            eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);
            eGV.CreateComponent();
        }

        void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
        }

        protected void CreateModelos()
        {
            // Only rows with Estado 'A' are listed, in ascending Orden, so grid position follows
            // that column.
            string _queryString = "SELECT * FROM CatalogoModelos where Estado = 'A' order by Orden asc";

            gsGenericDataTable gDT = new gsGenericDataTable("glo");
            gDT.Query = _queryString;
            gDT.OpenDatabaseTable();

            for (int i = 0; i < gDT.BindingSource.TheDataTable.Rows.Count; i++)
            {
                gsGridViewItemButtonV2 _button = new gsGridViewItemButtonV2();
                _button.BeginInit();
                _button.Width = 260;
                _button.Height = 175;
                _button.ItemCodigo = gDT.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo");
                _button.ItemText = pellaVo.gsLanguaje.GetLanguajeString(gDT.BindingSource.TheDataTable.Rows[i].Field<string>("Nombre"));
                // Orden is read as decimal and rounded to the nearest integer with ties to even,
                // so 2.5 becomes 2. Values outside the Int16 range throw.
                _button.ItemOrder = Convert.ToInt16(gDT.BindingSource.TheDataTable.Rows[i].Field<decimal>("Orden"));
                _button.ItemSelected = false;

                // A row whose Imagen is null gets a button with no image.
                if (gDT.BindingSource.TheDataTable.Rows[i].Field<byte[]>("Imagen") != null)
                {
                    MemoryStream _tempStream = new MemoryStream(gDT.BindingSource.TheDataTable.Rows[i].Field<byte[]>("Imagen"));
                    BitmapImage _bImage = new BitmapImage();
                    _bImage.BeginInit();
                    // The bitmap reads from a separate stream over a copy of the bytes, so
                    // disposing the temporary stream below does not close the bitmap's source.
                    _bImage.StreamSource = new MemoryStream(_tempStream.ToArray());
                    _bImage.EndInit();
                    _button.ItemImage = _bImage;
                    _tempStream.Dispose();
                }

                _button.EndInit();

                eGV.AddItem(_button);
            }

            gDT.CloseDatabaseTable();
            gDT.Destroy();
            gDT = null;
        }

        /// <summary>
        /// The first selected item decides. With no stored previous code the choice is saved
        /// directly. With a different code the user must confirm, and a refusal keeps the page
        /// open. With the same code the page closes without saving. With no item selected an error
        /// is shown and the page stays open. A false result from SaveSelection also keeps it open.
        /// </summary>
        public override bool CanClose()
        {            
            gsAbstractMessage _gsaMsg;
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected)
                {
                    if (ValorAnterior == "")
                    {
                        return SaveSelection();
                    }
                    else if (ValorAnterior != eGV.Items[i].ItemCodigo)
                    {
                        _gsaMsg = new gsAbstractMessage(WindowParent);
                        _gsaMsg.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                        _gsaMsg.Message = pellaVo.gsLanguaje.GetLanguajeString("Ha cambiado el Modelo de Negocio del programa. ¿Desea guardar los cambios y generar de nuevo las tablas de configuración?");
                        _gsaMsg.StackTrace = "";

                        if (_gsaMsg.Run(WindowParent) == true)
                        {
                            return SaveSelection();
                        }

                        return false;
                    }

                    return true;
                }
            }

            _gsaMsg = new gsAbstractMessage(WindowParent);
            _gsaMsg.Kind = pellaVo.gsMessage.MensajeKind.Error;
            _gsaMsg.Message = pellaVo.gsLanguaje.GetLanguajeString("Debe seleccionar primero un Modelo");
            _gsaMsg.StackTrace = "";
            _gsaMsg.Run(WindowParent);

            return false;
        }

        private void LoadSelection()
        {
            // Only the item whose code equals the stored MODELO value is selected. If none
            // matches, nothing is selected and ValorAnterior keeps its previous value.
            string _ModeloActual = gsConfigData.GetConfig("CLNT", "MODELO");
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemCodigo != _ModeloActual)
                {
                    eGV.Items[i].ItemSelected = false;
                }
                else
                {
                    eGV.Items[i].ItemSelected = true;
                    ValorAnterior = _ModeloActual;
                }
            }
        }

        private bool SaveSelection()
        {
            string _Modelo = "";

            // If several items are selected the last one wins. With none selected, an empty code
            // is written.
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected)
                {
                    _Modelo = eGV.Items[i].ItemCodigo;
                }
            }

            return gsConfigData.SetConfig("CLNT", "MODELO", _Modelo);           
        }

        /// <summary>
        /// CreateLayout must have run first, otherwise these references are null when disposed.
        /// </summary>
        public override void Close()
        {
            aEL.Dispose();
            aEL = null;
            eGV.Dispose();
            eGV = null;

            base.Close();
        }
    }
}
