using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using pellaVo;
using pellaVo.Devices;
using pellaVo.Persistence;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The serial drivers loaded as dDevices loads them (a stored row wrapped by the device's copy constructor,
    /// its model taken from gsCore's catalogue), talking to a pseudo-terminal pair made by socat; the test acts
    /// as the device at the far end.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        readonly string link = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
        readonly Process socat;
        readonly SerialPort farEnd;

        public DeviceTests()
        {
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + "a pty,raw,echo=0,link=" + link + "b") { UseShellExecute = false });
            for (int i = 0; i < 50 && !(File.Exists(link + "a") && File.Exists(link + "b")); i++)
                Thread.Sleep(100);
            farEnd = OpenPty(new SerialPort(link + "b", 9600) { ReadTimeout = 5000 });
        }

        public void Dispose()
        {
            farEnd.Close();
            socat.Kill();
            socat.WaitForExit();
            File.Delete(link + "a");
            File.Delete(link + "b");
        }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        // Mono 6.8's SerialPort.Open sets DTR, which a pseudo-terminal refuses on Linux >= 5.13 (ENOTTY; Mono lets
        // only EINVAL pass), so it can't open one there. This opens the port's stream as Open does, minus that step.
        static SerialPort OpenPty(SerialPort port)
        {
            Type t = typeof(SerialPort).Assembly.GetType("System.IO.Ports.SerialPortStream");
            object stream = FormatterServices.GetUninitializedObject(t);
            int fd = (int)t.GetMethod("open_serial", Any).Invoke(null, new object[] { port.PortName });
            t.GetMethod("set_attributes", Any).Invoke(null, new object[] { fd, port.BaudRate, port.Parity, port.DataBits, port.StopBits, port.Handshake });
            t.GetField("fd", Any).SetValue(stream, fd);
            t.GetField("read_timeout", Any).SetValue(stream, port.ReadTimeout);
            t.GetField("write_timeout", Any).SetValue(stream, port.WriteTimeout);
            typeof(SerialPort).GetField("stream", Any).SetValue(port, stream);
            typeof(SerialPort).GetField("is_open", Any).SetValue(port, true);
            return port;
        }

        // The driver makes its port from the device's settings and opens it; where Mono refuses, the port it made is
        // opened as above.
        static T Opened<T>(T device) where T : gsBaseDevice
        {
            typeof(gsBaseDevice).GetMethod("OpenPort", Any).Invoke(device, null);
            SerialPort port = (SerialPort)typeof(gsBaseDevice).GetField("ThePort", Any).GetValue(device);
            if (!port.IsOpen)
                OpenPty(port);
            return device;
        }

        gsBaseDevice StoredDevice(gsEnum.DeviceKindEnum kind, string code, params string[] commands)
        {
            gsDeviceModel model = new gsDeviceModel { DeviceCode = code, DeviceName = code, DeviceKind = kind, DeviceModelConnectionKind = gsEnum.DeviceConnectionKindEnum.Serial };
            model.LoadCommands();
            for (int i = 0; i < commands.Length; i += 2)
                model.DeviceCommands.Commands.Add(new gsDeviceCommand(kind, code, commands[i], commands[i + 1]));
            if (pellaVo.Persistence.gsCore.DeviceModels_SCALE == null)
                pellaVo.Persistence.gsCore.InitializeDevices();
            (kind == gsEnum.DeviceKindEnum.SCA ? pellaVo.Persistence.gsCore.DeviceModels_SCALE : pellaVo.Persistence.gsCore.DeviceModels_CASHDRAWER).Models.Add(model);

            return new gsDeviceVFD { DeviceKind = kind, DeviceName = code, Port = link + "a", PortSpeed = gsEnum.SerialPortSpeedEnum.bps_9600 };
        }

        // Answers one request of the given length with the given reply; returns the request.
        Task<string> Answer(int length, string reply)
        {
            return Task.Run(() =>
            {
                StringBuilder request = new StringBuilder();
                while (request.Length < length)
                    request.Append((char)farEnd.ReadByte());
                farEnd.Write(reply);
                return request.ToString();
            });
        }

        gsDeviceSCA Scale()
        {
            // READVALUE sends "W" CR; the weight is the 6 characters from 0, in thousandths.
            return Opened(new gsDeviceSCA(StoredDevice(gsEnum.DeviceKindEnum.SCA, "SCA" + Guid.NewGuid().ToString("N"),
                "READVALUE", "570D", "PARSERFROM", "0", "PARSERLENGTH", "6", "PARSERDEC", "1000")));
        }

        [Fact]
        public void ScaleReadsTheWeight()
        {
            gsDeviceSCA scale = Scale();
            Task<string> request = Answer(2, "01.250kg\r\n");

            Assert.Equal(gsBaseDevice.DEVICEOK, scale.Command_ReadValue());

            Assert.Equal("W\r", request.Result);
            Assert.Equal("01.250kg", scale.ReadedValue);
            Assert.Equal(1.25m, scale.ReadedValueDecimal);
            scale.ClosePort();
            scale.DisposePort();
        }

        [Fact]
        public void ScaleReplyThatCantBeParsedOrNoReply()
        {
            gsDeviceSCA scale = Scale();
            Task<string> request = Answer(2, "ERR\r\n");
            Assert.Equal(gsBaseDevice.DEVICEOK, scale.Command_ReadValue());
            request.Wait();
            Assert.Equal("", scale.ReadedValueString);
            Assert.Equal(0m, scale.ReadedValueDecimal);

            // Nothing answers: the read times out, and the last value is cleared.
            Assert.Equal(gsBaseDevice.DEVICEERROR, scale.Command_ReadValue());
            Assert.Equal("", scale.ReadedValue);
            scale.ClosePort();
            scale.DisposePort();
        }

        [Fact]
        public void DrawerOpenCommandReachesTheDevice()
        {
            // ESC p 0 50 50: pulse on pin 2.
            gsDeviceDRA drawer = Opened(new gsDeviceDRA(StoredDevice(gsEnum.DeviceKindEnum.DRA, "DRA" + Guid.NewGuid().ToString("N"), "OPENDRAWER", "1B70003232")));

            drawer.Command_OpenDrawer();

            byte[] sent = new byte[5];
            for (int i = 0; i < sent.Length; i++)
                sent[i] = (byte)farEnd.ReadByte();
            Assert.Equal(new byte[] { 0x1B, 0x70, 0x00, 0x32, 0x32 }, sent);
            drawer.ClosePort();
            drawer.DisposePort();
        }
    }
}
