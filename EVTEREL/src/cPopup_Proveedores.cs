/*
 * Lets the user browse suppliers from tm_Proveedores in a grid, add or edit them through a
 * separate card, and pick one. cPopup_Proveedores declares the fields, the query and the grid. Its
 * Insert and Edit actions build a cPopup_Proveedores_Card and hand it the same DataSources, so the
 * card's editors work on the data source the grid shows. A delete is vetoed through
 * cQuestions.CanDeleteProveedor before it happens. The card buttons report the outcome through the
 * ProveedorButtonClick event: the chosen Codigo for an active supplier, or an empty string for a
 * blank choice.
 */
using System;
using System.Data;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;

namespace EVTEREL
{
  /// <summary>
  /// Insert and edit form for one supplier. It declares no fields or query of its own: every editor
  /// looks up its field by name in the "main" data source. DataSources must therefore be assigned
  /// before CreateLayout runs, as gda_OnDataActionExecute in cPopup_Proveedores does.
  /// </summary>
  class cPopup_Proveedores_Card : gsGenericData
  {
    public string WhereCondition;

    public cPopup_Proveedores_Card(object theParent)
      : base(null)
    {
      this.WindowParent = theParent;
      this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
      this.HelpCaption = "";
      this.HelpMessage = "";
      // Fixed card size; the editor positions in CreateFields stay inside it, with the widest rows
      // (Ed_Nombre at x 20 with width 500, Ed_Estado at x 390 with width 130) both ending at x
      // 520.
      this.CardHeight = 550;
      this.CardWidth = 620;
    }

    protected override void CreateFields()
    {
      base.CreateFields();

      // Campos básicos
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Codigo", null, 20, 80, 100, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Switch, "Ed_Estado", null, 390, 86, 130, 40, gsLanguaje.GetLanguajeString("Estado"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Nombre", null, 20, 140, 500, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Direccion", null, 20, 200, 300, gsLanguaje.GetLanguajeString("Dirección"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Direccion"), "DM_NOMBRE_60");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_CPostal", null, 340, 200, 180, gsLanguaje.GetLanguajeString("CPostal"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CPostal"), "DM_POSTAL");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Poblacion", null, 20, 260, 300, gsLanguaje.GetLanguajeString("Población"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Poblacion"), "DM_NOMBRE_40");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Provincia", null, 340, 260, 180, gsLanguaje.GetLanguajeString("Provincia"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Provincia"), "DM_NOMBRE_30");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_NIF", null, 20, 320, 150, gsLanguaje.GetLanguajeString("NIF"), this.GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_20");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Telefono", null, 190, 320, 150, gsLanguaje.GetLanguajeString("Teléfono"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Telefono"), "DM_NOMBRE_20");
      this.EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Descuento", null, 360, 320, 140, 50, gsLanguaje.GetLanguajeString("Descuento"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Descuento"), "DM_DESCUENTOS");
      this.EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Tarifa", null, 340, 380, 150, gsLanguaje.GetLanguajeString("Tarifa"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Tarifa"), "DM_TARIFAS_COMPRA");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_EMAIL", null, 20, 380, 300, gsLanguaje.GetLanguajeString("e-mail"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Email"), "DM_NOMBRE_60");
    }
  }


  /// <summary>
  /// Supplier list popup: a grid over tm_Proveedores with toolbar actions, a delete guard and
  /// selection buttons whose outcome is reported through ProveedorButtonClick.
  /// </summary>
  class cPopup_Proveedores : gsGenericData
  {

    #region CustomClassEvents

    // ADD ---------------------------------------------------------
    public delegate bool ProveedorButtonClickHandler(object sender, int ButtonId, string cliente);

    /// <summary>
    /// Raised when a selection button is handled: ButtonId 0 carries the selected supplier's Codigo
    /// and ButtonId 1 an empty string.
    /// </summary>
    public event ProveedorButtonClickHandler ProveedorButtonClick;

    /// <summary>
    /// Copies the event into a local before testing it, so a handler removed between the null check
    /// and the call cannot cause a NullReferenceException. With no subscribers it returns false;
    /// with several, the multicast delegate yields only the last handler's result.
    /// TheCard_OnButtonClick ignores the returned value.
    /// </summary>
    protected bool OnProveedorButtonClick(int ButtonId, string cliente)
    {
      ProveedorButtonClickHandler tmpEvent = ProveedorButtonClick;
      return (tmpEvent != null && tmpEvent(this, ButtonId, cliente));
    }

    // END ADD -----------------------------------------------------

    #endregion

    #region Constructor, destructor
    public cPopup_Proveedores(object theParent)
      : base(null)
    {
      this.WindowParent = theParent;
      this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
      this.HelpCaption = "";
      this.HelpMessage = "";
      // Larger than the card (670 x 870 against 550 x 620); it holds the 700 x 490 grid at x 20
      // plus the toolbar placed at x 740.
      this.CardHeight = 670;
      this.CardWidth = 870;
    }
    #endregion

    /// <summary>
    /// Declaración de campos locales
    /// </summary>
    protected override void CreateFields()
    {
      base.CreateFields();

      // Campos básicos
      this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_PROVEEDOR";
      this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, false);
      this.FieldAdd("main", "Direccion", "DM_NOMBRE_60", false, false);
      this.FieldAdd("main", "Poblacion", "DM_NOMBRE_60", false, false);
      this.FieldAdd("main", "CPostal", "DM_NOMBRE_60", false, false);
      this.FieldAdd("main", "Provincia", "DM_NOMBRE_60", false, false);
      this.FieldAdd("main", "Telefono", "DM_NOMBRE_60", false, false);
      this.FieldAdd("main", "NIF", "DM_NOMBRE_60", true, false);
      this.FieldAdd("main", "Email", "DM_NOMBRE_60", false, false);
      this.FieldAdd("main", "Descuento", "DM_DESCUENTOS", false, false);
      this.FieldAdd("main", "Tarifa", "DM_TARIFAS_COMPRA", true, false);
      // Estado is declared with "A" as its last argument; "A" is also the exact value
      // TheCard_OnButtonClick requires before a supplier can be chosen.
      this.FieldAdd("main", "Estado", "DM_ESTADO", true, false, "A");

      //Lista Clientes
      this.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Clientes", null, 20, 90, 700, 490, gsLanguaje.GetLanguajeString("Lista de Clientes"), (object)this.GetDataSourceFindById("main"), true, "");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 170, 70, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 325, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_NIF", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("NIF"), this.GetDataSourceFindById("main").FieldCollectionFindByName("NIF"), "DM_NOMBRE_60");
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Estado", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Clientes"), 50, 210, 100, gsLanguaje.GetLanguajeString("ESTADO"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Estado"), "DM_ESTADO");
    }

    /// <summary>
    /// Declaración del conjunto de fuentes de datos
    /// </summary>
    protected override void CreateDataConnection()
    {
      base.CreateDataConnection();

      // Loads every supplier row, sorted by Nombre, under the id "main" that the fields, editors
      // and handlers in this class use. The OnBeforeDelete handler is attached after this call
      // because its lookup by "main" needs the data source registered here.
      this.QueryAdd("main", "SELECT * FROM tm_Proveedores order by Nombre", "main");

      // Evento antes de eliminar registros de la Query
      this.GetDataSourceFindById("main").OnBeforeDelete += cProveedores_OnBeforeDelete;
    }

    /// <summary>
    /// Declaración del conjunto de tareas
    /// </summary>
    protected override void CreateActions()
    {
      base.CreateActions();
      // Acciones para las ventanas de detalle
      this.CreateDefaultActions("main", "main");
    }

    /// <summary>
    /// Declaración de la barra de herramientas
    /// </summary>
    protected override void CreateToolBar()
    {
      base.CreateToolBar();
      // Barra de la ventana donde está la tabla
      this.CreateDefaultToolBar("main", "main", "main", 740, 90);
    }

    /// <summary>
    /// Evento que es llamado antes de borrar su Query asociada
    /// <returns>Valor a true para permitir la eliminación, false en caso contrario</returns>
    /// </summary>
    private bool cProveedores_OnBeforeDelete(object sender, DataRow rowchanged)
    {
      // Filled by CanDeleteProveedor with the reason shown to the user when it refuses. Returning
      // false cancels the delete of rowchanged; returning true lets it go ahead without any
      // message.
      string Message = "";

      if (!cQuestions.CanDeleteProveedor(rowchanged.Field<string>("Codigo"), this.WindowParent, out Message))
      {
        gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
        gsAM.Kind = gsMessage.MensajeKind.Alert;
        gsAM.Message = Message;
        gsAM.StackTrace = "";
        gsAM.Run(this.WindowParent);

        return false;
      }

      return true;
    }

    /// <summary>
    /// Recepción del evento OnDataActionExecute
    /// </summary>
    /// <param name="gsA"></param>
    public override void gda_OnDataActionExecute(gsAction gsA)
    {
      // Insert and Edit open the card instead of running the base behaviour, and the two cases
      // differ only in caption and CardKind. Passing this.DataSources makes the card's editors
      // read and write the same "main" data source the grid shows. Every other action goes to the
      // base handler.
      switch (gsA.Action)
      {

        case gsEnum.ToolBarAction.Insert:
          new cPopup_Proveedores_Card(this.WindowParent)
          {
            CardCaption = gsLanguaje.GetLanguajeString("Insertar Proveedor"),
            CardKind = pellaVo.gsEnum.CardKind.Insert,
            DataSources = this.DataSources,
            CardParent = this.WindowParent
          }.CreateLayout("main");
          break;

        case gsEnum.ToolBarAction.Edit:
          new cPopup_Proveedores_Card(this.WindowParent)
          {
            CardCaption = gsLanguaje.GetLanguajeString("Modificar Proveedor"),
            CardKind = pellaVo.gsEnum.CardKind.Edit,
            CardParent = this.WindowParent,
            DataSources = this.DataSources
          }.CreateLayout("main");
          break;
        default:
          base.gda_OnDataActionExecute(gsA);
          break;
      }

    }

    /// <summary>
    /// Handles the card buttons: 0 picks the current row, 1 picks nothing, 2 toggles the on-screen
    /// keyboard, and any other id returns false. True is returned after a selection has been
    /// reported and CleanUpResources has run, and also for the keyboard toggle. Every refusal shows
    /// an alert and returns false.
    /// </summary>
    protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
    {
      switch (ButtonId)
      {
        case 0: // Aceptar seleccionar
          // With no current row the else branch alerts and returns false. With a row, Estado must
          // be exactly "A", so a null or any other value (for example "B") refuses the choice.
          if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current != null)
          {
            if (this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Estado") == "A")
            {
              OnProveedorButtonClick(0, this.GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo"));
            }
            else //NO
            {
              gsAbstractMessage gsAM1 = new gsAbstractMessage(this.WindowParent);
              gsAM1.Kind = gsMessage.MensajeKind.Alert;
              gsAM1.Message = gsLanguaje.GetLanguajeString("Ha seleccionado un proveedor que no está activo. Por favor, seleccione un proveedor activo.");
              gsAM1.StackTrace = "";
              gsAM1.Run(this.WindowParent);
              return false;
            }
            // Reached only on the active-supplier path, after the event has been raised with the
            // row's Codigo.
            this.CleanUpResources();
            return true;
          }
          else // No hay registro seleccionado
          {
            gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
            gsAM.Kind = gsMessage.MensajeKind.Alert;
            gsAM.Message = gsLanguaje.GetLanguajeString("No ha seleccionado ningún proveedor.");
            gsAM.StackTrace = "";
            gsAM.Run(this.WindowParent);
            return false;
          }

        case 1: // Seleccionar en blanco
          // No current row or Estado check is made here: the event is raised with ButtonId 1 and
          // an empty code whatever is selected.
          OnProveedorButtonClick(1, "");
          this.CleanUpResources();
          return true;
        case 2: // Teclado
          // Button 2 leaves the popup open; it only flips the shared virtual keyboard between
          // shown and hidden.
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
      }//FIN SWITCH
    }
  }
}
