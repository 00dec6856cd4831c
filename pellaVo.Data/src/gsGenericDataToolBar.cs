using System.Collections.Generic;
using pellaVo.Persistence;

namespace pellaVo.Data
{
    /// <summary>
    /// Layout and actions of one toolbar of a gsGenericData; DisplayToolBars builds its control
    /// (Component) when the view named by ViewId is shown.
    /// </summary>
    public class gsGenericDataToolBar
    {
        public List<gsAction> ActionCollection;

        public string Id { get; set; }
        public string ViewId { get; set; }
        public object Parent { get; set; }
        public gsGenericDataSource DataSource { get; set; }
        public object Component { get; set; }

        public int Top { get; set; }
        public int Left { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Rows { get; set; }
        public int Cols { get; set; }

        public gsGenericDataToolBar(object theParent)
        {
            Parent = theParent;
            ActionCollection = new List<gsAction>();
        }

        public void ActionAdd(gsAction gsA)
        {
            ActionCollection.Add(gsA);
        }
    }
}
