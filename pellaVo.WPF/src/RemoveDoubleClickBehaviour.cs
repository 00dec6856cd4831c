/*
 * Turns a double-click on a gsGridViewItem into a Click event. Attach registers the shared manager
 * instance as both the event manager and the listener for an item, and WPF then calls
 * StartListening to hook its four preview mouse-button events. Each event goes through
 * DeliverEvent to ReceiveWeakEvent, which sends presses and releases to two static handlers. The
 * handlers share per-item state only through the item's Tag: a press with ClickCount 2 sets Tag to
 * true and consumes the press, and the matching release then raises Button.ClickEvent on the item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace pellaVo.WPF
{

    /// <summary>
    /// WeakEventManager that attaches to four mouse button events
    /// </summary>
    public sealed class RemoveDoubleClickBehaviour
        : WeakEventManager, IWeakEventListener
    {
        #region Singleton

        /// <summary>
        /// Created lazily on first use by the Singleton getter, then shared by every attached item.
        /// </summary>
        private static RemoveDoubleClickBehaviour _Singleton;

        private static RemoveDoubleClickBehaviour Singleton
        {
            get
            {
                if (_Singleton == null)
                    _Singleton = new RemoveDoubleClickBehaviour();

                return _Singleton;
            }
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Throws ArgumentNullException for null. The same instance is passed as manager and
        /// listener, so delivered events come back to this class's ReceiveWeakEvent.
        /// </summary>
        public static void Attach(gsGridViewItem button)
        {
            if (button == null)
                throw new ArgumentNullException("button");
            RemoveDoubleClickBehaviour.Singleton.ProtectedAddListener(
                button, RemoveDoubleClickBehaviour.Singleton);
        }
        /// <summary>
        /// Undoes Attach for the item; once WPF has no listeners left for the source, it calls
        /// StopListening to unhook the handlers.
        /// </summary>
        public static void Detach(gsGridViewItem button)
        {
            if (button == null)
                throw new ArgumentNullException("button");
            RemoveDoubleClickBehaviour.Singleton.ProtectedRemoveListener(
                button, RemoveDoubleClickBehaviour.Singleton);
        }
        #endregion

        #region Base Overrides

        /// <summary>
        /// Called by WeakEventManager when the first listener is added for a source; assumes the
        /// source is a gsGridViewItem, and any other type makes the cast throw.
        /// </summary>
        protected override void StartListening(object source)
        {
            gsGridViewItem button = (gsGridViewItem)source;
            button.PreviewMouseLeftButtonDown += HandlePreviewMouseEvent;
            button.PreviewMouseLeftButtonUp += HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonDown += HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonUp += HandlePreviewMouseEvent;
        }

        /// <summary>
        /// Must remove exactly the four handlers StartListening added, or the item keeps feeding
        /// events into the manager.
        /// </summary>
        protected override void StopListening(object source)
        {
            gsGridViewItem button = (gsGridViewItem)source;
            button.PreviewMouseLeftButtonDown -= HandlePreviewMouseEvent;
            button.PreviewMouseLeftButtonUp -= HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonDown -= HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonUp -= HandlePreviewMouseEvent;
        }

        #endregion

        #region Window Event Handlers

        /// <summary>
        /// Shared by all four events; DeliverEvent passes the original args on to registered
        /// listeners.
        /// </summary>
        private void HandlePreviewMouseEvent(object sender, MouseButtonEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        #endregion

        #region IWeakEventListener Members

        /// <summary>
        /// Returns false for events from any other manager type. The cast to MouseButtonEventArgs
        /// holds because only the four mouse-button events are subscribed, and the RoutedEvent test
        /// splits them into presses and releases for either button.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType != this.GetType())
                return false;

            MouseButtonEventArgs me = (MouseButtonEventArgs)e;
            if (me.RoutedEvent == UIElement.PreviewMouseLeftButtonDownEvent)
                HandlePreviewMouseButtonDown(sender, me);
            else if (me.RoutedEvent == UIElement.PreviewMouseRightButtonDownEvent)
                HandlePreviewMouseButtonDown(sender, me);
            else if (me.RoutedEvent == UIElement.PreviewMouseLeftButtonUpEvent)
                HandlePreviewMouseButtonUp(sender, me);
            else if (me.RoutedEvent == UIElement.PreviewMouseRightButtonUpEvent)
                HandlePreviewMouseButtonUp(sender, me);

            return true;
        }

        /// <summary>
        /// Example: the first click arrives with ClickCount 1, so Tag becomes false and the press
        /// routes normally. A quick second click arrives with ClickCount 2, so Tag becomes true and
        /// Handled stops the press from routing further. ClickCount 3 resets Tag to false.
        /// </summary>
        static void HandlePreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            gsGridViewItem button = (gsGridViewItem)sender;
            if (e.ClickCount == 2)
            {
                button.Tag = true;
                e.Handled = true;
            }
            else
            {
                button.Tag = false;
            }
        }

        /// <summary>
        /// Checks the type first, because Tag may hold null or some other object before any press
        /// has been seen. Only a release after a double-click press raises Click; a normal single
        /// click is left to the item's own handling.
        /// </summary>
        static void HandlePreviewMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            gsGridViewItem button = (gsGridViewItem)sender;
            if ((button.Tag is bool) && (bool)button.Tag)
            {
                RoutedEventArgs clickEvent = new RoutedEventArgs(Button.ClickEvent, button);
                button.RaiseEvent(clickEvent);
            }
        }

        #endregion

    }
}
