using System.Data;
using System.Globalization;
using System.Threading;
using pellaVo.Data;

namespace EVTEREL
{
    /// <summary>
    /// Money is shown with the symbol of the default currency (CLNT/DIVISA, chosen in cDivisas).
    /// </summary>
    public static class gsCurrencyManager
    {
        /// <summary>
        /// With no default currency, or none with a symbol, the culture's own symbol stays.
        /// </summary>
        public static void Initialize()
        {
            string divisa = gsConfigData.GetConfig("CLNT", "DIVISA");
            if (divisa == null || divisa == "")
                return;

            gsGenericDataSource gds = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds.ConnectionId = "main";
            gds.IsReadOnly = true;
            gds.Query = "SELECT * FROM tm_Divisas";
            gds.ActivateDataConnection(false);
            foreach (DataRow row in gds.DatabaseTable.BindingSource.TheDataTable.Rows)
            {
                if (row.Field<string>("Codigo") == divisa && !string.IsNullOrEmpty(row.Field<string>("Simbolo")) && row.Field<string>("Simbolo").Trim() != "")
                {
                    CultureInfo culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                    culture.NumberFormat.CurrencySymbol = row.Field<string>("Simbolo").Trim();
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
            gds.CloseDataConnection();
            gds.Destroy();
        }
    }
}
