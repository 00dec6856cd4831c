/*
 * Shows a grid popup of ticket headers whose Estado is 'P', ordered by Codigo, read through either
 * the "main" or the "training" connection depending on cCore._TrainingUsuario. CreateFields
 * declares the fields of the "main" data source, then a grid editor, then text columns placed
 * inside that grid, and finally footer totals on some of those columns. Each step looks up what
 * the previous step created by name, so that order must be kept. The Insert toolbar action is
 * ignored and every other action goes to the base class. GetCurrent lets callers read the row the
 * grid is positioned on.
 */
using System.Windows;
using System.Data;

using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using static pellaVo.gsEnum;
using pellaVo.Devices;



namespace EVTEREL
{
    /// <summary>
    /// Popup card that lists pending tickets so one can be picked from the grid.
    /// </summary>
    public class cPopup_Tickets : gsGenericData
    {
        /// <summary>
        /// Constructor de la clase, inicializa variables de la clase
        /// </summary>
        /// <param name="theParent"></param>
        public cPopup_Tickets(object theParent)
            : base(null)
        {
            WindowParent = theParent;                       // referencia a la ventana padre
            // Grid kind makes the card show its data as a list of rows.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            // The card is 920 wide, which leaves room for the 890-wide grid placed at x = 10.
            CardHeight = 670;
            CardWidth = 920;
        }

        /// <summary>
        /// Function Overloading
        /// Define los datos (columnas) que intervendran en la clase
        /// </summary>
        protected override void CreateFields()
        {
            // The base class sets up its own fields first, before the ticket columns are added to
            // the "main" source.
            base.CreateFields();

            //columnas principales - Cloacion Y Valores
            FieldAdd("main", "Caja", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Codigo", "DM_NUMERIC_0DEC", true, false, true);
            FieldAdd("main", "FechaCreacion", "DM_DATETIME", false, false);
            FieldAdd("main", "Unbound_NombreAnalitica", "DM_NOMBRECLIENTES", false, false, true, "Cliente");
            FieldAdd("main", "BaseImponible", "DM_MONEY", false, false);
            FieldAdd("main", "Impuestos", "DM_MONEY", false, false);
            FieldAdd("main", "Importe", "DM_MONEY", false, false);
            FieldAdd("main", "Impresiones", "DM_NUMERIC_0DEC", false, false);
            FieldAdd("main", "NombreParking", "DM_CODIGO_20", true, false, true);
            FieldAdd("main", "Puesto", "DM_CODIGO_20", true, false, true);

            // The grid must be added before the column editors below, because each of them finds
            // it by the name "Gr_Documentos" and uses it as its parent.
            EditorAdd("main", EditorKindEnum.Grid, "Gr_Documentos", null,
                        10, 85, 890, 505,
                        gsLanguaje.GetLanguajeString("Lista de Tickets"),
                        GetDataSourceFindById("main"), true, "");

            // Each column is bound to a field declared above through FieldCollectionFindByName, so
            // a field renamed there must also be renamed here.
            EditorAdd("main", EditorKindEnum.Text, "Ed_Caja", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                   50, 170, 50,
                                   gsLanguaje.GetLanguajeString("Caja"),
                                   GetDataSourceFindById("main").FieldCollectionFindByName("Caja"), "DM_CODIGO_20");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Codigo", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                   50, 170, 70,
                                   gsLanguaje.GetLanguajeString("Código"),
                                   GetDataSourceFindById("main").FieldCollectionFindByName("Codigo"), "DM_NUMERIC_0DEC");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Fecha", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                    50, 210, 120,
                                    gsLanguaje.GetLanguajeString("Fecha"),
                                    GetDataSourceFindById("main").FieldCollectionFindByName("FechaCreacion"), "DM_DATETIME");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                    50, 210, 145,
                                    gsLanguaje.GetLanguajeString("Cliente"),
                                    GetDataSourceFindById("main").FieldCollectionFindByName("Unbound_NombreAnalitica"), "DM_NOMBRE_60");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Base", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                   50, 210, 100,
                                   gsLanguaje.GetLanguajeString("Base Imp."),
                                   GetDataSourceFindById("main").FieldCollectionFindByName("BaseImponible"), "DM_MONEY");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Impuestos", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                   50, 210, 100,
                                   gsLanguaje.GetLanguajeString("Impuestos"),
                                   GetDataSourceFindById("main").FieldCollectionFindByName("Impuestos"), "DM_MONEY");

            EditorAdd("main", EditorKindEnum.Text, "Ed_Importe", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                   50, 210, 100,
                                   gsLanguaje.GetLanguajeString("Total"),
                                   GetDataSourceFindById("main").FieldCollectionFindByName("Importe"), "DM_MONEY");

            // This configuration value decides which text fills the last grid column.
            string ZonasSino = gsConfigData.GetConfig("CLNT", "ZONASSINO");

            // Any value other than "S", including an empty or null value, takes this branch and
            // binds the column to NombreParking under the caption "Nombre".
            if (ZonasSino != "S")
            {
                EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                    50, 210, 100,
                                    gsLanguaje.GetLanguajeString("Nombre"),
                                    GetDataSourceFindById("main").FieldCollectionFindByName("NombreParking"), "DM_CODIGO_20");
            }
            else
            {
                // When ZonasSino is "S", the same column shows Puesto instead.
                EditorAdd("main", EditorKindEnum.Text, "Ed_Nombre", GetDataViewFindById("main").EditorCollectionFindByName("Gr_Documentos"),
                                    50, 210, 100,
                                    gsLanguaje.GetLanguajeString("Puesto"),
                                    GetDataSourceFindById("main").FieldCollectionFindByName("Puesto"), "DM_CODIGO_20");
            }

            //Aplitacion de columnas operaciones

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Count;
            // Ed_Codigo gets a Count operation, so its footer counts the listed tickets after the
            // "Líneas: " label.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Codigo").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Líneas: ");

            // The money columns get Sum operations, so their footers add up the visible rows. For
            // example, tickets with a base of 10.00 and 5.50 give 15.50 after "B.Imp: ".
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Base").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("B.Imp: ");

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Impuestos").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Imp: ");

            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationKind = gsEditor.ColumnOperationKindEnum.Sum;
            // These footer settings look editors up by name, so they only work once the editors
            // above have been added.
            GetDataViewFindById("main").EditorCollectionFindByName("Ed_Importe").ColumnOperationLiteral = gsLanguaje.GetLanguajeString("Total: ");
        }

        /// <summary>
        /// Function Overloading
        /// Define las querys de la aplicacion
        /// </summary>
        protected override void CreateDataConnection()
        {
            // The base connection setup runs before the ticket query is added.
            base.CreateDataConnection();
            // Both branches run the same SQL and differ only in the connection id passed as the
            // last argument, so training users read from "training".
            if (!cCore._TrainingUsuario)
                QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'P' order by Codigo asc", "main");
            else
                QueryAdd("main", "SELECT * FROM td_CabecerasTicket where Estado = 'P' order by Codigo asc", "training");
        }

        /// <summary>
        /// Only base behaviour is kept, so the popup gets the default actions.
        /// </summary>
        protected override void CreateActions()
        {
            base.CreateActions();
        }

        /// <summary>
        /// Only the default toolbar is built, with no extra buttons.
        /// </summary>
        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Function Overloading
        /// Accion realizada en el Execute de las acciones normales de la aplicacion
        /// </summary>
        /// <param name="gsA"></param>
        public override void gda_OnDataActionExecute(gsAction gsA)
        {
            // The action is dispatched on its ToolBarAction value.
            switch (gsA.Action)
            {
                // Insert ends here without reaching the base handler, so this popup never starts a
                // new record.
                case ToolBarAction.Insert: break;
                // Every other action, such as navigation or closing, follows the normal base
                // handling.
                default: base.gda_OnDataActionExecute(gsA); break;
            }
        }

        public DataRow GetCurrent()
        {
            // The current item of the "main" binding source is cast with "as", so the caller gets
            // null instead of an exception when there is no current item or it is not a DataRow.
            return GetDataSourceFindById("main").DatabaseTable.BindingSource.Current as System.Data.DataRow;
        }
    }
}
