/*
 * Lets the user move every zone and every customer from one tariff to another, using a card with
 * two tariff combo boxes. When Accept is pressed, the button handler reads both combos, rejects an
 * empty or identical pair, and then calls ProcesaCambio. ProcesaCambio opens a temporary data
 * source on "main" for tm_Zonas and later one for tm_Clientes, rewrites the Tarifa column of the
 * matching rows, and closes each source before opening the next. Its boolean result chooses
 * between the error message and the success message.
 */
using System;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Abstract;
using pellaVo;
using gsCore = pellaVo.gsCore;
using System.Data;

namespace EVTEREL
{
    public class cTarifas_CardCambiar : gsGenericData
    {
        public string WhereCondition;

        /// <summary>
        /// The base receives null, so the card starts with no data source of its own; the parent
        /// window is kept because every message box and temporary data source below is built from
        /// it.
        /// </summary>
        public cTarifas_CardCambiar(object theParent): base (null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";

            // Tamaño de la tarjeta
            CardHeight = 330;
            CardWidth = 620;
        }

        // Constructor de la tarjeta (cuando no tiene Layout)
        // ***************************************************
        protected override void CreateFields()
        {
            // Base fields must exist first; the editors added after it go into the "main" view,
            // where the button handler later finds the combos by the names "Ed_Desde" and
            // "Ed_Hasta".
            base.CreateFields();

            // Etiqueta
            this.EditorAdd("main", EditorKindEnum.Label, "Ed_Label", null, 20, 80, 540, 50,
                "HELPREF:INFOCAMBIARTARIFA",null, "DM_TARIFAS");


            // Desde tarifa
            this.EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Desde", null, 20, 160, 160, 50, gsLanguaje.GetLanguajeString("De la Tarifa"), null, "DM_TARIFAS");
            
            // Hasta tarifa
            this.EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Hasta", null, 340, 160, 160, 50, gsLanguaje.GetLanguajeString("A la Tarifa"), null, "DM_TARIFAS");
            
        }
        // Método al que se llama cuando se pulsa alguno de los botones de la tarjeta
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {

            // Returning true closes the card and returning false keeps it open, as the inline
            // comments state; any id other than 0, 1 or 2 falls through and keeps it open.
            switch (ButtonId)
            {
                case 0:  // Aceptar ******************************
                    
                    gsEditor theEditorDesde;
                    gsEditor theEditorHasta;
                    string TarifaOrigen;
                    string TarifaDestino;

                    theEditorDesde = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Desde");
                    theEditorHasta = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Hasta");

                    // Both combo values are cast to string, so a value of another type throws
                    // here, outside ProcesaCambio's try block.
                    TarifaOrigen = (string) theEditorDesde.GetCurrentValue();
                    TarifaDestino = (string) theEditorHasta.GetCurrentValue();

                    // If either combo is left empty, the card stays open with no message.
                    if ((TarifaOrigen != "") && (TarifaDestino !=""))
                    {
                        // Choosing the same tariff on both sides would rewrite rows to the value
                        // they already hold, so it is rejected and the card stays open.
                        if (TarifaOrigen == TarifaDestino)
                        {
                            new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, 
                                Message = gsLanguaje.GetLanguajeString("Las tarifas tienen que ser diferentes."), StackTrace = "" }.Run(WindowParent);
                            return false; // Que siga la tarjeta
                        }
                        
                        if (!ProcesaCambio(TarifaOrigen, TarifaDestino))
                        {
                            new gsAbstractMessage(WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Error,
                                Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al intentar cambiar la tarifa."),
                                StackTrace = ""
                            }.Run(WindowParent);
                            // A failed change still closes the card after the error message is
                            // shown.
                            return true; // Que se cierre la tarjeta
                        }
                        new gsAbstractMessage(WindowParent)
                        {
                            Kind = gsMessage.MensajeKind.Information,
                            Message = gsLanguaje.GetLanguajeString("La tarifa se ha cambiado correctamente."),
                            StackTrace = ""
                        }.Run(WindowParent);
                        return true; // Que se cierre la tarjeta
                    }

                    return false; // Que siga la tarjeta
 
                case 1:         // Cancelar   ******************************
                    return true; // Que se cierre la tarjeta

                // Shows the shared virtual keyboard if it is hidden and hides it if it is shown,
                // then returns true.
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
        /// Moves rows from TarifaOrigen to TarifaDestino in two tables, one after the other, and
        /// returns false if anything throws.
        /// </summary>
        protected bool ProcesaCambio(string TarifaOrigen, string TarifaDestino)
        {
            gsGenericDataSource TheDataSource;

            try
            {
                // Tabla de zonas
                TheDataSource = new gsGenericDataSource(WindowParent);
                TheDataSource.ConnectionId = "main";
                // Only rows whose Tarifa equals the origin tariff are loaded, so the loop below
                // touches nothing else; the value is passed through gsCore.Normalize before it is
                // placed in the quoted literal.
                TheDataSource.Query = "SELECT * FROM tm_Zonas where Tarifa = '" + gsCore.Normalize(TarifaOrigen) + "'";
                TheDataSource.ActivateDataConnection(false);
                // The rows are reached through the CollectionViewSource behind the data source; if
                // the source is not that type, or does not wrap a DataTable, the cast throws and
                // the method returns false.
                System.Data.DataTable dataTable =
                    (System.Data.DataTable)((System.Windows.Data.CollectionViewSource)(TheDataSource.DatabaseTable.DataSource)).Source;

                // Each loaded row gets the destination tariff inside a BeginEdit/EndEdit pair.
                for (int x = 0; x < dataTable.Rows.Count; x++)
                {
                    dataTable.Rows[x].BeginEdit();
                    dataTable.Rows[x].SetField<string>("Tarifa", TarifaDestino);
                    dataTable.Rows[x].EndEdit();
                }
                // MustRefreshData is called only when at least one row matched. With zero zones on
                // the origin tariff, this table is closed without that call.
                if (dataTable.Rows.Count > 0)
                {
                    TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
                }

                // The first source is closed and destroyed before the same variable is reused for
                // the customer table.
                TheDataSource.CloseDataConnection();
                TheDataSource.Destroy();
                TheDataSource = null;

                // Tabla de zonas de clientes
                TheDataSource = new gsGenericDataSource(WindowParent);
                TheDataSource.ConnectionId = "main";
                // Same steps as for tm_Zonas, now applied to the customers on the origin tariff.
                TheDataSource.Query = "SELECT * FROM tm_Clientes where Tarifa = '" + gsCore.Normalize(TarifaOrigen) + "'";
                TheDataSource.ActivateDataConnection(false);
                System.Data.DataTable dataTable1 =
                    (System.Data.DataTable)((System.Windows.Data.CollectionViewSource)(TheDataSource.DatabaseTable.DataSource)).Source;

                for (int x = 0; x < dataTable1.Rows.Count; x++)
                {
                    dataTable1.Rows[x].BeginEdit();
                    dataTable1.Rows[x].SetField<string>("Tarifa", TarifaDestino);
                    dataTable1.Rows[x].EndEdit();
                }
                if (dataTable1.Rows.Count > 0)
                {
                    TheDataSource.DatabaseTable.BindingSource.MustRefreshData();
                }

                TheDataSource.CloseDataConnection();
                TheDataSource.Destroy();
                TheDataSource = null;
                // Reached only when both tables have been processed without an exception.
                return true;
            }
            catch
            {
                // Any exception from either table ends here; edits already made on tm_Zonas before
                // a failure on tm_Clientes are not reverted in this method.
                return false;
            }
        }

    }
}
