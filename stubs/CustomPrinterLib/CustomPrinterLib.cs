// Plain stand-in for CustomPrinterLib, the template engine that prints tickets on the receipt
// printer (used by pellaVo.WPF's gsCore and gsWindowCardDevicePRT and by EVTEREL's tickets,
// kitchen slips, documents, shift and Z reports). Written from those callers: no template is
// rendered; Print writes the loaded template's file name, then what DataToPrint holds as plain
// text lines (InterchangeDataLib.DataLines), in UTF-8, to the port the engine was built with: the
// serial port when built with its settings, else the file at that path (appended; "" writes nothing).
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace CustomPrinterLib
{
    public class TemplateManager
    {
        public int PrintLanguage;
        public pellaVo.Devices.gsDevicePRT DevicePRT;
        internal readonly Dictionary<string, string> templates = new Dictionary<string, string>();

        public void Init(string charactersFile) { }
        public void LoadTemplate(string templateFile, string language, string templateId) { templates[templateId] = templateFile; }
    }

    public class CustomPrinterEngine
    {
        public object DataToPrint;
        private readonly string port;
        private readonly SerialPort serial;

        public CustomPrinterEngine(string port) { this.port = port; }

        public CustomPrinterEngine(string port, int baud, Parity parity, int dataBits, StopBits stopBits)
        {
            this.port = port;
            serial = new SerialPort(port, baud, parity, dataBits, stopBits) { Encoding = new UTF8Encoding(false) };
        }

        public void Print(TemplateManager template, string language, string templateId)
        {
            List<string> lines = new List<string>();
            string file;
            if (template.templates.TryGetValue(templateId, out file)) lines.Add(file);
            lines.AddRange(InterchangeDataLib.DataLines.Of(DataToPrint));
            string text = string.Join("\n", lines) + "\n";
            if (serial != null)
            {
                serial.Open();
                serial.Write(text);
                serial.BaseStream.Flush();
                serial.Close();
            }
            else if (!string.IsNullOrEmpty(port))
                File.AppendAllText(port, text, new UTF8Encoding(false));
        }
    }
}
