/*
 * Builds a device-configuration screen: a grid of fourteen device tiles, each keyed by a short
 * code such as "PRT" or "CO1", whose text shows the stored configuration for that code. A click on
 * a tile loads that code's stored device, opens the matching card dialog and, when the card
 * reports button 0 with every field filled, saves the card's config and refreshes the tile. A
 * hold-click opens a popup whose "DEL CONFIGURACION" entry deletes the stored configuration for
 * the held code. The window is disabled while a card or the popup is open. All reads and writes go
 * through static dDevices methods, chosen per code by three parallel switch statements.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using pellaVo;
using static pellaVo.gsEnum;
using pellaVo.WPF;
using pellaVo.Data;
using pellaVo.Nano;
using pellaVo.Abstract;
using gsCore = pellaVo.WPF.gsCore;

namespace EVTEREL
{
    /// <summary>
    /// Grid-kind screen that hosts its content inside a pAsistentePage. CreateLayout must run
    /// before any tile event can fire, and Close tears down the grid.
    /// </summary>
    public class cDevices: gsGenericData
    {
        /// <summary>
        /// Page wrapper that owns the caption and the content canvas this screen draws into. The
        /// constructor puts it into the caller's canvas.
        /// </summary>
        protected pAsistentePage pAP; 
        /// <summary>
        /// Tile grid created in CreateComponents. The click handlers, SetConfig refresh loops and
        /// Close all read it, so it is valid only between CreateLayout and Close.
        /// </summary>
        protected gsAbstractEditGridView eGV;
        /// <summary>
        /// Popup shown on hold-click. It is created in CreateLayout, and its PopupCodigo carries
        /// the held tile's code from the hold handler to the menu handler.
        /// </summary>
        private gsPopupMenu PopupDeviceHold;

        /// <summary>
        /// Passes null to the base and then sets Parent to the page's content canvas. theParent
        /// must be a Canvas, or the casts throw InvalidCastException. The canvas's existing
        /// children are cleared, so this screen replaces whatever was shown there.
        /// </summary>
        public cDevices(Object theParent) : base(null)
        {
            pAP = new pAsistentePage();
            pAP.BeginInit();
            pAP.Caption = gsLanguaje.GetLanguajeString("Configuración de los dispositivos");
            // The caption and owner are set between BeginInit and EndInit, so the page receives
            // them in one initialisation pass.
            pAP.FrameOwner = (Canvas)theParent;
            pAP.EndInit();
            // Every control created later (the grid in CreateComponents) is placed on this content
            // canvas, not on theParent itself.
            Parent = pAP._ContentCanvas;
            ((Canvas)theParent).Children.Clear();
            ((Canvas)theParent).Children.Add(pAP);

            // Marks this screen as a grid screen. The two help strings are a caption and a key
            // passed on to the base help handling, not text shown directly.
            gsGenericDataKind = gsGenericDataKindEnum.Grid;
            HelpCaption = "Ayuda - Configuración de los dispositivos";
            HelpMessage = "HELPDISPOSITIVOS";
        }

        /// <summary>
        /// Creates the grid, fills it with tiles and then creates the hold popup. It always returns
        /// true.
        /// </summary>
        public override bool? CreateLayout(String id)
        {
            CreateComponents();
            // Tiles are added between Freeze and UnFreeze, so the grid receives all fourteen
            // additions as one batch.
            eGV.Freeze();
            CreateButtons();
            eGV.UnFreeze();
            // The popup must exist before the first hold-click, because
            // eGV_OnButtonsGridItemHoldClick dereferences PopupDeviceHold without a null check.
            CreatePopupDeviceHold();

            return true;
        }
        /// <summary>
        /// Sizes the grid to 1000 by 500 at (13, 70), fixes it at 3 columns by 3 rows, wires both
        /// tile events and only then calls CreateComponent.
        /// </summary>
        protected void CreateComponents()
        {
            eGV = new gsAbstractEditGridView(Parent);
            eGV.Top = 70;
            eGV.Left = 13;
            eGV.Width = 1000;
            eGV.Height = 500;
            // With both flags false, the cells keep the size the grid computes from its rows and
            // columns.
            eGV.GridCellsCanIncreaseSize = false;
            eGV.GridCellsCanDecreaseSize = false;
            eGV.GridCols = 3;
            eGV.GridRows = 3;
            eGV.Parent = Parent;
            eGV.ParentWindow = WindowParent;
            // Both handlers receive the tile code as ButtonCodigo. The code is the only thing they
            // use to pick a device.
            eGV.OnButtonsGridItemClick += new gsAbstractEditGridView.ButtonsGridItemClick(eGV_OnButtonsGridItemClick);
            eGV.OnButtonsGridItemHoldClick += new gsAbstractEditGridView.ButtonsGridItemHoldClick(eGV_OnButtonsGridItemHoldClick);
            // Runs after every property and handler is set, so the component is built with the
            // final layout values.
            eGV.CreateComponent();
        }
        /// <summary>
        /// Disables the main window, records which tile was held, places the popup to the right of
        /// that tile and opens it. The window is re-enabled only in PopupDeviceHold_Closed, so
        /// every path that closes the popup must go through Closed.
        /// </summary>
        void eGV_OnButtonsGridItemHoldClick(object sender, string ButtonCodigo)
        {
            ((Window)WindowParent).IsEnabled = false;
            // The code and the sender are stored on the popup, because the menu-click handler
            // receives only the menu item code and reads the held tile's code back from here.
            PopupDeviceHold.PopupCodigo = ButtonCodigo;
            PopupDeviceHold.PopupObject = sender;
            gsCore.RepositionPopup(PopupDeviceHold, (UIElement)sender, gsCore.PopupAlignEnum.Right);
            PopupDeviceHold.IsOpen = true;
        }
        /// <summary>
        /// Opens the card dialog for the clicked tile's code. Every case follows the same order:
        /// disable the window, build the card from LoadDevice(code), Run(null), attach the code's
        /// save handler, RunDialog, then re-enable the window after RunDialog returns.
        /// </summary>
        void eGV_OnButtonsGridItemClick(object sender, string ButtonCodigo)
        {
            // A code that matches no case does nothing, and the window is never disabled for it.
            switch (ButtonCodigo)
            {
                case "VFD":
                    ((Window)WindowParent).IsEnabled = false;
                    // LoadDevice is called without IsDeviceConfigured, so the card receives
                    // whatever dDevices returns for an unconfigured device.
                    gsAbstractCardDeviceVFD card = new gsAbstractCardDeviceVFD(null, LoadDevice("VFD"));
                    card.Run(null);
                    // The handler is attached before RunDialog, so button presses made while the
                    // dialog runs reach gsAD_VFD_OnButtonClick.
                    card.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_VFD_OnButtonClick);
                    card.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "SCN":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDeviceSCN cardScn = new gsAbstractCardDeviceSCN(null, LoadDevice("SCN"));
                    cardScn.Run(null);
                    cardScn.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_SCN_OnButtonClick);
                    cardScn.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "SCA":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDeviceSCA cardSca = new gsAbstractCardDeviceSCA(null, LoadDevice("SCA"));
                    cardSca.Run(null);
                    cardSca.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_SCA_OnButtonClick);
                    cardSca.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "PRT":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardPrt = new gsAbstractCardDevicePRT(null, LoadDevice("PRT"));
                    cardPrt.Run(null);
                    cardPrt.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_PRT_OnButtonClick);
                    cardPrt.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "TEF":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDeviceTEF cardTef = new gsAbstractCardDeviceTEF(null, LoadDevice("TEF"));
                    cardTef.Run(null);
                    cardTef.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_TEF_OnButtonClick);
                    cardTef.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "DRA":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDeviceDRA cardDra = new gsAbstractCardDeviceDRA(null, LoadDevice("DRA"));
                    cardDra.Run(null);
                    cardDra.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_DRA_OnButtonClick);
                    cardDra.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "WAN":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDeviceWAN cardWan = new gsAbstractCardDeviceWAN(null, LoadDevice("WAN"));
                    cardWan.Run(null);
                    cardWan.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_WAN_OnButtonClick);
                    cardWan.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                // CO1 through CO6 reuse the PRT card type. This matches SaveDevice, which casts
                // their configs to gsDevicePRT.
                case "CO1":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardCo1 = new gsAbstractCardDevicePRT(null, LoadDevice("CO1"));
                    cardCo1.Run(null);
                    cardCo1.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_CO1_OnButtonClick);
                    cardCo1.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "CO2":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardCo2 = new gsAbstractCardDevicePRT(null, LoadDevice("CO2"));
                    cardCo2.Run(null);
                    cardCo2.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_CO2_OnButtonClick);
                    cardCo2.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "CO3":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardCo3 = new gsAbstractCardDevicePRT(null, LoadDevice("CO3"));
                    cardCo3.Run(null);
                    cardCo3.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_CO3_OnButtonClick);
                    cardCo3.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "CO4":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardCo4 = new gsAbstractCardDevicePRT(null, LoadDevice("CO4"));
                    cardCo4.Run(null);
                    cardCo4.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_CO4_OnButtonClick);
                    cardCo4.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "CO5":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardCo5 = new gsAbstractCardDevicePRT(null, LoadDevice("CO5"));
                    cardCo5.Run(null);
                    cardCo5.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_CO5_OnButtonClick);
                    cardCo5.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "CO6":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDevicePRT cardCo6 = new gsAbstractCardDevicePRT(null, LoadDevice("CO6"));
                    cardCo6.Run(null);
                    cardCo6.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_CO6_OnButtonClick);
                    cardCo6.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
                case "NNO":
                    ((Window)WindowParent).IsEnabled = false;
                    gsAbstractCardDeviceNNO cardNno = new gsAbstractCardDeviceNNO(null, LoadDevice("NNO"));
                    cardNno.Run(null);
                    cardNno.OnButtonClick += new gsAbstractCardDeviceGeneric.ButtonHandler(gsAD_NNO_OnButtonClick);
                    cardNno.RunDialog();
                    ((Window)WindowParent).IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Called by the card on a button press. For ButtonId 0 it validates with Filled, saves via
        /// SaveDevice("CO1", config) and refreshes the tile. For any other ButtonId it skips saving
        /// and only refreshes. A false return is given only when button 0 is pressed with empty
        /// fields.
        /// </summary>
        bool gsAD_CO1_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                // Filled is the card's own completeness check. Nothing is written when it is
                // false.
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    // GetCurrentConfig must return a gsDevicePRT for this code, or the cast in
                    // SaveDevice throws. Example: ButtonId 0 with all fields set gives Filled
                    // true, then SaveDevice calls dDevices.SaveDeviceCO1, and the loop below finds
                    // the "CO1" tile and calls SetConfig, which reloads from storage.
                    SaveDevice("CO1", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    // Shows an error message owned by WindowParent and returns false before the
                    // refresh loop, so the tile is left as it was.
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            // The tile is refreshed by reloading from storage, not from the card, so its text
            // reflects what was actually saved. Every tile whose code matches is refreshed.
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "CO1")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        /// <summary>
        /// Identical in flow to the CO1 handler. Only the code passed to SaveDevice and used to
        /// match the tile differs, and the two must stay equal for the right tile to refresh.
        /// </summary>
        bool gsAD_CO2_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("CO2", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "CO2")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_CO3_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("CO3", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "CO3")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_CO4_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("CO4", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "CO4")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_CO5_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("CO5", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "CO5")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_CO6_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("CO6", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "CO6")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        /// <summary>
        /// Same flow with code "WAN". SaveDevice casts the card's config to gsDeviceWAN.
        /// </summary>
        bool gsAD_WAN_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("WAN", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "WAN")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_DRA_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("DRA", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "DRA")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_TEF_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("TEF", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "TEF")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_PRT_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("PRT", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "PRT")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_SCA_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("SCA", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "SCA")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_SCN_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("SCN", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "SCN")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        bool gsAD_VFD_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("VFD", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "VFD")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }
        /// <summary>
        /// Same flow with code "NNO". Only Close reloads the stored "NNO" device into
        /// Device.DeviceNANO, so a change saved here takes effect when the screen closes.
        /// </summary>
        bool gsAD_NNO_OnButtonClick(object sender, int ButtonId)
        {
            if (ButtonId == 0)
            {
                if (((gsAbstractCardDeviceGeneric)sender).Filled())
                {
                    SaveDevice("NNO", ((gsAbstractCardDeviceGeneric)sender).GetCurrentConfig());
                }
                else
                {
                    new gsAbstractMessage(WindowParent) { Kind = gsMessage.MensajeKind.Error, Message = gsLanguaje.GetLanguajeString("Debe rellenar todos los valores."), StackTrace = "" }.Run(WindowParent);
                    return false;
                }
            }
            foreach (gsGridViewItemDevice dev in eGV.Items)
            {
                if (dev.ItemCodigo == "NNO")
                {
                    SetConfig(dev);
                }
            }
            return true;
        }

        /// <summary>
        /// Adds fourteen tiles with ItemOrder 0 through 13. Each tile gets its code, label and
        /// DeviceKind, and is filled from storage by SetConfig before EndInit and AddItem.
        /// </summary>
        protected void CreateButtons()
        {
            gsGridViewItemDevice gV_Imp_Tck = new gsGridViewItemDevice();
            gV_Imp_Tck.BeginInit();
            gV_Imp_Tck.ItemCodigo = "PRT";
            gV_Imp_Tck.ItemText = gsLanguaje.GetLanguajeString("Impresora de Tickets");
            gV_Imp_Tck.DeviceKind = DeviceKindEnum.PRT;
            gV_Imp_Tck.ItemOrder = 0;
            // SetConfig runs inside BeginInit/EndInit, so the tile's selected state and config
            // lines are set as part of its initialisation.
            SetConfig(gV_Imp_Tck);
            gV_Imp_Tck.EndInit();
            // The tile is added after EndInit. The IsEnabled changes at the end of the method
            // still apply, because they go through the same object reference.
            eGV.AddItem(gV_Imp_Tck);

            gsGridViewItemDevice gV_Caj_Reg = new gsGridViewItemDevice();
            gV_Caj_Reg.BeginInit();
            gV_Caj_Reg.ItemCodigo = "DRA";
            gV_Caj_Reg.ItemText = gsLanguaje.GetLanguajeString("Cajón Portamonedas");
            gV_Caj_Reg.DeviceKind = DeviceKindEnum.DRA;
            gV_Caj_Reg.ItemOrder = 1;
            SetConfig(gV_Caj_Reg);
            gV_Caj_Reg.EndInit();
            eGV.AddItem(gV_Caj_Reg);

            gsGridViewItemDevice gV_Vis = new gsGridViewItemDevice();
            gV_Vis.BeginInit();
            gV_Vis.ItemCodigo = "VFD";
            gV_Vis.ItemText = gsLanguaje.GetLanguajeString("Visor del Cliente");
            gV_Vis.DeviceKind = DeviceKindEnum.VFD;
            gV_Vis.ItemOrder = 2;
            SetConfig(gV_Vis);
            gV_Vis.EndInit();
            eGV.AddItem(gV_Vis);

            gsGridViewItemDevice gV_Esc = new gsGridViewItemDevice();
            gV_Esc.BeginInit();
            gV_Esc.ItemCodigo = "SCN";
            gV_Esc.ItemText = gsLanguaje.GetLanguajeString("Escáner de Códigos de Barra");
            gV_Esc.DeviceKind = DeviceKindEnum.SCN;
            gV_Esc.ItemOrder = 3;
            // Only SCN, TEF, WAN, CO1 through CO6 and NNO set IsEnabled explicitly. PRT, DRA, VFD
            // and SCA keep the tile's default.
            gV_Esc.IsEnabled = true;
            SetConfig(gV_Esc);
            gV_Esc.EndInit();
            eGV.AddItem(gV_Esc);

            gsGridViewItemDevice gV_Bal = new gsGridViewItemDevice();
            gV_Bal.BeginInit();
            gV_Bal.ItemCodigo = "SCA";
            gV_Bal.ItemText = gsLanguaje.GetLanguajeString("Balanza");
            gV_Bal.DeviceKind = DeviceKindEnum.SCA;
            gV_Bal.ItemOrder = 4;
            SetConfig(gV_Bal);
            gV_Bal.EndInit();
            eGV.AddItem(gV_Bal);

            gsGridViewItemDevice gV_Tpv = new gsGridViewItemDevice();
            gV_Tpv.BeginInit();
            gV_Tpv.ItemCodigo = "TEF";
            gV_Tpv.ItemText = gsLanguaje.GetLanguajeString("Terminal de Pago");
            gV_Tpv.DeviceKind = DeviceKindEnum.TEF;
            gV_Tpv.ItemOrder = 5;
            gV_Tpv.IsEnabled = true;
            SetConfig(gV_Tpv);
            gV_Tpv.EndInit();
            eGV.AddItem(gV_Tpv);

            gsGridViewItemDevice gV_Fidelizacion = new gsGridViewItemDevice();
            gV_Fidelizacion.BeginInit();
            gV_Fidelizacion.ItemCodigo = "WAN";
            gV_Fidelizacion.ItemText = gsLanguaje.GetLanguajeString("Lector de tarjetas cliente");
            gV_Fidelizacion.DeviceKind = DeviceKindEnum.WAN;
            gV_Fidelizacion.ItemOrder = 6;
            gV_Fidelizacion.IsEnabled = true;
            SetConfig(gV_Fidelizacion);
            gV_Fidelizacion.EndInit();
            eGV.AddItem(gV_Fidelizacion);

            gsGridViewItemDevice gV_Co1 = new gsGridViewItemDevice();
            gV_Co1.BeginInit();
            gV_Co1.ItemCodigo = "CO1";
            gV_Co1.ItemText = gsLanguaje.GetLanguajeString("Impresora en cocina 1");
            // CO1 through CO6 all use DeviceKindEnum.PRT, but each has its own code, so each is
            // stored, loaded and deleted separately.
            gV_Co1.DeviceKind = DeviceKindEnum.PRT;
            gV_Co1.ItemOrder = 7;
            gV_Co1.IsEnabled = true;
            SetConfig(gV_Co1);
            gV_Co1.EndInit();
            eGV.AddItem(gV_Co1);

            gsGridViewItemDevice gV_Co2 = new gsGridViewItemDevice();
            gV_Co2.BeginInit();
            gV_Co2.ItemCodigo = "CO2";
            gV_Co2.ItemText = gsLanguaje.GetLanguajeString("Impresora en cocina 2");
            gV_Co2.DeviceKind = DeviceKindEnum.PRT;
            gV_Co2.ItemOrder = 8;
            gV_Co2.IsEnabled = true;
            SetConfig(gV_Co2);
            gV_Co2.EndInit();
            eGV.AddItem(gV_Co2);

            gsGridViewItemDevice gV_Co3 = new gsGridViewItemDevice();
            gV_Co3.BeginInit();
            gV_Co3.ItemCodigo = "CO3";
            gV_Co3.ItemText = gsLanguaje.GetLanguajeString("Impresora en cocina 3");
            gV_Co3.DeviceKind = DeviceKindEnum.PRT;
            gV_Co3.ItemOrder = 9;
            gV_Co3.IsEnabled = true;
            SetConfig(gV_Co3);
            gV_Co3.EndInit();
            eGV.AddItem(gV_Co3);

            gsGridViewItemDevice gV_Co4 = new gsGridViewItemDevice();
            gV_Co4.BeginInit();
            gV_Co4.ItemCodigo = "CO4";
            gV_Co4.ItemText = gsLanguaje.GetLanguajeString("Impresora en cocina 4");
            gV_Co4.DeviceKind = DeviceKindEnum.PRT;
            gV_Co4.ItemOrder = 10;
            gV_Co4.IsEnabled = true;
            SetConfig(gV_Co4);
            gV_Co4.EndInit();
            eGV.AddItem(gV_Co4);

            gsGridViewItemDevice gV_Co5 = new gsGridViewItemDevice();
            gV_Co5.BeginInit();
            gV_Co5.ItemCodigo = "CO5";
            gV_Co5.ItemText = gsLanguaje.GetLanguajeString("Impresora en cocina 5");
            gV_Co5.DeviceKind = DeviceKindEnum.PRT;
            gV_Co5.ItemOrder = 11;
            gV_Co5.IsEnabled = true;
            SetConfig(gV_Co5);
            gV_Co5.EndInit();
            eGV.AddItem(gV_Co5);

            gsGridViewItemDevice gV_Co6 = new gsGridViewItemDevice();
            gV_Co6.BeginInit();
            gV_Co6.ItemCodigo = "CO6";
            gV_Co6.ItemText = gsLanguaje.GetLanguajeString("Impresora en cocina 6");
            gV_Co6.DeviceKind = DeviceKindEnum.PRT;
            gV_Co6.ItemOrder = 12;
            gV_Co6.IsEnabled = true;
            SetConfig(gV_Co6);
            gV_Co6.EndInit();
            eGV.AddItem(gV_Co6);

            gsGridViewItemDevice gV_Nno = new gsGridViewItemDevice();
            gV_Nno.BeginInit();
            gV_Nno.ItemCodigo = "NNO";
            gV_Nno.ItemText = gsLanguaje.GetLanguajeString("Punto de Acceso NANO");
            gV_Nno.DeviceKind = DeviceKindEnum.NNO;
            gV_Nno.ItemOrder = 13;
            gV_Nno.IsEnabled = true;
            SetConfig(gV_Nno);
            gV_Nno.EndInit();
            eGV.AddItem(gV_Nno);

            // When cCore._Version is 0, the WAN, CO1, CO2, CO3 and NNO tiles are disabled after
            // being added. CO4 through CO6 keep IsEnabled true.
            if (cCore._Version == 0)
            {
                gV_Fidelizacion.IsEnabled = false;
                gV_Co1.IsEnabled = false;
                gV_Co2.IsEnabled = false;
                gV_Co3.IsEnabled = false;
                gV_Nno.IsEnabled = false;
            }
        }
        protected void SetConfig(gsGridViewItemDevice de)
        {
            if (IsDeviceConfigured(de.ItemCodigo))
            {
                de.ItemSelected = true;
                // Loaded only after IsDeviceConfigured is true. The returned item is then
                // dereferenced through DeviceModel with no null check.
                pellaVo.Devices.gsBaseDevice item = LoadDevice(de.ItemCodigo);
                de.ConfigLine1 = item.DeviceModel.DeviceName;
                switch (item.DeviceModel.DeviceModelConnectionKind)
                {
                    case DeviceConnectionKindEnum.Serial:
                        // Joins the port and the baud value with a comma. For example, port "COM3"
                        // and a PortSpeed that BaudFromEnum maps to 9600 give "COM3,9600".
                        de.ConfigLine2 = item.Port + "," + gsEnum.BaudFromEnum(item.PortSpeed);
                        break;
                    case DeviceConnectionKindEnum.Keyboard:
                        de.ConfigLine2 = gsLanguaje.GetLanguajeString("Sin parámetros configurables");
                        break;
                    case DeviceConnectionKindEnum.USB:
                        de.ConfigLine2 = item.Port;
                        break;
                }
            } else
            {
                // The tile is cleared rather than left stale, which is how a deletion from the
                // popup shows up on the grid.
                de.ItemSelected = false;
                de.ConfigLine1 = "";
                de.ConfigLine2 = "";
            }
        }
        /// <summary>
        /// Maps a tile code to the matching dDevices check. Each of the fourteen codes has its own
        /// method, and unknown codes return false.
        /// </summary>
        protected bool IsDeviceConfigured(string dispokind)
        {
            switch (dispokind)
            {
                case "VFD":
                    return dDevices.IsDeviceConfiguredVFD();
                case "SCN":
                    return dDevices.IsDeviceConfiguredSCN();
                case "SCA":
                    return dDevices.IsDeviceConfiguredSCA();
                case "PRT":
                    return dDevices.IsDeviceConfiguredPRT();
                case "CO1":
                    return dDevices.IsDeviceConfiguredCO1();
                case "CO2":
                    return dDevices.IsDeviceConfiguredCO2();
                case "CO3":
                    return dDevices.IsDeviceConfiguredCO3();
                case "CO4":
                    return dDevices.IsDeviceConfiguredCO4();
                case "CO5":
                    return dDevices.IsDeviceConfiguredCO5();
                case "CO6":
                    return dDevices.IsDeviceConfiguredCO6();
                case "DRA":
                    return dDevices.IsDeviceConfiguredDRA();
                case "WAN":
                    return dDevices.IsDeviceConfiguredWAN();
                case "TEF":
                    return dDevices.IsDeviceConfiguredTEF();
                case "NNO":
                    return dDevices.IsDeviceConfiguredNNO();
                default: return false;
            }
        }
        /// <summary>
        /// Maps a tile code to the matching dDevices loader. The return type is the shared base
        /// device, so callers get the specific subtype behind gsBaseDevice.
        /// </summary>
        protected pellaVo.Devices.gsBaseDevice LoadDevice(string dispokind)
        {
            switch (dispokind)
            {
                case "VFD":
                    return dDevices.LoadDeviceVFD();
                case "SCA":
                    return dDevices.LoadDeviceSCA();
                case "SCN":
                    return dDevices.LoadDeviceSCN();
                case "PRT":
                    return dDevices.LoadDevicePRT();
                case "CO1":
                    return dDevices.LoadDeviceCO1();
                case "CO2":
                    return dDevices.LoadDeviceCO2();
                case "CO3":
                    return dDevices.LoadDeviceCO3();
                case "CO4":
                    return dDevices.LoadDeviceCO4();
                case "CO5":
                    return dDevices.LoadDeviceCO5();
                case "CO6":
                    return dDevices.LoadDeviceCO6();
                case "DRA":
                    return dDevices.LoadDeviceDRA();
                case "WAN":
                    return dDevices.LoadDeviceWAN();
                case "TEF":
                    return dDevices.LoadDeviceTEF();
                case "NNO":
                    return dDevices.LoadDeviceNNO();
                // An unknown code returns null. SetConfig never reaches this, because
                // IsDeviceConfigured returns false for the same codes.
                default: return null;
            }
        }
        /// <summary>
        /// Casts the untyped config to the stored type for the code and saves it. A config of the
        /// wrong type throws InvalidCastException, a null config passes the cast, and an unknown
        /// code saves nothing.
        /// </summary>
        protected void SaveDevice(string dispokind, object device)
        {
            switch (dispokind)
            {
                case "VFD":
                    dDevices.SaveDeviceVFD((pellaVo.Devices.gsDeviceVFD)device);
                    break;
                case "SCA":
                    dDevices.SaveDeviceSCA((pellaVo.Devices.gsDeviceSCA)device);
                    break;
                case "SCN":
                    dDevices.SaveDeviceSCN((pellaVo.Devices.gsDeviceSCN)device);
                    break;
                case "PRT":
                    dDevices.SaveDevicePRT((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "CO1":
                    // The six CO codes share gsDevicePRT as their stored type but each has its own
                    // save method, so each code keeps its own record.
                    dDevices.SaveDeviceCO1((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "CO2":
                    dDevices.SaveDeviceCO2((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "CO3":
                    dDevices.SaveDeviceCO3((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "CO4":
                    dDevices.SaveDeviceCO4((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "CO5":
                    dDevices.SaveDeviceCO5((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "CO6":
                    dDevices.SaveDeviceCO6((pellaVo.Devices.gsDevicePRT)device);
                    break;
                case "DRA":
                    dDevices.SaveDeviceDRA((pellaVo.Devices.gsDeviceDRA)device);
                    break;
                case "WAN":
                    dDevices.SaveDeviceWAN((pellaVo.Devices.gsDeviceWAN)device);
                    break;
                case "TEF":
                    dDevices.SaveDeviceTEF((pellaVo.Devices.gsDeviceTEF)device);
                    break;
                case "NNO":
                    dDevices.SaveDeviceNNO((pellaVo.Devices.gsDeviceNNO)device);
                    break;
            }
        }
        /// <summary>
        /// Removes the stored configuration for the code. The caller must call SetConfig on the
        /// matching tile afterwards to clear its display.
        /// </summary>
        protected void DeleteDevice(string codigo)
        {
            dDevices.DeleteDevice(codigo);
        }

        /// <summary>
        /// Builds a 220 by 100 popup with one column and three rows. Its items are added between
        /// Freeze and UnFreeze, and its click handler is wired at the end.
        /// </summary>
        private void CreatePopupDeviceHold()
        {
            PopupDeviceHold = new gsPopupMenu();
            // Closed is the only place the main window is re-enabled after a hold-click, so this
            // subscription must stay.
            PopupDeviceHold.Closed += new EventHandler(PopupDeviceHold_Closed);
            PopupDeviceHold.WindowWidth = 220;
            PopupDeviceHold.WindowHeight = 100;
            PopupDeviceHold.MenuCols = 1;
            PopupDeviceHold.MenuRows = 3;
            PopupDeviceHold.EndInit();
            PopupDeviceHold.Freeze();
            this.CreatePopupMenuPopupDeviceHold(214, 28, "DEL CONFIGURACION", 0, gsLanguaje.GetLanguajeString("Eliminar Configuración"));
            // This item uses code "6" and text "_". PopupDeviceHold_MenuItemClick has no case for
            // "6", so clicking it only closes the popup.
            this.CreatePopupMenuPopupDeviceHold(214, 28, "6", 5, "_");
            this.CreatePopupMenuPopupDeviceHold(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));
            PopupDeviceHold.UnFreeze();

            // With StaysOpen true, clicking outside does not close the popup. It closes when a
            // menu item is clicked, because the click handler sets IsOpen to false.
            PopupDeviceHold.StaysOpen = true;
            // Absolute placement lets gsCore.RepositionPopup set the position next to the held
            // tile.
            PopupDeviceHold.Placement = System.Windows.Controls.Primitives.PlacementMode.Absolute;
            PopupDeviceHold.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(PopupDeviceHold_MenuItemClick);
        }
        /// <summary>
        /// Creates one menu item of the given size, code, order and text, adds it to
        /// PopupDeviceHold and returns it. PopupDeviceHold must already exist.
        /// </summary>
        public gsGridViewItemMenu CreatePopupMenuPopupDeviceHold(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
        {
            gsGridViewItemMenu m = new gsGridViewItemMenu();
            m.BeginInit();
            m.Width = Width;
            m.Height = Height;
            m.ItemCodigo = ItemCodigo;
            m.ItemOrder = ItemOrder;
            m.ItemText = ItemText;
            m.EndInit();
            PopupDeviceHold.AddItem(m);
            return m;
        }
        /// <summary>
        /// Closes the popup first on every click, which in turn re-enables the window through
        /// Closed. Only "DEL CONFIGURACION" does more; "Salir" and "6" just close.
        /// </summary>
        void PopupDeviceHold_MenuItemClick(object sender, string codigo)
        {
            this.PopupDeviceHold.IsOpen = false;
            switch (codigo)
            {
                case "DEL CONFIGURACION":
                    // Deletes using the code saved by the hold handler, then refreshes every tile
                    // with that code. SetConfig now finds it unconfigured, so it unselects the
                    // tile and blanks its lines.
                    DeleteDevice(PopupDeviceHold.PopupCodigo);
                    foreach (gsGridViewItemDevice dev in eGV.Items)
                    {
                        if (dev.ItemCodigo == PopupDeviceHold.PopupCodigo)
                        {
                            SetConfig(dev);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Undoes the disable done in the hold handler and returns focus to the main view.
        /// </summary>
        void PopupDeviceHold_Closed(object sender, EventArgs e)
        {
            ((Window)WindowParent).IsEnabled = true;
            gsCore.FocusMain();
        }

        /// <summary>
        /// When cCore.VerifyRegistrationNano is true and a stored "NNO" device exists, it replaces
        /// Device.DeviceNANO and reopens the serial link before the grid is disposed and the base
        /// close runs.
        /// </summary>
        public override void Close()
        {
            if (cCore.VerifyRegistrationNano())
            {
                pellaVo.Devices.gsDeviceNNO deviceNNO = dDevices.LoadDeviceNNO();
                if (deviceNNO != null)
                {
                    // If a device is already assigned, its async work is ended and its serial port
                    // closed before the replacement, so the old connection is not left open while
                    // the new one opens.
                    if (Device.DeviceNANO != null)
                    {
                        cNano.EndAsync();
                        Device.CloseSerial();
                    }
                    Device.DeviceNANO = deviceNNO;
                    // An OpenSerial result of 0 shows an alert with no owner window and skips
                    // InitAsync. Any other result starts the async work for the new device.
                    if (Device.OpenSerial() == 0)
                    {
                        Nullable<bool> message = new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Alert, Message = gsLanguaje.GetLanguajeString("No se ha podido inicializar el dispositivo NANO."), StackTrace = "" }.Run(null);
                    }
                    else
                    {
                        cNano.InitAsync();
                    }
                }
            }
            // The grid is disposed and nulled before base.Close, so no handler may touch eGV after
            // this point.
            eGV.Dispose(); eGV = null;
            base.Close();
        }
    }
}
