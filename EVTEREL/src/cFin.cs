/*
 * Last page shown inside a Canvas. It builds a pAsistentePage, makes that page the only child of
 * the given Canvas, and places a help label and a button on the page's content canvas. The button
 * is bound to the custom "Fin" action. Any action click reaches gsGenericData_ActionClicked, which
 * raises OnAsistenteClose so the owner can close the sequence.
 */
using System;
using System.Windows.Controls;

using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Abstract;
using pellaVo;
using pellaVo.Persistence;

namespace EVTEREL
{
    public class cFin : gsGenericData
    {
        #region Definición de Componentes

        protected pAsistentePage pAP;

        #endregion

        #region Constructor

        /// <summary>
        /// theParent must be a Canvas, or the casts below throw InvalidCastException. Its existing
        /// children are cleared, so this page replaces whatever was shown.
        /// </summary>
        public cFin(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            // The caption and owner are set between BeginInit and EndInit, so the page applies
            // them together.
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Fin del proceso de Configuración");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            // The content canvas of the page becomes this object's Parent, so the editors added in
            // CreateFields get that canvas as their container instead of theParent.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - Enhorabuena";
            this.HelpMessage = "HELPFIN";
        }

        #endregion

        #region Implementación de Clases Base

        protected override void CreateFields()
        {
            base.CreateFields();

            base.EditorAdd("main", EditorKindEnum.Label, "Lb_Fin", null, 200, 270, 624, 200, "HELPREF:ENHORABUENA", null, "DM_STRING");
            base.EditorAdd("main", EditorKindEnum.Button, "Bt_Fin", null, 430, 500, 164, 40, gsLanguaje.GetLanguajeString("Comenzar a trabajar!"), null, "");

            // Binds the button click to the action by the name "Fin", which must match the name
            // passed to ActionAdd in CreateActions.
            base.GetDataViewFindById("main").EditorCollectionFindByName("Bt_Fin").ActionOnClick = base.GetDataActionFindById("main").ActionCollectionFindByName("Fin");
        }

        protected override void CreateActions()
        {
            base.CreateActions();

            base.ActionAdd("main", 0, "Fin", "Fin", ToolBarAction.Custom , "");            
        }

        #endregion 

        #region Acciones / Eventos

        /// <summary>
        /// Does not check datasourceid or codigo, so every action click leads to AsistenteClose.
        /// </summary>
        public override void gsGenericData_ActionClicked(object sender, String datasourceid, String codigo)
        {
            AsistenteClose();
        }    

        public delegate void AsistenteCloseHandler();
        public event AsistenteCloseHandler OnAsistenteClose;
        /// <summary>
        /// Does nothing when no one has subscribed to OnAsistenteClose.
        /// </summary>
        private void AsistenteClose()
        {
            if (OnAsistenteClose != null)
            {
                OnAsistenteClose();
            }
        }
        #endregion
    }
}
