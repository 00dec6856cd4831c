/*
 * Runs one wizard step that asks whether production printers exist, using a help label and a grid
 * of two buttons coded 'S' and 'N'. CreateLayout builds the controls, adds both items while the
 * grid is frozen and selects the item matching cCore.GRUPOSPRODUCCIONSINO. When the wizard tries
 * to leave the step, CanClose requires a selection. It writes the selection back to
 * cCore.GRUPOSPRODUCCIONSINO only when the code differs from ValorAnterior, the code last loaded
 * or saved. Close disposes the grid before the base close.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Wizard para determinar si usamos o no, grupos de produccion
    /// </summary>
    public class cGruposProduccionSINO : gsGenericData
    {
        /// <summary>
        /// Assistant page hosting the step; its content canvas becomes Parent for the label and the
        /// grid.
        /// </summary>
        protected pAsistentePage pAP;


        /// <summary>
        /// Grid of the two option buttons; CanClose, LoadSelection and SaveSelection all read its
        /// Items.
        /// </summary>
        protected gsAbstractEditGridView eGV;
        protected gsAbstractEditLabel aEL;
        /// <summary>
        /// Code last loaded or saved ('S', 'N' or empty). CanClose compares against it to skip a
        /// save when nothing changed.
        /// </summary>
        protected string ValorAnterior = "";

        /// <summary>
        /// theParent must be a Canvas; its existing children are removed and replaced by the
        /// assistant page.
        /// </summary>
        public cGruposProduccionSINO(object theParent) : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("¿Tiene impresoras de Producción?");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsGenericDataKindEnum.Grid;

            this.HelpCaption = "Ayuda - GRUPOS DE PRODUCCIÓN SI/NO";
            this.HelpMessage = "HELPGRUPOSPRODUCCIONSINO";
        }

        /// <summary>
        /// Crear Layout
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override Nullable<bool> CreateLayout(string id)
        {
            // CreateComponents must run first because it creates eGV. Items are then added and
            // preselected between Freeze and UnFreeze. The method always returns true.
            CreateComponents();
            eGV.Freeze();
            CreateValores();
            LoadSelection();
            eGV.UnFreeze();
            return true;
        }

        /// <summary>
        /// Crear Componentes
        /// </summary>
        protected void CreateComponents()
        {
            //Informacion inicial
            aEL = new gsAbstractEditLabel(Parent);
            aEL.ElementBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            aEL.ElementBorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90;
            aEL.Parent = Parent;
            aEL.Caption = gsLanguaje.GetHelpString("INFOGRUPOSPRODUCCIONSINO");
            aEL.CreateComponent();

            //Editor de Grid
            eGV = new gsAbstractEditGridView(Parent);
            eGV.ButtonsGridMode = ButtonsGridModeEnum.SelectionONE;
            eGV.GridScrollerBarMode = gsGridViewScrollerBarModeEnum.None;
            eGV.Top = 220;
            eGV.Left = 212;
            eGV.Width = 600;
            eGV.Height = 250;
            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;
            // Two columns and one row give one cell to each of the two items added in
            // CreateValores.
            eGV.GridCols = 2;
            eGV.GridRows = 1;
            eGV.Parent = Parent;
            eGV.ParentWindow = WindowParent;
            eGV.OnButtonsGridItemClick += new pellaVo.Abstract.gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
            eGV.OnButtonsGridItemHoldClick += new pellaVo.Abstract.gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);
            eGV.CreateComponent();

        }

        /// <summary>
        /// Manejar eventos en el GridView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ButtonCodigo"></param>
        private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        /// <summary>
        /// Manejar eventos en el GridView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ButtonCodigo"></param>
        private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
        }

        /// <summary>
        /// Crear los valores:
        /// </summary>
        protected void CreateValores()
        {

            gsGridViewItemButtonV2 itemSI = new gsGridViewItemButtonV2();
            itemSI.BeginInit();
            itemSI.Width = 200;
            itemSI.Height = 150;
            // ItemCodigo 'S' or 'N' is the value stored in cCore.GRUPOSPRODUCCIONSINO and matched
            // in LoadSelection.
            itemSI.ItemCodigo = "S";
            itemSI.ItemText = gsLanguaje.GetLanguajeString("Hay impresoras de Producción");
            itemSI.ItemOrder = 0;
            itemSI.ItemSelected = false;
            itemSI.ItemImage = gsCore._SI;
            itemSI.EndInit();

            eGV.AddItem(itemSI);

            gsGridViewItemButtonV2 itemNO = new gsGridViewItemButtonV2();
            itemNO.BeginInit();
            itemNO.Width = 200;
            itemNO.Height = 150;
            itemNO.ItemCodigo = "N";
            itemNO.ItemText = gsLanguaje.GetLanguajeString("NO hay impresoras de Producción");
            itemNO.ItemOrder = 1;
            itemNO.ItemSelected = false;
            itemNO.ItemImage = gsCore._NO;
            itemNO.EndInit();

            eGV.AddItem(itemNO);
        }

        /// <summary>
        /// Manejar cierres de Wizard
        /// </summary>
        /// <returns></returns>
        public override bool CanClose()
        {

            // The first selected item decides. Example: stored 'N', user picks 'S': ValorAnterior
            // 'N' differs, so the choice is saved and ValorAnterior becomes 'S'. Leaving 'N'
            // selected returns true without saving.
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected)
                {
                    // An empty ValorAnterior means no item matched on load, so any selection is
                    // saved.
                    if (ValorAnterior == "")
                    {
                        if (SaveSelection())
                        {
                            ValorAnterior = eGV.Items[i].ItemCodigo;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        if (ValorAnterior != eGV.Items[i].ItemCodigo)
                        {
                            if (SaveSelection())
                            {
                                ValorAnterior = eGV.Items[i].ItemCodigo;
                                return true;
                            }
                            else
                                return false;
                        }
                        else
                            return true;
                    }
                }
            }


            // Reached only when no item is selected; the step refuses to close.
            gsAbstractMessage mensaje = new gsAbstractMessage(WindowParent)
            {
                Kind = pellaVo.gsMessage.MensajeKind.Information,
                Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones."),
                StackTrace = ""
            };
            mensaje.Run(WindowParent);

            return false;
        }

        /// <summary>
        /// Cargar los Valores
        /// </summary>
        private void LoadSelection()
        {
            // If the stored value matches neither code, every item is deselected and ValorAnterior
            // stays empty.
            string valor = cCore.GRUPOSPRODUCCIONSINO;


            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemCodigo != valor)
                    eGV.Items[i].ItemSelected = false;
                else
                {
                    eGV.Items[i].ItemSelected = true;
                    ValorAnterior = valor;
                }
            }

        }

        /// <summary>
        /// Guardar los Valores
        /// </summary>
        private bool SaveSelection()
        {

            // Takes the code of the last selected item, or writes an empty string when none is
            // selected. Always returns true.
            string valor = "";

            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected)
                {
                    valor = eGV.Items[i].ItemCodigo;
                }
            }

            cCore.GRUPOSPRODUCCIONSINO = valor;
            return true;
        }

        /// <summary>
        /// CLose!
        /// </summary>
        public override void Close()
        {
            // The grid is disposed and its reference cleared before the base close runs.
            eGV.Dispose();
            eGV = null;
            base.Close();
        }

        #region Commands Section

        #endregion

    }
}
