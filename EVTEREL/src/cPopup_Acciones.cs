/*
 * A popup card showing a 2×3 grid of command buttons (drawer, reprint, cash movement, proforma,
 * fiche repas, gift ticket) on the parent canvas. Each button carries a string code from "0" to
 * "5" that the shared click handler turns into action id 10 to 15. It passes that id through
 * TheCard_OnButtonClick, which raises the public ButtonClick event, frees resources and
 * force-closes the card. Ids 0 and 1 from the card's own buttons also raise the event and clean
 * up, while id 2 only toggles the virtual keyboard. Callers subscribe to ButtonClick to learn
 * which action was chosen.
 */
using pellaVo;
using pellaVo.Abstract;
using pellaVo.Data;
using static pellaVo.gsEnum;
using pellaVo.Persistence;
using pellaVo.WPF;
using System.Windows;
using System.Windows.Media;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Ventana emergente de acciones.
    /// </summary>
    public class cPopup_Acciones : gsGenericData
    {
        #region protected declarations

        /// <summary>
        /// Command buttons created in ManuallyCreateComponents; every one shares the same click
        /// handler and is told apart only by its ItemCodigo.
        /// </summary>
        protected gsGridViewItemCommandV2 _ContentButtonOpen;

        protected gsGridViewItemCommandV2 _ContentButtonReimprimir;

        protected gsGridViewItemCommandV2 _ContentButtonAddMovimiento;

        /// <summary>
        /// Always built and subscribed, but only placed on the canvas when cCore.IsRegionFrancia()
        /// is true.
        /// </summary>
        protected gsGridViewItemCommandV2 _ContentButtonFicheRepas;

        protected gsGridViewItemCommandV2 _ContentButtonProforma;

        protected gsGridViewItemCommandV2 _ContentButtonRegalo;

        #endregion Protected declarations

        /// <summary>
        /// Constructor clase.
        /// </summary>
        public cPopup_Acciones(object theParent)
            : base(null)
        {
            // The base is constructed with null; the caller's object is kept only in WindowParent.
            WindowParent = theParent;
            // Grid kind tells the base this card is a grid-style data window rather than a field
            // form.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "";
            HelpMessage = "";

            // Ajustamos el tamaño de la ventana
            CardHeight = 280;
            // Two rows of 90x60 buttons at tops 75 and 155 and lefts 20, 130 and 240 fit this
            // size: the rightmost ends at 240+90=330 < 360, and the lower row ends at 155+60=215 <
            // 280.
            CardWidth = 360;
        }

        /// <summary>
        /// This override and the next three only delegate to the base and add no behavior of their
        /// own.
        /// </summary>
        protected override void CreateFields()
        {
            base.CreateFields();
        }

        protected override void CreateDataConnection()
        {
            base.CreateDataConnection();
        }

        protected override void CreateActions()
        {
            base.CreateActions();
        }

        protected override void CreateToolBar()
        {
            base.CreateToolBar();
        }

        /// <summary>
        /// Génera los controladores que no son availables desde el diseñador.
        /// </summary>
        protected override void ManuallyCreateComponents()
        {
            // Base components are created first; every button below is added to Parent cast to
            // Canvas, so a Parent that is not a Canvas makes that cast throw InvalidCastException.
            base.ManuallyCreateComponents();

            #region Boton cajon

            // Drawer button, top row left; the handler is attached before initialization so the
            // button is live as soon as it is on the canvas.
            _ContentButtonOpen = new gsGridViewItemCommandV2();
            _ContentButtonOpen.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_OnButtonsGridItemsClick);

            // BeginInit/EndInit bracket the property settings so they are applied together.
            _ContentButtonOpen.BeginInit();
            _ContentButtonOpen.Width = 90;
            _ContentButtonOpen.Height = 60;
            _ContentButtonOpen.ItemSelected = false;
            // Transparent brushes, zero padding, zero thickness and square corners leave only the
            // image and text visible.
            _ContentButtonOpen.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonOpen.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonOpen.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonOpen.ElementBorderPadding = new Thickness(0);
            _ContentButtonOpen.ElementBorderThickness = new Thickness(0);
            _ContentButtonOpen.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // Code "0" is mapped to action id 10 by _ContentButton_OnButtonsGridItemsClick.
            _ContentButtonOpen.ItemCodigo = "0";
            _ContentButtonOpen.ItemImage = gsCore.Command_Cajon;
            _ContentButtonOpen.ItemText = gsLanguaje.GetLanguajeString("Cajón");
            _ContentButtonOpen.EndInit();

            // Places the button at left 20, top 75 on the parent canvas before it is added.
            PosicionaLeftTop(_ContentButtonOpen, 20, 75);
            ((System.Windows.Controls.Canvas)Parent).Children.Add(_ContentButtonOpen);

            #endregion Boton cajon

            #region Boton reimprimir

            // Reprint button, top row middle (left 130).
            _ContentButtonReimprimir = new gsGridViewItemCommandV2();
            _ContentButtonReimprimir.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_OnButtonsGridItemsClick);

            _ContentButtonReimprimir.BeginInit();
            _ContentButtonReimprimir.Width = 90;
            _ContentButtonReimprimir.Height = 60;
            _ContentButtonReimprimir.ItemSelected = false;
            _ContentButtonReimprimir.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonReimprimir.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonReimprimir.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonReimprimir.ElementBorderPadding = new Thickness(0);
            _ContentButtonReimprimir.ElementBorderThickness = new Thickness(0);
            _ContentButtonReimprimir.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // Code "1" maps to id 11; this button uses the same image as the gift ticket button.
            _ContentButtonReimprimir.ItemCodigo = "1";
            _ContentButtonReimprimir.ItemImage = gsCore.Command_Finalizar;
            _ContentButtonReimprimir.ItemText = gsLanguaje.GetLanguajeString("Reimprimir");
            _ContentButtonReimprimir.EndInit();

            PosicionaLeftTop(_ContentButtonReimprimir, 130, 75);
            ((System.Windows.Controls.Canvas)Parent).Children.Add(_ContentButtonReimprimir);

            #endregion Boton reimprimir

            #region Boton add movimiento

            // Cash movement button, top row right (left 240).
            _ContentButtonAddMovimiento = new gsGridViewItemCommandV2();
            _ContentButtonAddMovimiento.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_OnButtonsGridItemsClick);

            _ContentButtonAddMovimiento.BeginInit();
            _ContentButtonAddMovimiento.Width = 90;
            _ContentButtonAddMovimiento.Height = 60;
            _ContentButtonAddMovimiento.ItemSelected = false;
            _ContentButtonAddMovimiento.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonAddMovimiento.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonAddMovimiento.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonAddMovimiento.ElementBorderPadding = new Thickness(0);
            _ContentButtonAddMovimiento.ElementBorderThickness = new Thickness(0);
            _ContentButtonAddMovimiento.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // Code "2" maps to id 12.
            _ContentButtonAddMovimiento.ItemCodigo = "2";
            _ContentButtonAddMovimiento.ItemImage = gsCore.Command_Caja;
            _ContentButtonAddMovimiento.ItemText = gsLanguaje.GetLanguajeString("Mov. Caja");
            _ContentButtonAddMovimiento.EndInit();

            PosicionaLeftTop(_ContentButtonAddMovimiento, 240, 75);
            ((System.Windows.Controls.Canvas)Parent).Children.Add(_ContentButtonAddMovimiento);

            #endregion Boton add movimiento

            #region Boton proforma

            // Proforma button, bottom row left (top 155).
            _ContentButtonProforma = new gsGridViewItemCommandV2();
            _ContentButtonProforma.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_OnButtonsGridItemsClick);

            _ContentButtonProforma.BeginInit();
            _ContentButtonProforma.Width = 90;
            _ContentButtonProforma.Height = 60;
            _ContentButtonProforma.ItemSelected = false;
            _ContentButtonProforma.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonProforma.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonProforma.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonProforma.ElementBorderPadding = new Thickness(0);
            _ContentButtonProforma.ElementBorderThickness = new Thickness(0);
            _ContentButtonProforma.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // Proforma carries code "4" while the fiche repas button carries "3", so codes follow
            // action ids, not screen order; "4" maps to id 14.
            _ContentButtonProforma.ItemCodigo = "4";
            _ContentButtonProforma.ItemImage = gsCore.Command_Proforma;
            _ContentButtonProforma.ItemText = gsLanguaje.GetLanguajeString("Proforma");
            _ContentButtonProforma.EndInit();

            PosicionaLeftTop(_ContentButtonProforma, 20, 155);
            ((System.Windows.Controls.Canvas)Parent).Children.Add(_ContentButtonProforma);

            #endregion Boton proforma

            #region Boton fiche repas

            // Fiche repas button, bottom row middle.
            _ContentButtonFicheRepas = new gsGridViewItemCommandV2();
            _ContentButtonFicheRepas.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_OnButtonsGridItemsClick);

            _ContentButtonFicheRepas.BeginInit();
            _ContentButtonFicheRepas.Width = 90;
            _ContentButtonFicheRepas.Height = 60;
            _ContentButtonFicheRepas.ItemSelected = false;
            _ContentButtonFicheRepas.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonFicheRepas.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonFicheRepas.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonFicheRepas.ElementBorderPadding = new Thickness(0);
            _ContentButtonFicheRepas.ElementBorderThickness = new Thickness(0);
            _ContentButtonFicheRepas.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // Code "3" maps to id 13.
            _ContentButtonFicheRepas.ItemCodigo = "3";
            _ContentButtonFicheRepas.ItemImage = gsCore.Command_Plantilla;
            _ContentButtonFicheRepas.ItemText = gsLanguaje.GetLanguajeString("Fiche Repas");
            _ContentButtonFicheRepas.EndInit();

            PosicionaLeftTop(_ContentButtonFicheRepas, 130, 155);
            // Outside the France region the button is positioned but never added, leaving the
            // bottom-middle slot empty; its handler stays attached but cannot fire from screen.
            if (cCore.IsRegionFrancia())
            {
                ((System.Windows.Controls.Canvas)Parent).Children.Add(_ContentButtonFicheRepas);
            }

            #endregion Boton fiche repas

            #region Boton ticket regalo

            // Gift ticket button, bottom row right.
            _ContentButtonRegalo = new gsGridViewItemCommandV2();
            _ContentButtonRegalo.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(_ContentButton_OnButtonsGridItemsClick);

            _ContentButtonRegalo.BeginInit();
            _ContentButtonRegalo.Width = 90;
            _ContentButtonRegalo.Height = 60;
            _ContentButtonRegalo.ItemSelected = false;
            _ContentButtonRegalo.ElementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentButtonRegalo.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
            _ContentButtonRegalo.ElementBorderCornerRadius = new CornerRadius(0);
            _ContentButtonRegalo.ElementBorderPadding = new Thickness(0);
            _ContentButtonRegalo.ElementBorderThickness = new Thickness(0);
            _ContentButtonRegalo.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
            // Code "5" maps to id 15.
            _ContentButtonRegalo.ItemCodigo = "5";
            _ContentButtonRegalo.ItemImage = gsCore.Command_Finalizar;
            _ContentButtonRegalo.ItemText = gsLanguaje.GetLanguajeString("Ticket Regalo");
            _ContentButtonRegalo.EndInit();

            PosicionaLeftTop(_ContentButtonRegalo, 240, 155);
            ((System.Windows.Controls.Canvas)Parent).Children.Add(_ContentButtonRegalo);

            #endregion Boton ticket regalo

            #region End

            // Hides the card's first button (index 0) by visibility only, so it still takes its
            // layout space.
            TheCard.TheButtons[0].Visibility = Visibility.Hidden;

            // The keyboard button is removed too, leaving the grid buttons as the main way to act
            // on this card.
            TheCard.HideKeyboardButton();
            #endregion End
        }

        /// <summary>
        /// Evento click botón local.
        /// </summary>
        void _ContentButton_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
        {
            // Each code becomes 10 plus its digit ("0" → 10 … "5" → 15); any other code is
            // ignored. All of these ids fall into the default branch of TheCard_OnButtonClick, so
            // one grid click raises ButtonClick and closes the card.
            switch (ButtonCodigo)
            {
                case "0":
                    TheCard_OnButtonClick(this,10);
                    break;
                case "1":
                    TheCard_OnButtonClick(this, 11);
                    break;
                case "2":
                    TheCard_OnButtonClick(this, 12);
                    break;
                case "3":
                    TheCard_OnButtonClick(this, 13);
                    break;
                case "4":
                    TheCard_OnButtonClick(this, 14);
                    break;
                case "5":
                    TheCard_OnButtonClick(this, 15);
                    break;
            }
        }

        /// <summary>
        /// Destruye los controles que se han generado de forma manual.
        /// </summary>
        protected override void ManuallyDestroyComponents()
        {
            // Only these two button references are cleared here before the base teardown runs.
            _ContentButtonOpen = null;
            _ContentButtonReimprimir = null;

            base.ManuallyDestroyComponents();
        }

        /// <summary>
        /// Eventos que generan los botones de la parte de debajo de la ventana cuando son pulsados.
        /// </summary>
        protected override bool TheCard_OnButtonClick(object sender, int ButtonId)
        {
            // Always returns true. Ids 0 and 1 notify and clean up without ForceClose, id 2 only
            // toggles the keyboard, and every other id notifies, cleans up and force-closes.
            switch (ButtonId)
            {
                //Finalizar
                case 0:
                    // Subscribers run before CleanUpResources, so they act while the card's
                    // resources still exist.
                    OnButtonClick(0, "");
                    CleanUpResources();
                    return true;

                //Finalizar
                case 1:

                    OnButtonClick(1, "");
                    CleanUpResources();
                    return true;

                case 2:
                    // Toggles by reading the current Visible state: a visible keyboard is hidden,
                    // a hidden one is shown.
                    if (gsAbstractCommon.gsaVK.Visible)
                    {
                        gsAbstractCommon.gsaVK.Hide();
                    }
                    else
                    {
                        gsAbstractCommon.gsaVK.Show();

                    }
                    // The keyboard toggle neither raises ButtonClick nor closes the card.
                    return true;
                default:
                    // Reached by ids 10–15 from the grid buttons and by any other id not matched
                    // above; the subscriber's return value is ignored.
                    OnButtonClick(ButtonId, "");
                    CleanUpResources();
                    // Closes the card after cleanup, unlike the id 0 and id 1 branches.
                    TheCard.ForceClose(true);
                    return true;
            }
        }

        /// <summary>
        /// Declaración genérica de un evento.
        /// </summary>
        public delegate bool ButtonClickHandler(object sender, int ButtonId, string cliente);

        /// <summary>
        /// Definición de un evento.
        /// </summary>
        public event ButtonClickHandler ButtonClick;

        /// <summary>
        /// Ejecución del evento asociado a la clase.
        /// </summary>
        protected bool OnButtonClick(int ButtonId, string cliente)
        {
            // With no subscriber nothing is raised and false is returned.
            if (ButtonClick == null)
            {
                return false;
            }

            // The cliente argument is always "" from this class; with several subscribers, the
            // multicast delegate returns the last subscriber's result.
            return ButtonClick(this, ButtonId, cliente);
        }
    }

}
