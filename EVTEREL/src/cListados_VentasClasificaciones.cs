/*
 * Shows sales per article together with each article's name, its family and one extra column per
 * property listed in t0_Propiedades. Two sources cooperate: "ventas" runs the aggregate sales SQL,
 * while the grid's source "main" is registered on the "internal" connection and its DataTable is
 * filled by code. CreateFields ends with CreateCustomTable, which adds the five fixed columns and
 * then a column, field and grid editor for each property row. VentasToTable, run from
 * ViewInitialized and after every filter, clears that table and rebuilds one row per "ventas" row.
 * The filter action rewrites only the "ventas" query, and the Command_ methods forward print and
 * export to the grid.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
//
using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo.WPF;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public class cListados_VentasClasificaciones : gsGenericData
    {
        protected pListadosPage pAP;                //Objeto del tipo pListadosPage que utilizaremos para mostrar textos y otros objetos.
        /// <summary>
        /// DataTable of the "main" source that the grid shows; CreateCustomTable and VentasToTable
        /// both reread it from that source before using it.
        /// </summary>
        private System.Data.DataTable TTable;

        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        /// <param name="theParent">El contenedor donde se visualizará la clase.</param>
        public cListados_VentasClasificaciones(object theParent)
            : base(null)
        {
            //Creación del Objeto Principal de la Vista
            pAP = new pListadosPage();

            //Propiedades principales del OP.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Ventas por Clasificaciones de Artículo");
            // theParent must be a Canvas; this cast and the two below throw InvalidCastException
            // otherwise, and the Canvas loses any children it held.
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // The base class gets the page's content canvas as Parent; theParent only hosts the
            // page itself.
            Parent = pAP._ContentCanvas;

            //Muestra el objeto principal en el contenedor.
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);                  //Añadimos el objeto de presentación a su contenedor.

            //Estas son las asignaciones obligatorias y fijas que hay que hacer a todos los objetos que representen vistas.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;     //Especificamos al IGenericData que esto es un objeto del tipo vista.

            HelpCaption = "Ayuda - Ventas por Clasificaciones de Artículo";
            HelpMessage = "HELPVENTASPORCLASIFICACION";
        }

        protected override void CreateFields()
        {
            base.CreateFields();

            // These five fields match the five fixed DataTable columns that CreateCustomTable
            // adds; property fields are appended there, one per t0_Propiedades row.
            FieldAdd("main", "ARTICULO", "DM_CODIGO_50", true, false, true);
            FieldAdd("main", "UNI", "DM_NUMERIC_3DEC", false, false);
            FieldAdd("main", "IMP", "DM_MONEY", false, false);
            // NOMBRE and FAMILIA are not returned by the sales SQL; VentasToTable fills them from
            // tm_Articulos and tm_familias.
            FieldAdd("main", "NOMBRE", "DM_NOMBRE_60", false, false);
            FieldAdd("main", "FAMILIA", "DM_NOMBRE_60", false, false);

            EditorAdd("main", EditorKindEnum.DateRange, "Ed_RangoFechas", null, 20, 71, 300, "", null, "DM_NOMBRE_20");
            EditorAdd("main", EditorKindEnum.Button, "Bt_ButtonTicketsFiltro", null, 330, 92, 70, 30, gsLanguaje.GetLanguajeString("Filtrar"), GetDataSourceFindById("main"), true, "");
            // The grid must exist before the editors below, which look it up by name as their
            // container, and before CreateCustomTable adds the property columns to it.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null, 10, 135, 1000, 455, gsLanguaje.GetLanguajeString("Lista de Artículos"), GetDataSourceFindById("main"), true, "");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Cod. Artículo"), GetDataSourceFindById("main").FieldCollectionFindByName("ARTICULO"), "DM_CODIGO_50");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 200, gsLanguaje.GetLanguajeString("Nombre Artículo"), GetDataSourceFindById("main").FieldCollectionFindByName("NOMBRE"), "DM_NOMBRE_60");
            EditorAdd("main", EditorKindEnum.Text, "Ed_CodArticulo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 170, 100, gsLanguaje.GetLanguajeString("Familia"), GetDataSourceFindById("main").FieldCollectionFindByName("FAMILIA"), "DM_NOMBRE_60");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Unidades", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Unidades"), GetDataSourceFindById("main").FieldCollectionFindByName("UNI"), "DM_NUMERIC_3DEC");
            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 110, gsLanguaje.GetLanguajeString("Total"), GetDataSourceFindById("main").FieldCollectionFindByName("IMP"), "DM_MONEY");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;    //Este editor de tipo array, con propiedad práctica de suma (o total).
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Unidades").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Unid.: ");
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;    //Este editor de tipo array, con propiedad práctica de suma (o total).
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
            // Binds the button to the action that CreateActions registers under this name, so that
            // action has to exist when this runs.
            GetDataViewFindById("main").EditorCollectionFindByName("Bt_ButtonTicketsFiltro").ActionOnClick = GetDataActionFindById("main").ActionCollectionFindByName("Bt_ButtonTicketsFiltro");

            // Runs last so the grid is already in place for the property columns; it also needs
            // the "main" source's DataTable to be reachable at this point.
            CreateCustomTable(); //Creación de la tabla templada de conexión.
        }

        protected override void CreateDataConnection() //Creación de las conexiones de datos.
        {
            base.CreateDataConnection();

            DateRange gdto = new DateRange();

            // The starting range is the whole current month, for example day 1 at 00:00:00 to day
            // 31 at 23:59:59 in a 31-day month.
            gdto.FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
            gdto.ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 23, 59, 59);

            // The sales aggregate goes to source "ventas", on the "training" connection when
            // cCore._TrainingUsuario is set and on "main" otherwise; the grid reads it only
            // through VentasToTable. Per article it sums units and total amount, converted to
            // numeric(18,3) and numeric(18,2), over lines joined to their headers by ticket code
            // and till, with header Estado 'A' and line Estado other than 'D'.
            if (!cCore._TrainingUsuario)
                QueryAdd("ventas", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + gdto.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + gdto.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc", "main");
            else
                QueryAdd("ventas", "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + gdto.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + gdto.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc", "training");

            // "main" is the grid's source; its rows are written by VentasToTable instead of coming
            // from the sales SQL.
            QueryAdd("main", "", "internal");

            GetDataSourceFindById("main").ActivateDataConnection(false);
        }

        protected override void CreateActions() //Creación de las acciones disponibles en la evaluación.
        {
            base.CreateActions();

            // Custom action whose code, "Bt_ButtonTicketsFiltro", is the one
            // gda_OnDataActionExecute matches.
            ActionAdd("main", 0, "Bt_ButtonTicketsFiltro", "Bt_ButtonTicketsFiltro", ToolBarAction.Custom, "main");
        }

        protected override void ViewInitialized()
        {
            // Base initialization runs first. The table is then filled from the current "ventas"
            // rows, which come from the default month until a filter is applied.
            base.ViewInitialized();

            VentasToTable();
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            DateRange DTO;
            gsGenericDataSource gDataSource;

            // Non-Custom actions go to the base handler; Custom actions with any other code are
            // ignored.
            switch (gsA.Action)
            {
                case ToolBarAction.Custom:
                    switch (gsA.Codigo)
                    {
                        case "Bt_ButtonTicketsFiltro":
                            // The range editor's value is cast to DateRange; AllDates drops the
                            // FechaCobro bounds altogether.
                            DTO = (DateRange)GetDataViewFindById("main").EditorCollectionFindByName("Ed_RangoFechas").GetCurrentValue();
                            if (DTO.AllDates)
                            {
                                // Only "ventas" is closed, given new SQL and reopened; the grid's
                                // "main" source keeps its own table, which VentasToTable refreshes
                                // below.
                                gDataSource = GetDataSourceFindById("ventas");
                                gDataSource.CloseDataConnection();
                                gDataSource.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' group by LINT.Articulo order by LINT.Articulo asc";
                                gDataSource.ActivateDataConnection(false);
                            }
                            else
                            {
                                gDataSource = GetDataSourceFindById("ventas");
                                gDataSource.CloseDataConnection();
                                // Both bounds are inclusive and use the same yyyy-MM-dd HH:mm:ss
                                // text as the default range.
                                gDataSource.Query = "select LINT.Articulo \"ARTICULO\", convert(numeric(18,3), sum (LINT.Unidades)) \"UNI\", convert(numeric(18,2), sum(LINT.ImporteTotal)) \"IMP\" from td_LineasTicket LINT, td_CabecerasTicket CABT where CABT.Codigo = LINT.CodigoTicket and CABT.Caja = LINT.CodigoCaja and CABT.Estado = 'A' and LINT.Estado <> 'D' and FechaCobro >= '" + DTO.FromDate.ToString("yyyy-MM-dd HH:mm:ss") + "' and FechaCobro <= '" + DTO.ToDate.ToString("yyyy-MM-dd HH:mm:ss") + "' group by LINT.Articulo order by LINT.Articulo asc";
                                gDataSource.ActivateDataConnection(false);
                            }
                            // Rebuilds the grid rows from whichever of the two queries just ran.
                            VentasToTable();
                            break;
                    }
                    break;

                default:
                    base.gda_OnDataActionExecute(gsA);
                    break;
            }
        }

        /// <summary>
        /// Adds the grid's columns in a fixed order: ARTICULO, UNI, IMP, NOMBRE, FAMILIA, then one
        /// per t0_Propiedades row in Nombre order. VentasToTable relies on this order, because it
        /// treats every column from index 5 on as a property code.
        /// </summary>
        protected void CreateCustomTable()
        {
            try
            {
                // Temporary source used only to list the properties; it is closed and destroyed at
                // the end of the try block.
                gsGenericDataSource gDataSource_Propiedades = new gsGenericDataSource(WindowParent);

                gDataSource_Propiedades.ConnectionId = "main";
                gDataSource_Propiedades.Query = "SELECT * FROM t0_Propiedades order by Nombre";
                gDataSource_Propiedades.ActivateDataConnection(false);

                // Columns are added to the existing table of the "main" source, so they come after
                // any columns it already has.
                TTable = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;

                System.Data.DataColumn column = new System.Data.DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Artículo");
                column.ColumnName = "ARTICULO";
                column.AllowDBNull = true;
                column.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(column);

                column = new System.Data.DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Unidades");
                column.ColumnName = "UNI";
                column.AllowDBNull = true;
                column.ColumnMapping = System.Data.MappingType.Hidden;
                // UNI and IMP are Decimal to take the decimal? values that VentasToTable copies
                // in; the other columns keep DataColumn's default string type.
                column.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(column);

                column = new System.Data.DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Importe");
                column.ColumnName = "IMP";
                column.AllowDBNull = true;
                column.ColumnMapping = System.Data.MappingType.Hidden;
                column.DataType = System.Type.GetType("System.Decimal");
                TTable.Columns.Add(column);

                column = new System.Data.DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Nombre");
                column.ColumnName = "NOMBRE";
                column.AllowDBNull = true;
                column.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(column);

                column = new System.Data.DataColumn();
                column.Caption = gsLanguaje.GetLanguajeString("Familia");
                column.ColumnName = "FAMILIA";
                column.AllowDBNull = true;
                column.ColumnMapping = System.Data.MappingType.Hidden;
                TTable.Columns.Add(column);

                //El resto son variables, es decir, Propiedades de la tabla t0_Propiedades:
                foreach (System.Data.DataRow Row in gDataSource_Propiedades.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Each property gives a column named by its Codigo and captioned by its
                    // Nombre. A Codigo that repeats, or that equals one of the five fixed names,
                    // makes Columns.Add throw DuplicateNameException; the catch below turns it
                    // into an alert, and no later properties are added.
                    column = new System.Data.DataColumn();
                    column.Caption = Row.Field<string>("Nombre");
                    column.ColumnName = Row.Field<string>("Codigo");
                    column.AllowDBNull = true;
                    column.ColumnMapping = System.Data.MappingType.Hidden;
                    TTable.Columns.Add(column);

                    // A field and a grid editor with the same code bind the new column to the
                    // grid; the editor is then found by that code to set its cell style.
                    FieldAdd("main", Row.Field<string>("Codigo"), "DM_NOMBRE_60", false, true);
                    EditorAdd("main", EditorKindEnum.Text, Row.Field<string>("Codigo"), GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"), 50, 210, 90, 0, Row.Field<string>("Nombre"), GetDataSourceFindById("main").FieldCollectionFindByName(Row.Field<string>("Codigo")), "DM_NOMBRE_60", false);
                    GetDataViewFindById("main").EditorCollectionFindByName(Row.Field<string>("Codigo")).ColumnClass = "CellGreenStyle";
                }

                gDataSource_Propiedades.CloseDataConnection();
                gDataSource_Propiedades.Destroy();
                gDataSource_Propiedades = null;
            }
            catch (Exception e)
            {
                // Any exception is shown to the user as an alert with its message and stack trace
                // and is not rethrown, so CreateFields returns normally.
                gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);

                gsAM.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                gsAM.Message = e.Message;
                gsAM.StackTrace = e.StackTrace;

                gsAM.Run(WindowParent);
            }
        }

        /// <summary>
        /// Rebuilds the grid table from the "ventas" rows. Each row gets the article code and sums,
        /// the article and family names, and, in each property column, the display name of the
        /// article's value for that property. Three temporary sources load whole tables once per
        /// call and are released at the end.
        /// </summary>
        protected void VentasToTable()
        {
            try
            {

                TTable = GetDataSourceFindById("main").DatabaseTable.BindingSource.TheDataTable;
                // Clearing first means each call replaces the previous rows; if something fails
                // later, the table holds only the rows added before the failure.
                TTable.Rows.Clear();

                gsGenericDataSource gDataSource_Propiedades_Valores = new gsGenericDataSource(WindowParent);
                gDataSource_Propiedades_Valores.ConnectionId = "main";
                gDataSource_Propiedades_Valores.Query = "select * from t0_PropiedadesValores";
                // Rows.Find below needs this table's primary key to be (property code, value
                // code), in that order.
                gDataSource_Propiedades_Valores.ActivateDataConnection(false);

                gsGenericDataSource gDataSource_Articulos_Propiedades = new gsGenericDataSource(WindowParent);
                gDataSource_Articulos_Propiedades.ConnectionId = "main";
                gDataSource_Articulos_Propiedades.Query = "select * from tm_ArticulosPropiedades";
                // Rows.Find below needs this table's primary key to be (article code, property
                // code), in that order; without a primary key, Find throws
                // MissingPrimaryKeyException.
                gDataSource_Articulos_Propiedades.ActivateDataConnection(false);

                gsGenericDataSource gDataSource_Articulos = new gsGenericDataSource(WindowParent);
                gDataSource_Articulos.ConnectionId = "main";
                // This is an inner join on family, so an article whose family is not in
                // tm_familias is absent here and its row keeps null NOMBRE and FAMILIA. Aliases
                // keep the table prefix, for example "A.Codigo".
                gDataSource_Articulos.Query = "select A.Codigo \"A.Codigo\", A.Nombre \"A.Nombre\", A.Familia \"A.Familia\", F.Codigo \"F.Codigo\", F.Nombre \"F.Nombre\" from tm_Articulos A, tm_familias F where F.Codigo = A.Familia order by A.Codigo";
                gDataSource_Articulos.ActivateDataConnection(false);
                //
                int j = 0;
                System.Data.DataRow DR;
                System.Data.DataRow[] DRA;
                //
                foreach (System.Data.DataRow Row in GetDataSourceFindById("ventas").DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // One output row per "ventas" row, that is, per article with sales in the
                    // range.
                    DR = TTable.NewRow();
                    DR.SetField<string>("ARTICULO", Row.Field<string>("ARTICULO"));
                    // Field<decimal?> keeps a null sum as null; the "ventas" columns must come
                    // back as decimal for these casts to succeed.
                    DR.SetField<decimal?>("UNI", Row.Field<decimal?>("UNI"));
                    DR.SetField<decimal?>("IMP", Row.Field<decimal?>("IMP"));
                    //
                    DRA = gDataSource_Articulos.DatabaseTable.BindingSource.TheDataTable.Select("A.Codigo = '" + gsCore.Normalize(Row.Field<string>("ARTICULO")) + "'");
                    if ((DRA != null) && (DRA.Count() > 0))
                    {
                        DR.SetField<string>("NOMBRE", DRA[0].Field<string>("A.Nombre"));
                        DR.SetField<string>("FAMILIA", DRA[0].Field<string>("F.Nombre"));
                    }
                    //
                    for (j = 5; j < TTable.Columns.Count; j++)
                    {
                        // The loop starts at index 5 because CreateCustomTable adds exactly five
                        // fixed columns first. Example: for article A and property column P, a (A,
                        // P) row whose Valor_Propiedad is V, together with a (P, V) value row,
                        // makes the cell show that value row's Nombre. Without the value row the
                        // cell shows V, and without the (A, P) row it holds an empty string.
                        System.Data.DataRow DR_1 = gDataSource_Articulos_Propiedades.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { Row.Field<string>("ARTICULO"), TTable.Columns[j].ColumnName });
                        if (DR_1 != null)
                        {
                            System.Data.DataRow DR_2 = gDataSource_Propiedades_Valores.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { TTable.Columns[j].ColumnName, DR_1.Field<string>("Valor_Propiedad") });

                            if (DR_2 != null)
                            {
                                DR.SetField<string>(j, DR_2.Field<string>("Nombre"));
                            }
                            else
                            {
                                DR.SetField<string>(j, DR_1.Field<string>("Valor_Propiedad"));
                            }
                        }
                        else
                        {
                            DR.SetField<string>(j, "");  //No tiene valor en esta propiedad.
                        }
                    }

                    TTable.Rows.Add(DR);
                }

                // Release the three temporary sources once every row has been built.
                gDataSource_Articulos_Propiedades.CloseDataConnection();
                gDataSource_Articulos_Propiedades.Destroy();
                gDataSource_Articulos_Propiedades = null;

                gDataSource_Propiedades_Valores.CloseDataConnection();
                gDataSource_Propiedades_Valores.Destroy();
                gDataSource_Propiedades_Valores = null;

                gDataSource_Articulos.CloseDataConnection();
                gDataSource_Articulos.Destroy();
                gDataSource_Articulos = null;
            }
            catch (Exception e)
            {
                // Errors appear as an alert with message and stack trace; nothing is rethrown to
                // the caller, which is either ViewInitialized or the filter action.
                gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);

                gsAM.Kind = pellaVo.gsMessage.MensajeKind.Alert;
                gsAM.Message = e.Message;
                gsAM.StackTrace = e.StackTrace;

                gsAM.Run(WindowParent);
            }
        }

        public void Command_Generic(string command)
        {
            // "0" and any unlisted command do nothing.
            switch (command)
            {
                case "0":
                    break;
                case "1":   //TOOLBARVIEW---> Imprimir.
                    Command_Print();
                    break;
                case "2":   //TOOLBARVIEW---> Exportar a Excel.
                    Command_ExportExcel();
                    break;
                case "3":   //TOOLBARVIEW---> Exportar a PDF.
                    Command_ExportPDF();
                    break;
            }
        }

        /// <summary>
        /// Casts the grid editor's component to gsAbstractEditGrid, which throws if it is of
        /// another type, and asks it to print; the two exports below work the same way.
        /// </summary>
        public void Command_Print()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Print();
        }

        public void Command_ExportExcel()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_Excel();
        }

        public void Command_ExportPDF()
        {
            ((gsAbstractEditGrid)GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos").ComponentReference).Command_PDF();
        }
    }
}
