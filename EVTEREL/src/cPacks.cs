/*
 * Maintains pack types and their values. cPacks builds two views over the same two sources: "main"
 * shows packs and values as button grids, and "grid" shows the pack buttons beside a tabular list
 * of values. A button in each view triggers a ChangeView action to the other view. A subscription
 * maps the pack source's Codigo onto the values source's Codigo_Pack. Deletes on either source are
 * checked first. Insert and Edit open cPacks_Card or cPacksValores_Card, chosen by the action's
 * DataSourceId; both cards share the screen's DataSources.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;

namespace EVTEREL {
	/// <summary>
	/// Card for one pack type, with code and name editors over the shared "main" source.
	/// </summary>
	public class cPacks_Card : gsGenericData {
		public string WhereCondition;

		public cPacks_Card(object theParent)
			: base(null) {
			WindowParent = theParent;
			gsGenericDataKind = gsGenericDataKindEnum.Grid;
			HelpCaption = "";
			HelpMessage = "";
			CardHeight = 350;
			CardWidth = 620;
		}

		protected override void CreateFields() {
			base.CreateFields();
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
		}
	}

	/// <summary>
	/// Card for one pack value, with editors over the shared "valores" source. CreateLayout must be
	/// called with "valores" to match.
	/// </summary>
	public class cPacksValores_Card : gsGenericData {
		public string WhereCondition;

		public cPacksValores_Card(object theParent)
			: base(null) {
			WindowParent = theParent;
			gsGenericDataKind = gsGenericDataKindEnum.Grid;
			HelpCaption = "";
			HelpMessage = "";
			CardHeight = 420;
			CardWidth = 520;
		}

		protected override void CreateFields() {
			base.CreateFields();
			EditorAdd("valores", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			EditorAdd("valores", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
			// Ed_Propiedad edits Codigo_Pack, the same field the subscription in cPacks maps from
			// the pack's Codigo. It is shown as a combo with domain DM_PACKS.
			EditorAdd("valores", EditorKindEnum.ComboBox, "Ed_Propiedad", null, 20, 200, 125, gsLanguaje.GetLanguajeString("Pack"), GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo_Pack"), "DM_PACKS");
			EditorAdd("valores", EditorKindEnum.Edit, "Ed_Orden", null, 240, 200, 100, gsLanguaje.GetLanguajeString("Orden"), GetDataSourceFindById("valores").FieldCollectionFindByName("Orden"), "DM_NUMERIC_0DEC");
		}
	}

	/// <summary>
	/// Pack-type screen. Its constructor hosts the page inside the given Canvas the same way
	/// cMediosPago does.
	/// </summary>
	public class cPacks : gsGenericData {
		protected pAsistentePage pAP;

		public cPacks(object theParent)
			: base(null) {
			pAP = new pAsistentePage();
			pAP.BeginInit();
			pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Tipos de Pack");
			// theParent must be a Canvas, and its existing children are replaced by this page.
			pAP.FrameOwner = (Canvas)theParent;
			pAP.EndInit();
			Parent = pAP._ContentCanvas;
			((Canvas)theParent).Children.Clear();
			((Canvas)theParent).Children.Add(pAP);
			gsGenericDataKind = gsGenericDataKindEnum.Grid;
			HelpCaption = "Ayuda - Gestión de Tipos de Pack";
			HelpMessage = "HELPPACKS";
		}

		protected override void CreateFields() {
			base.CreateFields();
			FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PACK";
			FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);

			// Pack list in the "main" view: one column of ten fixed-size 100 x 40 buttons. Each
			// shows Nombre and is keyed by Codigo, with no image, order or selection field.
			EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Tipos de Pack"), GetDataSourceFindById("main"), true, "");
			gsEditor editorPacks = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Propiedades");
			editorPacks.GridOrderMode = gsGridOrderModeEnum.Order;
			editorPacks.GridItemsType = "Imageless";
			editorPacks.GridCellsCanDecreaseSize = false;
			editorPacks.GridCellsCanIncreaseSize = false;
			editorPacks.GridCols = 1;
			editorPacks.GridRows = 10;
			editorPacks.GridItemsWidth = 100d;
			editorPacks.GridItemsHeight = 40d;
			editorPacks.ButtonsGridMode = ButtonsGridModeEnum.Normal;
			editorPacks.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
			editorPacks.FieldImage = null;
			editorPacks.FieldOrder = null;
			editorPacks.FieldSelected = null;
			editorPacks.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
			editorPacks.GridCanChangeValues = false;

			// Value fields. Codigo_Pack holds the Codigo of the pack a value belongs to.
			FieldAdd("valores", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PACKS_VALOR";
			FieldAdd("valores", "Codigo_Pack", "DM_PACKS", true, false);
			FieldAdd("valores", "Nombre", "DM_NOMBRE_60", true, false);
			FieldAdd("valores", "Orden", "DM_NUMERIC_0DEC", true, false);

			// Value buttons at x 300: 7 columns x 5 rows = 35 cells of 75 x 75 that may grow or
			// shrink. Orden is set as their FieldOrder.
			EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Valores", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), GetDataSourceFindById("valores"), true, "");
			gsEditor editorValores = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Valores");
			editorValores.GridOrderMode = gsGridOrderModeEnum.Order;
			editorValores.GridItemsType = "Articulo";
			editorValores.GridCellsCanDecreaseSize = true;
			editorValores.GridCellsCanIncreaseSize = true;
			editorValores.GridCols = 7;
			editorValores.GridRows = 5;
			editorValores.GridItemsWidth = 75d;
			editorValores.GridItemsHeight = 75d;
			editorValores.ButtonsGridMode = ButtonsGridModeEnum.Normal;
			editorValores.FieldCodigo = GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo");
			editorValores.FieldImage = null;
			editorValores.FieldOrder = GetDataSourceFindById("valores").FieldCollectionFindByName("Orden");
			editorValores.FieldSelected = null;
			editorValores.FieldTexto = GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre");
			editorValores.GridCanChangeValues = false;

			// The button's click runs the "ButtonGrid" action that CreateActions registers under
			// "main". That action changes to the "grid" view.
			EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonGrid", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Rejilla"), GetDataSourceFindById("main"), true, "");
			GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonGrid").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("ButtonGrid");

			// The "grid" view repeats the pack list under the same editor name. Lookups go through
			// each view id, so the names do not clash. This copy uses Selection mode instead of
			// Normal.
			EditorAdd("grid", EditorKindEnum.ButtonsGrid, "Grv_Propiedades", null, 50, 130, 150, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), GetDataSourceFindById("main"), true, "");
			gsEditor editorPacksGrid = GetDataViewFindById("grid").EditorCollectionFindByName("Grv_Propiedades");
			editorPacksGrid.GridOrderMode = gsGridOrderModeEnum.Order;
			editorPacksGrid.GridItemsType = "Imageless";
			editorPacksGrid.GridCellsCanDecreaseSize = false;
			editorPacksGrid.GridCellsCanIncreaseSize = false;
			editorPacksGrid.GridCols = 1;
			editorPacksGrid.GridRows = 10;
			editorPacksGrid.GridItemsWidth = 100d;
			editorPacksGrid.GridItemsHeight = 40d;
			editorPacksGrid.ButtonsGridMode = ButtonsGridModeEnum.Selection;
			editorPacksGrid.FieldCodigo = GetDataSourceFindById("main").FieldCollectionFindByName("Codigo");
			editorPacksGrid.FieldImage = null;
			editorPacksGrid.FieldOrder = null;
			editorPacksGrid.FieldSelected = null;
			editorPacksGrid.FieldTexto = GetDataSourceFindById("main").FieldCollectionFindByName("Nombre");
			editorPacksGrid.GridCanChangeValues = false;

			// Tabular grid of values whose three Text editors below are its columns: Codigo,
			// Nombre and Orden.
			EditorAdd("grid", EditorKindEnum.Grid, "Gr_Valores", null, 300, 130, 584, 470, gsLanguaje.GetLanguajeString("Lista de Valores"), GetDataSourceFindById("valores"), true, "");
			EditorAdd("grid", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("valores").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			EditorAdd("grid", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 315, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("valores").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
			EditorAdd("grid", EditorKindEnum.Text, "Ed_Orden", GetDataViewFindById("grid").EditorCollectionFindByName("Gr_Valores"), 50, 210, 70, gsLanguaje.GetLanguajeString("Orden"), GetDataSourceFindById("valores").FieldCollectionFindByName("Orden"), "DM_NUMERIC_0DEC");

			// Return button. It runs "ButtonGridView", registered under "grid", which changes back
			// to the "main" view.
			EditorAdd("grid", EditorKindEnum.Button, "Bt_ButtonGridView", null, 50, 90, 100, 30, gsLanguaje.GetLanguajeString("Vista Botones"), GetDataSourceFindById("main"), true, "");
			GetDataViewFindById("grid").EditorCollectionFindByName("Bt_ButtonGridView").ActionOnClick = GetDataActionFindById("grid").ActionCollectionFindByName("ButtonGridView");
		}

		protected override void CreateDataConnection() {
			base.CreateDataConnection();
			QueryAdd("main", "SELECT * FROM t0_Packs order by Nombre", "main");
			// The values query takes "main" and true as extra arguments; the pack query has
			// neither.
			QueryAdd("valores", "SELECT * FROM t0_PacksValores order by Nombre", "main", true);

			// Subscription with "valores" as destination and "main" as source. Its single field
			// map copies the pack's Codigo into Codigo_Pack; for example, pack "P1" maps to
			// Codigo_Pack "P1".
			gsSubscriptor subscriptor = new gsSubscriptor();
			subscriptor.SubscriptorName = "name";
			subscriptor.SubscriptorDestination = GetDataSourceFindById("valores");
			gsSubscriptorSource source = subscriptor.AddSource("propiedad", GetDataSourceFindById("main"));
			source.AddFieldMap("Codigo", "Codigo_Pack");
			source.AttachBinding();

			// Each source gets its own delete guard: packs are checked locally first, values only
			// through cQuestions.
			GetDataSourceFindById("main").OnBeforeDelete += cPropiedades_OnBeforeDelete;
			GetDataSourceFindById("valores").OnBeforeDelete += cValores_OnBeforeDelete;
		}

		protected override void CreateActions() {
			base.CreateActions();
			// Four default action sets, one per view and source. Their ids must match the toolbar
			// ids given in CreateToolBar.
			CreateDefaultActions("mainpropiedades", "main");
			CreateDefaultActions("mainvalores", "valores");
			CreateDefaultActions("gridpropiedades", "main");
			CreateDefaultActions("gridvalores", "valores");
			// The view-switch actions that the Bt_ButtonGrid and Bt_ButtonGridView buttons look up
			// by name.
			ActionAdd("main", 0, "ButtonGrid", "ButtonGrid", ToolBarAction.ChangeView, "grid");
			ActionAdd("grid", 0, "ButtonGridView", "ButtonGridView", ToolBarAction.ChangeView, "main");
		}

		protected override void CreateToolBar() {
			base.CreateToolBar();
			// Pack toolbars sit at x 210, since the pack list at 50 plus width 150 ends at 200.
			// Value toolbars sit at x 894, since 300 plus 584 ends at 884. The last argument picks
			// the view each toolbar belongs to.
			CreateDefaultToolBar("mainpropiedades", "main", "mainpropiedades", 210, 130, "main");
			CreateDefaultToolBar("mainvalores", "valores", "mainvalores", 894, 130, "main");
			CreateDefaultToolBar("gridpropiedades", "main", "gridpropiedades", 210, 130, "grid");
			CreateDefaultToolBar("gridvalores", "valores", "gridvalores", 894, 130, "grid");
		}

		/// <summary>
		/// Refuses the delete when the values table holds any row at that moment. In that case
		/// cQuestions is never asked. Otherwise CanDeletePack decides, and its message is shown on
		/// refusal.
		/// </summary>
		private bool cPropiedades_OnBeforeDelete(object sender, DataRow rowchanged) {
			if (GetDataSourceFindById("valores").DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0) {
				new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("No se puede eliminar un tipo de pack que tiene valores. Elimine primero los valores."), StackTrace = "" }.Run(WindowParent);
				return false;
			}
			string mensaje;
			if (!cQuestions.CanDeletePack(rowchanged.Field<string>("Codigo"), WindowParent, out mensaje)) {
				new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = mensaje, StackTrace = "" }.Run(WindowParent);
				return false;
			}
			return true;
		}

		private bool cValores_OnBeforeDelete(object sender, DataRow rowchanged) {
			string mensaje;
			// A value is identified by both its pack code and its own code, and both are read from
			// the row being deleted.
			if (!cQuestions.CanDeletePackValores(rowchanged.Field<string>("Codigo_Pack"), rowchanged.Field<string>("Codigo"), WindowParent, out mensaje)) {
				new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = mensaje, StackTrace = "" }.Run(WindowParent);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Dispatches first on the action, then on DataSourceId. An Insert or Edit from any id
		/// other than "main" or "valores" matches no inner case and does nothing.
		/// </summary>
		public override void gda_OnDataActionExecute(gsAction gsA) {
			switch (gsA.Action) {
			case ToolBarAction.Insert:
				switch (gsA.DataSourceId) {
				case "main":
					// Each card is laid out on the source it binds to: "main" for packs, "valores"
					// for values.
					new cPacks_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Tipo de Pack"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("main");
					break;
				case "valores":
					new cPacksValores_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Crear nuevo Valor"), CardKind = CardKind.Insert, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("valores");
					break;
				}
				break;
			case ToolBarAction.Edit:
				switch (gsA.DataSourceId) {
				case "main":
					new cPacks_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Modificar Tipo de Pack existente"), CardKind = CardKind.Edit, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("main");
					break;
				case "valores":
					new cPacksValores_Card(WindowParent) { CardCaption = gsLanguaje.GetLanguajeString("Modificar valor existente"), CardKind = CardKind.Edit, CardParent = WindowParent, DataSources = DataSources }.CreateLayout("valores");
					break;
				}
				break;
			default:
				base.gda_OnDataActionExecute(gsA);
				break;
			}
		}
	}
}
