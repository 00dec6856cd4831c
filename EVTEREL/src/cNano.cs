using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Threading;
using pellaVo;
using pellaVo.Data;
using pellaVo.Nano;

namespace EVTEREL
{
    /// <summary>
    /// The till's side of the NANO access point: the tables file the unit is loaded with
    /// (FilePath, GenerateNanoFile, sent by Device.SyncDatabase) and, while the port is open,
    /// the reading of what the handhelds send (InitAsync, EndAsync), kept per handheld in a
    /// cNano_Buffer.
    /// </summary>
    public static class cNano
    {
        public static string FilePath = "";
        public static Dictionary<string, cNano_Buffer> Buffers = new Dictionary<string, cNano_Buffer>();

        private static DispatcherTimer Timer;

        /// <summary>
        /// Writes the active families and articles, one tab-separated line each: "F", code, name;
        /// "A", code, name, family.
        /// </summary>
        public static void GenerateNanoFile()
        {
            using (StreamWriter file = new StreamWriter(FilePath, false))
            {
                WriteTable(file, "F", "SELECT Codigo, Nombre FROM tm_Familias order by Codigo");
                WriteTable(file, "A", "SELECT Codigo, Nombre, Familia FROM tm_Articulos where Estado = 'A' order by Codigo");
            }
        }

        private static void WriteTable(StreamWriter file, string tabla, string query)
        {
            gsGenericDataSource gds = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds.ConnectionId = "main";
            gds.IsReadOnly = true;
            gds.Query = query;
            gds.ActivateDataConnection(false);
            foreach (DataRow row in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                List<string> campos = new List<string>() { tabla };
                foreach (object valor in row.ItemArray)
                    campos.Add(Convert.ToString(valor));
                file.WriteLine(string.Join("\t", campos));
            }
            gds.CloseDataConnection();
            gds.Destroy();
        }

        /// <summary>
        /// Polls the access point every second while the port is open. Each message is filed
        /// under the handheld's address, the part before the first tab.
        /// </summary>
        public static void InitAsync()
        {
            EndAsync();
            Timer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
            Timer.Tick += new EventHandler(Timer_Tick);
            Timer.Start();
        }

        public static void EndAsync()
        {
            if (Timer != null)
            {
                Timer.Stop();
                Timer = null;
            }
        }

        static void Timer_Tick(object sender, EventArgs e)
        {
            string data = "";
            int length = 0;
            if (Device.RxManager(0, ref data, ref length) <= 0 || length <= 0 || data == null)
                return;
            string address = data.Split('\t')[0];
            if (!Buffers.ContainsKey(address))
                Buffers[address] = new cNano_Buffer() { blueAdress = address };
            Buffers[address].cadena.Add(data.Substring(0, Math.Min(length, data.Length)));
        }
    }
}
