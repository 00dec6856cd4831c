using System;
using System.IO;
using pellaVo;
using pellaVo.Data;
using pellaVo.Devices;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The devices page (cDevices) as it stores a device: dDevices over t0_Dispositivos of the local database, the
    /// model looked up in the catalogue that the start loads from sg_devices.sdf (gsDevicesData), both made from
    /// the shipped schemas.
    /// </summary>
    public class DevicesSetUpTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "dev" + Guid.NewGuid().ToString("N"));

        public DevicesSetUpTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Languages(dir);
            gsLanguaje.LanguajeID = 0;
            Open("local", "sg_v2");
            Open("dev", "sg_devices");
            // The start's device step (cCore.InitializeDevices).
            pellaVo.Persistence.gsCore.InitializeDevices();
            gsDevicesData.LoadDevices();
        }

        void Open(string id, string database)
        {
            Sdf.Make(Path.Combine(dir, database + ".sdf"), Path.Combine("Databases", database + ".sql"));
            Sdf.Connect(id, Path.Combine(dir, database + ".sdf"));
        }

        public void Dispose()
        {
            if (gsLanguaje.TheSqlCEConnection != null) gsLanguaje.CloseConnection();
            gsCommon.gsGDC.DeleteConnection("local");
            gsCommon.gsGDC.DeleteConnection("dev");
            Directory.Delete(dir, true);
        }

        [Fact]
        public void KitchenPrinterIsSavedReadBackReplacedAndDeleted()
        {
            Assert.False(dDevices.IsDeviceConfiguredCO2());

            // What the printer card hands back on Aceptar: the model's code as DeviceName and the serial panel's values.
            gsDevicePRT card = new gsDevicePRT { DeviceKind = gsEnum.DeviceKindEnum.PRT, DeviceName = "GENERICO", Port = "COM3",
                PortSpeed = gsEnum.SerialPortSpeedEnum.bps_19200, PortParity = gsEnum.SerialPortParityEnum.prt_Even,
                PortBits = gsEnum.SerialPortBitsEnum.b_7, PortStopBits = gsEnum.SerialPortStopBitsEnum.sb_2 };
            dDevices.SaveDeviceCO2(card);

            Assert.True(dDevices.IsDeviceConfiguredCO2());
            Assert.False(dDevices.IsDeviceConfiguredPRT());
            gsDevicePRT loaded = dDevices.LoadDeviceCO2();
            Assert.Equal(gsEnum.DeviceKindEnum.PRT, loaded.DeviceKind);
            Assert.Equal("Genérica ESC/POS", loaded.DeviceModel.DeviceName);
            Assert.Equal("9600", loaded.GetDefaultSpeed());
            Assert.Equal(new object[] { "COM3", gsEnum.SerialPortSpeedEnum.bps_19200, gsEnum.SerialPortParityEnum.prt_Even, gsEnum.SerialPortBitsEnum.b_7, gsEnum.SerialPortStopBitsEnum.sb_2 },
                new object[] { loaded.Port, loaded.PortSpeed, loaded.PortParity, loaded.PortBits, loaded.PortStopBits });

            // Saving again replaces the slot's row; the page's "Eliminar Configuración" removes it.
            loaded.Port = "COM4";
            dDevices.SaveDeviceCO2(loaded);
            Assert.Equal("COM4", dDevices.LoadDeviceCO2().Port);
            dDevices.DeleteDevice("CO2");
            Assert.False(dDevices.IsDeviceConfiguredCO2());
            Assert.Null(dDevices.LoadDeviceCO2());
        }
    }
}
