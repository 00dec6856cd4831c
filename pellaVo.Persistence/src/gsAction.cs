/*
 * Holds the data for one toolbar action (order, code, caption, id, bitmap, data source id, action
 * kind and enabled flag) and two events that listeners subscribe to. DoAction raises
 * ActionClicked, which carries the action's DataSourceId and Codigo along with the caller's
 * sender. A change to IsEnabled raises OnEnabledChange with the action itself as sender. Both
 * events sit on private delegate fields, so they are raised only through DoAction and
 * ChangeEnable.
 */
using System;

namespace pellaVo.Persistence
{
    public class gsAction
    {
        #region Implementacion de constructores

        public gsAction()
        {
        }
        #endregion

        #region Implementacion de atributos

        private int order;

        public int Order
        {
            get { return order; }
            set { order = value; }
        }
        private string codigo;

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }
        private string caption;

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        private Object bitmapResource;

        public Object BitmapResource
        {
            get { return bitmapResource; }
            set { bitmapResource = value; }
        }
        private string dataSourceId;

        public string DataSourceId
        {
            get { return dataSourceId; }
            set { dataSourceId = value; }
        }
        private gsEnum.ToolBarAction action;

        public gsEnum.ToolBarAction Action
        {
            get { return action; }
            set { action = value; }
        }
        /// <summary>
        /// New actions start enabled, so only a switch to false raises the first change event.
        /// </summary>
        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                // The event fires only on a real change, so assigning the same value twice
                // notifies listeners at most once.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    ChangeEnable(this);
                }
            }
        }
        #endregion

        #region Implementacion de eventos

        public delegate void gsActionHandler(Object sender, string datasourceid, string codigo);
        private gsActionHandler actionClicked = null;

        public event gsActionHandler ActionClicked
        {
            add { actionClicked += value; }
            remove { actionClicked -= value; }
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise every subscriber receives the given
        /// sender plus this action's current DataSourceId and Codigo, read at call time.
        /// </summary>
        public void DoAction(Object sender)
        {
            if (actionClicked != null)
            {
                actionClicked(sender, this.DataSourceId, this.Codigo);
            }
        }
        // Evento para cambiar el valor de enabled de la accion
        public delegate void gsActionChangeEnabledHandler(Object sender);
        private gsActionChangeEnabledHandler enabledChange = null;
        public event gsActionChangeEnabledHandler OnEnabledChange
        {
            add { enabledChange += value; }
            remove { enabledChange -= value; }
        }

        /// <summary>
        /// Public, so callers can raise the event without changing IsEnabled; the IsEnabled setter
        /// passes this action as sender.
        /// </summary>
        public void ChangeEnable(object sender)
        {
            if (enabledChange != null)
            {
                enabledChange(sender);
            }
        }

        #endregion
    }
}
