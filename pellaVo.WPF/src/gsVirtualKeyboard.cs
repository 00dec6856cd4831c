/*
 * A WPF Canvas that draws an on-screen keyboard with a Qwerty page and a numeric page, and reports
 * each key press to subscribers as a text token. Key definitions and per-row counts come from a
 * gsVirtualKeyboard_Layout chosen by KeyboardLayout, and PaintQwerty and PaintNumeric place them
 * row by row. Clicks on keys go through one handler, which tracks a single modifier state in
 * VirtualKeyboardKeyStat, raises OnVirtualKeyPress, and then clears one-shot modifiers. A
 * BackgroundWorker polls the system Caps Lock toggle and marshals key-case updates onto the UI
 * dispatcher. The expected order is the constructor, then CreateComponent (which builds the keys),
 * then CreateThread, with CancelThread to stop polling.
 */
namespace pellaVo.WPF
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Hosts two child canvases at the same origin, one per keyboard kind, and switches which one
    /// is visible rather than rebuilding keys.
    /// </summary>
    public class gsVirtualKeyboard : Canvas
    {
        /// <summary>
        /// Win32 GetKeyState; the low bit of the result is the toggle state of the key, which is
        /// how KeybThread reads whether Caps Lock is on.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto, ExactSpelling=true)]
        internal static extern ushort GetKeyState(uint nVirtKey);
        /// <summary>
        /// Win32 keybd_event injects a synthetic key event into the system input stream; the flags
        /// value decides press or release.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);
        /// <summary>
        /// Same value that KeybThread and PressKeyboardButton pass as a literal when they read or
        /// toggle Caps Lock.
        /// </summary>
        internal const byte VK_CAPITAL = 20;
        /// <summary>
        /// Number of keys in each of the five Qwerty rows, copied from Localized_Layout in
        /// CreateKeyboardQuerty and consumed in order by PaintQwerty.
        /// </summary>
        private int BLOQ1;
        private int BLOQ2;
        private int BLOQ3;
        private int BLOQ4;
        private int BLOQ5;
        /// <summary>
        /// The last key clicked, set at the start of each click handler.
        /// </summary>
        private gsVirtualKey elementoPulsado;
        /// <summary>
        /// Numeric-page keys in the same order as the layout's NumericKeyCollection; PaintNumeric
        /// relies on that order to assign keys to rows.
        /// </summary>
        private System.Collections.Generic.List<gsVirtualKey> NumericKeys;
        /// <summary>
        /// Number of keys in each of the five numeric rows, copied from Localized_Layout and
        /// consumed in order by PaintNumeric.
        /// </summary>
        private int NUME1;
        private int NUME2;
        private int NUME3;
        private int NUME4;
        private int NUME5;
        /// <summary>
        /// Qwerty-page keys in layout order; it is read by the click handler, ResetToggle, the Set
        /// procedures and the Caps Lock polling loop.
        /// </summary>
        private System.Collections.Generic.List<gsVirtualKey> QwertyKeys;
        /// <summary>
        /// Holds one modifier at a time, so pressing Ctrl after Shift replaces the Shift state for
        /// the next key sent.
        /// </summary>
        private gsVirtualKeyboard.VirtualKeyboardKeyStatEnum virtualKeyboardKeyStat;
        private gsEnum.VirtualKeyboardKindEnum virtualKeyboardKind;
        private gsEnum.VirtualLanguageLayout keyboardLayout;
        private System.Action EmptyDelegate = ()=>{}
        ;
        protected System.Windows.Controls.Canvas _ContentCanvasQwerty;
        protected System.Windows.Controls.Canvas _ContentCanvasNumeric;
        /// <summary>
        /// Runs KeybThread; null until CreateThread and again after CancelThread.
        /// </summary>
        private BackgroundWorker theThread;
        /// <summary>
        /// Exposed through explicit accessors over the private delegate field, so the class raises
        /// it by invoking that field directly after a null check.
        /// </summary>
        public event VirtualKeyboardHandler OnVirtualKeyPress
        {
            add { this.OnVirtualKeyPressEvent += value; }
            remove { this.OnVirtualKeyPressEvent -= value; }
        }
        public event VirtualKeyboardKindChangedHandler OnVirtualKeyboardKindChanged
        {
            add { this.OnVirtualKeyboardKindChangedEvent += value; }
            remove { this.OnVirtualKeyboardKindChangedEvent -= value; }
        }
        /// <summary>
        /// Supplies the key definitions and row counts; replaced only for the layouts that
        /// LoadLocalizedLayout recognises.
        /// </summary>
        private gsVirtualKeyboard_Layout Localized_Layout;
        /// <summary>
        /// False until CreateKeyboard has made the key lists, so an earlier KeyboardLayout change
        /// stores the value without touching the lists.
        /// </summary>
        private bool KeyboardCreated;
        /// <summary>
        /// Null while no handler is attached, which is why every raise checks it first.
        /// </summary>
        private gsVirtualKeyboard.VirtualKeyboardHandler OnVirtualKeyPressEvent;
        private gsVirtualKeyboard.VirtualKeyboardKindChangedHandler OnVirtualKeyboardKindChangedEvent;

        public gsVirtualKeyboard.VirtualKeyboardKeyStatEnum VirtualKeyboardKeyStat
        {
            get
            {
                return this.virtualKeyboardKeyStat;
            }
            set
            {
                this.virtualKeyboardKeyStat = value;
            }
        }

        /// <summary>
        /// Assigning the current value does nothing, so no event fires; call
        /// ChangeVirtualKeyboardKind directly to force the visibility update and the event.
        /// </summary>
        public gsEnum.VirtualKeyboardKindEnum VirtualKeyboardKind
        {
            get
            {
                return this.virtualKeyboardKind;
            }
            set
            {
                if (this.virtualKeyboardKind != value)
                {
                    this.virtualKeyboardKind = value;
                    this.ChangeVirtualKeyboardKind();
                }
            }
        }

        /// <summary>
        /// A new value rebuilds every key on both pages through LoadLocalizedLayout; an equal value
        /// is ignored.
        /// </summary>
        public gsEnum.VirtualLanguageLayout KeyboardLayout
        {
            get
            {
                return this.keyboardLayout;
            }
            set
            {
                if (this.keyboardLayout != value)
                {
                    this.keyboardLayout = value;
                    this.ChangeKeyboardLayout();
                }
            }
        }

        /// <summary>
        /// Creates the two page canvases but does not add them as children; CreateComponent sizes,
        /// attaches and fills them.
        /// </summary>
        public gsVirtualKeyboard()
        {
            this._ContentCanvasQwerty = new System.Windows.Controls.Canvas();
            this._ContentCanvasNumeric = new System.Windows.Controls.Canvas();
        }

        /// <summary>
        /// CancelAsync raises CancellationPending, which the polling loop checks every 50 ms, so
        /// the loop ends at its next pass; exceptions from the call are swallowed.
        /// </summary>
        public void CancelThread()
        {
            if (this.theThread != null)
            {
                try
                {
                    this.theThread.CancelAsync();
                    this.theThread = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Rebuilds both pages from the layout selected in KeyboardLayout.
        /// </summary>
        public void ChangeKeyboardLayout()
        {
            this.LoadLocalizedLayout();
        }

        /// <summary>
        /// Shows one page and hides the other; Hidden keeps the hidden page's layout space, which
        /// has no effect here because both pages sit at 0,0.
        /// </summary>
        public void ChangeVirtualKeyboardKind()
        {
            // For any kind other than Qwerty or Numeric the visibility is left as it was, but the
            // change event below still fires.
            switch (this.virtualKeyboardKind)
            {
                case gsEnum.VirtualKeyboardKindEnum.Qwerty:
                    this._ContentCanvasQwerty.Visibility = System.Windows.Visibility.Visible;
                    this._ContentCanvasNumeric.Visibility = System.Windows.Visibility.Hidden;
                    break;

                case gsEnum.VirtualKeyboardKindEnum.Numeric:
                    this._ContentCanvasNumeric.Visibility = System.Windows.Visibility.Visible;
                    this._ContentCanvasQwerty.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
            this.VirtualKeyboardKindChanged();
        }

        /// <summary>
        /// Raises OnVirtualKeyboardKindChanged with no arguments; subscribers read
        /// VirtualKeyboardKind to learn the new kind.
        /// </summary>
        protected void VirtualKeyboardKindChanged()
        {
            if (this.OnVirtualKeyboardKindChangedEvent != null)
            {
                this.OnVirtualKeyboardKindChangedEvent();
            }
        }

        /// <summary>
        /// Toggles the real system Caps Lock instead of changing key state here; the polling loop
        /// sees the new toggle and updates the keys.
        /// </summary>
        private void ForzeCapsLock()
        {
            this.PressKeyboardButton(System.Windows.Input.Key.Capital);
        }

        /// <summary>
        /// DoWork body run on a worker thread that polls the Caps Lock toggle and, on each change,
        /// queues UI updates through the Dispatcher, since gsVirtualKey objects belong to the UI
        /// thread.
        /// </summary>
        public void KeybThread(object sender, DoWorkEventArgs e)
        {
            // Both start at a value that is neither 0 nor 1, so the first poll always counts as a
            // change and brings the keys in line with the current Caps Lock state.
            int num = 0x270f;
            int num2 = 0x270f;
            try
            {
                while (!this.theThread.CancellationPending)
                {
                    // Masks the low bit, giving 1 while Caps Lock is toggled on and 0 while it is
                    // off.
                    num = GetKeyState(20) & 1;
                    // Updates run only on a transition, so a steady toggle costs one GetKeyState
                    // call per pass.
                    if (num != num2)
                    {
                        // Queued before the per-key updates at the same priority; the dispatcher
                        // runs same-priority work in queue order, so modifier keys are cleared
                        // before key case is set.
                        this.Dispatcher.BeginInvoke(new ResetToggleForzed(this.ResetToggleForzedProcedure), DispatcherPriority.Render, new object[0]);
                        if (num != 0)
                        {
                            // Set on this thread before the queued reset runs, so
                            // ResetToggleForzedProcedure sees MayPermanent and keeps it instead of
                            // dropping to Min.
                            this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.MayPermanent;
                            for (int i = 0; i < this.QwertyKeys.Count; i++)
                            {
                                // The Caps Lock key itself is shown as permanently locked on; it
                                // gets a KeyState, not a case.
                                if (this.QwertyKeys[i].KeyCode == gsVirtualKey.KeyCodeEnum.BloqMay)
                                {
                                    this.Dispatcher.BeginInvoke(new dl_SetKeyState(this.dl_SetKeyStateProcedure), DispatcherPriority.Render, new object[] { this.QwertyKeys[i], gsVirtualKey.KeyStateEnum.LockOnPermanent });
                                    continue;
                                }
                                // Keys without CanCapitalize stay Min, so under Caps Lock they
                                // keep sending TextMin (see the MayPermanent case in the click
                                // handler).
                                if (this.QwertyKeys[i].CanCapitalize)
                                {
                                    this.Dispatcher.BeginInvoke(new dl_SetKeyKeybState(this.dl_SetKeyKeybStateProcedure), DispatcherPriority.Render, new object[] { this.QwertyKeys[i], gsVirtualKey.KeyKeybStateEnum.May });
                                    continue;
                                }
                                this.Dispatcher.BeginInvoke(new dl_SetKeyKeybState(this.dl_SetKeyKeybStateProcedure), DispatcherPriority.Render, new object[] { this.QwertyKeys[i], gsVirtualKey.KeyKeybStateEnum.Min });
                            }
                        }
                        else
                        {
                            // Caps Lock off: every key returns to Min and the Caps Lock key is
                            // shown as permanently off.
                            this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
                            for (int j = 0; j < this.QwertyKeys.Count; j++)
                            {
                                if (this.QwertyKeys[j].KeyCode == gsVirtualKey.KeyCodeEnum.BloqMay)
                                {
                                    this.Dispatcher.BeginInvoke(new dl_SetKeyState(this.dl_SetKeyStateProcedure), DispatcherPriority.Render, new object[] { this.QwertyKeys[j], gsVirtualKey.KeyStateEnum.LockOffPermanent });
                                    continue;
                                }
                                this.Dispatcher.BeginInvoke(new dl_SetKeyKeybState(this.dl_SetKeyKeybStateProcedure), DispatcherPriority.Render, new object[] { this.QwertyKeys[j], gsVirtualKey.KeyKeybStateEnum.Min });
                            }
                        }
                        // Remembering the last seen value is what makes the next pass skip unless
                        // the toggle changes again.
                        num2 = num;
                    }
                    // A 50 ms poll means a Caps Lock change shows on the keys within about 50 ms
                    // plus the time the dispatcher takes to run the queued work.
                    Thread.Sleep(50);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Discards the current key objects and rebuilds both pages from the layout chosen by
        /// KeyboardLayout, then reapplies page visibility.
        /// </summary>
        public void LoadLocalizedLayout()
        {
            // Before CreateKeyboard the lists are null, so this guard is what makes a
            // KeyboardLayout change safe before CreateComponent.
            if (this.KeyboardCreated)
            {
                this.QwertyKeys.Clear();
                this.NumericKeys.Clear();
                // Only Spanish and French build a new layout; for any other value the previously
                // built Localized_Layout is reused.
                switch (this.KeyboardLayout)
                {
                    case gsEnum.VirtualLanguageLayout.Spanish:
                        this.Localized_Layout = new gsVirtualKeyboard_Spanish();
                        this.Localized_Layout.CreateLayout();
                        break;

                    case gsEnum.VirtualLanguageLayout.French:
                        this.Localized_Layout = new gsVirtualKeyboard_French();
                        this.Localized_Layout.CreateLayout();
                        break;
                }
                // Both pages are rebuilt before ChangeVirtualKeyboardKind, so the visibility it
                // sets applies to the freshly populated canvases and subscribers are notified once
                // keys exist.
                this.CreateKeyboardQuerty();
                this.CreateKeyboardNumeric();
                this.ChangeVirtualKeyboardKind();
            }
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Clears one-shot modifiers after a key that produces output, such as a character, Del,
        /// Enter or Tab. Example: Shift sets May, the next letter sends TextMay, then this returns
        /// the state to Min, turns Shift off and shows lowercase again. A Caps Lock MayPermanent
        /// state is kept.
        /// </summary>
        private void ResetToggle()
        {
            if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
            {
                this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
            }
            foreach (gsVirtualKey item in this.QwertyKeys)
            {
                switch (item.KeyCode)
                {
                    // Under Caps Lock only keys with CanCapitalize stay uppercase; any other state
                    // puts these keys back to Min.
                    case gsVirtualKey.KeyCodeEnum.Caracter:
                    case gsVirtualKey.KeyCodeEnum.Del:
                        if ((this.VirtualKeyboardKeyStat == VirtualKeyboardKeyStatEnum.MayPermanent) && item.CanCapitalize)
                        {
                            item.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.May;
                        }
                        else
                        {
                            item.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                        }
                        break;

                    case gsVirtualKey.KeyCodeEnum.Shift:
                        item.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        break;

                    // Ctrl, Alt and AltGr are one-shot like Shift, so all four are turned off
                    // after each output key.
                    case gsVirtualKey.KeyCodeEnum.Control:
                    case gsVirtualKey.KeyCodeEnum.Alt:
                    case gsVirtualKey.KeyCodeEnum.AltGr:
                        item.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        break;

                    case gsVirtualKey.KeyCodeEnum.Enter:
                        break;

                    case gsVirtualKey.KeyCodeEnum.EnterL:
                        break;
                }
            }
            // Repeats the state check after the loop; nothing in the loop changes the state, so
            // the result matches the first check.
            if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
            {
                this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
            }
            this.Refresh();
        }

        /// <summary>
        /// Dispatcher target queued by KeybThread on a Caps Lock change; it turns off Shift, Ctrl,
        /// Alt and AltGr and renders them, leaving key case to the per-key updates queued after it.
        /// </summary>
        private void ResetToggleForzedProcedure()
        {
            if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
            {
                this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
            }
            // Unlike ResetToggle this calls Render on each modifier key it changes, and it does
            // not touch character keys.
            foreach (gsVirtualKey item in this.QwertyKeys)
            {
                switch (item.KeyCode)
                {
                    case gsVirtualKey.KeyCodeEnum.Shift:
                        item.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        item.Render();
                        break;

                    case gsVirtualKey.KeyCodeEnum.Control:
                    case gsVirtualKey.KeyCodeEnum.Alt:
                    case gsVirtualKey.KeyCodeEnum.AltGr:
                        item.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        item.Render();
                        break;

                    case gsVirtualKey.KeyCodeEnum.Tab:
                        break;

                    case gsVirtualKey.KeyCodeEnum.BloqMay:
                        break;

                    case gsVirtualKey.KeyCodeEnum.Del:
                        break;

                    case gsVirtualKey.KeyCodeEnum.Enter:
                        break;

                    case gsVirtualKey.KeyCodeEnum.EnterL:
                        break;
                }
            }
            if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
            {
                this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
            }
            this.Refresh();
        }

        /// <summary>
        /// Puts the Qwerty page into the Caps-Lock-off look directly on the calling thread, without
        /// reading the real toggle, so it must run on the UI thread.
        /// </summary>
        public void SetMinusProcedure()
        {
            this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
            for (int i = 0; i < this.QwertyKeys.Count; i++)
            {
                if (this.QwertyKeys[i].KeyCode == gsVirtualKey.KeyCodeEnum.BloqMay)
                {
                    this.QwertyKeys[i].KeyState = gsVirtualKey.KeyStateEnum.LockOffPermanent;
                }
                else
                {
                    this.QwertyKeys[i].KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                }
            }
        }

        /// <summary>
        /// Counterpart of SetMinusProcedure; unlike the polling loop it sets May on every key
        /// except the Caps Lock key, whatever its CanCapitalize value.
        /// </summary>
        public void SetPlusProcedure()
        {
            this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.MayPermanent;
            for (int i = 0; i < this.QwertyKeys.Count; i++)
            {
                if (this.QwertyKeys[i].KeyCode == gsVirtualKey.KeyCodeEnum.BloqMay)
                {
                    this.QwertyKeys[i].KeyState = gsVirtualKey.KeyStateEnum.LockOnPermanent;
                }
                else
                {
                    this.QwertyKeys[i].KeyKeybState = gsVirtualKey.KeyKeybStateEnum.May;
                }
            }
        }

        /// <summary>
        /// Sizes and attaches both page canvases, then builds the keys; it must run before
        /// CreateThread, because the polling loop reads QwertyKeys.
        /// </summary>
        public void CreateComponent()
        {
            this._ContentCanvasQwerty.Width = 1024;
            this._ContentCanvasQwerty.Height = 768;
            // A Transparent brush, unlike a null Background, makes the empty areas of each canvas
            // take part in hit testing.
            this._ContentCanvasQwerty.Background = new SolidColorBrush(Colors.Transparent);
            this._ContentCanvasNumeric.Width = 1024;
            this._ContentCanvasNumeric.Height = 768;
            this._ContentCanvasNumeric.Background = new SolidColorBrush(Colors.Transparent);
            // Both pages stack at 0,0 within this canvas; ChangeVirtualKeyboardKind, called at the
            // end of the build, decides which one shows.
            base.Children.Add(this._ContentCanvasQwerty);
            base.Children.Add(this._ContentCanvasNumeric);
            this.PosicionaLeftTop(this._ContentCanvasQwerty, 0, 0);
            this.PosicionaLeftTop(this._ContentCanvasNumeric, 0, 0);
            // Runs after the canvases are attached because it sets KeyboardCreated and fills their
            // Children through LoadLocalizedLayout.
            this.CreateKeyboard();
        }

        /// <summary>
        /// Starts the Caps Lock poll on a thread-pool worker; cancellation is enabled so
        /// CancelThread can stop it.
        /// </summary>
        public void CreateThread()
        {
            this.theThread = new BackgroundWorker();
            this.theThread.WorkerReportsProgress = true;
            this.theThread.WorkerSupportsCancellation = true;
            // If the key lists were not built yet, the first access inside KeybThread throws, its
            // catch ends the worker, and polling stops.
            this.theThread.DoWork += new DoWorkEventHandler(this.KeybThread);
            this.theThread.RunWorkerAsync();
        }

        /// <summary>
        /// Dispatcher target used by KeybThread so that a key's case is changed on the UI thread
        /// that owns it.
        /// </summary>
        public void dl_SetKeyKeybStateProcedure(gsVirtualKey gsVK, gsVirtualKey.KeyKeybStateEnum value)
        {
            gsVK.KeyKeybState = value;
            this.Refresh();
        }

        /// <summary>
        /// Dispatcher target used by KeybThread to set the Caps Lock key's lock look on the UI
        /// thread.
        /// </summary>
        public void dl_SetKeyStateProcedure(gsVirtualKey gsVK, gsVirtualKey.KeyStateEnum value)
        {
            gsVK.KeyState = value;
            this.Refresh();
        }

        /// <summary>
        /// Single click handler for every key on both pages; it sends at most one token per click
        /// through OnVirtualKeyPress, according to the key code and VirtualKeyboardKeyStat.
        /// </summary>
        private void gsvk_OnButtonsGridItemsClick(object sender)
        {
            this.elementoPulsado = (gsVirtualKey) sender;
            gsVirtualKey key = (gsVirtualKey) sender;
            // Marks the key pressed and redraws it before any token is sent, so the visual
            // feedback does not wait on subscribers.
            key.Pulsado = true;
            key.Render();
            // Arrow keys send their brace token whatever the modifier state and do not call
            // ResetToggle, so a pending Shift or Ctrl survives them.
            if ((key.KeyCode == gsVirtualKey.KeyCodeEnum.KeyDown) && (this.OnVirtualKeyPressEvent != null))
            {
                this.OnVirtualKeyPressEvent(this, "{KEYDOWN}");
            }
            if ((key.KeyCode == gsVirtualKey.KeyCodeEnum.KeyUp) && (this.OnVirtualKeyPressEvent != null))
            {
                this.OnVirtualKeyPressEvent(this, "{KEYUP}");
            }
            if ((key.KeyCode == gsVirtualKey.KeyCodeEnum.KeyLeft) && (this.OnVirtualKeyPressEvent != null))
            {
                this.OnVirtualKeyPressEvent(this, "{KEYLEFT}");
            }
            if ((key.KeyCode == gsVirtualKey.KeyCodeEnum.KeyRight) && (this.OnVirtualKeyPressEvent != null))
            {
                this.OnVirtualKeyPressEvent(this, "{KEYRIGHT}");
            }
            // Caps Lock keys send no token; the system toggle change reaches the keys later
            // through the polling loop.
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.BloqMay)
            {
                this.ForzeCapsLock();
            }
            // Shift flips between the May and Min states. Under Caps Lock (MayPermanent) it is
            // ignored and only its pressed look is cleared, so Caps Lock always wins over Shift.
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.Shift)
            {
                if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
                {
                    if (key.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.May;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOn;
                        // Every Qwerty key, including the modifiers themselves, is switched to its
                        // May face and redrawn.
                        foreach (gsVirtualKey key2 in this.QwertyKeys)
                        {
                            key2.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.May;
                            key2.Render();
                        }
                    }
                    else
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        foreach (gsVirtualKey key3 in this.QwertyKeys)
                        {
                            key3.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                            key3.Render();
                        }
                    }
                    key.Render();
                    this.Refresh();
                }
                else
                {
                    key.Pulsado = false;
                    key.Render();
                    this.Refresh();
                }
            }
            // Ctrl follows the Shift pattern but keeps keys on their Min face, because Ctrl output
            // is built from TextMin with a prefix.
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.Control)
            {
                if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
                {
                    if (key.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
                    {
                        // Replaces any other modifier state; a modifier key already showing LockOn
                        // keeps that look until ResetToggle, but only Ctrl now affects output.
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Ctrl;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOn;
                        foreach (gsVirtualKey key4 in this.QwertyKeys)
                        {
                            key4.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                            key4.Render();
                        }
                    }
                    else
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        foreach (gsVirtualKey key5 in this.QwertyKeys)
                        {
                            key5.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                            key5.Render();
                        }
                    }
                    key.Render();
                    this.Refresh();
                }
                else
                {
                    key.Pulsado = false;
                    key.Render();
                    this.Refresh();
                }
            }
            // Alt mirrors Ctrl, setting the Alt state and leaving keys on their Min face.
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.Alt)
            {
                if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
                {
                    if (key.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Alt;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOn;
                        foreach (gsVirtualKey key6 in this.QwertyKeys)
                        {
                            key6.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                            key6.Render();
                        }
                    }
                    else
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        foreach (gsVirtualKey key7 in this.QwertyKeys)
                        {
                            key7.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                            key7.Render();
                        }
                    }
                    key.Render();
                    this.Refresh();
                }
                else
                {
                    key.Pulsado = false;
                    key.Render();
                    this.Refresh();
                }
            }
            // AltGr switches every key to its AltGr face, so the next character key sends
            // TextAltGr.
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.AltGr)
            {
                if (this.VirtualKeyboardKeyStat != VirtualKeyboardKeyStatEnum.MayPermanent)
                {
                    if (key.KeyState == gsVirtualKey.KeyStateEnum.LockOff)
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.AltGr;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOn;
                        foreach (gsVirtualKey key8 in this.QwertyKeys)
                        {
                            key8.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.AltGr;
                            key8.Render();
                        }
                    }
                    else
                    {
                        this.VirtualKeyboardKeyStat = VirtualKeyboardKeyStatEnum.Min;
                        key.KeyState = gsVirtualKey.KeyStateEnum.LockOff;
                        foreach (gsVirtualKey key9 in this.QwertyKeys)
                        {
                            key9.KeyKeybState = gsVirtualKey.KeyKeybStateEnum.Min;
                            key9.Render();
                        }
                    }
                    key.Render();
                    this.Refresh();
                }
                else
                {
                    key.Pulsado = false;
                    key.Render();
                    this.Refresh();
                }
            }
            // Space shares the character path, so it honours the same modifier prefixes.
            if ((key.KeyCode == gsVirtualKey.KeyCodeEnum.Caracter) || (key.KeyCode == gsVirtualKey.KeyCodeEnum.Space))
            {
                // With no subscriber nothing is sent, but ResetToggle below still clears the
                // modifiers.
                if (this.OnVirtualKeyPressEvent != null)
                {
                    switch (this.VirtualKeyboardKeyStat)
                    {
                        case VirtualKeyboardKeyStatEnum.Min:
                            this.OnVirtualKeyPressEvent(this, key.TextMin);
                            break;

                        case VirtualKeyboardKeyStatEnum.May:
                            this.OnVirtualKeyPressEvent(this, key.TextMay);
                            break;

                        // Caps Lock uppercases only keys that allow it; keys without CanCapitalize
                        // send TextMin.
                        case VirtualKeyboardKeyStatEnum.MayPermanent:
                            if (key.CanCapitalize)
                            {
                                this.OnVirtualKeyPressEvent(this, key.TextMay);
                            }
                            else
                            {
                                this.OnVirtualKeyPressEvent(this, key.TextMin);
                            }
                            break;

                        case VirtualKeyboardKeyStatEnum.AltGr:
                            this.OnVirtualKeyPressEvent(this, key.TextAltGr);
                            break;

                        // Ctrl and Alt add a bracketed prefix to the lowercase text. Example: with
                        // Ctrl latched and TextMin "c", subscribers receive "[^]c".
                        case VirtualKeyboardKeyStatEnum.Ctrl:
                            this.OnVirtualKeyPressEvent(this, "[^]" + key.TextMin);
                            break;

                        case VirtualKeyboardKeyStatEnum.Alt:
                            this.OnVirtualKeyPressEvent(this, "[%]" + key.TextMin);
                            break;
                    }
                }
                this.ResetToggle();
            }
            // With Shift latched this key sends {DEL}; otherwise it sends {BACKSPACE}, and under
            // Caps Lock it still sends {BACKSPACE}.
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.Del)
            {
                if (this.OnVirtualKeyPressEvent != null)
                {
                    switch (this.VirtualKeyboardKeyStat)
                    {
                        case VirtualKeyboardKeyStatEnum.Min:
                            this.OnVirtualKeyPressEvent(this, "{BACKSPACE}");
                            break;

                        case VirtualKeyboardKeyStatEnum.May:
                            this.OnVirtualKeyPressEvent(this, "{DEL}");
                            break;

                        case VirtualKeyboardKeyStatEnum.MayPermanent:
                            this.OnVirtualKeyPressEvent(this, "{BACKSPACE}");
                            break;

                        case VirtualKeyboardKeyStatEnum.AltGr:
                            this.OnVirtualKeyPressEvent(this, "{^%}{DEL}");
                            break;

                        case VirtualKeyboardKeyStatEnum.Ctrl:
                            this.OnVirtualKeyPressEvent(this, "{^}{DEL}");
                            break;

                        case VirtualKeyboardKeyStatEnum.Alt:
                            this.OnVirtualKeyPressEvent(this, "{%}{DEL}");
                            break;
                    }
                }
                this.ResetToggle();
            }
            // Both Enter key codes send the same tokens; Shift adds a {+} prefix, while Caps Lock
            // leaves it plain.
            if ((key.KeyCode == gsVirtualKey.KeyCodeEnum.Enter) || (key.KeyCode == gsVirtualKey.KeyCodeEnum.EnterL))
            {
                if (this.OnVirtualKeyPressEvent != null)
                {
                    switch (this.VirtualKeyboardKeyStat)
                    {
                        case VirtualKeyboardKeyStatEnum.Min:
                            this.OnVirtualKeyPressEvent(this, "{ENTER}");
                            break;

                        case VirtualKeyboardKeyStatEnum.May:
                            this.OnVirtualKeyPressEvent(this, "{+}{ENTER}");
                            break;

                        case VirtualKeyboardKeyStatEnum.MayPermanent:
                            this.OnVirtualKeyPressEvent(this, "{ENTER}");
                            break;

                        case VirtualKeyboardKeyStatEnum.AltGr:
                            this.OnVirtualKeyPressEvent(this, "{^%}{ENTER}");
                            break;

                        case VirtualKeyboardKeyStatEnum.Ctrl:
                            this.OnVirtualKeyPressEvent(this, "{^}{ENTER}");
                            break;

                        case VirtualKeyboardKeyStatEnum.Alt:
                            this.OnVirtualKeyPressEvent(this, "{%}{ENTER}");
                            break;
                    }
                }
                this.ResetToggle();
            }
            // Tab uses the same prefix scheme as Enter, so with Shift latched it sends "{+}{TAB}".
            if (key.KeyCode == gsVirtualKey.KeyCodeEnum.Tab)
            {
                if (this.OnVirtualKeyPressEvent != null)
                {
                    switch (this.VirtualKeyboardKeyStat)
                    {
                        case VirtualKeyboardKeyStatEnum.Min:
                            this.OnVirtualKeyPressEvent(this, "{TAB}");
                            break;

                        case VirtualKeyboardKeyStatEnum.May:
                            this.OnVirtualKeyPressEvent(this, "{+}{TAB}");
                            break;

                        case VirtualKeyboardKeyStatEnum.MayPermanent:
                            this.OnVirtualKeyPressEvent(this, "{TAB}");
                            break;

                        case VirtualKeyboardKeyStatEnum.AltGr:
                            this.OnVirtualKeyPressEvent(this, "{^%}{TAB}");
                            break;

                        case VirtualKeyboardKeyStatEnum.Ctrl:
                            this.OnVirtualKeyPressEvent(this, "{^}{TAB}");
                            break;

                        case VirtualKeyboardKeyStatEnum.Alt:
                            this.OnVirtualKeyPressEvent(this, "{%}{TAB}");
                            break;
                    }
                }
                this.ResetToggle();
            }
        }

        /// <summary>
        /// Builds one numeric-page key, subscribes it to the shared click handler, and appends it
        /// to both NumericKeys and the numeric canvas; the append order is the order PaintNumeric
        /// places keys in.
        /// </summary>
        private void AddNumericKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth)
        {
            gsVirtualKey key = new gsVirtualKey();
            // BeginInit and EndInit group the property assignments so the control finishes its
            // initialisation once, before Render draws it.
            key.BeginInit();
            if (KeyCode != gsVirtualKey.KeyCodeEnum.Enter)
            {
                key.Height = 50.0;
            }
            else
            {
                // Rows are 50 units apart, starting at 10, 60 and 110, so a 100-unit Enter key
                // spans its own row and the one below it.
                key.Height = 100.0;
            }
            key.Width = KeyWidth;
            key.TextMin = KeyTextMin;
            key.TextMay = KeyTextMay;
            key.TextAltGr = KeyTextAltGr;
            key.KeyCode = KeyCode;
            key.KeyState = KeyState;
            key.EndInit();
            key.Render();
            key.OnButtonsGridItemsClick += new gsVirtualKey.ButtonsGridItemsClick(this.gsvk_OnButtonsGridItemsClick);
            this.NumericKeys.Add(key);
            this._ContentCanvasNumeric.Children.Add(key);
        }

        /// <summary>
        /// Same as AddNumericKeyboardKey for the Qwerty page, with the extra CanCapitalize flag
        /// that the Caps Lock handling reads.
        /// </summary>
        private void AddQwertyKeyboardKey(string KeyTextMin, string KeyTextMay, string KeyTextAltGr, gsVirtualKey.KeyCodeEnum KeyCode, gsVirtualKey.KeyStateEnum KeyState, int KeyWidth, bool CanCapitalize)
        {
            gsVirtualKey key = new gsVirtualKey();
            key.BeginInit();
            if (KeyCode != gsVirtualKey.KeyCodeEnum.Enter)
            {
                key.Height = 50.0;
            }
            else
            {
                key.Height = 100.0;
            }
            key.Width = KeyWidth;
            key.TextMin = KeyTextMin;
            key.TextMay = KeyTextMay;
            key.TextAltGr = KeyTextAltGr;
            key.KeyCode = KeyCode;
            key.KeyState = KeyState;
            key.CanCapitalize = CanCapitalize;
            key.EndInit();
            key.Render();
            key.OnButtonsGridItemsClick += new gsVirtualKey.ButtonsGridItemsClick(this.gsvk_OnButtonsGridItemsClick);
            this.QwertyKeys.Add(key);
            this._ContentCanvasQwerty.Children.Add(key);
        }

        /// <summary>
        /// Copies the numeric row counts from the layout, drops the old key visuals, adds one key
        /// per layout entry, then positions them.
        /// </summary>
        private void CreateKeyboardNumeric()
        {
            this.NUME1 = this.Localized_Layout.NUME1;
            this.NUME2 = this.Localized_Layout.NUME2;
            this.NUME3 = this.Localized_Layout.NUME3;
            this.NUME4 = this.Localized_Layout.NUME4;
            this.NUME5 = this.Localized_Layout.NUME5;
            // Removes the old key visuals; LoadLocalizedLayout has already emptied NumericKeys, so
            // the list and the canvas stay in step.
            this._ContentCanvasNumeric.Children.Clear();
            foreach (gsVirtualKeyboardKey key in this.Localized_Layout.NumericKeyCollection)
            {
                this.AddNumericKeyboardKey(key.KeyTextMin, key.KeyTextMay, key.KeyTextAltGr, key.KeyCode, key.KeyState, key.KeyWidth);
            }
            this.PaintNumeric();
        }

        /// <summary>
        /// Creates the key lists and marks the keyboard as created before the first build; it runs
        /// again only if called again, and then starts from new lists.
        /// </summary>
        public void CreateKeyboard()
        {
            this.QwertyKeys = new List<gsVirtualKey>();
            this.NumericKeys = new List<gsVirtualKey>();
            this.KeyboardCreated = true;
            this.LoadLocalizedLayout();
        }

        /// <summary>
        /// Qwerty counterpart of CreateKeyboardNumeric, using the BLOQ1 to BLOQ5 counts and the
        /// QwertyKeyCollection.
        /// </summary>
        private void CreateKeyboardQuerty()
        {
            this.BLOQ1 = this.Localized_Layout.BLOQ1;
            this.BLOQ2 = this.Localized_Layout.BLOQ2;
            this.BLOQ3 = this.Localized_Layout.BLOQ3;
            this.BLOQ4 = this.Localized_Layout.BLOQ4;
            this.BLOQ5 = this.Localized_Layout.BLOQ5;
            this._ContentCanvasQwerty.Children.Clear();
            foreach (gsVirtualKeyboardKey key in this.Localized_Layout.QwertyKeyCollection)
            {
                this.AddQwertyKeyboardKey(key.KeyTextMin, key.KeyTextMay, key.KeyTextAltGr, key.KeyCode, key.KeyState, key.KeyWidth, key.CanCapitalize);
            }
            this.PaintQwerty();
        }

        /// <summary>
        /// Lays out NumericKeys in five rows at heights 10, 60, 110, 160 and 210, taking NUME1 keys
        /// for the first row, NUME2 for the next, and so on, with one running index across all
        /// rows.
        /// </summary>
        private void PaintNumeric()
        {
            // Each row starts 5 units from the left and advances by each key's Width. Example:
            // widths 50, 50, 100 give Left values 5, 55 and 105.
            double num = 5.0;
            int index = 0;
            for (int i = 0; i < this.NUME1; i++)
            {
                try
                {
                    if (this.NumericKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.NumericKeys[index], num, 10.0);
                    }
                    else
                    {
                        // A None key is hidden but its Width is still added, so it acts as a blank
                        // spacer in the row.
                        this.NumericKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.NumericKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int j = 0; j < this.NUME2; j++)
            {
                try
                {
                    if (this.NumericKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.NumericKeys[index], num, 60.0);
                    }
                    else
                    {
                        this.NumericKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.NumericKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int k = 0; k < this.NUME3; k++)
            {
                try
                {
                    if (this.NumericKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.NumericKeys[index], num, 110.0);
                    }
                    else
                    {
                        this.NumericKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.NumericKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int m = 0; m < this.NUME4; m++)
            {
                try
                {
                    if (this.NumericKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.NumericKeys[index], num, 160.0);
                    }
                    else
                    {
                        this.NumericKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.NumericKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int n = 0; n < this.NUME5; n++)
            {
                try
                {
                    if (this.NumericKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.NumericKeys[index], num, 210.0);
                    }
                    else
                    {
                        this.NumericKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.NumericKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same row-by-row placement as PaintNumeric, applied to QwertyKeys with the BLOQ1 to BLOQ5
        /// counts; keys beyond the sum of the five counts are never positioned.
        /// </summary>
        private void PaintQwerty()
        {
            double num = 5.0;
            int index = 0;
            for (int i = 0; i < this.BLOQ1; i++)
            {
                try
                {
                    if (this.QwertyKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.QwertyKeys[index], num, 10.0);
                    }
                    else
                    {
                        this.QwertyKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.QwertyKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int j = 0; j < this.BLOQ2; j++)
            {
                try
                {
                    if (this.QwertyKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.QwertyKeys[index], num, 60.0);
                    }
                    else
                    {
                        this.QwertyKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.QwertyKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int k = 0; k < this.BLOQ3; k++)
            {
                try
                {
                    if (this.QwertyKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.QwertyKeys[index], num, 110.0);
                    }
                    else
                    {
                        this.QwertyKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.QwertyKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int m = 0; m < this.BLOQ4; m++)
            {
                try
                {
                    if (this.QwertyKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.QwertyKeys[index], num, 160.0);
                    }
                    else
                    {
                        this.QwertyKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.QwertyKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
            num = 5.0;
            for (int n = 0; n < this.BLOQ5; n++)
            {
                try
                {
                    if (this.QwertyKeys[index].KeyCode != gsVirtualKey.KeyCodeEnum.None)
                    {
                        this.PosicionaLeftTop(this.QwertyKeys[index], num, 210.0);
                    }
                    else
                    {
                        this.QwertyKeys[index].Visibility = System.Windows.Visibility.Hidden;
                    }
                    num += this.QwertyKeys[index].Width;
                    index++;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets the Canvas attached Left and Top values; they take effect only while the element's
        /// parent is a Canvas.
        /// </summary>
        protected void PosicionaLeftTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(System.Windows.Controls.Canvas.LeftProperty, X);
            Elemento.SetValue(System.Windows.Controls.Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Like PosicionaLeftTop, but X is measured from the parent canvas's right edge.
        /// </summary>
        protected void PosicionaRightTop(System.Windows.Media.Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(System.Windows.Controls.Canvas.RightProperty, X);
            Elemento.SetValue(System.Windows.Controls.Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Sends virtual key 20 (VK_CAPITAL) down with flag 1, then up with flags 3 (the same bit
        /// plus the key-up bit), which toggles the system Caps Lock once.
        /// </summary>
        private void PressKeyboardButton(System.Windows.Input.Key keyCode)
        {
            keybd_event(20, 0x45, 1, 0);
            keybd_event(20, 0x45, 3, 0);
        }

        /// <summary>
        /// Signature matching dl_SetKeyKeybStateProcedure, so KeybThread can pass it to
        /// Dispatcher.BeginInvoke with the arguments in an object array.
        /// </summary>
        public delegate void dl_SetKeyKeybState(gsVirtualKey gsVK, gsVirtualKey.KeyKeybStateEnum value);

        public delegate void dl_SetKeyState(gsVirtualKey gsVK, gsVirtualKey.KeyStateEnum value);

        /// <summary>
        /// Signature for ResetToggleForzedProcedure when it is queued on the dispatcher from the
        /// polling thread.
        /// </summary>
        public delegate void ResetToggleForzed();

        public delegate void SetMinus();

        public delegate void SetPlus();

        /// <summary>
        /// Min sends TextMin and May sends TextMay. MayPermanent is set while the system Caps Lock
        /// toggle is on. AltGr sends TextAltGr, while Ctrl and Alt prefix the TextMin text.
        /// </summary>
        public enum VirtualKeyboardKeyStatEnum
        {
            Min,
            May,
            MayPermanent,
            AltGr,
            Alt,
            Ctrl
        }

        public delegate void VirtualKeyboardKindChangedHandler();

        /// <summary>
        /// Key carries either the key's text or a brace token such as {ENTER}, {TAB} or {KEYLEFT},
        /// possibly with a modifier prefix.
        /// </summary>
        public delegate void VirtualKeyboardHandler(object sender, string Key);
    }
}
