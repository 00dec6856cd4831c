/*
 * Builds a selection card that lists every row of t0_Modificadores as a tile and returns the codes
 * the user leaves selected. The caller fills Modificadores first. CreateFields then declares the
 * fields and the tile grid, and fills the grid's table in code: CreateCustomTableSuplementos gives
 * the table its columns and SuplementosToTable copies each modifier into it with Estado "A" for
 * preselected codes and "I" for the rest. TTable is shared by these steps and by the button
 * handler. When a card button is pressed, TheCard_OnButtonClick reads Estado back from TTable and
 * passes the codes marked "A" to SetValueButtonClick subscribers.
 */
using System;
using System.Collections.Generic;
using System.Data;

using pellaVo;
using pellaVo.Data;
using pellaVo.Devices;
using pellaVo.Persistence;
using pellaVo.Abstract;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    public class cArticulos_ModificarModificadores : gsGenericData
    {
        public string WhereCondition;

        /// <summary>
        /// The DataTable behind the "modificadores" source. The tile grid is bound to that source
        /// and uses its Estado column as the selected field.
        /// </summary>
        private DataTable TTable;
        /// <summary>
        /// Codes to show as preselected. SuplementosToTable reads this list only while CreateFields
        /// runs, so it must be filled before that. Later changes do not reach the table.
        /// </summary>
        public List<string> Modificadores;

        /// <summary>
        /// Creates Modificadores empty, so Exists works even if the caller sets nothing; every tile
        /// then starts as "I".
        /// </summary>
        public cArticulos_ModificarModificadores(object theParent)
            : base(null)
        {
            this.WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 660; CardWidth = 660;

            Modificadores = new List<string>();
        }


        protected override void CreateFields()
        {
            base.CreateFields();


            // Propiedades Generales
            FieldAdd("modificadores", "Codigo", "DM_CODIGO_20", true, false, true).FieldDomainNext = "NEXT_ARTICULO";
            FieldAdd("modificadores", "Nombre", "DM_NOMBRE_60", true, false);
            FieldAdd("modificadores", "Estado", "DM_ESTADO", true, false, "A");
            FieldAdd("modificadores", "Imagen", "DM_IMAGEN", false, false, "noimage.png");
            FieldAdd("modificadores", "Color", "", false, false);


            EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Articulos", null, 20, 60, 614, 470, gsLanguaje.GetLanguajeString("Lista de Modificadores"), GetDataSourceFindById("modificadores"), true, "");

            gsEditor geGrid = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Articulos");

            geGrid.GridOrderMode = gsGridOrderModeEnum.Order;
            geGrid.GridItemsType = "Articulo";
            geGrid.GridCellsCanDecreaseSize = true;
            geGrid.GridCellsCanIncreaseSize = true;
            geGrid.GridCols = 6;
            geGrid.GridRows = 4;
            geGrid.GridItemsWidth = 95;
            geGrid.GridItemsHeight = 105;
            // In Selection mode with FieldSelected set to Estado, a tile's selected state is its
            // row's Estado, which button 0 filters on "A".
            geGrid.ButtonsGridMode = ButtonsGridModeEnum.Selection;
            geGrid.FieldCodigo = GetDataSourceFindById("modificadores").FieldCollectionFindByName("Codigo");
            geGrid.FieldImage = GetDataSourceFindById("modificadores").FieldCollectionFindByName("Imagen");
            geGrid.FieldSelected = GetDataSourceFindById("modificadores").FieldCollectionFindByName("Estado");
            geGrid.FieldTexto = GetDataSourceFindById("modificadores").FieldCollectionFindByName("Nombre");
            geGrid.FieldColor = GetDataSourceFindById("modificadores").FieldCollectionFindByName("Color");
            geGrid.GridOrderByCode = false;
            geGrid.GridOrderByCount = false;
            geGrid.GridOrderByOrder = false;
            geGrid.GridOrderByText = true;

            geGrid.GridCanChangeValues = true;

            // The schema must be built first: SuplementosToTable calls TTable.NewRow, and TTable
            // is only assigned by CreateCustomTableSuplementos.
            CreateCustomTableSuplementos();
            SuplementosToTable();
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();

            // The query text is empty; rows come from SuplementosToTable, not from this query.
            QueryAdd("modificadores", "", "internal");

            GetDataSourceFindById("modificadores").ActivateDataConnection(false);
        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();


        }


        /// <summary>
        /// Builds a lookup item from a code and a name and returns it without storing it.
        /// </summary>
        protected cArticulos_ModificarPropiedad_Lookup AddValue(string codigo, string nombre)
        {
            cArticulos_ModificarPropiedad_Lookup theItemAdded = new cArticulos_ModificarPropiedad_Lookup();
            theItemAdded.Codigo = codigo;
            theItemAdded.Nombre = nombre;

            return theItemAdded;
        }



        public delegate Boolean SetValueButtonClickHandler(object sender, int ButtonId, List<String> newvalue);
        public event SetValueButtonClickHandler SetValueButtonClick;
        protected Boolean OnSetValueButtonClick(int ButtonId, List<String> newvalue)
        {
            // Returns false when nobody is subscribed.
            return SetValueButtonClick != null ? SetValueButtonClick(this, ButtonId, newvalue) : false;
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            List<string> theList;

            switch (ButtonId)
            {
                // Collects codes whose Estado is exactly "A". Example: rows M1 "I", M2 "A", M3 "A"
                // give ["M2", "M3"], in table order.
                case 0:

                    theList = new List<string>();

                    foreach (DataRow theRow in TTable.Rows)
                    {
                        if (theRow.Field<string>("Estado") == "A")
                        {
                            theList.Add(theRow.Field<String>("Codigo"));
                        }
                    }

                    // The handler's result is ignored; button 0 always reports itself handled.
                    OnSetValueButtonClick(0, theList);

                    return true;



                case 1:

                    // Button 1 sends a null list instead of an empty one, so handlers must check
                    // for null.
                    OnSetValueButtonClick(1, null);
                    return true;

                case 2:

                    // Toggles the visibility of gsAbstractCommon.gsaVK; the card stays open.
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
                    // Unknown button ids are left unhandled.
                    return false;
            }
        }





        protected void CreateCustomTableSuplementos()
        {
            try
            {
                TTable = GetDataSourceFindById("modificadores").DatabaseTable.BindingSource.TheDataTable;

                // Rows are cleared before the column check, so each call starts with an empty
                // table. If the table already has columns, those are kept unchanged and none are
                // added.
                TTable.Rows.Clear();
                if (TTable.Columns.Count > 0)
                {
                    return;
                }

                TTable.Columns.Clear();

                DataColumn theColumn;

                // Codigo, Nombre and Estado get no DataType, so they default to String, which
                // matches the Field<string> reads. AllowDBNull lets rows hold null images and
                // colours.
                theColumn = new System.Data.DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Codigo");
                theColumn.ColumnName = "Codigo";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;

                TTable.Columns.Add(theColumn);

                theColumn = new System.Data.DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Nombre");
                theColumn.ColumnName = "Nombre";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;

                TTable.Columns.Add(theColumn);


                theColumn = new System.Data.DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Estado");
                theColumn.ColumnName = "Estado";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;

                TTable.Columns.Add(theColumn);


                theColumn = new System.Data.DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Imagen");
                theColumn.ColumnName = "Imagen";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                // Byte-array type so the SetField<byte[]> in SuplementosToTable fits the column.
                theColumn.DataType = Type.GetType("System.Byte[]");

                TTable.Columns.Add(theColumn);


                theColumn = new System.Data.DataColumn();
                theColumn.Caption = gsLanguaje.GetLanguajeString("Color");
                theColumn.ColumnName = "Color";
                theColumn.AllowDBNull = true;
                theColumn.ColumnMapping = MappingType.Hidden;
                theColumn.DataType = Type.GetType("System.Int32");

                TTable.Columns.Add(theColumn);
            }
            catch (Exception e)
            {
                // Errors are shown to the user rather than rethrown, so CreateFields goes on to
                // SuplementosToTable.
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = e.Message, StackTrace = e.StackTrace }.Run(WindowParent);
            }
        }

        protected void SuplementosToTable()
        {
            try
            {
                gsGenericDataSource SP_Modificadores;

                // A temporary source on the "main" connection, separate from the grid's own
                // source; it is only used to read the modifiers.
                SP_Modificadores = new gsGenericDataSource(WindowParent);
                SP_Modificadores.ConnectionId = "main";
                SP_Modificadores.Query = "SELECT * FROM t0_Modificadores order by Nombre";
                SP_Modificadores.ActivateDataConnection(false);

                DataRow ROW;

                foreach (DataRow ROW_MODIFICADOR in SP_Modificadores.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    ROW = TTable.NewRow();

                    ROW.SetField("Codigo", ROW_MODIFICADOR.Field<string>("Codigo"));
                    ROW.SetField("Nombre", ROW_MODIFICADOR.Field<string>("Nombre"));

                    // Ordinal, case-sensitive match. With Modificadores = ["M2"], row M2 gets "A",
                    // while M1 and m2 get "I".
                    if (Modificadores.Exists(s => s == ROW_MODIFICADOR.Field<string>("Codigo")))
                    {
                        ROW.SetField("Estado", "A");
                    }
                    else
                    {
                        ROW.SetField("Estado", "I");
                    }

                    // SetField stores DBNull for null, so modifier tiles carry no image or colour.
                    ROW.SetField<byte[]>("Imagen", null);
                    ROW.SetField<int?>("Color", null);


                    TTable.Rows.Add(ROW);
                }


                // Closes and destroys the temporary source after copying; the grid keeps only the
                // copied rows in TTable.
                SP_Modificadores.CloseDataConnection();
                SP_Modificadores.Destroy();
                SP_Modificadores = null;
            }
            catch (Exception e)
            {
                new gsAbstractMessage(WindowParent) { Kind = pellaVo.gsMessage.MensajeKind.Error, Message = e.Message, StackTrace = e.StackTrace }.Run(WindowParent);
            }
        }

    }
}
