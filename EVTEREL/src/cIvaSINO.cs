/*
 * Shows a page asking whether prices include VAT. It offers two selectable buttons with codes "S"
 * and "N" and stores the chosen code under configuration section "CLNT", key "IVASINO". The
 * constructor places the page into the given canvas. CreateLayout builds an information label and
 * a button grid, adds the two items and marks the one matching the stored value. CanClose saves a
 * first choice directly, asks before saving a changed one, and refuses to close when nothing is
 * selected.
 */
using System;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Abstract;
using pellaVo;
using gsCore = pellaVo.WPF.gsCore;
using static pellaVo.gsEnum;

namespace EVTEREL
{
    public class cIvaSINO : gsGenericData
    {
        protected pAsistentePage pAP;

        /// <summary>
        /// Holds the two choices. CanClose, LoadSelection and SaveSelection all read its Items, so
        /// CreateLayout must run before them; Close sets it to null.
        /// </summary>
        protected gsAbstractEditGridView eGV;

        protected gsAbstractEditLabel aEL;

        /// <summary>
        /// Holds the configuration code when it matched an item. It stays empty when nothing
        /// matched, and CanClose treats that as a first choice to save without asking.
        /// </summary>
        protected string ValorAnterior="";
        public cIvaSINO(Object theParent)
            : base(null)
        {
            // theParent must be a Canvas or the casts throw. Its existing children are cleared, so
            // the page is its only content. Parent points at the page's content canvas so that
            // controls created later land inside the page.
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("¿Los precios incluyen IVA?");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Iva incluido SI/NO";
            HelpMessage = "HELPIVAINCLUIDO";
        }

        public override bool? CreateLayout(String id)
        {
            CreateComponents();
            // Items are added and the initial selection is set between Freeze and UnFreeze.
            // LoadSelection must follow CreateValores because it marks items already in the grid.
            eGV.Freeze();
            CreateValores();
            LoadSelection();
            eGV.UnFreeze();
            return true;
        }


        protected void CreateComponents()
        {

            aEL = new gsAbstractEditLabel(Parent);
            aEL.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            aEL.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            // The label spans y 70 to 160 and the grid y 220 to 470, both at x 212 and 600 wide,
            // so they stack without overlap.
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90;
            aEL.Parent = Parent;
            aEL.Caption = gsLanguaje.GetHelpString("INFOIVAINCLUIDO");
            aEL.CreateComponent();


            eGV = new gsAbstractEditGridView(Parent);
            //
            eGV.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
            eGV.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;

            eGV.Top = 220;
            eGV.Left = 212;
            eGV.Width = 600;
            eGV.Height = 250;
            //
            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;
            //
            eGV.GridCols = 2;
            eGV.GridRows = 1;

            eGV.Parent = Parent;
            eGV.ParentWindow = WindowParent;

            eGV.OnButtonsGridItemClick += eGV_OnButtonsGridItemClick;
            eGV.OnButtonsGridItemHoldClick += eGV_OnButtonsGridItemHoldClick;

            eGV.CreateComponent();
        }

        /// <summary>
        /// Both handlers are empty. The choice is not tracked on click; it is read later from each
        /// item's ItemSelected flag.
        /// </summary>
        void eGV_OnButtonsGridItemHoldClick(object sender, String ButtonCodigo)
        {
        }

        void eGV_OnButtonsGridItemClick(object sender, String ButtonCodigo)
        {
        }


 

        protected void CreateValores()
        {
            gsGridViewItemButtonV2 i_default = new gsGridViewItemButtonV2();

            i_default.BeginInit();
            i_default.Width = 200;
            i_default.Height = 150;
            // ItemCodigo is the value written to configuration and compared in LoadSelection and
            // CanClose. Both items start unselected.
            i_default.ItemCodigo = "S";
            i_default.ItemText = gsLanguaje.GetLanguajeString("Los precios incluyen IVA");
            i_default.ItemOrder = 0;
            i_default.ItemSelected = false;
            i_default.ItemImage = gsCore._SI;
            i_default.EndInit();
            eGV.AddItem(i_default);

            i_default = new gsGridViewItemButtonV2();
            i_default.BeginInit();
            i_default.Width = 200;
            i_default.Height = 150;
            i_default.ItemCodigo = "N";
            i_default.ItemText = gsLanguaje.GetLanguajeString("Los precios NO incluyen IVA");
            i_default.ItemOrder = 1;
            i_default.ItemSelected = false;
            i_default.ItemImage = gsCore._NO;
            i_default.EndInit();
            eGV.AddItem(i_default);
        }
        public override bool CanClose()
        {
            // The first selected item decides the result. Example: stored "S", user picks "N".
            // ValorAnterior differs, so a confirmation appears, and only a yes followed by a
            // successful save returns true; a no keeps the page open. Picking the stored code
            // returns true without saving.
            for (int i = 0; i < eGV.Items.Count; i++)
            {
               if (eGV.Items[i].ItemSelected)
                {
                    if (ValorAnterior == "")
                    {
                        if (SaveSelection())
                        {
                           return true;
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else if (ValorAnterior != eGV.Items[i].ItemCodigo)
                    {
                        gsAbstractMessage msg = new gsAbstractMessage(WindowParent);
                        msg.Kind = gsMessage.MensajeKind.Custom;
                        msg.Message = gsLanguaje.GetLanguajeString("Ha cambiado la selección. ¿Desea guardar los cambios y generar de nuevo las tablas de precios?");
                        msg.StackTrace = "";
                        if (msg.Run(WindowParent) == true)
                        {
                            if (SaveSelection())
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else return true;
                }
            }

                // Reached only when no item is selected: an alert is shown and closing is refused.
                gsAbstractMessage msg2 = new gsAbstractMessage(WindowParent);
                msg2.Kind = gsMessage.MensajeKind.Alert;
                msg2.Message = (gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones."));
                msg2.StackTrace = "";
                msg2.Run(WindowParent);
   

            return false;
        }


        void LoadSelection()
        {
            // Example: config holds "N", so "S" is deselected, "N" is selected and ValorAnterior
            // becomes "N". A value matching no code leaves every item unselected and ValorAnterior
            // unchanged.
            String selection = gsConfigData.GetConfig("CLNT", "IVASINO");
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemCodigo != selection) eGV.Items[i].ItemSelected = false;
                else
                {
                    eGV.Items[i].ItemSelected = true;
                    ValorAnterior = selection;
                }
            }
        }

        bool SaveSelection()
        {
            String selection = "";
            // If several items are selected, the last one wins; with none selected an empty string
            // is written. The result is whatever SetConfig returns.
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected) selection = eGV.Items[i].ItemCodigo;
            }
            return gsConfigData.SetConfig("CLNT", "IVASINO", selection);
        }


        public override void Close()
        {
            // The grid is disposed and nulled first, so no method reading eGV may run after Close.
            eGV.Dispose();
            eGV = null;

            base.Close();
        }
    }
}
