/*
 * Shows a wizard page that asks whether articles use classifications, and stores the answer "S" or
 * "N" in cCore.CLASIFICACIONESSINO. The constructor builds the page inside the given Canvas.
 * CreateLayout then builds a caption label and a two-button grid, and marks the button matching
 * the stored value. CanClose acts as the gate when leaving the page: it insists on a selection,
 * saves through SaveSelection only when nothing was stored before or the choice changed, and then
 * records the saved code in ValorAnterior.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using System.Windows.Media;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Controls;
using gsCore = pellaVo.WPF.gsCore;
namespace EVTEREL
{
    public class cPropiedadesSINO : gsGenericData
    {
        protected pAsistentePage pAP;

        protected gsAbstractEditGridView eGV;
        protected gsAbstractEditLabel aEL;
        /// <summary>
        /// Code last loaded or saved. While it is empty, CanClose saves whatever is selected
        /// without comparing.
        /// </summary>
        protected string ValorAnterior = "";

        /// <summary>
        /// theParent must be a Canvas, since both casts throw otherwise. Its children are cleared
        /// and replaced by the page, and Parent is redirected to the page's content canvas so that
        /// every component created later lands inside the page.
        /// </summary>
        public cPropiedadesSINO(object theParent)
            : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("¿Trabaja con Clasificaciones por Artículo?");
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();

            base.Parent = pAP._ContentCanvas;

            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            this.gsGenericDataKind = pellaVo.gsEnum.gsGenericDataKindEnum.Grid;

            HelpCaption = "Ayuda - CLASIFICACIONES SI/NO";
            HelpMessage = "HELPCLASIFICACIONESSINO";
        }

        #region Create Layout

        /// <summary>
        /// Order matters: the grid must exist before CreateValores adds items and before
        /// LoadSelection reads them. The item changes are wrapped in Freeze/UnFreeze. This method
        /// always returns true.
        /// </summary>
        public override bool? CreateLayout(string id)
        {
            this.CreateComponents();
            this.eGV.Freeze();
            this.CreateValores();
            this.LoadSelection();
            this.eGV.UnFreeze();

            return true;
        }

        protected void CreateComponents()
        {

            //Creo el LABEL del Campo
            this.aEL = new gsAbstractEditLabel(this.Parent);
            this.aEL.ElementBackground = new SolidColorBrush(Colors.Transparent);
            this.aEL.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            this.aEL.Top = 70;
            this.aEL.Left = 212;
            this.aEL.Width = 600;
            this.aEL.Height = 90;
            this.aEL.Parent = this.Parent;
            this.aEL.Caption = gsLanguaje.GetHelpString("INFOCLASIFICACIONESSINO");
            this.aEL.CreateComponent();

            //Creo el EditGirdView y cargo los datos
            this.eGV = new gsAbstractEditGridView(this.Parent);
            this.eGV.ButtonsGridMode = pellaVo.gsEnum.ButtonsGridModeEnum.SelectionONE;
            this.eGV.GridScrollerBarMode = pellaVo.gsEnum.gsGridViewScrollerBarModeEnum.LitleV;
            this.eGV.Top = 220;
            this.eGV.Left = 212;
            this.eGV.Width = 600;
            this.eGV.Height = 250;
            this.eGV.GridCellsCanIncreaseSize = false;
            this.eGV.GridCellsCanDecreaseSize = false;
            // Two columns by one row, one cell for each of the two buttons added in CreateValores.
            this.eGV.GridCols = 2;
            this.eGV.GridRows = 1;
            this.eGV.Parent = this.Parent;
            this.eGV.ParentWindow = this.WindowParent;
            this.eGV.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(this.eGV_OnButtonsGridItemClick);
            this.eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(this.eGV_OnButtonsGridItemHoldClick);
            this.eGV.CreateComponent();
         }

        private void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {

        }

        private void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {

        }

        protected void CreateValores()
        {
            gsGridViewItemButtonV2  Button_1 = new gsGridViewItemButtonV2();
            Button_1.BeginInit();
            Button_1.Width = 200;
            Button_1.Height = 150;
            // ItemCodigo is the value persisted and compared; ItemText is only the translated
            // label.
            Button_1.ItemCodigo = "S";
            Button_1.ItemText = gsLanguaje.GetLanguajeString("Los artículos tienen clasficiaciones");
            Button_1.ItemOrder = 0;
            Button_1.ItemSelected = false;
            Button_1.ItemImage = gsCore._SI;
            Button_1.EndInit();
            eGV.AddItem(Button_1);

            gsGridViewItemButtonV2 Button_2 = new gsGridViewItemButtonV2();
            Button_2.BeginInit();
            Button_2.Width = 200;
            Button_2.Height = 150;
            Button_2.ItemCodigo = "N";
            Button_2.ItemText = gsLanguaje.GetLanguajeString("Los artículos NO tienen clasificaciones");
            Button_2.ItemOrder = 1;
            Button_2.ItemSelected = false;
            Button_2.ItemImage = gsCore._NO;
            Button_2.EndInit();
            eGV.AddItem(Button_2);
        }

 

        #endregion

        #region Validation and Save

        /// <summary>
        /// Acts on the first selected item found. Example: stored "S", user picks "N":
        /// ValorAnterior "S" differs, SaveSelection runs, ValorAnterior becomes "N" and the method
        /// returns true. If the user picks "S" again, nothing is saved and it still returns true.
        /// </summary>
        public override bool CanClose()
        {
            for (int i = 0; i < eGV.Items.Count; i++)
                if (eGV.Items[i].ItemSelected == true)
                {
                    //Si para el disparo y por lo tanto se inicializa el articulo, no se pregunta y se guarda en todo momento
                    if (this.ValorAnterior == "")
                        if (this.SaveSelection())
                        {
                            this.ValorAnterior = eGV.Items[i].ItemCodigo;
                            return true;
                        }
                        else
                            return false;
                    
                    //Aquí quiere decir que ya hay un valor y por lo tanto se comprueba que es diferente y se guarda
                    if (this.ValorAnterior != eGV.Items[i].ItemCodigo)
                    {
                        if (this.SaveSelection())
                        {
                            this.ValorAnterior = eGV.Items[i].ItemCodigo;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return true;
                }
            // Reached only when no item is selected; the alert is shown and false keeps the page
            // open.
            gsAbstractMessage gsaMensaje = new gsAbstractMessage(this.WindowParent);
            gsaMensaje.Kind = pellaVo.gsMessage.MensajeKind.Alert;
            gsaMensaje.Message = gsLanguaje.GetLanguajeString("Debe seleccionar primero una de las opciones.");
            gsaMensaje.StackTrace = "";
            gsaMensaje.Run(this.WindowParent);
            return false;
        }

        /// <summary>
        /// Selects the item whose code equals the stored value and deselects the rest. If the
        /// stored value matches neither "S" nor "N", nothing is selected and ValorAnterior keeps
        /// its previous value.
        /// </summary>
        private void LoadSelection()
        {
            string Valor = cCore.CLASIFICACIONESSINO;
            for (int i = 0; i < eGV.Items.Count; i++)
                if (eGV.Items[i].ItemCodigo != Valor)
                    eGV.Items[i].ItemSelected = false;
                else
                {
                    eGV.Items[i].ItemSelected = true;
                    ValorAnterior = Valor;
                }
        }

        /// <summary>
        /// Takes the code of the last selected item, or "" if none is selected, writes it to cCore,
        /// and always returns true.
        /// </summary>
        private bool SaveSelection()
        {
            string Valor = "";
            for (int i = 0; i < eGV.Items.Count; i++)
                if (eGV.Items[i].ItemSelected)
                    Valor = eGV.Items[i].ItemCodigo;

            cCore.CLASIFICACIONESSINO = Valor;
            return true;
        }

        /// <summary>
        /// eGV is null after this, so nothing that touches the grid may run after Close.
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
