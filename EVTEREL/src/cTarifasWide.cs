/*
 * Shows a grid with one row per article and one decimal column per active tariff, so the prices in
 * tm_TarifasArticulos can be edited side by side. CreateFields builds four fixed columns.
 * CreateCustomTable then adds the tariff columns to the in-memory table behind the "main" data
 * source, and TarifasToTable fills it from the database, using 0 where an article has no price. A
 * barcode filter, typed or received from a scanner device, moves the grid to the first match. On
 * close the user is asked whether to save, and TableToTarifas writes every cell back to the cross
 * table.
 */
using System;
using System.Data;
using System.Linq;
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;

namespace EVTEREL
{
  /// <summary>
  /// Wide tariff editor hosted in its own pAsistentePage; it edits a hand-built table rather than a
  /// queried one.
  /// </summary>
  class cTarifasWide : gsGenericData

  {
    protected pAsistentePage pAP;
    /// <summary>
    /// Barcode scanner, or null when dDevices.LoadDeviceSCN returns none; BeforeClose releases it.
    /// </summary>
    private gsDeviceSCN DeviceSCN;
    /// <summary>
    /// Same object as the "main" data source's table, captured in CreateCustomTable. Columns 0 to 3
    /// are Codigo, Nombre, Familia and CodBarras, and every later column is a tariff named by its
    /// Codigo.
    /// </summary>
    DataTable TTable;
    #region Constructor, destructor
    public cTarifasWide(object theParent)
      : base(null)
    {
      // Wraps the form in a page. theParent must be a Canvas; its existing children are removed
      // and replaced by the page, and this form draws into the page's content canvas.
      pAP = new pAsistentePage();
      pAP.BeginInit();
      pAP.Caption = gsLanguaje.GetLanguajeString("Edición Rápida de Tarifas");
      pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
      pAP.EndInit();
      this.Parent = pAP._ContentCanvas;
      ((System.Windows.Controls.Canvas)theParent).Children.Clear();
      ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

      this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
      this.HelpCaption = "Ayuda - Gestión Rápida de Tarifas";
      this.HelpMessage = "HELPTARIFASWIDE";
    }
    #endregion
    /// <summary>
    /// Declaración de campos locales
    /// </summary>
    protected override void CreateFields()
    {
      base.CreateFields();
      // Campos básicos
      this.FieldAdd("main", "Codigo", "DM_CODIGO_20", true, true);
      this.FieldAdd("main", "Nombre", "DM_NOMBRE_60", true, true);
      this.FieldAdd("main", "Familia", "DM_NOMBRE_40", false, true);
      this.FieldAdd("main", "CodBarras", "DM_NOMBRE_50", false, true);
      //PopupBuscarCodBarras
      this.EditorAdd("main", gsEnum.EditorKindEnum.Edit, "Ed_Filtro", null, 20, 70, 200, gsLanguaje.GetLanguajeString("Cod. Barras"), null, "DM_NOMBRE_20");
      // Ed_Filtro above is bound to no field, so its text lives only in the editor; this button
      // starts the search that reads it.
      this.EditorAdd("main", gsEnum.EditorKindEnum.Button, "Bt_ButtonArticulosFiltro", null, 230, 87, 70, 30, gsLanguaje.GetLanguajeString("Buscar"), (object)this.GetDataSourceFindById("main"), true, "");

      //Grid Artículos Tarifas
      this.EditorAdd("main", gsEnum.EditorKindEnum.Grid, "Gr_Tarifas", null, 20, 130, 984, 470, gsLanguaje.GetLanguajeString("Lista de Artículos / Tarifas"), (object)this.GetDataSourceFindById("main"), false, "");

      // The four fixed columns are created here; CreateCustomTable later appends the tariff
      // columns to the same grid after them.
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Codigo", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 170, 70, 0, gsLanguaje.GetLanguajeString("Código"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_CODIGO_20", true);
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Nombre", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 225, 0, gsLanguaje.GetLanguajeString("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Nombre"), "DM_NOMBRE_60", true);
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_Familia", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 100, 0, gsLanguaje.GetLanguajeString("Familia"), this.GetDataSourceFindById("main").FieldCollectionFindByName("Familia"), "DM_NOMBRE_40", true);
      this.EditorAdd("main", gsEnum.EditorKindEnum.Text, "Ed_CodBarras", this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 130, 0, gsLanguaje.GetLanguajeString("Cod. Barras"), this.GetDataSourceFindById("main").FieldCollectionFindByName("CodBarras"), "DM_NOMBRE_50", true);
      // Links the Buscar button to the custom action registered in CreateActions under the same
      // name, so a click arrives in gda_OnDataActionExecute as ToolBarAction.Custom with that
      // Codigo.
      this.GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonArticulosFiltro").ActionOnClick = this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonArticulosFiltro");

      // Order matters: TTable is only assigned in CreateCustomTable, and TarifasToTable loops over
      // TTable.Columns from index 4, so the columns must exist before any rows are filled.
      this.CreateCustomTable();
      this.TarifasToTable();


      // Scanner setup comes after the table is filled; when no device is returned, the filter
      // works only from typed text.
      this.DeviceSCN = dDevices.LoadDeviceSCN();
      if (this.DeviceSCN != null)
      {
        this.DeviceSCN.OnAsyncDataReceived += DeviceSCN_OnAsyncDataReceived;
        this.DeviceSCN.InitAsync();
      }

    }

    #region AsyncDataEvents

    /// <summary>
    /// Signature of DeviceSCN_AsyncDataReceived, needed to hand that method to
    /// Dispatcher.BeginInvoke as a delegate.
    /// </summary>
    delegate void AsyncDataReceivedDefinition(string cadena);


    /// <summary>
    /// The device callback does not touch the editors itself. It queues DeviceSCN_AsyncDataReceived
    /// on the form's Dispatcher at Background priority, so the work runs on the thread that owns
    /// the WPF controls, whatever thread the device calls from.
    /// </summary>
    void DeviceSCN_OnAsyncDataReceived(string cadena)
    {
      this.Dispatcher.BeginInvoke(new AsyncDataReceivedDefinition(this.DeviceSCN_AsyncDataReceived),
        System.Windows.Threading.DispatcherPriority.Background, new object[] { cadena });
    }

    /// <summary>
    /// Puts the scanned text into Ed_Filtro and runs the same action as the Buscar button, so a
    /// scan behaves like typing the barcode and clicking.
    /// </summary>
    void DeviceSCN_AsyncDataReceived(string cadena)
    {
      this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Filtro").SetCurrentValue(cadena);
      this.gda_OnDataActionExecute(this.GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonArticulosFiltro"));
    }

    #endregion



    /// <summary> 
    /// Declaración del conjunto de fuentes de datos
    /// </summary>
    protected override void CreateDataConnection()
    {
      base.CreateDataConnection();

      // The "main" query is empty; its table gets its columns from CreateCustomTable and its rows
      // from TarifasToTable.
      this.QueryAdd("main", "", "internal");

      this.GetDataSourceFindById("main").ActivateDataConnection(false);
    }

    /// <summary>
    /// Declaración del conjunto de tareas
    /// </summary>
    protected override void CreateActions()
    {
      base.CreateActions();
      // Acción sobre detalle
      this.ActionAdd("main", 0, "Bt_ButtonArticulosFiltro", "Bt_ButtonArticulosFiltro", gsEnum.ToolBarAction.Custom, "main");
    }

    /// <summary>
    /// Declaración de la barra de herramientas
    /// </summary>
    protected override void CreateToolBar()
    {
      base.CreateToolBar();
    }

    /// <summary>
    /// Adds the tariff columns to TTable, together with the matching fields and grid editors. A
    /// temporary source reads the active tariffs; those with Tipo "1" become green columns and
    /// those with Tipo "2" red ones. Two passes are used, so every Tipo "1" column comes before
    /// every Tipo "2" column whatever the row order, and other Tipo values get no column. Any
    /// exception, such as Columns.Add rejecting a tariff code equal to an existing column name, is
    /// shown as an error message.
    /// </summary>
    protected void CreateCustomTable()
    {
      try
      {
        string Query;
        Query = "SELECT * FROM tm_Tarifas where Estado = 'A' order by Tipo";
        gsGenericDataSource gds = new gsGenericDataSource(this.WindowParent);
        gds.ConnectionId = "main";
        gds.Query = Query;
        gds.ActivateDataConnection(false);
        // TTable is the main data source's own table, so the columns added below are the ones the
        // grid editors bind to.
        this.TTable = this.GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;
        DataColumn clmn2;
        clmn2 = new DataColumn();
        clmn2.Caption = gsLanguaje.GetLanguajeString("Codigo");
        clmn2.ColumnName = "Codigo";
        clmn2.AllowDBNull = true;
        clmn2.ColumnMapping = MappingType.Hidden;
        TTable.Columns.Add(clmn2);
        clmn2 = new DataColumn();
        clmn2.Caption = gsLanguaje.GetLanguajeString("Nombre");
        clmn2.ColumnName = "Nombre";
        clmn2.AllowDBNull = true;
        clmn2.ColumnMapping = MappingType.Hidden;
        TTable.Columns.Add(clmn2);
        clmn2 = new DataColumn();
        clmn2.Caption = gsLanguaje.GetLanguajeString("Familia");
        clmn2.ColumnName = "Familia";
        clmn2.AllowDBNull = true;
        clmn2.ColumnMapping = MappingType.Hidden;
        TTable.Columns.Add(clmn2);
        clmn2 = new DataColumn();
        clmn2.Caption = gsLanguaje.GetLanguajeString("Cod. Barras");
        clmn2.ColumnName = "CodBarras";
        clmn2.AllowDBNull = true;
        clmn2.ColumnMapping = MappingType.Hidden;
        TTable.Columns.Add(clmn2);
        foreach (DataRow dw in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
        {
          if (dw.Field<string>("Tipo") == "1")
          {
            clmn2 = new DataColumn();
            clmn2.Caption = dw.Field<string>("Nombre");
            // The tariff's Codigo becomes the column, field and editor name, and later the first
            // key part in Rows.Find on tm_TarifasArticulos; its Nombre is used only as the
            // caption.
            clmn2.ColumnName = dw.Field<string>("Codigo");
            clmn2.AllowDBNull = true;
            clmn2.ColumnMapping = MappingType.Hidden;
            // The decimal type matches how TarifasToTable and TableToTarifas store and read these
            // cells.
            clmn2.DataType = Type.GetType("System.Decimal");
            TTable.Columns.Add(clmn2);
            this.FieldAdd("main", dw.Field<string>("Codigo"), "DM_MONEY", false, false);
            // Edit de Tarifas
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, dw.Field<string>("Codigo"), this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, dw.Field<string>("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName(dw.Field<string>("Codigo")), "DM_MONEY");
            this.GetDataViewFindById("main").EditorCollectionFindByName(dw.Field<string>("Codigo")).ColumnClass = "CellGreenStyle";
          }
        }
        foreach (DataRow dw in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
        {
          if (dw.Field<string>("Tipo") == "2")
          {
            clmn2 = new DataColumn();
            clmn2.Caption = dw.Field<string>("Nombre");
            clmn2.ColumnName = dw.Field<string>("Codigo");
            clmn2.AllowDBNull = true;
            clmn2.ColumnMapping = MappingType.Hidden;
            clmn2.DataType = Type.GetType("System.Decimal");
            TTable.Columns.Add(clmn2);
            this.FieldAdd("main", dw.Field<string>("Codigo"), "DM_MONEY", false, false);
            // Edit de Tarifas
            this.EditorAdd("main", gsEnum.EditorKindEnum.Text, dw.Field<string>("Codigo"), this.GetDataViewFindById("main").EditorCollectionFindByName("Gr_Tarifas"), 50, 210, 90, 0, dw.Field<string>("Nombre"), this.GetDataSourceFindById("main").FieldCollectionFindByName(dw.Field<string>("Codigo")), "DM_MONEY");
            this.GetDataViewFindById("main").EditorCollectionFindByName(dw.Field<string>("Codigo")).ColumnClass = "CellRedStyle";
          }
        }
        gds.CloseDataConnection();
        gds.Destroy();
        gds = null;
      }
      catch (Exception e)
      {
        gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
        gsAM.Kind = gsMessage.MensajeKind.Error;
        gsAM.Message = e.Message;
        gsAM.StackTrace = e.StackTrace;
        gsAM.Run(this.WindowParent);
      }
    }

    /// <summary>
    /// Fills TTable with one row per article, ordered by Codigo. Only articles with PerteneceA NULL
    /// whose Familia matches a family row are included, and Familia shows the family's Nombre
    /// rather than its code. The whole cross table is loaded once, and each tariff cell is looked
    /// up by (tariff code, article code). For example, with tariff columns T1 and T2 and only (T1,
    /// A1, 12.50) stored, row A1 gets T1 = 12.50 and T2 = 0.0. Errors are shown as a message.
    /// </summary>
    protected void TarifasToTable()
    {
      try
      {
        string Query;
        // Articulos
        Query = "select A.Codigo \"A.Codigo\", A.Nombre \"A.Nombre\", A.Familia \"A.Familia\", A.CodBarras \"A.CodBarras\", F.Codigo \"F.Codigo\", F.Nombre \"F.Nombre\" ";
        Query += "from tm_Articulos A, tm_familias F ";
        Query += "where F.Codigo = A.Familia and A.PerteneceA IS NULL order by A.Codigo";
        gsGenericDataSource gds = new gsGenericDataSource(this.WindowParent);
        gds.ConnectionId = "main";
        gds.Query = Query;
        gds.ActivateDataConnection(false);
        // Tabla de cruce
        Query = "select * from tm_TarifasArticulos";
        gsGenericDataSource gdsTarifasArticulos = new gsGenericDataSource(this.WindowParent);
        gdsTarifasArticulos.ConnectionId = "main";
        gdsTarifasArticulos.Query = Query;
        gdsTarifasArticulos.ActivateDataConnection(false);
        foreach (DataRow dw in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
        {
          DataRow dwl = TTable.NewRow();
          dwl.SetField("Codigo", dw.Field<string>("A.Codigo"));
          dwl.SetField("Nombre", dw.Field<string>("A.Nombre"));
          dwl.SetField("Familia", dw.Field<string>("F.Nombre"));
          dwl.SetField("CodBarras", dw.Field<string>("A.CodBarras"));
          // tarifas
          for (int t = 4; t < TTable.Columns.Count; t++)
          {
            // Rows.Find with two values needs the loaded table to have a two-column primary key in
            // the order tariff code, article code; TableToTarifas uses the same order.
            DataRow dwlta = gdsTarifasArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { TTable.Columns[t].ColumnName, dw.Field<string>("A.Codigo") });
            if (dwlta != null)
            {
              dwl.SetField(t, dwlta.Field<decimal>("Importe"));
            }
            else
            {
              // A missing price is stored as 0.0, so every tariff cell is set once loading
              // finishes.
              dwl.SetField(t, 0.0m);
            }
          }
          TTable.Rows.Add(dwl);
        }

        gdsTarifasArticulos.CloseDataConnection();
        gdsTarifasArticulos.Destroy();
        gdsTarifasArticulos = null;
        gds.CloseDataConnection();
        gds.Destroy();
        gds = null;
      }
      catch (Exception e)
      {
        gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
        gsAM.Kind = gsMessage.MensajeKind.Error;
        gsAM.Message = e.Message;
        gsAM.StackTrace = e.StackTrace;
        gsAM.Run(this.WindowParent);
      }
    }

    /// <summary>
    /// Saves the grid back into tm_TarifasArticulos. For every article row and tariff column it
    /// either updates Importe on the matching cross row or adds a new row, so after a save every
    /// article and tariff pair has a row, zero prices included. It returns true once
    /// MustRefreshData has been called and the source closed. Any exception is shown and false is
    /// returned, and CanClose passes that result on.
    /// </summary>
    protected bool TableToTarifas()
    {
      try
      {
        // Tabla de cruce
        string Query = "select * from tm_TarifasArticulos";
        gsGenericDataSource gdsTarifasArticulos = new gsGenericDataSource(this.WindowParent);
        gdsTarifasArticulos.ConnectionId = "main";
        gdsTarifasArticulos.Query = Query;
        gdsTarifasArticulos.ActivateDataConnection(false);
        DataRow dwTarifaAnterior;
        foreach (DataRow dw in TTable.Rows)
        {
          for (int s = 4; s < TTable.Columns.Count; s++)
          {
            dwTarifaAnterior = gdsTarifasArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { TTable.Columns[s].ColumnName, dw.Field<string>("Codigo") });
            if (dwTarifaAnterior != null)
            {
              dwTarifaAnterior.BeginEdit();
              // Field<decimal> on a cell the user has emptied (DBNull) throws
              // InvalidCastException, which ends the whole save in the catch with false.
              dwTarifaAnterior.SetField("Importe", dw.Field<decimal>(s));
              dwTarifaAnterior.EndEdit();
            }
            else
            {
              DataRow dwTarifa = gdsTarifasArticulos.DatabaseTable.BindingSource.TheDataTable.NewRow();
              dwTarifa.SetField("Codigo_Tarifa", TTable.Columns[s].ColumnName);
              dwTarifa.SetField("Codigo_Articulo", dw.Field<string>("Codigo"));
              dwTarifa.SetField("Importe", dw.Field<decimal>(s));
              gdsTarifasArticulos.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dwTarifa);
            }
          }
        }
        // The updates and added rows are made on the loaded table; MustRefreshData is called on
        // its binding source before the connection is closed.
        gdsTarifasArticulos.DatabaseTable.BindingSource.MustRefreshData();
        gdsTarifasArticulos.CloseDataConnection();
        gdsTarifasArticulos.Destroy();
        gdsTarifasArticulos = null;
        return true;
      }
      catch (Exception e)
      {
        gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
        gsAM.Kind = gsMessage.MensajeKind.Error;
        gsAM.Message = e.Message;
        gsAM.StackTrace = e.StackTrace;
        gsAM.Run(this.WindowParent);
        return false;
      }
    }

    /// <summary>
    /// Asks whether to save. Only an answer of true runs TableToTarifas, and its result becomes the
    /// return value. An answer of false or null returns true without saving, so the edits are
    /// dropped.
    /// </summary>
    public override bool CanClose()
    {
      bool? Salida = null;

      gsAbstractMessage gsAM = new gsAbstractMessage(this.WindowParent);
      gsAM.Kind = gsMessage.MensajeKind.Custom;
      gsAM.Message = gsLanguaje.GetLanguajeString("Desea guardar los cambios que ha realizado en las tarifas?");
      gsAM.StackTrace = "";
      Salida = gsAM.Run(this.WindowParent);
      if (Salida == true && Salida != null)
      {
        if (this.TableToTarifas())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Releases the scanner in order: stop async reading, detach the handler so no more data is
    /// queued to the Dispatcher, then close and dispose the port. The reference is set to null, so
    /// a second call does nothing.
    /// </summary>
    public override void BeforeClose()
    {
      if (this.DeviceSCN != null)
      {
        this.DeviceSCN.CloseAsync();
        this.DeviceSCN.OnAsyncDataReceived -= DeviceSCN_OnAsyncDataReceived;
        this.DeviceSCN.ClosePort();
        this.DeviceSCN.DisposePort();
        this.DeviceSCN = null;
      }

    }
    /// <summary>
    /// Recepción del evento OnDataActionExecute
    /// </summary>
    /// <param name="gsA"></param>
    public override void gda_OnDataActionExecute(gsAction gsA)
    {

      // Only the Custom action named Bt_ButtonArticulosFiltro is handled here; other Custom codes
      // do nothing, and every other action goes to the base class.
      string filtro;
      gsGenericDataSource gds;

      switch (gsA.Action)
      {
        case gsEnum.ToolBarAction.Custom:
          switch (gsA.Codigo)
          {
            case "Bt_ButtonArticulosFiltro":
              // A null or empty filter leaves the grid where it is.
              filtro = (string)this.GetDataViewFindById("main").EditorCollectionFindByName("Ed_Filtro").GetCurrentValue();
              if (filtro != null && filtro != "")
              {
                // Single quotes are doubled for the DataTable.Select expression, and the text is
                // wrapped in % for a contains match; for example, 84 becomes the expression
                // CodBarras like '%84%'.
                filtro = "%" + filtro.Replace("'", "''") + "%";
                gds = this.GetDataSourceFindById("main");
                DataRow[] drr = gds.DatabaseTable.BindingSource.TheDataTable.Select("CodBarras like '" + filtro + "'");
                if (drr != null && drr.Length > 0)
                {
                  // Only the first match is used: its index in the table's Rows becomes the
                  // binding position, which moves the grid there. No match leaves the position
                  // unchanged.
                  int indexdr = gds.DatabaseTable.BindingSource.TheDataTable.Rows.IndexOf(drr[0]);
                  gds.DatabaseTable.BindingSource.Position = indexdr;
                }
              }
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
