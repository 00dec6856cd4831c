/*
 * Wraps SQL Server Compact engine repair, recovering corrupted rows in the database named by a
 * connection string.
 */
using System.Data.SqlServerCe;

namespace pellaVo.Data
{
	public class gsGenericDatabaseUtils
	{
		public gsGenericDatabaseUtils()
		{
		}
		
		private static void RepairDatabase(string ConnString)
		{
            SqlCeEngine engine = new SqlCeEngine();
            engine.Repair(ConnString, RepairOption.RecoverCorruptedRows);
		}
	}
}
