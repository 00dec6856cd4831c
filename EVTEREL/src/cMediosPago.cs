/*
 * Builds the payment method maintenance screen. The constructor puts a pAsistentePage into the
 * given Canvas and makes the page's content canvas the base Parent. The framework overrides then
 * declare the "main" fields, a grid with its columns, the tm_MediosPago query, and a default
 * toolbar and actions for "main". A delete guard asks cQuestions before any row is removed. Insert
 * and Edit open a cMediosPago_Card that shares this screen's DataSources; every other action goes
 * to the base handler.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Windows.Controls;
using System.Data;

namespace EVTEREL
{
  /// <summary>
  /// Payment method list with a grid and default toolbar. Add and edit open cMediosPago_Card on the
  /// same data sources, and delete is checked first.
  /// </summary>
  internal class cMediosPago : gsGenericData
  {
    /// <summary>
    /// Page that hosts the screen; only its inner content canvas is handed to the base class as
    /// Parent.
    /// </summary>
    protected pAsistentePage pAP;

    /// <summary>
    /// theParent must be a Canvas, or the casts below throw. All of its existing children are
    /// removed, so this page becomes its only content.
    /// </summary>
    public cMediosPago(object theParent) : base(null)
    {
      pAP = new pAsistentePage();
      pAP.BeginInit();
      pAP.Caption = gsLanguaje.GetLanguajeString("Gestión de Medios de Pago");
      pAP.FrameOwner = (Canvas)theParent;
      pAP.EndInit();
      // Parent is set to the page's inner canvas, not to theParent.
      base.Parent = pAP._ContentCanvas;
      ((Canvas)theParent).Children.Clear();
      ((Canvas)theParent).Children.Add(pAP);
      base.gsGenericDataKind = gsGenericDataKindEnum.Grid;
      HelpCaption = "Ayuda - Mantenimiento de Medios de Pago";
      HelpMessage = "HELPMEDIOSPAGO";
    }

    protected override void CreateFields()
    {
      base.CreateFields();
      // Codigo is the only field here whose returned field object also gets a FieldDomainNext.
      FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_MEDIO";
      FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
      FieldAdd("main", "Tipo", "DM_TIPO_PAGO", true, false, "C");
      FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");
      FieldAdd("main", "Imagen", "DM_IMAGEN", false, false);
      FieldAdd("main", "Valor", "DM_MONEY", false, false);

      // The grid is bound to the whole "main" source. The five Text editors below pass this grid
      // as their parent and become its columns; Imagen gets no column.
      EditorAdd("main", EditorKindEnum.Grid, "Gr_MediosPago", null, 50, 90, 700, 490, gsLanguaje.GetLanguajeString("Lista de Medios de Pago"), GetDataSourceFindById("main"), true, "");
      // Each column looks the grid up by name, so the grid must be added before any of them.
      EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_MediosPago"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_MediosPago"), 50, 210, 280, gsLanguaje.GetLanguajeString("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Tipo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_MediosPago"), 50, 210, 120, gsLanguaje.GetLanguajeString("Tipo"), GetDataSourceFindById("main").FieldCollectionFindByName("Tipo"), "DM_TIPO_PAGO");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Estado", GetDataViewFindById("main").EditorCollectionFindByName("Gr_MediosPago"), 50, 210, 80, gsLanguaje.GetLanguajeString("Estado"), GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
      EditorAdd("main", EditorKindEnum.Text, "Ed_Valor", GetDataViewFindById("main").EditorCollectionFindByName("Gr_MediosPago"), 50, 210, 80, gsLanguaje.GetLanguajeString("Valor"), GetDataSourceFindById("main").FieldCollectionFindByName("Valor"), "DM_MONEY");
    }

    protected override void CreateDataConnection()
    {
      base.CreateDataConnection();
      // The card reads the current row of this "main" source.
      QueryAdd("main", "SELECT * FROM tm_MediosPago order by Nombre", "main");
      // The guard is attached after QueryAdd has registered the "main" source that this lookup
      // reads.
      GetDataSourceFindById("main").OnBeforeDelete += new gsGenericDataSource.DataTableActionBeforeHandler(cMediosPago_OnBeforeDelete);
    }

    protected override void CreateActions()
    {
      base.CreateActions();
      CreateDefaultActions("main", "main");
    }

    protected override void CreateToolBar()
    {
      base.CreateToolBar();
      // The toolbar sits at x 770. The grid starts at x 50 and is 700 wide, so it ends at 750 and
      // the toolbar lands just to its right.
      CreateDefaultToolBar("main", "main", "main", 770, 90);
    }

    /// <summary>
    /// Returning false cancels the delete; returning true lets it go ahead.
    /// </summary>
    bool cMediosPago_OnBeforeDelete(object sender, System.Data.DataRow rowchanged)
    {
      string Message;
      // Deletion is cancelled when CanDeleteMedioPago refuses, and its message is shown.
      bool Result = cQuestions.CanDeleteMedioPago(rowchanged.Field<string>("Codigo"), WindowParent, out Message);
      if (!Result)
      {
        // The error is shown in the screen's window with an empty stack trace, so the user sees
        // only the text from cQuestions.
        gsAbstractMessage gsm = new gsAbstractMessage(this.WindowParent);
        gsm.Kind = pellaVo.gsMessage.MensajeKind.Error;
        gsm.Message = Message;
        gsm.StackTrace = "";
        gsm.Run(this.WindowParent);
        return false;
      }
      else return true;
    }

    /// <summary>
    /// Insert and Edit are handled here and differ only in caption and CardKind. Every other
    /// action, including Delete and its guard, goes to the base class.
    /// </summary>
    public override void gda_OnDataActionExecute(gsAction gsA)
    {
      switch (gsA.Action)
      {
        case ToolBarAction.Insert:
          cMediosPago_Card card = new cMediosPago_Card(WindowParent);
          card.CardCaption = gsLanguaje.GetLanguajeString("Insertar Medio de Pago");
          card.CardKind = CardKind.Insert;
          // The card receives this screen's DataSources instead of building its own, so it works
          // on the same rows the grid shows.
          card.DataSources = base.DataSources;
          card.CardParent = WindowParent;
          // CreateLayout is called last, after every card property has been set.
          card.CreateLayout("main");
          break;
        case ToolBarAction.Edit:
          cMediosPago_Card card2 = new cMediosPago_Card(WindowParent);
          card2.CardCaption = gsLanguaje.GetLanguajeString("Modificar Medio de Pago");
          card2.CardKind = CardKind.Edit;
          card2.CardParent = WindowParent;
          card2.DataSources = DataSources;
          card2.CreateLayout("main");
          break;
        default:
          base.gda_OnDataActionExecute(gsA);
          break;
      }
    }
  }
}
