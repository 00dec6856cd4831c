/*
 * Shows the current date and time as two right-aligned white text lines on a faint black
 * background, updated from a background worker. The constructor sets the colors and creates both
 * text blocks. The overridden layout and style steps run only once ComponentInitialized is true:
 * they size the blocks, add them to _ContentCanvas and place them. Run starts a worker whose loop
 * posts RefreshDateTimeProcedure to the UI dispatcher every 50 seconds until DestroyComponent asks
 * it to stop.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public class gsNotifierDateTime : gsNotifierBase
    {
        protected TextBlock _ContentDate;
        protected TextBlock _ContentTime;

        /// <summary>
        /// Stays null until Run creates it, which is why DestroyComponent checks for null.
        /// </summary>
        private System.ComponentModel.BackgroundWorker theThread;

        /// <summary>
        /// Lets the refresh be queued through Dispatcher.BeginInvoke from the worker thread.
        /// </summary>
        private delegate void RefreshDateTime();

        public gsNotifierDateTime()
        {
            this.Background = new SolidColorBrush(Colors.Transparent);

            elementBackground = new SolidColorBrush(Colors.Black);
            // An opacity of 0.2 on the brush leaves the black background mostly see-through.
            elementBackground.Opacity = 0.2;

            elementBorderBrush = new SolidColorBrush(Colors.Transparent);
            elementBorderThickness = new Thickness(0.0);
            elementBorderPadding = new Thickness(0.0);

            _ContentDate = new TextBlock();
            _ContentTime = new TextBlock();
        }

        #region gsNotifier overrides

        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();

                // The width is copied once, at layout time, so later changes to the notifier's
                // Width do not reach the text blocks.
                _ContentDate.Width = this.Width;
                _ContentDate.Foreground = new SolidColorBrush(Colors.White);
                _ContentDate.FontSize = 12;
                _ContentDate.TextAlignment = System.Windows.TextAlignment.Right;

                _ContentTime.Width = this.Width;
                _ContentTime.Foreground = new SolidColorBrush(Colors.White);
                _ContentTime.FontSize = 12;
                _ContentTime.TextAlignment = System.Windows.TextAlignment.Right;

                _ContentCanvas.Children.Add(_ContentDate);
                _ContentCanvas.Children.Add(_ContentTime);
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();
                PosicionaRightTop(_ContentDate, 5, 4);
                // Both blocks use the same horizontal offset of 5, and the time sits 14 units
                // below the date (18 - 4).
                PosicionaRightTop(_ContentTime, 5, 18);
            }
        }

        public void Run()
        {
            theThread = new System.ComponentModel.BackgroundWorker();
            theThread.WorkerReportsProgress = true;
            // Needed so CancelAsync can set CancellationPending, which the loop in
            // theThread_DoWork reads.
            theThread.WorkerSupportsCancellation = true;
            theThread.DoWork += new System.ComponentModel.DoWorkEventHandler(theThread_DoWork);
            theThread.RunWorkerAsync();
        }

        private void theThread_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Cancellation is checked only between sleeps, so the loop may run up to 50 more
                // seconds after CancelAsync.
                while (!theThread.CancellationPending)
                {
                    // The text blocks belong to the UI thread, so the update is queued rather than
                    // run here. The first refresh is queued at once, before the first sleep.
                    Dispatcher.BeginInvoke(new RefreshDateTime(RefreshDateTimeProcedure), DispatcherPriority.Background);
                    // 50000 ms is 50 seconds between refreshes.
                    System.Threading.Thread.Sleep(50000);
                }
            }
            catch { }
        }

        private void RefreshDateTimeProcedure()
        {
            // Both strings use the current culture's short formats.
            _ContentDate.Text = DateTime.Now.ToShortDateString();
            _ContentTime.Text = DateTime.Now.ToShortTimeString();
        }

        #endregion

        #region gsNotifier overridable methods

        protected override void DestroyComponent()
        {
            if (theThread != null)
            {
                theThread.CancelAsync();
            }
        }

        #endregion
    }
}
