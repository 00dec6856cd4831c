/*
 * Configuration card for a receipt printer: the device kind is fixed to PRT, and the two
 * test-button overrides print a sample receipt to check the connection. Each test loads a
 * character table and a test template into a TemplateManager, then builds a CustomPrinterEngine
 * for the device's port. A serial connection passes the stored speed, parity, bits and stop bits;
 * any other connection passes the port alone. The engine prints an empty ReceiptData, then the
 * device port is closed and disposed. Layout and style defer to the base class only once the
 * component is initialized.
 */
using CustomPrinterLib;
using pellaVo.Devices;
using InterchangeDataLib;
using System.Windows;
using System.Windows.Controls;

namespace pellaVo.WPF
{
    public class gsWindowCardDevicePRT : gsWindowCardDeviceGeneric
    {
        #region Constructores a nivel de componente
        /// <summary>
        /// Constructor
        /// </summary>
        public gsWindowCardDevicePRT() : base()
        {
            DeviceKind = gsEnum.DeviceKindEnum.PRT;
            TheDevice = new gsDevicePRT();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public gsWindowCardDevicePRT(object _TheCallerForm)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.PRT;
            TheDevice = new gsDevicePRT();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public gsWindowCardDevicePRT(object _TheCallerForm, object _theDevice)
            : base(_TheCallerForm)
        {
            DeviceKind = gsEnum.DeviceKindEnum.PRT;

            // A supplied device is cast to gsBaseDevice, so an object of another type throws
            // InvalidCastException; null falls back to a new gsDevicePRT.
            if (_theDevice != null)
                TheDevice = (gsBaseDevice)_theDevice;
            else
                TheDevice = new gsDevicePRT();
        }
        #endregion

        /// <summary>
        /// Inicialización del layout del control
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
                base.InitializeLayout();
        }
        /// <summary>
        /// Inicializacion del estilo del control
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
                base.InitializeStyle();
        }

        #region Functions
        /// <summary>
        /// Imprime una etiqueta de prueba
        /// </summary>
        public override void _PanelSerie_OnButtonTestClick(object sender)
        {
            if (TheDevice != null)
            {
                TemplateManager theDataManager = null;
                ReceiptData dataToPrint;
                string lbl_Test = "PruebaReceipt";

                theDataManager = new TemplateManager();
                theDataManager.Init(@"xml\InternationalChars.xml");
                // The serial test picks the template by the printer's command length: "60" uses
                // xml\Test.xml and any other value the version in the 57mm folder. The cast
                // requires TheDevice to be a gsDevicePRT.
                if (((gsDevicePRT)TheDevice).Get_Command_Length() == "60")
                    theDataManager.LoadTemplate(@"xml\Test.xml", "ES", lbl_Test);
                else
                    theDataManager.LoadTemplate(@"xml\57mm\Test.xml", "ES", lbl_Test);

                // Nothing is filled into the receipt data, so what prints depends on the template
                // loaded under PruebaReceipt for "ES".
                dataToPrint = new ReceiptData();

                CustomPrinterEngine MyPrinterEngine;
                // Serial connections need the line settings converted from the device's enums;
                // other connection kinds pass only the port.
                if (TheDevice.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
                    MyPrinterEngine = new CustomPrinterEngine(TheDevice.Port, gsEnum.BaudFromEnum(TheDevice.PortSpeed),
                                           gsEnum.ParityFromEnum(TheDevice.PortParity), gsEnum.BitsFromEnum(TheDevice.PortBits),
                                           gsEnum.StopBitsFromEnum(TheDevice.PortStopBits));
                else
                    MyPrinterEngine = new CustomPrinterEngine(TheDevice.Port);
                MyPrinterEngine.DataToPrint = dataToPrint;
                MyPrinterEngine.Print(theDataManager, "ES", lbl_Test);

                // After printing, the test closes and disposes the device's port.
                TheDevice.ClosePort();
                TheDevice.DisposePort();
            }
        }

        /// <summary>
        /// Impresion etiqueta de prueba en windows
        /// </summary>
        public override void _PanelWindows_OnButtonTestClick(object sender)
        {
            if (TheDevice != null)
            {
                TemplateManager theDataManager = null;
                ReceiptData dataToPrint;
                string lbl_Test = "PruebaReceipt";


                theDataManager = new TemplateManager();
                theDataManager.Init(@"xml\InternationalChars.xml");
                // The Windows test always loads xml\Test.xml, without the command-length check the
                // serial test makes.
                theDataManager.LoadTemplate(@"xml\Test.xml", "ES", lbl_Test);

                dataToPrint = new ReceiptData();

                CustomPrinterEngine MyPrinterEngine;
                if (TheDevice.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
                    MyPrinterEngine = new CustomPrinterEngine(TheDevice.Port, gsEnum.BaudFromEnum(TheDevice.PortSpeed),
                                           gsEnum.ParityFromEnum(TheDevice.PortParity), gsEnum.BitsFromEnum(TheDevice.PortBits),
                                           gsEnum.StopBitsFromEnum(TheDevice.PortStopBits));
                else
                    MyPrinterEngine = new CustomPrinterEngine(TheDevice.Port);
                MyPrinterEngine.DataToPrint = dataToPrint;
                MyPrinterEngine.Print(theDataManager, "ES", lbl_Test);

                TheDevice.ClosePort();
                TheDevice.DisposePort();
            }
        }
        #endregion
    }
}
