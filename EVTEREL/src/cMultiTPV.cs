/*
 * Wizard page that makes the user choose multi-TPV mode (code "S") or mono-TPV mode (code "N")
 * from a two-button grid, and stores the choice in config CAJA/MULTITPV and in cCore._MultiTPV.
 * CreateLayout builds the help label and the grid, adds both buttons, then LoadSelection
 * preselects the stored code and records it in ValorAnterior. Saving happens in CanClose, which
 * requires a selection and compares it with ValorAnterior to decide whether to ask before saving.
 * Close disposes the grid, so nothing that reads eGV may run after it.
 */
using System;
using pellaVo;
using pellaVo.Persistence;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Mono/multi TPV choice page; its only persisted result is the CAJA/MULTITPV value and
    /// cCore._MultiTPV.
    /// </summary>
    internal class cMultiTPV : gsGenericData
    {
        /// <summary>
        /// Wizard page hosted in the parent canvas; its _ContentCanvas becomes this object's
        /// Parent.
        /// </summary>
        protected pAsistentePage pAP;

        /// <summary>
        /// Two-button grid created in CreateComponents and disposed and set to null in Close.
        /// </summary>
        protected gsAbstractEditGridView eGV;
        /// <summary>
        /// Transparent label showing the INFOMONOMULTI help text above the buttons.
        /// </summary>
        protected gsAbstractEditLabel aEL;

        /// <summary>
        /// Code preselected by LoadSelection; it stays "" only when the stored value matches
        /// neither button.
        /// </summary>
        protected string ValorAnterior = "";

        //////////////////////////////////////////////////////////////////
        // C O N S T R U C T O R   Y   D E S T R U C T O R
        //////////////////////////////////////////////////////////////////

        public cMultiTPV(Object theParent)
            : base(null)
        {
            // theParent must be a Canvas; its children are cleared so this page replaces the
            // previous content.
            pAP = new pAsistentePage();
            pAP.BeginInit();

            pAP.Caption = gsLanguaje.GetLanguajeString("¿Multi TPV?");
            pAP.FrameOwner = (Canvas)theParent;

            pAP.EndInit();
            this.Parent = (Object)pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - Mono TPV o Multi TPV";
            this.HelpMessage = "HELPMONOMULTI";
        }

        //////////////////////////////////////////////////////////////////
        // M E T O D O S   B A S E
        //////////////////////////////////////////////////////////////////

        public override bool? CreateLayout(string id)
        {
            // The components must exist first, because CreateValores and LoadSelection both use
            // eGV.
            CreateComponents();

            // Adding the buttons and setting their selection happen between Freeze and UnFreeze.
            eGV.Freeze();
            CreateValores();
            LoadSelection();
            eGV.UnFreeze();

            return true; // Ante todo esto por defecto a TRUE.
        }

        //////////////////////////////////////////////////////////////////
        // M É T O D O S   "P R O T E T E D"
        //////////////////////////////////////////////////////////////////

        protected void CreateComponents()
        {
            // Label at left 212, top 70, 600 by 90, with transparent background and border.
            aEL = new gsAbstractEditLabel(this.Parent);
            aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
            aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90;
            aEL.Parent = this.Parent;
            aEL.Caption = gsLanguaje.GetHelpString("INFOMONOMULTI");
            aEL.CreateComponent();

            eGV = new gsAbstractEditGridView(this.Parent);
            // SelectionONE mode on a grid of 2 columns by 1 row holds the two 200-wide buttons
            // side by side.
            eGV.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
            eGV.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
            eGV.Top = 220;
            eGV.Left = 212;
            eGV.Width = 600;
            eGV.Height = 250;

            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;

            eGV.GridCols = 2;
            eGV.GridRows = 1;

            eGV.Parent = this.Parent;
            eGV.ParentWindow = this.WindowParent;

            // Both handlers are empty; the choice is read later from each item's ItemSelected.
            eGV.OnButtonsGridItemClick += new pellaVo.Abstract.gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
            eGV.OnButtonsGridItemHoldClick += new pellaVo.Abstract.gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);

            eGV.CreateComponent();
        }

        private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
        }

        private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        /// <summary>
        /// Adds button "S" (multi, _SI image, order 0) and button "N" (mono, _NO image, order 1),
        /// both unselected until LoadSelection runs.
        /// </summary>
        protected void CreateValores()
        {
            gsGridViewItemButtonV2 gsGVI;
            int iIndex;

            gsGVI = new gsGridViewItemButtonV2();
            gsGVI.BeginInit();

            gsGVI.Width = 200;
            gsGVI.Height = 150;

            gsGVI.ItemCodigo = "S";
            gsGVI.ItemText = gsLanguaje.GetLanguajeString("Modo MULTI-TPV");
            gsGVI.ItemOrder = 0;
            gsGVI.ItemSelected = false;
            gsGVI.ItemImage = gsCore._SI;
            gsGVI.EndInit();
            eGV.AddItem(gsGVI);

            gsGVI = new gsGridViewItemButtonV2();
            gsGVI.BeginInit();

            gsGVI.Width = 200;
            gsGVI.Height = 150;

            gsGVI.ItemCodigo = "N";
            gsGVI.ItemText = gsLanguaje.GetLanguajeString("Modo MONO-TPV");
            gsGVI.ItemOrder = 1;
            gsGVI.ItemSelected = false;
            gsGVI.ItemImage = gsCore._NO;
            gsGVI.EndInit();
            eGV.AddItem(gsGVI);
        }

        //////////////////////////////////////////////////////////////////
        // E V E N T O   " C A N   C L O S E"
        //////////////////////////////////////////////////////////////////

        public override bool CanClose()
        {
            // The first selected item decides the result.
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected)
                {
                    // No stored value matched a button, so the selection is saved without asking.
                    if (ValorAnterior == "")
                    {
                        if (SaveSelection())
                            return true;
                        else
                            return false;
                    }
                    else if (ValorAnterior != eGV.Items[i].ItemCodigo)
                    {
                        gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
                        gsAM.Kind = gsMessage.MensajeKind.Custom;
                        gsAM.Message = gsLanguaje.GetLanguajeString("Ha cambiado la selección. ¿Desea guardar los cambios?");
                        gsAM.StackTrace = "";
                        bool? bRes = gsAM.Run(WindowParent);
                        if (bRes == true)
                        {
                            if (SaveSelection())
                                return true;
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        // An unchanged choice is saved again and closes regardless of
                        // SaveSelection's result.
                        SaveSelection();
                        return true;
                    }
                }
            }
            // Reached only when no button is selected: the user is told to choose and closing is
            // refused.
            gsAbstractMessage gsAM2 = new gsAbstractMessage(WindowParent);
            gsAM2.Kind = gsMessage.MensajeKind.Information;
            gsAM2.Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones.");
            gsAM2.StackTrace = "";
            gsAM2.Run(WindowParent);
            return false;
        }

        /// <summary>
        /// Selects the button matching CAJA/MULTITPV and deselects the other. Example: "S" selects
        /// button S and sets ValorAnterior to "S"; a value matching neither leaves both unselected
        /// and ValorAnterior "".
        /// </summary>
        private void LoadSelection()
        {
            string 
                sValor = gsConfigData.GetConfig("CAJA", "MULTITPV");

            // An empty setting is treated as mono-TPV.
            if (sValor == "")
                sValor = "N";

            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemCodigo != sValor)
                {
                    eGV.Items[i].ItemSelected = false;
                }
                else
                {
                    eGV.Items[i].ItemSelected = true;
                    ValorAnterior = sValor;
                }
            }
        }

        /// <summary>
        /// Takes the code of the last selected item; only "N" maps cCore._MultiTPV to 0, and any
        /// other value, including "", maps it to 1.
        /// </summary>
        private bool SaveSelection()
        {
            string sValor = "";

            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected)
                {
                    sValor = eGV.Items[i].ItemCodigo;
                }
            }

            // Ponemos el valor en el Core
            if (sValor == "N")
                cCore._MultiTPV = 0;
            else
                cCore._MultiTPV = 1;

            // The result of SetConfig is what CanClose uses to decide whether the page may close.
            return gsConfigData.SetConfig("CAJA", "MULTITPV", sValor);
        }

        /// <summary>
        /// The grid is disposed before the base close runs; eGV is null afterwards.
        /// </summary>
        public override void Close()
        {
            eGV.Dispose();
            eGV = null;
            base.Close();
        }

        /// <summary>
        /// Asks for confirmation of a setting that cannot be changed later; the cast to bool throws
        /// InvalidOperationException if Run returns null.
        /// </summary>
        public bool Advertencia()
        {
            gsAbstractMessage gsAM = new gsAbstractMessage(WindowParent);
            gsAM.Kind = gsMessage.MensajeKind.Information;
            gsAM.Message = gsLanguaje.GetLanguajeString("¿Está seguro que desea esta configuración?. No se podrá variar.");
            gsAM.StackTrace = "";
            return (bool)gsAM.Run(WindowParent);
        }
    }
}
