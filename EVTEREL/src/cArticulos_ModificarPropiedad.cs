/*
 * Lets the user pick one value for an article property from a combo box and hands the choice to
 * whoever subscribes to SetValueButtonClick. When the view initializes, it reads the values of the
 * property named in Propiedad from t0_PropiedadesValores. It puts an empty entry first, binds the
 * list to the combo (Codigo as key, Nombre as shown text) and preselects ValorInicial. Propiedad
 * and ValorInicial are read only at that point, so callers set them before the view initializes.
 * The card buttons then report the selected code, report an empty value or toggle the on-screen
 * keyboard.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public class cArticulos_ModificarPropiedad : gsGenericData
    {
        public string WhereCondition;
        /// <summary>
        /// Property code used to filter the value query in ViewInitialized.
        /// </summary>
        public string Propiedad;
        /// <summary>
        /// Code preselected in the combo once the list is bound.
        /// </summary>
        public string ValorInicial;
        gsEditor jADFamilias;
        /// <summary>
        /// Rebuilt on every ViewInitialized call; entry 0 is always the empty item.
        /// </summary>
        public List<cArticulos_ModificarPropiedad_Lookup> LookupList;
        public cArticulos_ModificarPropiedad(object theParent)
          : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 240;
            CardWidth = 420;
        }

        protected override void CreateFields()
        {
            base.CreateFields();
            // The combo is found by the name Ed_Referencia in ViewInitialized and in
            // TheCard_OnButtonClick, so all three names must stay in step.
            EditorAdd("main", EditorKindEnum.ComboBox, "Ed_Referencia", null, 20, 80, 240, 50, gsLanguaje.GetLanguajeString("Valor"), null, "DM_STRING");
        }

        protected override void ViewInitialized()
        {

            base.ViewInitialized();

            LookupList = new List<cArticulos_ModificarPropiedad_Lookup>();
            // The empty entry has code "", which button 0 treats as nothing selected and answers
            // with the "no text" message.
            LookupList.Add(AddValue("", ""));

            gsGenericDataSource a = new gsGenericDataSource(WindowParent);
            a.ConnectionId = "main";
            // Rows come back sorted by Nombre, so they follow the empty entry alphabetically. For
            // example, rows (R, Rojo) and (A, Azul) give the list "", Azul, Rojo.
            a.Query = "SELECT * FROM t0_PropiedadesValores where Codigo_Propiedad = '" + gsCore.Normalize(Propiedad) + "' order by Nombre";
            a.ActivateDataConnection(false);

            // Field<string> yields null for a database NULL, so an entry's Codigo or Nombre can be
            // null.
            for (int i = 0; i < a.DatabaseTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                LookupList.Add(AddValue(a.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo"), a.DatabaseTable.BindingSource.TheDataTable.Rows[i].Field<string>("Nombre")));
            }

            ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).DataSourceList = LookupList;
            ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).DataSourceListKey = "Codigo";
            ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).DataSourceListPath = "Nombre";
            ((gsAbstractEditComboBox)GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia").ComponentReference).SetCurrentValue(ValorInicial);
        }

        protected cArticulos_ModificarPropiedad_Lookup AddValue(string codigo, string nombre)
        {
            cArticulos_ModificarPropiedad_Lookup r = new cArticulos_ModificarPropiedad_Lookup();

            r.Codigo = codigo;
            r.Nombre = nombre;

            return r;
        }

        public delegate bool SetValueButtonClickHandler(object sender, int ButtonId, string newvalue); public event SetValueButtonClickHandler SetValueButtonClick;

        protected bool OnSetValueButtonClick(int ButtonId, string newvalue)
        {
            // Gives false when nobody subscribed; otherwise it gives the subscriber's own result.
            return SetValueButtonClick != null && SetValueButtonClick(this, ButtonId, newvalue);
        }


        /// <summary>
        /// Returns true when the button was handled, and false for an empty selection, a failure or
        /// an unknown button id.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            gsEditor OLDEditor;
            switch (ButtonId)
            {
                case 0:
                    OLDEditor = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

                    if ((string)OLDEditor.GetCurrentValue() != "")
                    {
                        // The try also wraps the subscriber call, so an exception thrown inside a
                        // SetValueButtonClick handler shows the "incorrect text" message and
                        // returns false.
                        try
                        {
                            string newvalue = (string)OLDEditor.GetCurrentValue();

                            OnSetValueButtonClick(0, newvalue);

                            return true;
                        }
                        catch
                        {
                            gsAbstractMessage Message = new gsAbstractMessage(WindowParent);
                            Message.Kind = pellaVo.gsMessage.MensajeKind.Information;
                            Message.Message = gsLanguaje.GetLanguajeString("El texto introducido no es correcto.");
                            Message.StackTrace = "";
                            Message.Run(WindowParent);

                            return false;
                        }
                    }
                    else
                    {
                        gsAbstractMessage Message = new gsAbstractMessage(WindowParent);
                        Message.Kind = pellaVo.gsMessage.MensajeKind.Information;
                        Message.Message = gsLanguaje.GetLanguajeString("No ha introducido ningún texto.");
                        Message.StackTrace = "";
                        Message.Run(WindowParent);

                        return false;
                    }

                case 1:
                    // Subscribers tell this apart from a real selection by ButtonId 1, since the
                    // value is always empty.
                    OnSetValueButtonClick(1, "");

                    return true;

                case 2:

                    // gsaVK is shared through gsAbstractCommon, so this toggles the same keyboard
                    // for every screen that uses it.
                    if (gsAbstractCommon.gsaVK.Visible)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();
                    }

                    return true;

                default: return false;
            }
        }
    }
    /// <summary>
    /// One entry of the property value combo: Codigo is the stored key (DataSourceListKey) and Nombre the
    /// shown text (DataSourceListPath), read by binding, so both are properties.
    /// </summary>
    public class cArticulos_ModificarPropiedad_Lookup
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
