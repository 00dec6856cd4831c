/*
 * Keeps a list of connection entries, each with a string Id, and passes open, close and lookup
 * requests on to the entry whose Id matches. Every keyed method finds its entry with the same
 * linear search by Id. When no entry matches, OpenConnection and CloseConnection return -2 and
 * GetConnection returns null. Duplicate Ids are not rejected, so lookups always reach the first
 * entry added with a given Id.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace pellaVo.Data
{
    public class gsGenericDataConnections
    {
        public List<gsGenericDataConnection> gsDataConnections;
		
		public gsGenericDataConnections()
		{
            gsDataConnections = new List<gsGenericDataConnection>();
		}
		
		/// <summary>
		/// List.Find walks the list in insertion order and returns the first entry whose Id equals
		/// the argument, or null when none does.
		/// </summary>
		public gsGenericDataConnection GetDataConnectionFindById(string Id)
		{
            gsGenericDataConnection ADC = gsDataConnections.Find(
                delegate(gsGenericDataConnection o) {
                        return o.Id == Id;	
                }
            );
            return ADC;
		}

        /// <summary>
        /// Appends without checking for an existing Id; a later entry with the same Id stays
        /// unreachable by Id while the earlier one remains.
        /// </summary>
        public void CreateConnection(string Id, string ConnectionString) {
            gsGenericDataConnection NwDC = new gsGenericDataConnection();
            NwDC.Id = Id;
            NwDC.ConnectionString = ConnectionString;
            this.gsDataConnections.Add(NwDC);

        }

        /// <summary>
        /// The entry's connection is closed before the entry leaves the list; an unknown Id does
        /// nothing.
        /// </summary>
        public void DeleteConnection(string Id)
        {
            gsGenericDataConnection ADC = GetDataConnectionFindById(Id);
            if (ADC != null)
            {
                ADC.CloseConnection();
                this.gsDataConnections.Remove(ADC);
            }

        }

        /// <summary>
        /// -2 means no entry has this Id; any other value is what the entry's own OpenConnection
        /// returned.
        /// </summary>
        public int OpenConnection(string Id)
        {
            gsGenericDataConnection ADC = GetDataConnectionFindById(Id);
            if (ADC != null)
            {
                return ADC.OpenConnection();
            }
            else
            {
                return (-2);
            }
        }

        public int CloseConnection(string Id)
        {
            gsGenericDataConnection ADC = GetDataConnectionFindById(Id);
            if (ADC != null)
            {
                return ADC.CloseConnection();
            }
            else
            {
                return (-2);
            }
        }

        /// <summary>
        /// Hands out the entry's SQL CE connection object itself; callers get null for an unknown
        /// Id.
        /// </summary>
        public SqlCeConnection GetConnection(string Id)
        {
            gsGenericDataConnection ADC = GetDataConnectionFindById(Id);
            if (ADC != null)
            {
                return ADC.TheSqlCEConnection;
            }
            else
            {
                return null;
            }
        }
    }
}
