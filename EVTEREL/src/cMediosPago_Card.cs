/*
 * Insert/edit card for one payment method. It adds editors over the "main" fields of DataSources,
 * which the opener assigns, and never creates fields or queries of its own. Valor follows one
 * rule: it is editable only while Tipo is "R"; for any other Tipo it is disabled and cleared. The
 * rule is applied once in ViewInitialized and again whenever Tipo changes on a modified row. A
 * before-post hook, attached in ManuallyCreateComponents and removed in ManuallyDestroyComponents,
 * refuses to save an "R" row that has no Valor.
 */
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL {
	class cMediosPago_Card : gsGenericData {
		public string WhereCondition;

		public cMediosPago_Card(object theParent)
			: base(null) {
			// Only the window is stored here. Unlike the list screen, the card takes no Canvas and
			// clears no children.
			WindowParent = theParent;
			gsGenericDataKind = gsGenericDataKindEnum.Grid;
			HelpCaption = "";
			HelpMessage = "";
			CardHeight = 500;
			CardWidth = 430;
		}

		protected override void CreateFields() {
			base.CreateFields();
			#region Editores del formulario Maestro

			// Each lookup reads "main" from the DataSources set by the opener, so those
			// DataSources must be assigned before CreateLayout runs.
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
			EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Tipo", null, 20, 200, 225, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_PAGO");
			EditorAdd("main", EditorKindEnum.Switch, "Ed_Estado", null, 220, 86, 130, 40, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
			EditorAdd("main", EditorKindEnum.Image, "Ed_Imagen", null, 20, 260, 155, 150, gsLanguaje.GetLanguajeString("Imagen"), GetDataSourceFindById("main").FieldCollectionFindByName("Imagen"), "DM_IMAGEN");
			EditorAdd("main", EditorKindEnum.Edit, "Ed_Valor", null, 205, 260, 155, gsLanguaje.GetLanguajeString("Valor"), GetDataSourceFindById("main").FieldCollectionFindByName("Valor"), "DM_MONEY");
			GetDataViewFindById("main").EditorCollectionFindByName("Ed_Imagen").DefaultSection = "medios de pago";
			// The Tipo combo drives whether Ed_Valor is enabled. See the handler below.
			GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").OnCurrentValueChanged += cPopup_MediosPago_Card_OnCurrentValueChanged;

			#endregion
		}

		private void cPopup_MediosPago_Card_OnCurrentValueChanged(object sender, object value) {
			// Acts only when there is a current row whose RowState is not Unchanged. Showing a
			// stored, unedited row through this handler never clears its Valor.
			if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null) {
				if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.RowState != DataRowState.Unchanged) {
					var tipo = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").GetCurrentValue();
					// Example: changing Tipo to "R" enables Valor. Changing it to "C", or leaving
					// it null, falls to default: Valor is disabled and set to null.
					switch (tipo) {
					case "R":
						((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Valor").ComponentReference).Enabled = true;
						break;
					default:
						((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Valor").ComponentReference).Enabled = false;
						GetDataViewFindById("main").EditorCollectionFindByName("Ed_Valor").SetCurrentValue(null);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same rule as the handler, but with no RowState check. Opening a card on a stored row
		/// whose Tipo is not "R" clears Valor in the editor at once.
		/// </summary>
		protected override void ViewInitialized() {
			base.ViewInitialized();
			var tipo = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").GetCurrentValue();
			switch (tipo) {
				case "R":
					((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Valor").ComponentReference).Enabled = true;
					break;
				default:
					((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Valor").ComponentReference).Enabled = false;
					GetDataViewFindById("main").EditorCollectionFindByName("Ed_Valor").SetCurrentValue(null);
					break;
			}
		}

		protected override void ManuallyCreateComponents() {
			base.ManuallyCreateComponents();
			// Attached here and detached in ManuallyDestroyComponents. The data source is shared
			// with the opening screen, so the hook must not outlive the card.
			GetDataSourceFindById("main").OnBeforePost += cMediosPago_Card_OnBeforePost;
		}

		private bool cMediosPago_Card_OnBeforePost(object sender, DataRow rowchanged) {
			// Checks the binding source's current row, not rowchanged. Example: Tipo "R" with
			// Valor null shows the error and returns false. Tipo "R" with Valor 5, or Tipo "C"
			// with Valor null, returns true.
			if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null && GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Tipo") == "R" && GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.IsNull("Valor")) {
				new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Los medios de pago de tipo Ticket Restaurant han de tener un valor."), StackTrace = "" }.Run(WindowParent);
				return false;
			}
			return true;
		}

		protected override void ManuallyDestroyComponents() {
			base.ManuallyDestroyComponents();
			GetDataSourceFindById("main").OnBeforePost -= cMediosPago_Card_OnBeforePost;
		}
	}
}
