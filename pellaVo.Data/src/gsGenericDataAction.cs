/*
 * Keeps a list of named actions for an owner object and raises OnDataActionExecute with the action
 * whose Codigo matches a requested code. ActionAdd builds each gsAction and stamps it with the
 * current Id; ActionExecute looks it up and hands it to subscribers.
 */
using System;
using System.Collections.Generic;


namespace pellaVo.Data
{
    public class gsGenericDataAction
    {
        public delegate void DataActionExecuteHandle(pellaVo.Persistence.gsAction gsA);

        public List<Persistence.gsAction> ActionCollection;
        string id;
        /// <summary>
        /// Id de la AccionGenerica
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        object parent;

        public object Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public gsGenericDataAction(object theParent)
        {
            Parent = theParent;
            ActionCollection = new List<pellaVo.Persistence.gsAction>();

        }

        public pellaVo.Persistence.gsAction ActionCollectionFindByName(string theAction)
        {
            // List.Find returns the first action whose Codigo matches, or null if none does, so a
            // duplicate code after the first is never returned.
            return ActionCollection.Find(o => o.Codigo == theAction);
        }

        public void ActionAdd(int order, string codigo, string caption, gsEnum.ToolBarAction action, string DataSourceId)
        {
            pellaVo.Persistence.gsAction gsaAction = new pellaVo.Persistence.gsAction();
            gsaAction.Action = action;
            gsaAction.Caption = caption;
            gsaAction.Codigo = codigo;
            gsaAction.Order = order;
            // Id is copied when the action is added; changing Id later does not update actions
            // already in the list.
            gsaAction.Id = Id;
            gsaAction.DataSourceId = DataSourceId;
            ActionCollection.Add(gsaAction);
        }

        public void ActionExecute(string ItemCodigo)
        {
            // Nothing happens without a subscriber. An unknown code still raises the event, with a
            // null action.
            if (OnDataActionExecute != null)
            {
                OnDataActionExecute(ActionCollectionFindByName(ItemCodigo));
            }
        }

        public event DataActionExecuteHandle OnDataActionExecute;

    }
}
