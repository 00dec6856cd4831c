/*
 * Raises by a percentage the Importe of every row in the "articulos" data source whose article
 * belongs to one of the families marked in a button grid. CreateFields builds a percentage editor
 * and a one-column grid fed by the "familias" data source, and keeps that grid in ed_Familias.
 * When Accept is pressed, the handler needs a non-empty percentage and a current row in the "main"
 * data source, then calls ProcesaIncremento. That method loads tm_Articulos to look up each
 * article's family, recalculates matching amounts with rounding to the currency's decimals, and
 * refreshes the articles source. ed_Familias is only assigned in CreateFields, so that must run
 * before Accept is handled.
 */
using System;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo;
using System.Data;

namespace EVTEREL
{
    public class cTarifas_CardIncrementa : gsGenericData
    {
        public string WhereCondition;
        /// <summary>
        /// Grid of families, set in CreateFields and read in ProcesaIncremento to find which items
        /// are active.
        /// </summary>
        gsEditor ed_Familias;

        /// <summary>
        /// The base receives null and the parent window is kept for messages and temporary data
        /// sources; the card is twice as tall as the tariff change card to fit the family grid.
        /// </summary>
        public cTarifas_CardIncrementa(object theParent): base (null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";

            // Tamaño de la tarjeta
            CardHeight = 660;
            CardWidth = 620;
        }

        // Constructor de la tarjeta (cuando no tiene Layout)
        // ***************************************************
        protected override void CreateFields()
        {
            base.CreateFields();

            // Etiqueta
            this.EditorAdd("main", EditorKindEnum.Label, "Ed_Label", null, 320, 80, 250, 100,
                "HELPREF:INFOINCREMENTARTARIFA",null, null);


            // Incremento %
            this.EditorAdd("main", EditorKindEnum.Edit, "Ed_Referencia", null, 320, 220, 160, 50, gsLanguaje.GetLanguajeString("% Incremento"), null, "DM_PERCENT_2DEC");
            
            // Seleccionar Familias
            this.EditorAdd("main", EditorKindEnum.ButtonsGrid, "Grv_Familias", null, 20, 80, 274, 470, 
                gsLanguaje.GetLanguajeString("Familias"), GetDataSourceFindById("familias"), true,"");

            // Looked up by name right after it is added, so the grid settings below apply to this
            // editor instance.
            ed_Familias = GetDataViewFindById("main").EditorCollectionFindByName("Grv_Familias");

            ed_Familias.GridOrderMode = gsGridOrderModeEnum.Order;
            ed_Familias.GridItemsType = "Permission";
            ed_Familias.GridCellsCanDecreaseSize = false;
            ed_Familias.GridCellsCanIncreaseSize = false;
            // One column by eight rows of fixed 220 by 46 cells, since cells may neither shrink
            // nor grow.
            ed_Familias.GridCols = 1;
            ed_Familias.GridRows = 8;
            ed_Familias.GridItemsWidth = 220.0;
            ed_Familias.GridItemsHeight = 46.0;    
            ed_Familias.ButtonsGridMode = ButtonsGridModeEnum.SelectionONEPLUS;
            // Each item's code comes from Codigo and its caption from Nombre; ItemCodigo is later
            // compared with the article's Familia.
            ed_Familias.FieldCodigo = GetDataSourceFindById("familias").FieldCollectionFindByName("Codigo");
            ed_Familias.FieldImage = null;
            ed_Familias.FieldOrder = null;
            ed_Familias.FieldSelected = null;
            ed_Familias.FieldTexto = GetDataSourceFindById("familias").FieldCollectionFindByName("Nombre");

            // Values in the grid cannot be changed; only the selection state is used.
            ed_Familias.GridCanChangeValues = false;
        }
        // Método al que se llama cuando se pulsa alguno de los botones de la tarjeta
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {

            switch (ButtonId)
            {
                case 0:  // Aceptar ******************************
                    
                    gsEditor TheEditorIncremento;
                    string TarifaOrigen;
                    decimal Incremento;

                    TheEditorIncremento = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

                    // An empty percentage keeps the card open with no message.
                    if ((string)TheEditorIncremento.GetCurrentValue() != "") 
                    {
                        // A tariff must be the current row of "main", otherwise an error is shown
                        // and the card stays open.
                        if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current == null)
                        {
                            new gsAbstractMessage(WindowParent){ Kind = gsMessage.MensajeKind.Error, 
                                Message = gsLanguaje.GetLanguajeString("No tiene ninguna tarifa seleccionada."), StackTrace = "" }.Run(WindowParent);
                            return false; // Que siga la tarjeta
                        }

                        // Codigo of the current "main" row is read as the origin tariff.
                        TarifaOrigen = ((System.Data.DataRow)GetDataSourceFindById("main").DatabaseTable.BindingSource.Current).Field<string>("Codigo");
                        // Convert.ToDecimal parses the text with the current culture; a
                        // non-numeric value throws here, outside ProcesaIncremento's try block.
                        Incremento = Convert.ToDecimal((string)TheEditorIncremento.GetCurrentValue());

                        if (!ProcesaIncremento(TarifaOrigen, Incremento))
                        {
                            new gsAbstractMessage(WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Error,
                                Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al intentar incrementar la tarifa."),
                                StackTrace = ""
                            }.Run(WindowParent);
                            // A failed increment still closes the card after the error message.
                            return true; // Que se cierre la tarjeta
                        }
                        new gsAbstractMessage(WindowParent)
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("La tarifa se ha incrementado correctamente."),
                            StackTrace = ""
                        }.Run(WindowParent);
                        return true; // Que se cierre la tarjeta
                    }

                    return false; // Que siga la tarjeta
 
                case 1:         // Cancelar   ******************************
                    return true; // Que se cierre la tarjeta

                case 2:			// Monstrar el teclado virtual
                    // Hacer visible el Teclado virtual
                    if (gsAbstractCommon.gsaVK.Visible) 
                    {
                            gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                            gsAbstractCommon.gsaVK.Show();
                    }
                    return true;

            }
            return false; // Que siga la tarjeta
            
        }
        /// <summary>
        /// Recalculates Importe for the matching article rows and returns false on any exception.
        /// </summary>
        protected bool ProcesaIncremento(string TarifaOrigen, decimal Incremento)
        {
            gsGenericDataSource TheDataSource;

            try
            {
                // Tabla de artículos
                TheDataSource = new gsGenericDataSource(WindowParent);
                TheDataSource.ConnectionId = "main";
                // All of tm_Articulos is loaded and used only as a lookup from article code to
                // family.
                TheDataSource.Query = "SELECT * FROM tm_Articulos";
                TheDataSource.ActivateDataConnection(false);
                System.Data.DataTable dataTable =
                    (System.Data.DataTable)((System.Windows.Data.CollectionViewSource)(TheDataSource.DatabaseTable.DataSource)).Source;


                // Recorrer todos los artículos
                gsGenericDataSource ds_Articulos;
                ds_Articulos = GetDataSourceFindById("articulos");
                // Every row of the "articulos" data source is visited, and for each one every grid
                // item is checked, so the work grows with rows times families.
                for (int x = 0; x < ds_Articulos.DatabaseTable.BindingSource.TheDataTable.Rows.Count; x++)
                {

                    // Recorrer todas las familias
                    foreach (gsGridViewItemPermission loPermission in ((gsAbstractEditGridView)ed_Familias.ComponentReference).Items)
                    {
                        // Items that are not active are skipped, so with no family marked nothing
                        // changes but the method still returns true.
                        if (loPermission.ItemActive)
                        {
                            // Buscar el artículo en el diccionario de datos
                            System.Data.DataRow dataRowDic =
                                dataTable.Rows.Find(new object[] {
                                ds_Articulos.DatabaseTable.BindingSource.TheDataTable.Rows[x].Field<string>("Codigo_Articulo")});

                            // The article row is found with Rows.Find on Codigo_Articulo, which
                            // needs a primary key on the lookup table and otherwise throws into
                            // the catch. The price changes only when the article exists and its
                            // Familia equals the active item's code.
                            if ((dataRowDic != null) && (loPermission.ItemCodigo == dataRowDic.Field<string>("Familia")))
                            {
                                System.Data.DataRow dataRow = ds_Articulos.DatabaseTable.BindingSource.TheDataTable.Rows[x];

                                dataRow.BeginEdit();

                                decimal DMValue;
                                double ftOperacion;
                                decimal importeCalc;
                                // Importe is read as a non-nullable decimal, so a DBNull amount
                                // throws and the method returns false.
                                DMValue = dataRow.Field<decimal>("Importe");
                                ftOperacion = Convert.ToDouble(DMValue);
                                // The amount grows by the given percent in double arithmetic, for
                                // example 10.00 with an increment of 5 gives 10 + 10 × 5 / 100 =
                                // 10.5.
                                ftOperacion += (ftOperacion * Convert.ToDouble(Incremento)) / 100;
                                // The result is rounded to the current culture's currency decimal
                                // digits; with 2 digits, 10.5 is stored as 10.50. Math.Round with
                                // no mode rounds exact halves to the even digit.
                                importeCalc = Math.Round(Convert.ToDecimal(ftOperacion), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits);
                                dataRow.SetField<decimal>("Importe", importeCalc);

                                

                                dataRow.EndEdit();
                            }
                        }
                    }
                }
                
                // The articles source is marked for refresh and then reloaded once, after all rows
                // have been edited, even when no row matched.
                ds_Articulos.DatabaseTable.BindingSource.MustRefreshData();
                ds_Articulos.DatabaseTable.BindingSource.ReloadData();

                // Cerramos la fuente de datos principal tras finalizar las operaciones

                TheDataSource.CloseDataConnection();
                // The lookup source is destroyed only on the successful path.
                TheDataSource.Destroy();
                TheDataSource = null;
                return true;
            }
            catch
            {
                // Any exception leaves the article rows already edited before it as they are.
                return false;
            }
        }

    }
}
