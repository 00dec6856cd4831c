/*
 * Shows a one-record editor for the company data read from t0_Empresa, inside an assistant page
 * that replaces whatever the caller's canvas held. Next to the field editors it shows a
 * three-choice ticket format selector, a live preview of a sample ticket and a print button. The
 * constructor sets Parent to the page's content canvas; CreateFields then hangs the grids and
 * button on it, creates the ticket renderer and restores the saved format from the CLNT/FORMATO
 * setting. Run builds the sample ticket and subscribes to the table's ColumnChanged. From then on,
 * each column edit or format click re-renders the preview from the first row. CanClose refuses to
 * close until nine text fields hold non-empty values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Media;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;
using pellaVo.WPF;
using gsCore = pellaVo.WPF.gsCore;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    /// <summary>
    /// A single page of the setup assistant, bound to the "main" data source of the company table.
    /// </summary>
    public class cDataInfoEmpresa : gsGenericData
    {
        /// <summary>
        /// Frame that hosts this page; its content canvas becomes Parent for every editor, grid and
        /// button created later.
        /// </summary>
        protected pAsistentePage pAP;

        private gsAbstractEditGridViewVariable gvTicket;
        private gsAbstractEditGridView gvFormatos;

        /// <summary>
        /// Print button, placed on Parent; its click prints the sample ticket with the currently
        /// chosen format.
        /// </summary>
        public gsGridViewItemCommandV2 _ContentButtonFinalizar;

        /// <summary>
        /// Chosen ticket format, 1 to 3 once set; it is passed to both PreviewTicket and
        /// PrintTicket. It stays 0 until GetFormatoValue or SetFormatoValue assigns it.
        /// </summary>
        protected int FormatoActual;

        /// <summary>
        /// TicketDemo formats and prints; TicketActual holds the sample sale data built in Run. The
        /// preview needs both.
        /// </summary>
        private zTicket TicketDemo;
        private gsTicket TicketActual;

        /// <summary>
        /// theParent must be a Canvas, because it is cast three times, and the cast throws
        /// otherwise. All of its children are removed before the page is added, so the page becomes
        /// the only thing shown there.
        /// </summary>
        public cDataInfoEmpresa(Object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Datos de la Empresa");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();

            // Must be set before CreateFields, which parents the grids and the print button to
            // this canvas.
            Parent = pAP._ContentCanvas;

            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            // The page edits a single record, the one company row.
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.OneRecord;
            this.HelpCaption = "Ayuda - Datos básicos de la empresa";
            this.HelpMessage = "HELPINFOEMPRESA";
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // The fourth argument is true for every field except Imagen, PIE2 and PIE3. Fax,
            // Imagen and PIE1 also take a sixth argument: a single space, an image file name and
            // the translated thank-you text.
            base.FieldAdd("main", "NombreComercial", "DM_NOMBRE_60", true, false);
            base.FieldAdd("main", "NombreFiscal", "DM_NOMBRE_60", true, false);
            base.FieldAdd("main", "NIF", "DM_NOMBRE_20", true, false);
            base.FieldAdd("main", "Direccion", "DM_NOMBRE_60", true, false);
            base.FieldAdd("main", "Poblacion", "DM_NOMBRE_60", true, false);
            base.FieldAdd("main", "CPostal", "DM_NOMBRE_10", true, false);
            base.FieldAdd("main", "Provincia", "DM_NOMBRE_30", true, false);
            base.FieldAdd("main", "Telefono", "DM_NOMBRE_30", true, false);
            base.FieldAdd("main", "Fax", "DM_NOMBRE_30", true, false, " ");
            base.FieldAdd("main", "Imagen", "DM_IMAGEN", false, false, "empty.png");
            base.FieldAdd("main", "PIE1", "DM_NOMBRE_40", true, false, gsLanguaje.GetLanguajeString("Gracias por su Compra"));
            base.FieldAdd("main", "PIE2", "DM_NOMBRE_40", false, false);
            base.FieldAdd("main", "PIE3", "DM_NOMBRE_40", false, false);

            // Left column: all seven editors sit at x 50, one every 60 units from y 195 to 555.
            // Each one is bound to the field of the same name and uses the same domain as that
            // field.
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_NombreComercial", null, 50, 195, 350, gsLanguaje.GetLanguajeString("Nombre comercial de la empresa"), base.GetDataSourceFindById("main").FieldCollectionFindByName("NombreComercial"), "DM_NOMBRE_60");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_NombreFiscal", null, 50, 255, 350, gsLanguaje.GetLanguajeString("Nombre fiscal de la empresa"), base.GetDataSourceFindById("main").FieldCollectionFindByName("NombreFiscal"), "DM_NOMBRE_60");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Direccion", null, 50, 315, 350, gsLanguaje.GetLanguajeString("Dirección"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Poblacion", null, 50, 375, 350, gsLanguaje.GetLanguajeString("Población"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_60");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Provincia", null, 50, 435, 300, gsLanguaje.GetLanguajeString("Provincia"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_30");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Postal", null, 50, 495, 200, gsLanguaje.GetLanguajeString("Cod.Postal"), base.GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_NOMBRE_10");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_NIF", null, 50, 555, 200, gsLanguaje.GetLanguajeString("NIF"), base.GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_20");

            // The image editor takes two size numbers (155 by 150) where text editors take one
            // width. The right column starts at x 430.
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Image, "Ed_Imagen", null, 430, 195, 155, 150, gsLanguaje.GetLanguajeString("Logotipo"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Telefono", null, 430, 355, 200, gsLanguaje.GetLanguajeString("Teléfono"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_30");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Fax", null, 430, 405, 200, gsLanguaje.GetLanguajeString("Fax"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Fax"), "DM_NOMBRE_30");
            // Only the first footer editor has a caption. Pie2 and Pie3 pass null and are stacked
            // 35 units apart under it as continuation lines.
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Pie1", null, 430, 480, 250, gsLanguaje.GetLanguajeString("Líneas de Pie de Ticket"), base.GetDataSourceFindById("main").FieldCollectionFindByName("PIE1"), "DM_NOMBRE_40");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Pie2", null, 430, 515, 250, null, base.GetDataSourceFindById("main").FieldCollectionFindByName("PIE2"), "DM_NOMBRE_40");
            base.EditorAdd("main", pellaVo.gsEnum.EditorKindEnum.Edit, "Ed_Pie3", null, 430, 550, 250, null, base.GetDataSourceFindById("main").FieldCollectionFindByName("PIE3"), "DM_NOMBRE_40");

            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imagen").BW = true;
            // The logo's maximum width is raised to 500 only when a printer device loads and its
            // command-length string is exactly "57". Otherwise the editor keeps its default.
            gsDevicePRT prt = dDevices.LoadDevicePRT();
            if (prt != null && prt.Get_Command_Length() == "57")
            {
                base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imagen").MaxImageWidth = 500;
            }

            // Preview grid, 310 by 508 at x 690. Sorting and deleting are off because
            // TheDataTable_ColumnChanged replaces its items wholesale.
            this.gvTicket = new gsAbstractEditGridViewVariable(this.Parent);
            this.gvTicket.AllowSorting = false;
            this.gvTicket.AllowDeleting = false;
            this.gvTicket.ElementClass = "LightBlueWhite";
            this.gvTicket.ButtonsGridMode = ButtonsGridModeEnum.Normal;
            this.gvTicket.GridOrderMode = gsGridOrderModeEnum.Order;
            this.gvTicket.Top = 80;
            this.gvTicket.Left = 690;
            this.gvTicket.Width = 310;
            this.gvTicket.Height = 508;
            this.gvTicket.Parent = this.Parent;
            this.gvTicket.ParentWindow = this.WindowParent;
            this.gvTicket.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            this.gvTicket.CreateComponent();

            // Format selector: a single-selection strip of 5 by 1 cells, each 80 by 80. It sits at
            // y 80, above the editors, which start at 195. FillFormatos puts three items in it.
            gvFormatos = new gsAbstractEditGridView(this.Parent);

            gvFormatos.ButtonsGridMode = ButtonsGridModeEnum.SelectionONE;
            gvFormatos.GridOrderMode = gsGridOrderModeEnum.Order;
            gvFormatos.Top = 80;
            gvFormatos.Left = 40;
            gvFormatos.Width = 500;
            gvFormatos.Height = 100;
            gvFormatos.GridCellsCanIncreaseSize = false;
            gvFormatos.GridCellsCanDecreaseSize = false;
            gvFormatos.GridCols = 5;
            gvFormatos.GridRows = 1;
            gvFormatos.GridCellsWidth = 80;
            gvFormatos.GridCellsHeight = 80;
            gvFormatos.GridItemsWidth = 80;
            gvFormatos.GridItemsHeight = 80;
            gvFormatos.Parent = this.Parent;
            gvFormatos.ParentWindow = this.WindowParent;
            gvFormatos.OnButtonsGridItemClick += gvFormatos_OnButtonsGridItemClick;
            gvFormatos.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.FullNormal;
            gvFormatos.CreateComponent();

            // ItemCodigo "0" is set, but the click handler does not read the code.
            _ContentButtonFinalizar = new gsGridViewItemCommandV2();
            this._ContentButtonFinalizar.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(this._ContentButtonFinalizar_OnButtonsGridItemsClick);
            this._ContentButtonFinalizar.BeginInit();
            this._ContentButtonFinalizar.Width = 100;
            this._ContentButtonFinalizar.Height = 60;
            this._ContentButtonFinalizar.ItemSelected = true;
            this._ContentButtonFinalizar.ElementBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonFinalizar.ElementBorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonFinalizar.ElementBorderCornerRadius = new CornerRadius(0);
            this._ContentButtonFinalizar.ElementBorderPadding = new Thickness(0);
            this._ContentButtonFinalizar.ElementBorderThickness = new Thickness(0);
            this._ContentButtonFinalizar.ElementButtonTextBackground = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            this._ContentButtonFinalizar.ItemCodigo = "0";
            this._ContentButtonFinalizar.ItemImage = gsCore.Command_Finalizar;
            this._ContentButtonFinalizar.ItemText = gsLanguaje.GetLanguajeString("Imprimir");
            this._ContentButtonFinalizar.EndInit();
            // Placed at x 570, between the format strip (x 40 to 540) and the preview grid (x
            // 690).
            PosicionaLeftTop(this._ContentButtonFinalizar, 570, 80);
            ((System.Windows.Controls.Canvas)Parent).Children.Add(this._ContentButtonFinalizar);

            // Prepara el ticket demo
            TicketDemo = new zTicket();
            // The renderer must exist before any preview or print. PreviewTicket and PrintTicket
            // are only called through it.
            TicketDemo.InitializeMini("main");

            // The order matters: GetFormatoValue walks gvFormatos.Items to mark the saved choice,
            // so the items must be inserted first.
            FillFormatos();
            GetFormatoValue();
        }
        /// <summary>
        /// Marks the page's data source for refresh and clears cTicket.PRINTERINITIALIZED. When
        /// cTicket holds its own company source, it reloads that too, so the print step sees the
        /// edited values. It then prints TicketActual in the chosen format with the flag set to
        /// true.
        /// </summary>
        private void _ContentButtonFinalizar_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            gsGenericDataSource ds = base.GetDataSourceFindById("main");
            ds.DatabaseTable.BindingSource.MustRefreshData();

            cTicket.PRINTERINITIALIZED = false;
            if (cTicket.gds_Empresa != null)
            {
                cTicket.gds_Empresa.DatabaseTable.BindingSource.MustRefreshData();
                cTicket.gds_Empresa.DatabaseTable.BindingSource.ReloadData();
            }
            TicketDemo.PrintTicket(TicketActual, FormatoActual, true);
        }
        /// <summary>
        /// Stores the newly selected format, then redraws the preview at once. The event argument
        /// is null because TheDataTable_ColumnChanged never reads it.
        /// </summary>
        private void gvFormatos_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            SetFormatoValue();
            TheDataTable_ColumnChanged(this, null);
        }

        /// <summary>
        /// Freeze and UnFreeze bracket the inserts. The three items get orders 0 to 2 and codes "1"
        /// to "3", and these codes double as the stored format numbers.
        /// </summary>
        protected void FillFormatos()
        {
            this.gvFormatos.Freeze();
            this.InsertFormato(0, "1", gsLanguaje.GetLanguajeString("Formato 1"));
            this.InsertFormato(1, "2", gsLanguaje.GetLanguajeString("Formato 2"));
            this.InsertFormato(2, "3", gsLanguaje.GetLanguajeString("Formato 3"));
            this.gvFormatos.UnFreeze();
        }
        /// <summary>
        /// Each button matches the grid's item size and starts unselected; GetFormatoValue decides
        /// the selection afterwards.
        /// </summary>
        protected void InsertFormato(int orden, string codigo, string nombre)
        {
            gsGridViewItemButtonV2 iFit = new gsGridViewItemButtonV2();
            iFit.BeginInit();
            iFit.Width = gvFormatos.GridItemsWidth;
            iFit.Height = gvFormatos.GridItemsHeight;
            iFit.ItemActive = false;
            iFit.ItemCodigo = codigo;
            iFit.ItemOrder = orden;
            iFit.ItemSelected = false;
            iFit.ItemText = nombre;
            // Any code other than "1", "2" or "3" leaves the button without an image.
            switch (codigo)
            {
                case "1": iFit.ItemImage = gsCore.Printer1; break;
                case "2": iFit.ItemImage = gsCore.Printer2; break;
                case "3": iFit.ItemImage = gsCore.Printer3; break;
            }
            iFit.EndInit();
            gvFormatos.AddItem(iFit);
        }
        /// <summary>
        /// Selects the button that matches the stored format and copies it into FormatoActual. When
        /// nothing is stored, "1" is saved and selected. For example, a stored "2" selects the
        /// second button and sets FormatoActual to 2. A stored value that matches no button leaves
        /// every button unselected and FormatoActual unchanged.
        /// </summary>
        protected void GetFormatoValue()
        {
            string formato = gsConfigData.GetConfig("CLNT", "FORMATO");
            if (formato == null || formato == "")
            {
                foreach (gsGridViewItemButtonV2 iFit in gvFormatos.Items)
                {
                    if (iFit.ItemCodigo == "1")
                    {
                        gsConfigData.SetConfig("CLNT", "FORMATO", "1");
                        FormatoActual = 1;
                        iFit.ItemSelected = true;
                    }
                    else
                    {
                        iFit.ItemSelected = false;
                    }
                }
            }
            else
            {
                foreach (gsGridViewItemButtonV2 iFit in gvFormatos.Items)
                {
                    if (iFit.ItemCodigo == formato)
                    {
                        iFit.ItemSelected = true;
                        FormatoActual = Convert.ToInt16(formato);
                    }
                    else
                    {
                        iFit.ItemSelected = false;
                    }
                }
            }
        }
        /// <summary>
        /// Persists the code of each selected button and parses it into FormatoActual. If several
        /// were selected, the last one in item order would win. If none is, both the setting and
        /// FormatoActual keep their old values.
        /// </summary>
        protected void SetFormatoValue()
        {
            foreach (gsGridViewItemButtonV2 iFit in gvFormatos.Items)
            {
                if (iFit.ItemSelected)
                {
                    gsConfigData.SetConfig("CLNT", "FORMATO", iFit.ItemCodigo);
                    FormatoActual = Convert.ToInt16(iFit.ItemCodigo);
                }
            }
        }

        /// <summary>
        /// Loads every column of t0_Empresa into the "main" data source. The preview always uses
        /// row 0 of that result.
        /// </summary>
        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
            base.QueryAdd("main", "SELECT * FROM t0_Empresa", "main");
        }
        /// <summary>
        /// Attached in Run to the commercial-name editor; it has no body.
        /// </summary>
        void cDataInfoEmpresa_OnCurrentValueChanged(object sender, object value)
        {
        }
        /// <summary>
        /// No current row means the page cannot close. Otherwise the nine fields shown with text
        /// editors must be neither null nor "". The logo and the footer lines are not checked. A
        /// value made only of spaces, such as " ", passes both tests.
        /// </summary>
        public override Boolean CanClose()
        {
            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
            {
                DataRow CurrentData = this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current;
                // The first pass catches DBNull. Field<string> would give null for those, which
                // the second pass would not treat as empty.
                if (CurrentData.IsNull("NombreComercial") || CurrentData.IsNull("NombreFiscal") || CurrentData.IsNull("Direccion") || CurrentData.IsNull("Poblacion") || CurrentData.IsNull("CPostal") || CurrentData.IsNull("Provincia") || CurrentData.IsNull("Telefono") || CurrentData.IsNull("Fax") || CurrentData.IsNull("NIF"))
                {
                    gsAbstractMessage gsm = new gsAbstractMessage(this.WindowParent);
                    gsm.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                    gsm.Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los campos antes de poder continuar.");
                    gsm.StackTrace = "";
                    gsm.Run(this.WindowParent);
                    return false;
                }
                else
                {
                    if (CurrentData.Field<string>("NombreComercial") == "" ||
                        CurrentData.Field<string>("NombreFiscal") == "" ||
                        CurrentData.Field<string>("Direccion") == "" ||
                        CurrentData.Field<string>("Poblacion") == "" ||
                        CurrentData.Field<string>("CPostal") == "" ||
                        CurrentData.Field<string>("Provincia") == "" ||
                        CurrentData.Field<string>("Telefono") == "" ||
                        CurrentData.Field<string>("Fax") == "" ||
                        CurrentData.Field<string>("NIF") == "")
                    {
                        gsAbstractMessage gsm = new gsAbstractMessage(this.WindowParent);
                        gsm.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                        gsm.Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los campos antes de poder continuar.");
                        gsm.StackTrace = "";
                        gsm.Run(this.WindowParent);
                        return false;
                    }
                }
                // The demo ticket is dropped only when validation passes and the base allows
                // closing. After that, any preview or print would need a new one.
                // Returns whatever the base decides. The page can still stay open even after
                // validation passes.
                Boolean cierra = base.CanClose();
                if (cierra)
                {
                    this.TicketDemo = null;
                }
                return cierra;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The base result is kept and returned unchanged, after the sample data is built and the
        /// preview is wired.
        /// </summary>
        protected override bool? Run(string id)
        {
            bool? resultado = base.Run(id);

            // Detos para probar el ticket
            TicketActual = new gsTicket();
            gsTicketCabecera c = TicketActual.GetCabecera();
            c.Caja = "01";
            c.Cliente = "1";
            c.Cliente_Nombre = "Nombre Cliente";
            c.Estado = "A";
            c.FechaCreacion = DateTime.Now;
            c.FechaTicket = DateTime.Now;
            c.FechaCobro = DateTime.Now;
            c.CajaFiscal = "01";
            c.Numticket = 12000;
            c.Numfiscal = 12001;
            c.Tarifa = "1";
            c.Tarifa_Nombre = "Nombre Tarifa";
            c.UsuarioCreacion = "1";
            c.UsuarioCreacion_Nombre = "Usuario";
            c.UsuarioCobro = "1";
            c.UsuarioCobro_Nombre = "Usuario";
            c.Puesto = "01";
            c.Puesto_Nombre = "PT0001";
            c.Zona = "1";

            // Two nearly identical sample lines: 12 units at 112.30, with 10% discount, 16% VAT
            // and no surcharge. They differ only in article code and name.
            gsTicketLinea l = TicketActual.AddLineaTicket();
            l.CodigoArticulo = "1000";
            l.CodigoImpuesto = "1";
            l.Estado = "A";
            l.FechaCreacion = DateTime.Now;
            l.ImporteArticulo = 112.30M;
            l.NombreArticulo = gsLanguaje.GetLanguajeString("Artículo de prueba 1");
            l.PorcentajeDescuento = 10.00M;
            l.PorcentajeIva = 16.00M;
            l.PorcentajeRecargo = 0.00M;
            l.Tarifa = "1";
            l.Unidades = 12.00M;
            l.UsuarioCreacion = "Usuario";

            l = TicketActual.AddLineaTicket();
            l.CodigoArticulo = "1001";
            l.CodigoImpuesto = "1";
            l.Estado = "A";
            l.FechaCreacion = DateTime.Now;
            l.ImporteArticulo = 112.30M;
            l.NombreArticulo = gsLanguaje.GetLanguajeString("Artículo de prueba 2");
            l.PorcentajeDescuento = 10.00M;
            l.PorcentajeIva = 16.00M;
            l.PorcentajeRecargo = 0.00M;
            l.Tarifa = "1";
            l.Unidades = 12.00M;
            l.UsuarioCreacion = "Usuario";

            // A ticket-level discount of 10%, with an amount of 10.0, so the preview shows a
            // discount section.
            gsTicketDto d = TicketActual.AddDtoTicket();

            d.Descuento = "1";
            d.Tipo = "1";
            d.Descuento_Importe = 10.0M;
            d.Descuento_Nombre = "Dto. 10%";
            d.Descuento_Percent = 10.00M;

            base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_NombreComercial").OnCurrentValueChanged += new gsEditor.CurrentValueChangedHandler(cDataInfoEmpresa_OnCurrentValueChanged);

            // Each column edit in the company table re-renders the preview. The direct call that
            // follows draws it once before any edit.
            base.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable.ColumnChanged += new DataColumnChangeEventHandler(TheDataTable_ColumnChanged);
            TheDataTable_ColumnChanged(this, null);

            return resultado;
        }
        /// <summary>
        /// Redraws the preview from row 0 of the company table, using TicketActual and
        /// FormatoActual. An empty table, or a null result from PreviewTicket, leaves the grid as
        /// it was.
        /// </summary>
        private void TheDataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            gsGenericDataSource ds = base.GetDataSourceFindById("main");
            // De entrada pintaremos el ticket de ejemplo
            if (ds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                List<gsGridViewItem> ticketFormatted = TicketDemo.PreviewTicket(ds.DatabaseTable.BindingSource.TheDataTable.Rows[0], TicketActual, FormatoActual);
                if (ticketFormatted != null)
                {
                    this.gvTicket.ReplaceItems(ticketFormatted);
                }
            }
        }
    }
}
