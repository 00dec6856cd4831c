/*
 * Maintains the discount list: a grid over the tm_Descuentos table ordered by Nombre, with the
 * default actions and toolbar, and with insert and edit handed to a cDescuentos_Card popup. The
 * constructor puts a pAsistentePage into the host canvas. The framework overrides then define the
 * fields, query, actions and toolbar under the shared id "main". Deleting a row first asks
 * cQuestions.CanDeleteDescuento and shows its message when the discount may not be removed.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Windows.Controls;
using System.Data.SqlClient;
using System.Data;

namespace EVTEREL
{
  internal class cDescuentos: gsGenericData
  {
    protected pAsistentePage pAP;

    public cDescuentos(object theParent):base(null)
    {
      pAP = new pAsistentePage();
      pAP.BeginInit();
      pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Descuentos");
      pAP.FrameOwner = (Canvas)theParent;
      pAP.EndInit();
      // Parent is the page's content canvas, so the grid and toolbar created later land inside the
      // wizard page; the host canvas itself is cleared and holds only the page.
      base.Parent = pAP._ContentCanvas;
      ((Canvas)theParent).Children.Clear();
      ((Canvas)theParent).Children.Add(pAP);
      base.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
      HelpCaption = "Ayuda - Mantenimiento de Descuentos";
      HelpMessage = "HELPDESCUENTOS";
      
    }

    protected override void CreateFields()
    {
      base.CreateFields();
      // FieldDomainNext is set on the field object that FieldAdd returns for Codigo.
      FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext="NEXT_DESCUENTO";
      FieldAdd("main", "Nombre", "DM_NOMBRE_60", false, false);
      FieldAdd("main", "Tipo", "DM_TIPO_DESCUENTO", true, false, "1");
      FieldAdd("main", "Porcentaje", "DM_PERCENT_2DEC", false, false);
      FieldAdd("main", "Importe", "DM_MONEY", false, false);
      
      // The grid editor must be added first, because each column editor below looks it up by the
      // name "Gr_Descuentos" for its parent argument.
      EditorAdd("main",EditorKindEnum.Grid,"Gr_Descuentos",null,50,90,700,490,gsLanguaje.GetLanguajeString("Lista de Descuentos"),GetDataSourceFindById("main"),true,"");
      // Each column finds its field by the name given in the FieldAdd calls above, so those names
      // must match exactly.
      EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 280, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_DESCUENTO");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Porcentaje", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("% Dto"), GetDataSourceFindById("main").FieldCollectionFindByName("Porcentaje"), "DM_PERCENT_2DEC");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Descuentos"), 50, 210, 80, gsLanguaje.GetLanguajeString("Imp. Dto."), GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");

    }

    protected override void CreateDataConnection()
    {
      base.CreateDataConnection();
      // The query id, data source and table all use "main", the id that the fields, editors,
      // actions and toolbar refer to.
      QueryAdd("main", "SELECT * FROM tm_Descuentos order by Nombre", "main");
      // The delete check is attached here, after QueryAdd, so that GetDataSourceFindById("main")
      // can find the source it hooks.
      GetDataSourceFindById("main").OnBeforeDelete +=new gsGenericDataSource.DataTableActionBeforeHandler(cDescuentos_OnBeforeDelete);
    }

    protected override void CreateActions()
    {
      base.CreateActions();
      CreateDefaultActions("main", "main");
    }

    protected override void CreateToolBar()
    {
      base.CreateToolBar();
      // The toolbar is placed at 770,90, just right of the grid, which spans 50 to 750
      // horizontally.
      CreateDefaultToolBar("main", "main", "main", 770, 90);
    }

    bool cDescuentos_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
    {
      string Message;
      // The row's Codigo column is read as a string; Message carries the reason shown to the user
      // when deletion is refused.
      bool Result = cQuestions.CanDeleteDescuento(rowchanged.Field<string>("Codigo"),WindowParent,out Message);
      if (!Result)
      {
          gsAbstractMessage gsm = new gsAbstractMessage(this.WindowParent);
          gsm.Kind = pellaVo.gsMessage.MensajeKind.Error;
          gsm.Message = Message;
          gsm.StackTrace = "";
          gsm.Run(this.WindowParent);
        // The bool returned is this handler's answer to the data source: false after showing the
        // message, true when the check passes.
        return false;
      }
      else return true;
    }
    

    public override void gda_OnDataActionExecute(gsAction gsA)
    {
      switch (gsA.Action)
      {
        // Insert and Edit differ only in caption and CardKind; both hand the list's DataSources to
        // the card, so its CreateLayout("main") finds the same "main" source.
        case ToolBarAction.Insert:
          cDescuentos_Card card = new cDescuentos_Card(WindowParent);
          card.CardCaption = gsLanguaje.GetLanguajeString("Insertar Descuento");
          card.CardKind = CardKind.Insert;
          card.DataSources = base.DataSources;
          card.CardParent = WindowParent;
          card.CreateLayout("main");
          break;
        case ToolBarAction.Edit:
          cDescuentos_Card card2 = new cDescuentos_Card(WindowParent);
          card2.CardCaption = gsLanguaje.GetLanguajeString("Modificar Descuento");
          card2.CardKind = CardKind.Edit;
          card2.CardParent = WindowParent;
          card2.DataSources = DataSources;
          card2.CreateLayout("main");
          break;
        default:
          // Any other toolbar action keeps the base class behaviour.
          base.gda_OnDataActionExecute(gsA);
          break;
      }
    }
  }
}
