/*
 * Runs one wizard page that asks whether the installation works with zones and consumption points,
 * and stores the answer as "S" or "N" under config section "CLNT", key "ZONASSINO". The
 * constructor places the page on the caller's canvas. CreateLayout builds a label and a two-button
 * selection grid, then marks the button matching the stored value. ValorAnterior remembers the
 * last value loaded or saved. CanClose uses it to decide whether to save silently, ask before
 * overwriting, or refuse to leave.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using System;
using System.Windows.Media;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    public class cZonasSINO : gsGenericData
    {
        protected pAsistentePage pAP;
        protected gsAbstractEditGridView eGV;
        protected gsAbstractEditLabel aEL;
        protected string ValorAnterior = "";

        #region cZonasSINO

        /// <summary>
        /// theParent must be a Canvas, because it is cast twice. Its existing children are cleared
        /// and replaced by the new page, so this page is the only thing left on it.
        /// </summary>
        public cZonasSINO(Object theParent) : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("¿Trabaja con Zonas y Puestos?");
            pAP.FrameOwner = (System.Windows.Controls.Canvas)theParent;
            pAP.EndInit();
            // Parent becomes the page's content canvas, and the label and grid created later are
            // placed there.
            Parent = pAP._ContentCanvas;
            ((System.Windows.Controls.Canvas)theParent).Children.Clear();
            ((System.Windows.Controls.Canvas)theParent).Children.Add(pAP);
            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - ZONAS SI/NO";
            HelpMessage = "HELPZONASSINO";
        }

        public override bool? CreateLayout(string id)
        {
            // The order matters: CreateComponents creates eGV, CreateValores fills it, and
            // LoadSelection walks its items, so each step needs the one before. Items are added
            // and preselected between Freeze and UnFreeze.
            CreateComponents();
            eGV.Freeze();
            CreateValores();
            LoadSelection();
            eGV.UnFreeze();
            return true;
        }

        protected void CreateComponents()
        {
            // Anadimos el texto
            aEL = new gsAbstractEditLabel(Parent);
            aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
            aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90; 
            aEL.Parent = Parent;
            aEL.Caption = gsLanguaje.GetHelpString("INFOZONASSINO");
            aEL.CreateComponent();

            // Anadimos la GridView
            eGV = new gsAbstractEditGridView(Parent);
            eGV.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.SelectionONE;
            eGV.GridScrollerBarMode = pellaVo.gsEnum.gsGridViewScrollerBarModeEnum.FullNormal;
            eGV.Top = 220;
            eGV.Left = 212;
            eGV.Width = 600;
            eGV.Height = 250;
            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;
            eGV.GridCols = 2;
            eGV.GridRows = 1;
            eGV.Parent = Parent;
            eGV.ParentWindow = WindowParent;
            eGV.OnButtonsGridItemClick += eGV_OnButtonsGridItemClick;
            eGV.OnButtonsGridItemHoldClick += eGV_OnButtonsGridItemHoldClick;
            eGV.CreateComponent();

        }

        private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
        }
        
        protected void CreateValores()
        {
            // Creamos el valor SI
            gsGridViewItemButtonV2 Botones = new gsGridViewItemButtonV2();
            Botones.BeginInit();
            Botones.Width = 200;
            Botones.Height = 150;
            // The item codes "S" and "N" are the exact values written to and compared with the
            // ZONASSINO config entry.
            Botones.ItemCodigo = "S";
            Botones.ItemText = gsLanguaje.GetLanguajeString("Hay Zonas y Puestos de Consumo");
            Botones.ItemOrder = 0;
            Botones.ItemSelected = false;
            Botones.ItemImage = gsCore._SI;
            Botones.EndInit();
            eGV.AddItem(Botones);
            
            // Creamos el valor NO
            gsGridViewItemButtonV2 Botones1 = new gsGridViewItemButtonV2();
            Botones1.BeginInit();
            Botones1.Width = 200;
            Botones1.Height = 150;
            Botones1.ItemCodigo = "N";
            Botones1.ItemText = gsLanguaje.GetLanguajeString("NO hay Zonas y Puestos de Consumo");
            Botones1.ItemOrder = 1;
            Botones1.ItemSelected = false;
            Botones1.ItemImage = gsCore._NO;
            Botones1.EndInit();
            eGV.AddItem(Botones1);
        }

        /// <summary>
        /// Looks at the first selected item. If nothing was stored before (ValorAnterior is ""), it
        /// saves and allows closing. If the selection equals the stored value, it closes without
        /// saving. If it differs, it asks first. With no item selected it alerts and refuses.
        /// Example: the stored value is "S" and the user picks "N". The question appears: yes saves
        /// "N" and closes; no reselects "S" and stays.
        /// </summary>
        override public bool CanClose()
        {
            for (int e = 0; e < eGV.Items.Count; e++)
            {
                if (eGV.Items[e].ItemSelected == true)
                {
                    if (ValorAnterior == "")
                    {
                        if (SaveSelection())
                        {
                            ValorAnterior = eGV.Items[e].ItemCodigo;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (ValorAnterior != eGV.Items[e].ItemCodigo)
                        {
                            gsAbstractMessage AM = new gsAbstractMessage(WindowParent);
                            AM.Kind = pellaVo.gsMessage.MensajeKind.Custom;
                            AM.Message = gsLanguaje.GetLanguajeString("Ha cambiado la selección. ¿Desea guardar los cambios?");
                            AM.StackTrace = "";
                            // Run's result is compared with true, so both a false and a null
                            // answer fall into the branch that rejects the change.
                            if (AM.Run(WindowParent) == true)
                            {
                                if (SaveSelection())
                                {
                                    ValorAnterior = eGV.Items[e].ItemCodigo;
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Declining the change puts the grid back to the stored value
                                // before refusing to close, so the page again shows what is saved.
                                LoadSelection();
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached only when the loop finds no selected item.
            gsAbstractMessage AM2 = new gsAbstractMessage(WindowParent);
            AM2.Kind = pellaVo.gsMessage.MensajeKind.Alert;
            AM2.Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones.");
            AM2.StackTrace = "";
            AM2.Run(WindowParent);
            return false;
        }

        /// <summary>
        /// Selects the item whose code equals the stored value and clears all the others.
        /// ValorAnterior is updated only on a match, so an empty or unknown stored value leaves
        /// every item unselected and ValorAnterior unchanged.
        /// </summary>
        private void LoadSelection()
        {
            string Valor = gsConfigData.GetConfig("CLNT", "ZONASSINO");
            for (int e = 0; e < eGV.Items.Count; e++)
            {
                if (eGV.Items[e].ItemCodigo != Valor)
                {
                    eGV.Items[e].ItemSelected = false;
                }
                else
                {
                    eGV.Items[e].ItemSelected = true;
                    ValorAnterior = Valor;
                }
            }
        }

        /// <summary>
        /// Takes the code of the last selected item the loop meets, or "" when none is selected.
        /// The result of SetConfig decides whether CanClose lets the page close.
        /// </summary>
        private bool SaveSelection()
        {
            string Valor = "";
            for (int e = 0; e < eGV.Items.Count; e++)
            {
                if (eGV.Items[e].ItemSelected == true)
                {
                    Valor = eGV.Items[e].ItemCodigo;
                }
            }
            return gsConfigData.SetConfig("CLNT", "ZONASSINO", Valor);
        }

        /// <summary>
        /// The grid is disposed and released before the base close runs.
        /// </summary>
        public override void Close()
        {
            eGV.Dispose();
            eGV = null;
            base.Close();
        }
        #endregion
    }
}
