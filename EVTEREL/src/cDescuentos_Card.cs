/*
 * Popup card for inserting or editing one discount on the "main" data source that the list hands
 * it. CreateFields adds editors for code, name, type, percentage and amount. It ties the type
 * combo to a handler that lets only one of percentage or amount be entered: type "1" enables the
 * percentage and clears the amount, and type "2" does the opposite. ViewInitialized applies the
 * same rule once when the card opens, and the change handler reapplies it while the row is being
 * edited.
 */
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;

namespace EVTEREL
{
  internal class cDescuentos_Card : gsGenericData
  {
    public string WhereCondition;

    public cDescuentos_Card(object theParent) :base(null)
    {
      // There is no canvas here; the caller's window becomes WindowParent, and CardHeight and
      // CardWidth size the popup.
      base.WindowParent = theParent;
      gsGenericDataKind = gsGenericDataKindEnum.Grid;
      HelpCaption = "";
      HelpMessage = "";
      CardHeight = 420;
      CardWidth = 430;
    }


    protected override void CreateFields()
    {

      base.CreateFields();
      // Editors look up their fields by name in the "main" source, so DataSources must be set
      // before CreateLayout runs, as the list does.
      EditorAdd("main", EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
      EditorAdd("main", EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 350, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
      EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Tipo", null, 20, 200, 125, gsLanguaje.GetLanguajeString("Tipo Descuento"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_DESCUENTO");
      EditorAdd("main", EditorKindEnum.Edit, "Ed_Descuento", null, 20, 260, 125, gsLanguaje.GetLanguajeString("% Dto."), GetDataSourceFindById("main").FieldCollectionFindByName("Porcentaje"), "DM_PERCENT_2DEC");
      EditorAdd("main", EditorKindEnum.Edit, "Ed_Importe", null, 220, 260, 125, gsLanguaje.GetLanguajeString("Imp. Dto."), GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");
      // The handler is hooked after Ed_Tipo has been added, since it is found by name in the
      // "main" view.
      GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").OnCurrentValueChanged+=new gsEditor.CurrentValueChangedHandler(cPopup_Descuentos_Card_OnCurrentValueChanged);

    }

    void cPopup_Descuentos_Card_OnCurrentValueChanged(object sender, object value)
    {
      // Only a current row that is not Unchanged is touched, so opening an unchanged row does not
      // clear its stored percentage or amount.
      if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current!=null && GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.RowState!=DataRowState.Unchanged) 
      {
      // GetCurrentValue must return a string or null; null or any code other than "1" and "2"
      // leaves both editors as they are.
      string Code=(string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").GetCurrentValue();
      switch (Code) 
      {
        case "1":
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ComponentReference).Enabled = false;
          // Clearing the disabled editor stops a row from holding both a percentage and an amount;
          // e.g. switching from type 2 with amount 5 to type 1 sets the 5 to null.
          GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").SetCurrentValue(null);
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Descuento").ComponentReference).Enabled = true;
          break;
        case "2":
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Descuento").ComponentReference).Enabled = false;
          GetDataViewFindById("main").EditorCollectionFindByName("Ed_Descuento").SetCurrentValue(null);
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ComponentReference).Enabled = true;
          break;
      }
      }
    }
    protected override void ViewInitialized()
    {
      base.ViewInitialized();
      // Unlike the change handler, this runs without a row-state check, so opening a card whose
      // row has type 1 and an amount set clears that amount.
      string Code = (string)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Tipo").GetCurrentValue();
      switch (Code)
      {
        case "1":
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ComponentReference).Enabled = false;
          GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").SetCurrentValue(null);
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Descuento").ComponentReference).Enabled = true;
          break;
        case "2":
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Descuento").ComponentReference).Enabled = false;
          GetDataViewFindById("main").EditorCollectionFindByName("Ed_Descuento").SetCurrentValue(null);
          ((gsAbstractEditText)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ComponentReference).Enabled = true;
          break;
      }
    }
  }
}
