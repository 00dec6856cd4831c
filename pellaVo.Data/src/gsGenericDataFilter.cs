/*
 * Holds only a settable string Id, with no other state or behavior.
 */
namespace pellaVo.Data
{
    public class gsGenericDataFilter
    {
        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }


    }
}
