/*
 * Shows a small card with one editor pre-filled with the next article code, and reports the user's
 * choice to subscribers of NuevoCodigoButtonClick. ViewInitialized computes the suggestion from
 * the NEXT_ARTICULO domain and falls back to "1" when the domain gives nothing usable. Button 0
 * forwards a non-empty value and returns the subscriber's answer. Button 1 notifies with an empty
 * value, and button 2 toggles gsaVK.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.Abstract;
using static pellaVo.gsEnum;


namespace EVTEREL
{
    public class cArticulos_NuevoCodigo:gsGenericData
    {
        public cArticulos_NuevoCodigo(Object theParent)
            : base(null)
        {
            WindowParent = theParent;
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";
            CardHeight = 240;
            CardWidth = 420;
        }

        public string WhereCondition;
        private gsEditor jADFamilias;

        /// <summary>
        /// Subscribers receive the button id (0 or 1) and the entered code. For id 0 their return
        /// value becomes the result of the click.
        /// </summary>
        public delegate bool NuevoCodigoButtonClickHandler(object sender, int ButtonId, string newvalue);


        private NuevoCodigoButtonClickHandler nuevoCodigoButtonClickHandler;
        protected override void CreateFields()
        {
            base.CreateFields();

            EditorAdd("main", EditorKindEnum.Edit, "Ed_Referencia", null, 20, 80, 240, 50, gsLanguaje.GetLanguajeString("Nuevo Código"), (gsField)null, "DM_STRING");

        }

        protected override void ViewInitialized()
        {
            base.ViewInitialized();

            pellaVo.Abstract.gsAbstractBinding NextCode = new pellaVo.Abstract.gsAbstractBinding();
            gsEditor Editor = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");

            gsDataDomain NEXT_ARTICULO = gsDataDomainWrapper.InstanciaDomain("NEXT_ARTICULO");

            object RowDataObject = NEXT_ARTICULO.ResolveValue(null);

            String CodigoNuevo = "1";

            if (RowDataObject != null)
            {
                // The type is matched by simple name before the cast; a null result or any other
                // type keeps the default "1".
                if (RowDataObject.GetType().Name == "DataRowCollection")
                {
                    // GetNextCode works over the domain's rows, using the display column of its
                    // lookup.
                    CodigoNuevo = Convert.ToString(NextCode.GetNextCode(((System.Data.DataRowCollection)(RowDataObject)), NEXT_ARTICULO.Domain_Lookup.LookupSourceDisplay));
                }
                else
                {
                    CodigoNuevo = "1";
                }
            }
            else
            {
                CodigoNuevo = "1";
            }

            Editor.SetCurrentValue(CodigoNuevo);

            // The domain is destroyed once the editor holds the suggested value.
            NEXT_ARTICULO.Destroy();
            NEXT_ARTICULO = null;
            
            NextCode = null;

        }

        public event NuevoCodigoButtonClickHandler NuevoCodigoButtonClick
        {
            // The add and remove accessors lock on the instance, so concurrent subscriptions do
            // not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                nuevoCodigoButtonClickHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                nuevoCodigoButtonClickHandler -= value;
            }
        }

        /// <summary>
        /// Returns the handler's result, or false when nobody is subscribed. With several
        /// subscribers, only the last one's return value is kept.
        /// </summary>
        protected bool OnCambioNombreButtonClick(int ButtonId, string newvalue)
        {
            if (nuevoCodigoButtonClickHandler != null)
            {
                return nuevoCodigoButtonClickHandler(this, ButtonId, newvalue);
            }
            return false;
        }

        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            switch (ButtonId)
            {
                 case 0:
                    gsEditor MiEditor = GetDataViewFindById("main").EditorCollectionFindByName("Ed_Referencia");
                    // A null value is not equal to "", so it also reaches the handler as null.
                    if (((String)MiEditor.GetCurrentValue()) != "")
                    {
                        try
                        {
                            String NuevoNombre = (String)MiEditor.GetCurrentValue();
                            return OnCambioNombreButtonClick(0, NuevoNombre);
                        }
                        catch
                        {
                            gsAbstractMessage Mess = new gsAbstractMessage(WindowParent);
                            Mess.Kind = pellaVo.gsMessage.MensajeKind.Information;
                            Mess.Message = gsLanguaje.GetLanguajeString("El texto introducido no es correcto.");
                            Mess.StackTrace = "";
                            Mess.Run(WindowParent);

                            return false;

                        }
                    }
                    else
                    {
                        gsAbstractMessage Mess = new gsAbstractMessage(WindowParent);
                        Mess.Kind = pellaVo.gsMessage.MensajeKind.Information;
                        Mess.Message = gsLanguaje.GetLanguajeString("No ha introducido ningún texto.");
                        Mess.StackTrace = "";
                        Mess.Run(WindowParent);

                        return false;
                    }
                 case 1:
                    // Subscribers are notified with an empty value, but their answer is ignored
                    // and the click always returns true.
                    OnCambioNombreButtonClick(1, "");
                    return true;

                 case 2:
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
            return false;
        }

    }
}
