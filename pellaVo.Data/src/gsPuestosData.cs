/*
 * Reads every row of CatalogoPuestos, sorted by Codigo, through a gsGenericDataTable on the
 * connection registered as glo. It turns each row into a gsPuesto appended to
 * gsCore.Puestos.Puestos, then closes and destroys the table. Nothing here clears that list first.
 */
using System.Text;
using System.Data;
using pellaVo.Data;
using System.Timers;
using pellaVo.Persistence;


namespace pellaVo.Data
{
    public static class gsPuestosData
    {

        #region PUESTOS
        //******************************************************************/
        // Cargar los puestos desde la tabla de la aplicacion.
        //******************************************************************/
        public static void LoadPuestos()
        {
            string query;
            query = "SELECT * FROM CatalogoPuestos order by Codigo asc";

            gsGenericDataTable theTable;
            theTable = new gsGenericDataTable("glo");
            theTable.Query = query;
            theTable.OpenDatabaseTable();

            for (int i = 0; i < theTable.BindingSource.TheDataTable.Rows.Count; i++)
            {
                string Codigo = theTable.BindingSource.TheDataTable.Rows[i].Field<string>("Codigo");
                string Nombre = theTable.BindingSource.TheDataTable.Rows[i].Field<string>("Nombre");
                string isDecorator = theTable.BindingSource.TheDataTable.Rows[i].Field<string>("IsDecorator");
                // Field<decimal> throws on a database null, so Clientes, Width and Height must
                // hold a value in every row.
                decimal cliente = theTable.BindingSource.TheDataTable.Rows[i].Field<decimal>("Clientes");
                decimal puestoWidth = theTable.BindingSource.TheDataTable.Rows[i].Field<decimal>("Width");
                decimal puestoHeight = theTable.BindingSource.TheDataTable.Rows[i].Field<decimal>("Height");

                string puestoBytes = "";
                // A null Imagen becomes an empty string, so Imagen ends up as a zero-length byte
                // array rather than null.
                if (theTable.BindingSource.TheDataTable.Rows[i].Field<string>("Imagen") != null)
                {
                    puestoBytes = (theTable.BindingSource.TheDataTable.Rows[i].Field<string>("Imagen"));
                }
                pellaVo.Persistence.gsPuesto p = new pellaVo.Persistence.gsPuesto();
                p.Codigo = Codigo;
                p.Nombre = Nombre;
                p.Comensales = cliente;
                p.Width = puestoWidth;
                p.Height = puestoHeight ;
                // ASCII encoding turns each character into one byte and any non-ASCII character
                // into a question mark.
                System.Text.ASCIIEncoding encoder = new System.Text.ASCIIEncoding();
                p.Imagen = encoder.GetBytes(puestoBytes);
                // Only the exact text S marks a decorator; lower case, any other value or null
                // give false.
                if (isDecorator == "S")
                {
                    p.IsDecorator = true;
                }
                else
                {
                    p.IsDecorator = false;
                }

                pellaVo.Persistence.gsCore.Puestos.Puestos.Add(p);


            }
            theTable.CloseDatabaseTable();
            theTable.Destroy();
            theTable = null;
        }
        #endregion
    }
}
