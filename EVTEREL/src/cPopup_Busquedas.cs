/*
 * Builds a search popup with two switchable grid views over one data object. The "main" view lists
 * active articles from tm_Articulos, and the "tickets" view lists active ticket headers from
 * td_CabecerasTicket, by default those collected in the current month. CreateFields declares the
 * columns and editors, CreateDataConnection the initial queries, and CreateActions and
 * CreateToolBar the buttons. gda_OnDataActionExecute handles every Custom action by its Codigo,
 * either rewriting a view's query or acting on the selected ticket. Results leave the popup only
 * through the OnArticuloButtonClick and OnTicketButtonClick events, and training users get
 * separate stock and ticket sources.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using EVTEREL.Properties;
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace EVTEREL
{
	/// <summary>
	/// Fills in the gsGenericData override hooks. Every view, data source, action list and toolbar
	/// is looked up by the id string "main" or "tickets", so those ids must match across all the
	/// methods below.
	/// </summary>
	internal class cPopup_Busquedas : gsGenericData
	{
		/// <summary>
		/// Holds the credit ticket returned by the last successful Abonar. It stays set after the
		/// card is force-closed, so the code that opened the popup can still read it, and it is
		/// null until then or when AbonarTicket returns null.
		/// </summary>
		public gsTicket NEWTICKET;

		public pAsistentePage pAP;

		/// <summary>
		/// When true, ViewInitialized disables the main view's ticket-search button, keeping the
		/// user in the article view. Set it before the view is initialized for it to take effect.
		/// </summary>
		public bool OnlyArticulos;

		/// <summary>
		/// Passes null to the base and sets WindowParent afterwards. That parent owns every alert
		/// and child window opened here, and Visualizar casts it to System.Windows.Window. The
		/// 870-wide card holds the widest editor, the image, which ends at x = 620 + 155 = 775.
		/// </summary>
		public cPopup_Busquedas(object theParent) : base(null)
		{
			base.WindowParent = theParent;
			this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
			base.HelpCaption = "";
			base.HelpMessage = "";
			base.CardHeight = 670;
			base.CardWidth = 870;
		}

		protected override void CreateFields()
		{
			base.CreateFields();
			base.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true);
			base.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
			base.FieldAdd("main", "Familia", "DM_CODIGO_20", true, false);
			base.FieldAdd("main", "CodBarras", "DM_CODIGO_20", false, false);
			// The trailing object arguments ("A", "N", "1", "noimage.png") are per-field values
			// handed to the base. Estado "A" matches the Estado = 'A' condition used by every
			// query in this class.
			base.FieldAdd("main", "Estado", "DM_ESTADO", true, false, (object)"A");
			base.FieldAdd("main", "PrecioLibre", "DM_ESTADO", true, false, (object)"N");
			base.FieldAdd("main", "Tipo", "DM_CODIGO_20", true, false, (object)"1");
			base.FieldAdd("main", "Orden", "DM_ORDEN_ARTICULOS", true, false);
			base.FieldAdd("main", "Imagen", "DM_IMAGEN", false, true, (object)"noimage.png");
			base.FieldAdd("main", "IVA", "DM_IMPUESTOS", true, false);
			base.FieldAdd("main", "HasChildren", "DM_NOMBRE_20", true, false);
			// Each unbound field takes as its last argument the bound column it is resolved from:
			// the family name from Familia, the stock from Codigo, and, in the tickets view, the
			// customer name from Cliente.
			base.FieldAdd("main", "Unbound_Nombre_Familia", "DM_NOMBREFAMILIAS", false, false, true, "Familia");
			// Training users read stock through the DM_STOCKTRAINING domain instead of
			// DM_STOCKNORMAL. The field name stays the same, so Ed_Stock binds to it either way.
			if (!cCore._TrainingUsuario)
			{
				base.FieldAdd("main", "Unbound_Stock_Articulo", "DM_STOCKNORMAL", false, false, true, "Codigo");
			}
			else
			{
				base.FieldAdd("main", "Unbound_Stock_Articulo", "DM_STOCKTRAINING", false, false, true, "Codigo");
			}
			// The tickets view declares CajaFiscal, but the handlers below read the Caja column of
			// the current row. That column comes from SELECT * rather than from this field list.
			base.FieldAdd("tickets", "CajaFiscal", "DM_CODIGO_20", true, false, true);
			base.FieldAdd("tickets", "Codigo", "DM_NUMERIC_0DEC", true, false, true);
			base.FieldAdd("tickets", "CodigoFiscal", "DM_NUMERIC_0DEC", true, false);
			base.FieldAdd("tickets", "FechaCobro", "DM_DATETIME", false, false);
			base.FieldAdd("tickets", "Unbound_NombreAnalitica", "DM_NOMBRECLIENTES", false, false, true, "Cliente");
			base.FieldAdd("tickets", "Importe", "DM_MONEY", false, false);
			base.FieldAdd("tickets", "Tipo", "DM_TIPO_TICKET", false, false);
			// Ed_Filtro holds the free text read by the Bt_ButtonArticulosFiltro handler.
			base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Filtro", null, 20, 100, 200, gsLanguaje.GetLanguajeString("Filtro"), null, "DM_NOMBRE_20");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonArticulosFiltro", null, 230, 117, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), base.GetDataSourceFindById("main"), true, "");
			// The grid must be added before its columns, because each column editor looks it up by
			// name as its parent. The columns then bind to the fields declared above through
			// FieldCollectionFindByName.
			base.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Articulos", null, 20, 160, 584, 400, gsLanguaje.GetLanguajeString("Lista de Artículos"), base.GetDataSourceFindById("main"), true, "");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Familia", base.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Articulos"), 50, 210, 100, gsLanguaje.GetLanguajeString("Familia"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Nombre_Familia"), "DM_NOMBREFAMILIAS");
			// The image and stock editors have no parent, so they sit beside the grid, which ends
			// at x = 20 + 584 = 604. They show the current row's Imagen and
			// Unbound_Stock_Articulo.
			base.EditorAdd("main", gsEnum.EditorKindEnum.Image, "Ed_Imagen", null, 620, 160, 155, 150, gsLanguaje.GetLanguajeString("Imagen"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Stock", null, 620, 330, 155, gsLanguaje.GetLanguajeString("Stock"), base.GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_Stock_Articulo"), "DM_NUMERIC_3DEC");
			// Both views carry the same pair of view-switching buttons at the same coordinates, so
			// they stay in place when the view changes.
			base.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonArticulosView", null, 40, 60, 100, 30, gsLanguaje.GetLanguajeString("Busc. Artículos"), base.GetDataSourceFindById("main"), true, "");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketView", null, 190, 60, 100, 30, gsLanguaje.GetLanguajeString("Busc. Tickets"), base.GetDataSourceFindById("main"), true, "");
			base.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonArticulosTarifas", null, 620, 390, 70, 30, gsLanguaje.GetLanguajeString("Tarifas"), base.GetDataSourceFindById("main"), true, "");
			// Each button is wired to the action of the same name and view registered in
			// CreateActions, so the names on both sides must match.
			base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonArticulosTarifas").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonArticulosTarifas");
			base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonArticulosFiltro").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonArticulosFiltro");
			base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonArticulosView").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonArticulosView");
			base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketView").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketView");
			// The date range editor supplies FromDate, ToDate and AllDates to the
			// Bt_ButtonTicketsFiltro handler.
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 106, 300, "", null, "DM_NOMBRE_20");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 127, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), base.GetDataSourceFindById("tickets"), true, "");
			// The 700-wide document grid ends at x = 720, just left of the toolbar placed at x =
			// 730 in CreateToolBar. Both start at y = 175 and are 400 tall.
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Grid, "Gr_Documentos", null, 20, 175, 700, 400, gsLanguaje.GetLanguajeString("Lista de Documentos"), base.GetDataSourceFindById("tickets"), true, "");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_Caja", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 40, gsLanguaje.GetLanguajeString("Caja"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("CajaFiscal"), "DM_CODIGO_20");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_Codigo", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_CodigoFiscal", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Factura"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("CodigoFiscal"), "DM_NUMERIC_0DEC");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_Fecha", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 120, gsLanguaje.GetLanguajeString("Fecha"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("FechaCobro"), "DM_DATETIME");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_Nombre", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 145, gsLanguaje.GetLanguajeString("Cliente"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("Unbound_NombreAnalitica"), "DM_NOMBRE_60");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_Importe", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, gsLanguaje.GetLanguajeString("Importe"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("Importe"), "DM_MONEY");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Text, "Ed_Tipo", base.GetDataViewFindById("tickets").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 70, gsLanguaje.GetLanguajeString("Tipo"), base.GetDataSourceFindById("tickets").FieldCollectionFindByName("Tipo"), "DM_TIPO_TICKET");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Button, "Bt_ButtonArticulosView", null, 40, 60, 100, 30, gsLanguaje.GetLanguajeString("Busc. Artículos"), base.GetDataSourceFindById("tickets"), true, "");
			base.EditorAdd("tickets", gsEnum.EditorKindEnum.Button, "Bt_ButtonTicketView", null, 190, 60, 100, 30, gsLanguaje.GetLanguajeString("Busc. Tickets"), base.GetDataSourceFindById("tickets"), true, "");
			base.GetDataViewFindById("tickets").EditorCollectionFindByName("Bt_ButtonArticulosView").ActionOnClick = base.GetDataActionFindById("tickets").ActionCollectionFindByName("Bt_ButtonArticulosView");
			base.GetDataViewFindById("tickets").EditorCollectionFindByName("Bt_ButtonTicketView").ActionOnClick = base.GetDataActionFindById("tickets").ActionCollectionFindByName("Bt_ButtonTicketView");
			base.GetDataViewFindById("tickets").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = base.GetDataActionFindById("tickets").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");
		}

		protected override void ViewInitialized()
		{
			base.ViewInitialized();
			// This runs after base.ViewInitialized, so the button's ComponentReference is looked
			// up once the base has built the view. Only the main view's button is disabled, and
			// the cast expects a gsAbstractEditButton.
			if (this.OnlyArticulos)
			{
				(base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketView").ComponentReference as gsAbstractEditButton).Enabled = false;
			}
		}

		protected override void CreateDataConnection()
		{
			base.CreateDataConnection();
			// The default ticket range covers the whole current month. For a 30-day month,
			// FromDate is day 1 at 00:00:00 and ToDate is day 30 at 23:59:59. DaysInMonth makes
			// 28-, 29- and 31-day months end on their own last day too.
			DateRange dateRange = default(DateRange);
			dateRange.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
			dateRange.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);
			// The initial article list also requires PerteneceA IS NULL. The filter queries in
			// gda_OnDataActionExecute leave that condition out.
			base.QueryAdd("main", "SELECT * FROM tm_Articulos where Estado = 'A' and PerteneceA IS NULL order by Nombre asc", "main");
			// Both branches build the same SQL and differ only in the last QueryAdd argument,
			// "main" or "training". The early return keeps the normal-user path from also adding
			// the training query.
			if (!cCore._TrainingUsuario)
			{
				// Dates are written as yyyy-MM-dd HH:mm:ss literals, both bounds are inclusive,
				// and the newest ticket comes first.
				base.QueryAdd("tickets", string.Concat(new string[]
				{
					"SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '",
					dateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss"),
					"' and FechaCobro <= '",
					dateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss"),
					"' order by FechaCobro desc"
				}), "main");
				return;
			}
			base.QueryAdd("tickets", string.Concat(new string[]
			{
				"SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '",
				dateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss"),
				"' and FechaCobro <= '",
				dateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss"),
				"' order by FechaCobro desc"
			}), "training");
		}

		protected override void CreateActions()
		{
			base.CreateActions();
			// The first argument is the owning view. ChangeView actions name their target view
			// last, so Bt_ButtonArticulosView goes to "main" and Bt_ButtonTicketView to "tickets"
			// from either view, while Custom actions are routed to gda_OnDataActionExecute.
			base.ActionAdd("main", 0, "Bt_ButtonArticulosFiltro", "Bt_ButtonArticulosFiltro", gsEnum.ToolBarAction.Custom, "main");
			base.ActionAdd("main", 0, "Bt_ButtonArticulosView", "Bt_ButtonArticulosView", gsEnum.ToolBarAction.ChangeView, "main");
			base.ActionAdd("main", 0, "Bt_ButtonTicketView", "Bt_ButtonTicketView", gsEnum.ToolBarAction.ChangeView, "tickets");
			base.ActionAdd("main", 0, "Bt_ButtonArticulosTarifas", "Bt_ButtonArticulosTarifas", gsEnum.ToolBarAction.Custom, "main");
			base.ActionAdd("tickets", 0, "Bt_ButtonArticulosView", "Bt_ButtonArticulosView", gsEnum.ToolBarAction.ChangeView, "main");
			base.ActionAdd("tickets", 0, "Bt_ButtonTicketView", "Bt_ButtonTicketView", gsEnum.ToolBarAction.ChangeView, "tickets");
			base.ActionAdd("tickets", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", gsEnum.ToolBarAction.Custom, "tickets");
			// The second argument numbers the four tickets toolbar actions 0 to 3, in the same
			// order CreateToolBar adds them. The last argument passes the gsCore command tied to
			// each action.
			base.ActionAdd("tickets", 0, "Visualizar", "Visualizar", gsEnum.ToolBarAction.Custom, "tickets", pellaVo.WPF.gsCore.Command_Previsualizar);
			base.ActionAdd("tickets", 1, "Imprimir", "Imprimir", gsEnum.ToolBarAction.Custom, "tickets", pellaVo.WPF.gsCore.Command_Imprimir);
			base.ActionAdd("tickets", 2, "Abonar", "Abonar", gsEnum.ToolBarAction.Custom, "tickets", pellaVo.WPF.gsCore.Command_Abonar);
			base.ActionAdd("tickets", 3, "Cambiar", "Cambiar", gsEnum.ToolBarAction.Custom, "tickets", pellaVo.WPF.gsCore.Command_Abonar);
		}

		protected override void CreateToolBar()
		{
			base.CreateToolBar();
			// The tickets toolbar sits at x = 730, y = 175, to the right of the document grid.
			// With Height 400 and Rows 4, it has one row for each of the four actions added below.
			base.CreateDefaultToolBar("tickets", "tickets", "tickets", 730, 175, "tickets");
			base.GetDataToolBarFindById("tickets").Height = 400;
			base.GetDataToolBarFindById("tickets").Rows = 4;
			base.ToolBarActionAdd("tickets", base.GetDataActionFindById("tickets").ActionCollectionFindByName("Visualizar"));
			base.ToolBarActionAdd("tickets", base.GetDataActionFindById("tickets").ActionCollectionFindByName("Imprimir"));
			base.ToolBarActionAdd("tickets", base.GetDataActionFindById("tickets").ActionCollectionFindByName("Abonar"));
			base.ToolBarActionAdd("tickets", base.GetDataActionFindById("tickets").ActionCollectionFindByName("Cambiar"));
		}

		/// <summary>
		/// Dispatches every Custom action by its Codigo and returns once it is handled. Custom
		/// actions with a null or unmatched Codigo do nothing, and only non-Custom actions, such as
		/// the ChangeView buttons, reach the base implementation.
		/// </summary>
		public override void gda_OnDataActionExecute(gsAction gsA)
		{
			if (gsA.Action == gsEnum.ToolBarAction.Custom)
			{
				if (gsA.Codigo != null)
				{
					if (gsA.Codigo == "Bt_ButtonArticulosTarifas")
					{
						// Tarifas needs a selected article whose PerteneceA is null; otherwise it
						// returns without a message.
						if (base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
						{
							System.Data.DataRow dataRow = base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current;
							if (!dataRow.IsNull("PerteneceA"))
							{
								return;
							}
							System.Data.DataRow dataRow2 = base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current;
							// The tariff popup gets the selected row as ARTICULO and is laid out
							// on its "main" view. Close runs as soon as CreateLayout returns, and
							// the local reference is then dropped.
							cPopup_Busquedas_Tarifas cPopup_Busquedas_Tarifas = new cPopup_Busquedas_Tarifas(base.WindowParent);
							cPopup_Busquedas_Tarifas.CardCaption = gsLanguaje.GetLanguajeString("Tarifas del Artículo");
							cPopup_Busquedas_Tarifas.CardKind = gsEnum.CardKind.Custom;
							cPopup_Busquedas_Tarifas.CardParent = base.WindowParent;
							cPopup_Busquedas_Tarifas.ARTICULO = dataRow2;
							cPopup_Busquedas_Tarifas.CreateLayout("main");
							cPopup_Busquedas_Tarifas.Close();
							cPopup_Busquedas_Tarifas = null;
							return;
						}
						return;
					}
					else if (gsA.Codigo == "Bt_ButtonArticulosFiltro")
					{
						// An empty or null filter restores all active articles. Otherwise the text
						// is wrapped as a LIKE pattern, so "cola" becomes "%cola%", passed through
						// gsCore.Normalize and matched against Codigo, Nombre and CodBarras.
						string text = (string)base.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Filtro").GetCurrentValue();
						if (text != null && text != "")
						{
							text = "%" + text + "%";
							gsGenericDataSource gsGenericDataSource = base.GetDataSourceFindById("main");
							// The data source is closed before its Query is replaced, then
							// reopened with ActivateDataConnection so the grid reloads with the
							// new query. Every filter here uses this same close, set and activate
							// order.
							gsGenericDataSource.CloseDataConnection();
							gsGenericDataSource.Query = string.Concat(new string[]
							{
								"SELECT * FROM tm_Articulos where Estado = 'A' and (Codigo like '",
								pellaVo.gsCore.Normalize(text),
								"' or Nombre like '",
								pellaVo.gsCore.Normalize(text),
								"' or CodBarras like '",
								pellaVo.gsCore.Normalize(text),
								"') order by Nombre asc"
							});
							gsGenericDataSource.ActivateDataConnection(false);
							return;
						}
						else
						{
							gsGenericDataSource gsGenericDataSource2 = base.GetDataSourceFindById("main");
							gsGenericDataSource2.CloseDataConnection();
							// This reset query, like the filtered one, lacks the PerteneceA IS
							// NULL condition of the initial load.
							gsGenericDataSource2.Query = "SELECT * FROM tm_Articulos where Estado = 'A' order by Nombre asc";
							gsGenericDataSource2.ActivateDataConnection(false);
							return;
						}
					}
					else
					{
						if (gsA.Codigo == "Bt_ButtonTicketsFiltro")
						{
							// The editor value is unboxed to DateRange, so the editor must return
							// that struct. AllDates drops the date condition entirely; otherwise
							// the chosen range is applied with inclusive bounds, in the same
							// format as the initial query.
							DateRange dateRange = (DateRange)base.GetDataViewFindById("tickets").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
							if (dateRange.AllDates)
							{
								gsGenericDataSource gsGenericDataSource3 = base.GetDataSourceFindById("tickets");
								gsGenericDataSource3.CloseDataConnection();
								gsGenericDataSource3.Query = "SELECT * FROM td_CabecerasTicket where Estado = 'A' order by FechaCobro desc";
								gsGenericDataSource3.ActivateDataConnection(false);
								return;
							}
							else
							{
								gsGenericDataSource gsGenericDataSource4 = base.GetDataSourceFindById("tickets");
								gsGenericDataSource4.CloseDataConnection();
								gsGenericDataSource4.Query = string.Concat(new string[]
								{
									"SELECT * FROM td_CabecerasTicket where Estado = 'A' and FechaCobro >= '",
									dateRange.FromDate.ToString("yyyy-MM-dd HH:mm:ss"),
									"' and FechaCobro <= '",
									dateRange.ToDate.ToString("yyyy-MM-dd HH:mm:ss"),
									"' order by FechaCobro desc"
								});
								gsGenericDataSource4.ActivateDataConnection(false);
								return;
							}
						}
						// Visualizar fetches the ticket by the current row's Caja and Codigo. The
						// parent window is disabled while the modal preview is open and re-enabled
						// once ShowDialog returns.
						if (gsA.Codigo == "Visualizar")
						{
							if (base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current != null)
							{
								gsTicket ticket = cTicket.zTicket.GetTicketByCodigo(base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<string>("Caja"), base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));
								((System.Windows.Window)base.WindowParent).IsEnabled = false;
								gsWindowCardPreviewTicket gsWindowCardPreviewTicket = new gsWindowCardPreviewTicket(base.WindowParent);
								// TicketActual is set between BeginInit and EndInit, before Run
								// and ShowDialog.
								gsWindowCardPreviewTicket.BeginInit();
								gsWindowCardPreviewTicket.Caption = gsLanguaje.GetLanguajeString("Previsualizar Ticket");
								gsWindowCardPreviewTicket.TicketActual = ticket;
								gsWindowCardPreviewTicket.EndInit();
								gsWindowCardPreviewTicket.Run();
								gsWindowCardPreviewTicket.ShowDialog();
								((System.Windows.Window)base.WindowParent).IsEnabled = true;
								return;
							}
							else
							{
								new gsAbstractMessage(base.WindowParent)
								{
									Kind = gsMessage.MensajeKind.Alert,
									Message = gsLanguaje.GetLanguajeString("No tiene ningún ticket seleccionado."),
									StackTrace = ""
								}.Run(base.WindowParent);
								return;
							}
						}
						else
						{
							// Imprimir is handled by the code after this branch. Every other
							// Codigo enters the branch, and one that is neither Abonar nor Cambiar
							// reaches the bare return.
							if (!(gsA.Codigo == "Imprimir"))
							{
								if (gsA.Codigo == "Abonar")
								{
									if (base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current != null)
									{
										// Only tickets with Tipo "N" can be credited. On success,
										// the new ticket's Caja and Numticket are raised with
										// ButtonId 0 and the card is force-closed. A null result
										// falls through with no message, and the card stays open.
										if (base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<string>("Tipo") == "N")
										{
											this.NEWTICKET = cTicket.zTicket.AbonarTicket(base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<string>("Caja"), base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));
											if (this.NEWTICKET != null)
											{
												this.TicketButtonClick(0, this.NEWTICKET.GetCabecera().Caja, this.NEWTICKET.GetCabecera().Numticket, "");
												base.TheCard.ForceClose(true);
												return;
											}
										}
										else
										{
											new gsAbstractMessage(base.WindowParent)
											{
												Kind = gsMessage.MensajeKind.Alert,
												Message = gsLanguaje.GetLanguajeString("No se puede abonar este ticket."),
												StackTrace = ""
											}.Run(base.WindowParent);
											return;
										}
									}
									else
									{
										new gsAbstractMessage(base.WindowParent)
										{
											Kind = gsMessage.MensajeKind.Alert,
											Message = gsLanguaje.GetLanguajeString("No tiene ningún ticket seleccionado."),
											StackTrace = ""
										}.Run(base.WindowParent);
										return;
									}
								}
								else if (gsA.Codigo == "Cambiar")
								{
									// Checks run in order: the UP_CAMBIARCOBRO permission, a
									// selected row, Tipo "N", a ticket that loads, and no payment
									// tied to a CodigoParte. The first check that fails shows its
									// alert and returns.
									if (cUserPermissions.IsUserAllowed(UserPermissionsEnum.UP_CAMBIARCOBRO))
									{
										if (base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current != null)
										{
											if (base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<string>("Tipo") == "N")
											{
												gsTicket ticket2 = cTicket.zTicket.GetTicketByCodigo(base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<string>("Caja"), base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));
												if (ticket2 != null)
												{
													// flag ends true if any payment has a non-null
													// CodigoParte, and the loop checks every payment
													// without stopping early. For example, two payments,
													// one with CodigoParte null and one with it set,
													// still block the change.
													bool flag = false;
													foreach (gsTicketPago gsTicketPago in ticket2.GetPagosTicket())
													{
														if (gsTicketPago.CodigoParte != null)
														{
															flag = true;
														}
													}
													if (!flag)
													{
														// The change is handed to the subscriber with
														// ButtonId 3 and the original ticket's Caja and
														// Numticket. The accion argument is always empty in
														// both ticket events.
														this.TicketButtonClick(3, ticket2.GetCabecera().Caja, ticket2.GetCabecera().Numticket, "");
														base.TheCard.ForceClose(true);
														return;
													}
													new gsAbstractMessage(base.WindowParent)
													{
														Kind = gsMessage.MensajeKind.Alert,
														Message = gsLanguaje.GetLanguajeString("No se puede cambiar un ticket de un parte de caja cerrado."),
														StackTrace = ""
													}.Run(base.WindowParent);
													return;
												}
												else
												{
													new gsAbstractMessage(base.WindowParent)
													{
														Kind = gsMessage.MensajeKind.Alert,
														Message = gsLanguaje.GetLanguajeString("No se puede cambiar este ticket."),
														StackTrace = ""
													}.Run(base.WindowParent);
													return;
												}
											}
											else
											{
												new gsAbstractMessage(base.WindowParent)
												{
													Kind = gsMessage.MensajeKind.Alert,
													Message = gsLanguaje.GetLanguajeString("No se puede cambiar este ticket."),
													StackTrace = ""
												}.Run(base.WindowParent);
												return;
											}
										}
										else
										{
											new gsAbstractMessage(base.WindowParent)
											{
												Kind = gsMessage.MensajeKind.Alert,
												Message = gsLanguaje.GetLanguajeString("No tiene ningún ticket seleccionado."),
												StackTrace = ""
											}.Run(base.WindowParent);
											return;
										}
									}
									else
									{
										new gsAbstractMessage(base.WindowParent)
										{
											Kind = gsMessage.MensajeKind.Alert,
											Message = gsLanguaje.GetLanguajeString("No tiene permiso para realizar esta operación."),
											StackTrace = ""
										}.Run(base.WindowParent);
										return;
									}
								}
								return;
							}
							// Printing needs a selected ticket, a printer from
							// dDevices.LoadDevicePRT and a non-empty CLNT/FORMATO setting, checked
							// in that order.
							if (base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current != null)
							{
								gsTicket ticket3 = cTicket.zTicket.GetTicketByCodigo(base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<string>("Caja"), base.GetDataSourceFindById("tickets").DatabaseTable.BindingSource.Current.Field<decimal>("Codigo"));
								gsDevicePRT gsDevicePRT = dDevices.LoadDevicePRT();
								if (gsDevicePRT != null)
								{
									string config = gsConfigData.GetConfig("CLNT", "FORMATO");
									if (config == null || config == "")
									{
										new gsAbstractMessage(base.WindowParent)
										{
											Kind = gsMessage.MensajeKind.Alert,
											Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado."),
											StackTrace = ""
										}.Run(base.WindowParent);
										return;
									}
									// Convert.ToInt16 throws if the setting is not a whole number
									// within Int16 range; "2", for example, selects format 2.
									short formatIdx = Convert.ToInt16(config);
									// After printing, the device port is closed and disposed, then
									// the ticket's print count is incremented using its Caja and
									// Numticket.
									cTicket.zTicket.PrintTicket(ticket3, formatIdx, true);
									gsDevicePRT.ClosePort();
									gsDevicePRT.DisposePort();
									gsDevicePRT = null;
									cTicket.zTicket.IncNumImpresiones(ticket3.GetCabecera().Caja, ticket3.GetCabecera().Numticket);
									return;
								}
								else
								{
									new gsAbstractMessage(base.WindowParent)
									{
										Kind = gsMessage.MensajeKind.Alert,
										Message = gsLanguaje.GetLanguajeString("No tiene ninguna impresora definida en el programa."),
										StackTrace = ""
									}.Run(base.WindowParent);
									return;
								}
							}
							else
							{
								new gsAbstractMessage(base.WindowParent)
								{
									Kind = gsMessage.MensajeKind.Alert,
									Message = gsLanguaje.GetLanguajeString("No tiene ningún ticket seleccionado."),
									StackTrace = ""
								}.Run(base.WindowParent);
								return;
							}
						}
					}
				}
			}
			else
			{
				base.gda_OnDataActionExecute(gsA);
			}
		}

		/// <summary>
		/// Button 0 confirms the selection, button 1 raises a ButtonId 1 article event in the main
		/// view, and button 2 toggles gsAbstractCommon.gsaVK. Any other id returns false.
		/// </summary>
		protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
		{
			switch (ButtonId)
			{
			case 0:
				// In the main view, button 0 needs a selected row with Estado "A". It raises the
				// article event with ButtonId 0, the row's Codigo and the row itself, then calls
				// CleanUpResources. In the tickets view it returns true without raising anything,
				// and in any other view it returns false.
				if (ActualView.Id == "main")
				{
					if (base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
					{
						if (base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Estado") == "A")
						{
							this.ArticuloButtonClick(0, base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo"), base.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current);
							base.CleanUpResources();
							return true;
						}
						else
						{
							new gsAbstractMessage(base.WindowParent)
							{
								Kind = gsMessage.MensajeKind.Alert,
								Message = gsLanguaje.GetLanguajeString("Ha seleccionado un Artículo que no está activo. Por favor, seleccione un cliente activo."),
								StackTrace = ""
							}.Run(base.WindowParent);
							return false;
						}
					}
					else
					{
						new gsAbstractMessage(base.WindowParent)
						{
							Kind = gsMessage.MensajeKind.Alert,
							Message = gsLanguaje.GetLanguajeString("No ha seleccionado ningún artículo."),
							StackTrace = ""
						}.Run(base.WindowParent);
						return false;
					}
				}
				else if (!(ActualView.Id == "tickets"))
				{
					return false;
				}
				return true;
			case 1:
			{
				string id;
				// Raises ArticuloButtonClick(1, null, null) only in the main view, but cleans up
				// and returns true in every view, so subscribers must accept a null article and
				// row.
				if ((id = ActualView.Id) != null)
				{
					if (id == "main")
					{
						this.ArticuloButtonClick(1, null, null);
					}
				}
				base.CleanUpResources();
				return true;
			}
			case 2:
				// Toggles the shared gsaVK component held by gsAbstractCommon, whichever view is
				// active.
				if (gsAbstractCommon.gsaVK.Visible)
				{
					gsAbstractCommon.gsaVK.Hide();
				}
				else
				{
					gsAbstractCommon.gsaVK.Show();
				}
				return true;
			default:
				return false;
			}
		}

		public event cPopup_Busquedas.ArticuloButtonClickHandler OnArticuloButtonClick;
		/// <summary>
		/// Returns false when there is no subscriber; otherwise it returns the invocation's result,
		/// which for several handlers is the last handler's value.
		/// </summary>
		protected bool ArticuloButtonClick(int ButtonId, string articulo, System.Data.DataRow row)
		{
			return this.OnArticuloButtonClick !=null && this.OnArticuloButtonClick(this, ButtonId, articulo, row);
		}
		/// <summary>
		/// Raised after Abonar (ButtonId 0, the new credit ticket) and after Cambiar (ButtonId 3,
		/// the original ticket), each time followed by a forced close of the card.
		/// </summary>
		public event cPopup_Busquedas.TicketButtonClickHandler OnTicketButtonClick;
		protected bool TicketButtonClick(int ButtonId, string caja, decimal numero, string accion)
		{
			return this.OnTicketButtonClick != null && this.OnTicketButtonClick(this, ButtonId, caja, numero, accion);
		}
		/// <summary>
		/// The bool result is returned through ArticuloButtonClick, and the card-button handler
		/// ignores it.
		/// </summary>
		public delegate bool ArticuloButtonClickHandler(object sender, int ButtonId, string articulo, System.Data.DataRow row);


		/// <summary>
		/// Both callers of TicketButtonClick ignore this bool result and force-close the card
		/// regardless.
		/// </summary>
		public delegate bool TicketButtonClickHandler(object sender, int ButtonId, string caja, decimal numero, string accion);
	}
}
