// ----------------------------------------------------------------------------
// Proyecto: EVTEREL
// Clase: cPopup_Pedidos
// ----------------------------------------------------------------------------
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using static pellaVo.gsEnum;
using pellaVo.Devices;
using pellaVo.Abstract;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.IO.Packaging;
using System.Windows;
using System.Diagnostics;

namespace EVTEREL
{
	class cPopup_Pedidos : gsGenericData
	{
	#region Custom Constructor

	/// <summary>
	/// Read by CreateFields and by every query. "PC" and "AC" get the supplier name column, "AV"
	/// gets the customer one, and any other value gets no name column. It has to be set before
	/// those methods run for it to take effect.
	/// </summary>
	public string Clase;
	/// <summary>
	/// Every query compares this value against the Analitica column, after doubling its quotes
	/// through SqlLiteral.
	/// </summary>
	public string Analitica;

	/// <summary>
	/// ButtonId is 0 on accept, with the selected row's Codigo, and 1 on cancel, with codigo 0.
	/// </summary>
	public delegate bool PedidoButtonClickHandler (object sender, int ButtonId, decimal codigo);
	public event PedidoButtonClickHandler PedidoButtonClick;

	/// <summary>
	/// The base gets null. The parent window is kept because the "no order selected" message is
	/// shown over it.
	/// </summary>
	public cPopup_Pedidos (object theParent) : base (null)
	{
		this.WindowParent = theParent;
		this.gsGenericDataKind = gsGenericDataKindEnum.Grid;
		this.HelpCaption = "";
		this.HelpMessage = "";
		this.CardHeight = 660;
		this.CardWidth = 770;
	}

	#endregion
	#region  Abstract Methods

	protected override void CreateFields ()
	{
		base.CreateFields ();
		
		// Codigo is the column read from the current row when the accept button is pressed.
		this.FieldAdd ("main", "Codigo", "DM_CODIGO_20", true, false, true);
		this.FieldAdd ("main", "FechaCreacion", "DM_DATETIME", false, false);
		// Both branches add a field with the same name and differ only in domain. For any other
		// Clase no field is added, so the Ed_Nombre lookup below also finds nothing.
		switch (Clase) {
		case "PC":
		case "AC":
			this.FieldAdd ("main", "Unbound_NombreAnalitica", "DM_NOMBREPROVEEDORES", false, false, true, "Analitica");
			break;
		case "AV":
			this.FieldAdd ("main", "Unbound_NombreAnalitica", "DM_NOMBRECLIENTES", false, false, true, "Analitica");
			break;
		}
		this.FieldAdd ("main", "Importe", "DM_MONEY", false, false);

		// The filter action reads this editor's current value as a pellaVo.DateRange.
		this.EditorAdd ("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 70, 300, "", null, "DM_NOMBRE_20");
		this.EditorAdd ("main", EditorKindEnum.Button, "Bt_ButtonFiltro", null, 330, 91, 70, 30, gsLanguaje.GetLanguajeString ("Filtrar"), this.GetDataSourceFindById ("main"), true, "");
		this.EditorAdd ("main", EditorKindEnum.Grid, "Gr_Documentos", null, 20, 140, 700, 420, gsLanguaje.GetLanguajeString ("Lista de Documentos"), this.GetDataSourceFindById ("main"), true, "");
		// The grid columns are editors parented to Gr_Documentos, and each is bound to a field
		// looked up by name. The fields therefore have to be added earlier in this method.
		this.EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById ("main").EditorCollectionFindByName ("Gr_Documentos")
                       , 50, 170, 70, gsLanguaje.GetLanguajeString ("Código"), this.GetDataSourceFindById ("main").FieldCollectionFindByName ("Codigo"), "DM_CODIGO_20");
                    this.EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", this.GetDataViewFindById ("main").EditorCollectionFindByName ("Gr_Documentos")
                       , 50, 210, 150, gsLanguaje.GetLanguajeString ("Fecha"), this.GetDataSourceFindById ("main").FieldCollectionFindByName ("FechaCreacion"), "DM_DATETIME");
		switch (Clase) {
		case "PC":
		case "AC":
		                    this.EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById ("main").EditorCollectionFindByName ("Gr_Documentos")
		                       , 50, 210, 275, gsLanguaje.GetLanguajeString ("Proveedor"), this.GetDataSourceFindById ("main").FieldCollectionFindByName ("Unbound_NombreAnalitica"), "DM_NOMBRE_60");
			break;
		case "AV":
		                    this.EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById ("main").EditorCollectionFindByName ("Gr_Documentos")
		                       , 50, 210, 275, gsLanguaje.GetLanguajeString ("Cliente"), this.GetDataSourceFindById ("main").FieldCollectionFindByName ("Unbound_NombreAnalitica"), "DM_NOMBRE_60");
			break;
		}
		this.EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", this.GetDataViewFindById ("main").EditorCollectionFindByName ("Gr_Documentos")
		               , 50, 210, 110, gsLanguaje.GetLanguajeString ("Importe"), this.GetDataSourceFindById ("main").FieldCollectionFindByName ("Importe"), "DM_MONEY");

		// This links the button to the custom action created in CreateActions.
		// gda_OnDataActionExecute then recognises the action by its code "Bt_ButtonFiltro".
		this.GetDataViewFindById ("main").EditorCollectionFindByName ("Bt_ButtonFiltro").ActionOnClick = this.GetDataActionFindById ("main").ActionCollectionFindByName ("Bt_ButtonFiltro");
	}

	/* Metodo de  Cargar Connexion de Datos */

	protected override void CreateDataConnection ()
	{
		base.CreateDataConnection ();

		pellaVo.DateRange range = new pellaVo.DateRange ();
		range.FromDate= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
		// Default range is the whole current calendar month: for a day in February 2024 it runs
		// from the 1st at 00:00:00 to the 29th at 23:59:59, so documents created on the last
		// day fall inside it.
		range.ToDate= new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)).AddDays(1).AddSeconds(-1);
		
		// Training users run the same query text, but against the "training" connection instead of
		// "main".
		if (!cCore._TrainingUsuario) {
			// Only active documents (Estado 'A') are loaded, newest first. Dates are written as
			// yyyy-MM-dd HH:mm:ss, so the month end is sent as 23:59:59.
			this.QueryAdd ("main", "SELECT * FROM td_CabecerasDocumento where Clase = '" + SqlLiteral (Clase) + "' and Estado = 'A'  and Analitica = '" + SqlLiteral (Analitica) + "' and FechaCreacion >= '" + range.FromDate.ToString ("yyyy-MM-dd HH:mm:ss") + "' and FechaCreacion <= '" + range.ToDate.ToString ("yyyy-MM-dd HH:mm:ss") + "' order by FechaCreacion desc", "main");
		} else {
			this.QueryAdd ("main", "SELECT * FROM td_CabecerasDocumento where Clase = '" + SqlLiteral (Clase) + "' and Estado = 'A'  and Analitica = '" + SqlLiteral (Analitica) + "' and FechaCreacion >= '" + range.FromDate.ToString ("yyyy-MM-dd HH:mm:ss") + "' and FechaCreacion <= '" + range.ToDate.ToString ("yyyy-MM-dd HH:mm:ss") + "' order by FechaCreacion desc", "training");
		}
	}

	protected override void CreateActions ()
	{
		base.CreateActions ();

		this.CreateDefaultActions ("main", "main");

		// The action code must match the case label in gda_OnDataActionExecute, or the click does
		// nothing.
		this.ActionAdd ("main", 0, "Bt_ButtonFiltro", "Bt_ButtonFiltro", ToolBarAction.Custom, "main");
	}

	protected override void CreateToolBar ()
	{
		base.CreateToolBar ();
	}

	#endregion
	#region  Custom Methods

	/// <summary>
	/// Custom actions with any code other than Bt_ButtonFiltro are neither handled here nor passed
	/// to the base. Every non-custom action goes to the base.
	/// </summary>
	public override void gda_OnDataActionExecute (gsAction gsA)
	{
		pellaVo.DateRange range;
		switch (gsA.Action) {
		case ToolBarAction.Custom:
			switch (gsA.Codigo) {
			case "Bt_ButtonFiltro":
				range = (pellaVo.DateRange)this.GetDataViewFindById ("main").EditorCollectionFindByName ("Ed_RangoFechas").GetCurrentValue ();

				// AllDates drops both date conditions and keeps the Clase, Estado and Analitica
				// filters.
				if (range.AllDates) {
					// Mostrar todos
					// Cerramos la conexion
					gsGenericDataSource dsMainx = this.GetDataSourceFindById ("main");
					// The connection is closed before Query is replaced and then reactivated, so
					// the grid reloads with the new filter.
					dsMainx.CloseDataConnection ();
					dsMainx.Query = "SELECT * FROM td_CabecerasDocumento where Clase = '" + SqlLiteral (Clase) + "' and Estado = 'A' and Analitica = '" + SqlLiteral (Analitica) + "' order by FechaCreacion desc";
					dsMainx.ActivateDataConnection (false);
				} else {
					// Cerramos la conexion
					gsGenericDataSource dsMainx = this.GetDataSourceFindById ("main");
					dsMainx.CloseDataConnection ();
					dsMainx.Query = "SELECT * FROM td_CabecerasDocumento where Clase = '" + SqlLiteral (Clase) + "' and Estado = 'A' and Analitica = '" + SqlLiteral (Analitica) + "' and FechaCreacion >= '" + range.FromDate.ToString ("yyyy-MM-dd HH:mm:ss") + "' and FechaCreacion <= '" + range.ToDate.ToString ("yyyy-MM-dd HH:mm:ss") + "' order by FechaCreacion desc";
					dsMainx.ActivateDataConnection (false);
				}
				break;
			}
			break;
		default:
			base.gda_OnDataActionExecute (gsA);
			break;
		}
	}

	/// <summary>
	/// Doubles each single quote so the value stays inside its quoted literal, for example A'B
	/// becomes A''B. Null returns null, and string concatenation turns that into an empty literal
	/// ''.
	/// </summary>
	private static string SqlLiteral (string value)
	{
		return value == null ? null : value.Replace ("'", "''");
	}

	#endregion

	/// <summary>
	/// Returns true after an accept with a selected row, a cancel, or a keyboard toggle. It returns
	/// false when no row is selected or the button id is unknown.
	/// </summary>
	protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
	{

		switch (ButtonId) {
		case 0:
			//Button0 - Aceptar - CUANDO SE ACEPTA UN PEDIDO
			if (this.GetDataSourceFindById ("main").DatabaseTable.BindingSource.Current != null) {
				// The Codigo column of the current binding-source row is read as a decimal and
				// passed to subscribers.
				OnPedidoButtonClick (0, System.Data.DataRowExtensions.Field<decimal> ((this.GetDataSourceFindById ("main").DatabaseTable.BindingSource.Current), "Codigo"));
				// Resources are released only after the event handlers have run, so a handler can
				// still use this popup's data.
				this.CleanUpResources ();
				return true;
			} else {
				// Nothing is raised and false is returned, so the user can pick a row and accept
				// again.
				new pellaVo.Abstract.gsAbstractMessage (this.WindowParent) {
					Kind = pellaVo.gsMessage.MensajeKind.Error,
					Message = pellaVo.gsLanguaje.GetLanguajeString ("No ha seleccionado ningún pedido."),
					StackTrace = ""
				}.Run (this.WindowParent);
				return false;
			}
		case 1:
			//Button1 - Cancelar - CUANDO SE CANCELA UN PEDIDO
			OnPedidoButtonClick (1, 0);
			this.CleanUpResources ();
			return true;
		case 2:
			//Button2 - CUANDO SE ACTIVA EL TECLADO
			if (gsAbstractCommon.gsaVK.Visible) {
				gsAbstractCommon.gsaVK.Hide ();
			} else {
				gsAbstractCommon.gsaVK.Show ();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the subscriber's result, or false when nobody subscribed. With several subscribers
	/// only the last one's return value is kept. TheCard_OnButtonClick ignores this result.
	/// </summary>
	protected bool OnPedidoButtonClick (int ButtonId, decimal pedido)
	{
		if (PedidoButtonClick != null) {
			return PedidoButtonClick (this, ButtonId, pedido);
		}
		return false;
	}

	}
}
