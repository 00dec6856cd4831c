/*
 * Turns a double-click on a gsBaseComponents control into a Click. The logic matches the
 * gsGridViewItem version, but it accepts and casts to gsBaseComponents. One lazily created
 * instance acts as both weak event manager and listener. Attach lets WPF hook the control's left
 * and right preview press and release events in StartListening, and every event is sent through
 * DeliverEvent to ReceiveWeakEvent. A second press marks the control's Tag as true and is
 * consumed, and the release that follows raises Button.ClickEvent on the control.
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
    public sealed class RemoveDoubleClickBehaviourBaseComponents
        : WeakEventManager, IWeakEventListener
    {
        #region Singleton

        /// <summary>
        /// Backing field for the shared instance; stays null until the Singleton getter first runs.
        /// </summary>
        private static RemoveDoubleClickBehaviourBaseComponents _Singleton;

        private static RemoveDoubleClickBehaviourBaseComponents Singleton
        {
            get
            {
                if (_Singleton == null)
                    _Singleton = new RemoveDoubleClickBehaviourBaseComponents();

                return _Singleton;
            }
        }
        #endregion

        #region Public Static Methods
        /// <summary>
        /// A null control throws ArgumentNullException. Passing the same instance as listener
        /// routes every delivered event to ReceiveWeakEvent below.
        /// </summary>
        public static void Attach(gsBaseComponents button)
        {
            if (button == null)
                throw new ArgumentNullException("button");
            RemoveDoubleClickBehaviourBaseComponents.Singleton.ProtectedAddListener(
                button, RemoveDoubleClickBehaviourBaseComponents.Singleton);
        }
        /// <summary>
        /// Removes the listener; after the last one for this control is gone, WPF calls
        /// StopListening.
        /// </summary>
        public static void Detach(gsBaseComponents button)
        {
            if (button == null)
                throw new ArgumentNullException("button");
            RemoveDoubleClickBehaviourBaseComponents.Singleton.ProtectedRemoveListener(
                button, RemoveDoubleClickBehaviourBaseComponents.Singleton);
        }
        #endregion

        #region Base Overrides

        /// <summary>
        /// WeakEventManager calls this once per source, when its first listener is added. The cast
        /// means only gsBaseComponents sources are supported.
        /// </summary>
        protected override void StartListening(object source)
        {
            gsBaseComponents button = (gsBaseComponents)source;
            button.PreviewMouseLeftButtonDown += HandlePreviewMouseEvent;
            button.PreviewMouseLeftButtonUp += HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonDown += HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonUp += HandlePreviewMouseEvent;
        }

        /// <summary>
        /// Unsubscribes the same four handlers added in StartListening.
        /// </summary>
        protected override void StopListening(object source)
        {
            gsBaseComponents button = (gsBaseComponents)source;
            button.PreviewMouseLeftButtonDown -= HandlePreviewMouseEvent;
            button.PreviewMouseLeftButtonUp -= HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonDown -= HandlePreviewMouseEvent;
            button.PreviewMouseRightButtonUp -= HandlePreviewMouseEvent;
        }

        #endregion

        #region Window Event Handlers

        /// <summary>
        /// One handler serves all four events; DeliverEvent forwards the args to the listeners
        /// registered for this sender.
        /// </summary>
        private void HandlePreviewMouseEvent(object sender, MouseButtonEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        #endregion

        #region IWeakEventListener Members

        /// <summary>
        /// Ignores events from other manager types by returning false. Left and right presses share
        /// one handler, and so do left and right releases, so either mouse button can trigger the
        /// behaviour.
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
        /// Stores the double-click flag in Tag, so this behaviour overwrites any other use of Tag
        /// on the control. With ClickCount 2 the press is marked Handled and the control does not
        /// see it; with any other count the flag is cleared.
        /// </summary>
        static void HandlePreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            gsBaseComponents button = (gsBaseComponents)sender;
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
        /// The type check covers a Tag that is null or not a bool. When the flag is set, a new
        /// Click is raised with the control as source.
        /// </summary>
        static void HandlePreviewMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            gsBaseComponents button = (gsBaseComponents)sender;
            if ((button.Tag is bool) && (bool)button.Tag)
            {
                RoutedEventArgs clickEvent = new RoutedEventArgs(Button.ClickEvent, button);
                button.RaiseEvent(clickEvent);
            }
        }

        #endregion

    }
}
