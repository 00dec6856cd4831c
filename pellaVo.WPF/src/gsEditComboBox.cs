/*
 * Declares a parameterless event on the combo-box editor, and RefreshDatabase raises it only when
 * at least one handler is subscribed.
 */
using System.Windows;
using System.Windows.Controls;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public partial class gsEditComboBox : gsEditBaseControl
    {

        #region events
        #region DataSourceListChangedHandler
        public delegate void RefreshDatabaseHandler();

        public event RefreshDatabaseHandler OnRefreshDatabase;


        public void RefreshDatabase()
        {
            if (OnRefreshDatabase != null)
            {
                OnRefreshDatabase();
            }
        }
        #endregion
        #endregion




    }
}
