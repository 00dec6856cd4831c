/*
 * Copies the article prices of a chosen reference tarifa onto the tarifa currently selected in the
 * "main" data source. The card shows one combo box, Ed_Referencia, filled from the DM_TARIFAS
 * domain. When OK is pressed, the handler checks that a reference was chosen, that a current
 * tarifa exists and that the two differ. It then calls ProcesaDuplicado and reports success or
 * failure in a message box. ProcesaDuplicado reads the reference prices through a temporary data
 * source and writes them into the "articulos" data source, updating existing rows and adding
 * missing ones.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using System.Data;
using System.Windows.Data;

using pellaVo;
using pellaVo.Data;
using pellaVo.WPF;
using pellaVo.Abstract;
using pellaVo.Persistence;
using pellaVo.Devices;

using System.Windows.Threading;
using System.Collections.Concurrent;

namespace EVTEREL
{
    public class cTarifas_CardDuplicate : gsGenericData
    {
        public string WhereCondition;

        public cTarifas_CardDuplicate(object theParent) : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 230;
            CardWidth = 620;

        }

        protected override void CreateFields()
        {
            base.CreateFields();
            
            // This editor passes null where the tarifa card passes a bound field, so its value is
            // read only through GetCurrentValue when OK is pressed.
            EditorAdd("main", gsEnum.EditorKindEnum.ComboBox, "Ed_Referencia", null, 20, 80, (int)160, 50, gsLanguaje.GetLanguajeString("Tarifa Referencia"), null, "DM_TARIFAS");
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                case 0: //Button OK
                    gsEditor theEditorRef = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
                    string TarifaReferencia = (string)theEditorRef.GetCurrentValue();
                    // An empty selection returns false without any message. Every validation alert
                    // also returns false, while both outcomes of the copy return true.
                    if (TarifaReferencia != "")
                    {
                        // Current is the selected tarifa row. With no selection there is nothing
                        // to copy into, so the user is warned before Field is read.
                        if (GetDataSourceFindById("main").DatabaseTable.BindingSource.Current == null)
                        {
                            new gsAbstractMessage(WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Alert,
                                Message = gsLanguaje.GetLanguajeString("No tiene ninguna tarifa seleccionada."),
                                StackTrace = ""
                            }.Run(WindowParent);
                            return false;
                        }

                        string TarifaActual = GetDataSourceFindById("main").DatabaseTable.BindingSource.Current.Field<string>("Codigo");

                        // Copying a tarifa onto itself would only rewrite each price with its own
                        // value, and it is refused here.
                        if (TarifaActual == TarifaReferencia)
                        {
                            new gsAbstractMessage(WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Alert,
                                Message = gsLanguaje.GetLanguajeString("No se puede duplicar una tarifa sobre si misma."),
                                StackTrace = ""
                            }.Run(WindowParent);
                            return false;
                        }

                        // ProcesaDuplicado catches its own exceptions and returns false, so only a
                        // generic failure message can be shown.
                        if (!ProcesaDuplicado(TarifaActual, TarifaReferencia))
                        {
                            new gsAbstractMessage(WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Alert,
                                Message = gsLanguaje.GetLanguajeString("Se ha producido un fallo al intentar duplicar la tarifa."),
                                StackTrace = ""
                            }.Run(WindowParent);
                            return true;
                        }
                        else
                        {
                            new gsAbstractMessage(WindowParent)
                            {
                                Kind = gsMessage.MensajeKind.Information,
                                Message = gsLanguaje.GetLanguajeString("La tarifa se ha duplicado correctamente."),
                                StackTrace = ""
                            }.Run(WindowParent);
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                case 1: //Button Cancel
                    return true;
                // Toggles the shared virtual keyboard and returns true in either direction.
                case 2: //Button Virtual Keyboard
                    if (pellaVo.Abstract.gsAbstractCommon.gsaVK.Visible)
                    {
                        pellaVo.Abstract.gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        pellaVo.Abstract.gsAbstractCommon.gsaVK.Show();
                    }
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns true when every reference row was copied and false if any step threw; rows
        /// written before an exception stay in the "articulos" table. Example: the reference has
        /// article A at 2.50 and B at 1.00, and the current tarifa already has A at 3.00. A becomes
        /// 2.50, and a new row for B is added at 1.00. Articles that exist only in the current
        /// tarifa are left alone.
        /// </summary>
        protected bool ProcesaDuplicado(string TarifaActual, string TarifaReferencia)
        {
            try
            {
                gsGenericDataSource DS1 = GetDataSourceFindById("articulos");

                gsGenericDataSource DS2 = new gsGenericDataSource(WindowParent);
                DS2.ConnectionId = "main";
                // Normalize is applied to the reference code before it is placed inside the quoted
                // literal of the query.
                DS2.Query = "SELECT * FROM tm_TarifasArticulos where Codigo_Tarifa = '" + pellaVo.gsCore.Normalize(TarifaReferencia) + "'";
                DS2.ActivateDataConnection(false);

                DataTable theData = (DataTable)((CollectionViewSource)DS2.DatabaseTable.DataSource).Source;

                for (int x = 0; x < theData.Rows.Count; x++)
                {
                    // DataRowCollection.Find looks rows up by primary-key values in order, so the
                    // "articulos" table needs a two-column key: tarifa code, then article code.
                    // Without a matching key Find throws, and the method returns false.
                    DataRow ParaModificar = DS1.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[] { TarifaActual, theData.Rows[x].Field<string>("Codigo_Articulo") });
                    if (ParaModificar != null)
                    {
                        //modificamos
                        ParaModificar.BeginEdit();
                        ParaModificar.SetField("Importe", theData.Rows[x].Field<decimal>("Importe"));
                        ParaModificar.EndEdit();
                    }
                    else
                    {
                        //creamos otro
                        DS1.DatabaseTable.BindingSource.AddNew();
                        var dataRow = DS1.DatabaseTable.BindingSource.Current;
                        dataRow.SetField("Codigo_Tarifa", TarifaActual);
                        dataRow.SetField("Codigo_Articulo", theData.Rows[x].Field<string>("Codigo_Articulo"));
                        dataRow.SetField("Importe", theData.Rows[x].Field<decimal>("Importe"));
                        DS1.DatabaseTable.BindingSource.EndEdit();
                    }
                }

                // A refresh is requested only when at least one row was copied, so an empty
                // reference tarifa leaves the view as it was.
                if (theData.Rows.Count > 0)
                {
                    DS1.DatabaseTable.BindingSource.MustRefreshData();
                }

                DS2.CloseDataConnection();
                DS2.Destroy();
                DS2 = null;

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
