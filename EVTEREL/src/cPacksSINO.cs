/*
 * Asks, on a pAsistentePage, whether there are articles of type Pack, and stores the code of the
 * chosen button in cCore.PACKSSINO. CreateLayout builds an explanatory label and a two-button
 * grid, adds the "S" and "N" buttons, and preselects the one matching the stored value. CanClose
 * refuses to leave the page until a button is selected. It writes the choice back only when it
 * differs from the value last loaded or saved, which is tracked in ValorAnterior. Close disposes
 * the grid.
 */
namespace EVTEREL
{
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Controls;
    using System.Windows;
    using pellaVo;
    using pellaVo.WPF;
    using pellaVo.Data;
    using pellaVo.Abstract;
    using pellaVo.Persistence;
    using gsCore = pellaVo.WPF.gsCore;

    public class cPacksSINO : gsGenericData
    {
        /// <summary>
        /// Host page; its _ContentCanvas becomes Parent, and the label and grid are created on that
        /// canvas.
        /// </summary>
        protected pAsistentePage pAP;
        /// <summary>
        /// The items' ItemSelected flags are the only record of the user's choice until CanClose
        /// saves it.
        /// </summary>
        protected gsAbstractEditGridView eGV;
        protected gsAbstractEditLabel aEL;
        /// <summary>
        /// Stays empty until LoadSelection finds a matching button or CanClose saves. While it is
        /// empty, CanClose saves whatever is selected.
        /// </summary>
        protected string ValorAnterior = "";

        public cPacksSINO(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("¿Trabaja con Packs de Artículos?");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            this.Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = gsEnum.gsGenericDataKindEnum.Grid;
            this.HelpCaption = "Ayuda - PACKS SI/NO";
            this.HelpMessage = "HELPPACKSSINO";
        }

        /// <summary>
        /// The order is required. The grid must exist before Freeze, and the buttons must be added
        /// before LoadSelection can mark one of them. UnFreeze then ends the section opened by
        /// Freeze. Always returns true.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            CreateComponents();
            eGV.Freeze();
            CreateValores();
            LoadSelection();
            eGV.UnFreeze();
            return true;
        }

        protected void CreateComponents()
        {
            // The label shows the help text INFOPACKSSINO above the grid, at top 70 against the
            // grid's 220, with a transparent background and border.
            aEL = new gsAbstractEditLabel(this.Parent);
            aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
            aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            aEL.Top = 70;
            aEL.Left = 212;
            aEL.Width = 600;
            aEL.Height = 90;
            aEL.Parent = this.Parent;
            aEL.Caption = gsLanguaje.GetHelpString("INFOPACKSSINO");
            aEL.CreateComponent();

            eGV = new gsAbstractEditGridView(this.Parent);
            // Two columns and one row with fixed cell sizes give room for exactly the two buttons
            // added by CreateValores, and no scroll bar is shown.
            eGV.ButtonsGridMode = gsEnum.ButtonsGridModeEnum.SelectionONE;
            eGV.GridScrollerBarMode = gsEnum.gsGridViewScrollerBarModeEnum.None;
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
            eGV.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
            eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);
            eGV.CreateComponent();
        }

        private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
        }

        private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
        }

        /// <summary>
        /// Adds the "S" button with order 0 and the "N" button with order 1, both unselected. These
        /// codes are the values that end up in cCore.PACKSSINO.
        /// </summary>
        protected void CreateValores()
        {
            gsGridViewItemButtonV2 tButton;
            tButton = new gsGridViewItemButtonV2();
            tButton.BeginInit();
            tButton.Width = 200;
            tButton.Height = 150;
            tButton.ItemCodigo = "S";
            tButton.ItemText = gsLanguaje.GetLanguajeString("Hay artículos de tipo Pack");
            tButton.ItemOrder = 0;
            tButton.ItemSelected = false;
            tButton.ItemImage = gsCore._SI;
            tButton.EndInit();
            eGV.AddItem(tButton);

            tButton = new gsGridViewItemButtonV2();
            tButton.BeginInit();
            tButton.Width = 200;
            tButton.Height = 150;
            tButton.ItemCodigo = "N";
            tButton.ItemText = gsLanguaje.GetLanguajeString("NO hay artículos de tipo Pack");
            tButton.ItemOrder = 1;
            tButton.ItemSelected = false;
            tButton.ItemImage = gsCore._NO;
            tButton.EndInit();
            eGV.AddItem(tButton);
        }

        /// <summary>
        /// Returns at the first selected button. Example: "N" was loaded and the user picks "S".
        /// ValorAnterior "N" differs, so SaveSelection runs, ValorAnterior becomes "S" and the page
        /// may close. Picking "N" instead returns true without saving. With no button selected, it
        /// shows an error message and returns false, so the page stays open.
        /// </summary>
        public override bool CanClose()
        {
            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected == true)
                {
                    if (ValorAnterior == "")
                    {
                        if (SaveSelection() == true)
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
                            if (SaveSelection() == true)
                            {
                                ValorAnterior = eGV.Items[i].ItemCodigo;
                                return true;
                            }
                            else
                                return false;
                        }

                        return true;
                    }
                }
            }

            new gsAbstractMessage(this.WindowParent)
            {
                Kind = gsMessage.MensajeKind.Error,
                Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones."),
                StackTrace = ""
            }.Run(this.WindowParent);
            return false;
        }

        private void LoadSelection()
        {
            // Selects the button whose code equals the stored value and clears the rest. If the
            // stored value is neither "S" nor "N", no button is selected and ValorAnterior keeps
            // its previous value.
            string tSelected = cCore.PACKSSINO;

            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemCodigo != tSelected)
                {
                    eGV.Items[i].ItemSelected = false;
                }
                else
                {
                    eGV.Items[i].ItemSelected = true;
                    ValorAnterior = tSelected;
                }
            }
        }

        /// <summary>
        /// Stores the code of the selected button. If several were selected, the last one in item
        /// order wins. With none selected it stores an empty string, but CanClose only calls this
        /// when a selection exists.
        /// </summary>
        private bool SaveSelection()
        {
            string tSelected = "";

            for (int i = 0; i < eGV.Items.Count; i++)
            {
                if (eGV.Items[i].ItemSelected == true)
                {
                    tSelected = eGV.Items[i].ItemCodigo;
                }
            }

            cCore.PACKSSINO = tSelected;

            return true;
        }

        /// <summary>
        /// Disposes the grid and sets eGV to null before the base close. CanClose reads eGV, so it
        /// must not run after Close.
        /// </summary>
        public override void Close()
        {
            eGV.Dispose();
            eGV = null;
            base.Close();
        }
    }
}
