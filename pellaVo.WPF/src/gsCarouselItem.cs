/*
 * Provides a fixed-size 200x150 image tile for a carousel, which the caller switches between full
 * size, half size and collapsed, with text, order and value data attached. The SetVisibility
 * methods record the current state and install the ScaleTransform that the click handler later
 * animates. One of the two visible setters must run before a click arrives in a visible state. A
 * press plays a short shrink-and-return pulse on that transform, then keeps the dispatcher pumping
 * for 0.3 seconds through Yield before the handler returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace pellaVo.WPF
{
    public class gsCarouselItem : Image
    {
        public gsCarouselItem()
        {
            // Width and Height are fixed here; the Half scale centre and the click pulse centre
            // are both computed from them, giving (100, 75).
            this.Width = 200;
            this.Height = 150;

            this.VerticalAlignment = VerticalAlignment.Center;
            this.HorizontalAlignment = HorizontalAlignment.Center;
        }
        
        /// <summary>
        /// Full, Half and Hidden mirror the three SetVisibility methods; only Full and Half get a
        /// click animation.
        /// </summary>
        enum StateEnum
        {
            Full, Half, Hidden
        }

        /// <summary>
        /// Starts as Full, because that is the enum's zero value, before any SetVisibility call is
        /// made.
        /// </summary>
        private StateEnum State;
        public void SetVisibilityNone()
        {
            State = StateEnum.Hidden;
            // Collapsed removes the tile from layout entirely, and its transform is left as it
            // was.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void SetVisibilityHalf()
        {
            State = StateEnum.Half;
            this.Opacity = 1;
            // Halves both axes around the tile centre, so a 200x150 tile draws as 100x75, still
            // centred in its unchanged 200x150 layout slot.
            this.RenderTransform = new ScaleTransform(.5, .5, Width / 2, Height / 2);
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void SetVisibilityFull()
        {
            State = StateEnum.Full;
            this.Opacity = 1;
            // No centre is given here; OnPreviewMouseDown sets it before animating, so the pulse
            // shrinks toward the middle rather than the top-left corner.
            this.RenderTransform = new ScaleTransform(1, 1);
            this.Visibility = System.Windows.Visibility.Visible;
        }

        private string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                 text = value;
            }
        }

        /// <summary>
        /// Order is the sort key used by gsCarouselItemComparer.
        /// </summary>
        private int order;
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        private int value;
        public int Value
        {
            get
            {
                return value;
            }
            set
            {
               this.value = value;
            }
        }
        /// <summary>
        /// The handler casts RenderTransform to ScaleTransform, which holds only after
        /// SetVisibilityFull or SetVisibilityHalf has installed one; a Hidden item gets no
        /// animation.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            switch (State)
            {
                case StateEnum.Full:
                   
                    DoubleAnimation da = new DoubleAnimation();
                    // Scale goes from 1 to 0.9 in 200 ms and AutoReverse brings it back, so one
                    // press lasts 400 ms; the 0.4/0.6 ratios ease into and out of the motion.
                    da.From = 1;
                    da.To = .9;
                    da.AccelerationRatio = .4;
                    da.DecelerationRatio = .6;
                    da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
                    da.AutoReverse = true;
                    // RepeatBehavior(1) means a single iteration, forward and back.
                    da.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

                    ScaleTransform scaleTransform = (ScaleTransform)this.RenderTransform;
                    
                    scaleTransform.CenterX = this.Width / 2;
                    scaleTransform.CenterY = this.Height / 2;

                    // The same animation drives both axes so the shrink is uniform;
                    // SnapshotAndReplace lets a quick second click restart from the current value
                    // instead of queueing.
                    scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, da, HandoffBehavior.SnapshotAndReplace);
                    scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, da, HandoffBehavior.SnapshotAndReplace);
                    // Waits 0.3 s, shorter than the 400 ms pulse, while letting the dispatcher
                    // keep rendering the animation.
                    Yield(.3);
                    break;

                case StateEnum.Half:

                    DoubleAnimation da1 = new DoubleAnimation();
                    // Half tiles pulse from their 0.5 base down to 0.45, the same 10 percent dip
                    // as a full tile.
                    da1.From = .5;
                    da1.To = .45;
                    da1.AccelerationRatio = .4;
                    da1.DecelerationRatio = .6;
                    da1.AutoReverse = true;
                    da1.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
                    da1.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);

                    ScaleTransform scaleTransform1 = (ScaleTransform)this.RenderTransform;
                    
                    scaleTransform1.CenterX = this.Width / 2;
                    scaleTransform1.CenterY = this.Height / 2;

                    scaleTransform1.BeginAnimation(ScaleTransform.ScaleXProperty, da1, HandoffBehavior.SnapshotAndReplace);
                    scaleTransform1.BeginAnimation(ScaleTransform.ScaleYProperty, da1, HandoffBehavior.SnapshotAndReplace);
                    Yield(.3);

                    break;
            }

        }
        /// <summary>
        /// Loops until the wall clock passes the stop time; each pass calls Dispatcher.Invoke with
        /// a no-op at Background priority, so queued work of higher priority, such as input and
        /// rendering, runs before the call returns. Example: 0.3 s times 10,000,000 ticks per
        /// second gives 3,000,000 ticks.
        /// </summary>
        protected void Yield(double seconds)
        {
            double ticksToWait = seconds * TimeSpan.TicksPerSecond;
            // The cast drops any fractional tick.
            long ticks = (long)ticksToWait;
            long stopTicks = (DateTime.Now + new TimeSpan(ticks)).Ticks;
            while (DateTime.Now.Ticks < stopTicks)
            {
                Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback( unused => null ), null);
            }
        }

        protected void Yield(long ticks)
        {
            long stopTicks = (DateTime.Now + new TimeSpan(ticks)).Ticks;
            while (DateTime.Now.Ticks < stopTicks)
            {
                Dispatcher.Invoke(DispatcherPriority.Background, new DispatcherOperationCallback(unused => null), null);
            }
        }
    }
}
