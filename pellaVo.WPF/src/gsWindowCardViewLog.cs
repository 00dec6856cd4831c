/*
 * Shows log text in a read-only memo inside a 660 by 690 window card and can save that text to a
 * .log file. SetContent fills the memo. The button named "Aceptar" asks for a file through the
 * save-as card, confirms before replacing an existing file, and then appends the memo text. The
 * "Cancelar" button closes the card with a false DialogResult. The caller window is disabled while
 * the file selector is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
    public class gsWindowCardViewLog : gsWindowCard
    {
       public gsTicket TicketActual;
        /// <summary>
        /// Replaced in InitializeLayout. Call SetContent only after initialization, or the text
        /// goes to the constructor's instance and is lost.
        /// </summary>
        private gsEditMemo _ContentMemo;

        public gsWindowCardViewLog()
            : base()
        {
            this.Kind = gsEnum.CardKind.None;
            this.windowWidth = 660;
            this.windowHeight = 690;

            this.Closing += new System.ComponentModel.CancelEventHandler(gsWindowCardPreviewTicket_Closing);

            Caption = gsLanguaje.GetLanguajeString("Visor del LOG");
            _ContentMemo = new gsEditMemo();

        }

        /// <summary>
        /// Sets the owner window that SelectFileName disables and passes to its dialogs.
        /// </summary>
        public gsWindowCardViewLog(Object _TheCallerForm)
            : this()
        {
            this.TheCallerWindow = (Window)_TheCallerForm;
        }

        void gsWindowCardPreviewTicket_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is never vetoed by this handler.
            e.Cancel = false;
        }

        #region Manejo del panel en donde se desea colocar los botones seleccionados.
        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();

                // The memo is positioned on the card's canvas at (10, 60) with a size of 610 by
                // 540, and is read-only so the log cannot be edited.
                _ContentMemo = new gsEditMemo();
                _ContentMemo.BeginInit();
                _ContentMemo.Width = 610;
                _ContentMemo.Height = 540;
                _ContentMemo.Parent = this._ContentCanvas;
                _ContentMemo.Left = 10;
                _ContentMemo.Top = 60;
                _ContentMemo.OnlyRead = true;
                _ContentMemo.EndInit();
                _ContentMemo.CreateComponent();
               
            }
        }

        /// <summary>
        /// Se encarga de mostrar el estilo especificado a los elementos que se crean en el tiempo de ejecución
        /// </summary>
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();

                // The visible captions are Guardar and Salir, but the click handler matches the
                // buttons' Name values, "Aceptar" and "Cancelar".
                this.TheButtons[0].ButtonText = gsLanguaje.GetLanguajeString("Guardar");
                this.TheButtons[1].ButtonText = gsLanguaje.GetLanguajeString("Salir");

            }

        }

        protected override void gsMessageDialog_Click(object sender)
        {
            pellaVo.WPF.gsEditButton _SenderButton = (pellaVo.WPF.gsEditButton)sender;
            switch (_SenderButton.Name)
            {
                case "Aceptar":
                // A null name means the user cancelled, so nothing is written.
                String _FileSelected = SelectFileName();
                if (_FileSelected != null)
                {
                    // If the user agreed to overwrite, SelectFileName has already deleted the
                    // file, so appending here creates a new file holding only the memo text.
                    System.IO.StreamWriter _TheFile = File.AppendText(_FileSelected);
                    _TheFile.WriteLine(_ContentMemo.GetCurrentValue());
                    _TheFile.Close();
                }
                break;
                // Raises the card's Cancelar notification and runs the closing animation before
                // setting DialogResult and closing.
                case "Cancelar": OnWindowCardClick(gsWindowCard.ButtonKindEnum.Cancelar); RunDownAnnimation(); this.DialogResult = false; this.Close(); break;
            }

        }
        #endregion Manejo del panel de contenido de la ventana.

        protected Boolean CanCloseCard()
        {
            Boolean _CanCloseCard = true;

            return _CanCloseCard;
        }

        public void SetContent(object cadena)
        {
            _ContentMemo.SetCurrentValue(cadena);
        }

        /// <summary>
        /// Requires TheCallerWindow to be set. It returns the chosen path, or null if the user
        /// cancels the selector or declines to overwrite an existing file.
        /// </summary>
        private String SelectFileName()
        {
            this.TheCallerWindow.IsEnabled = false;

            String _FilteredFileName;
            gsWindowCardSelectorSaveAs WindowCardSelectorSaveAs = new gsWindowCardSelectorSaveAs(this.TheCallerWindow);

            WindowCardSelectorSaveAs.BeginInit();
            WindowCardSelectorSaveAs.Caption = "";
            WindowCardSelectorSaveAs.Extensions.Clear();
            WindowCardSelectorSaveAs.Extensions.Add(".log");
            WindowCardSelectorSaveAs.EndInit();
            // The caller window is enabled again on both outcomes of the selector.
            if (WindowCardSelectorSaveAs.ShowDialog()==true)
            {
                this.TheCallerWindow.IsEnabled = true;

                FileInfo _ExistingFile = new FileInfo(WindowCardSelectorSaveAs.GetDocument());
                if (_ExistingFile.Exists == true)
                {
                    gsWindowMessage _WindowMessage = new gsWindowMessage(this.TheCallerWindow);
                    _WindowMessage.BeginInit();
                    _WindowMessage.Kind = gsMessage.MensajeKind.Alert;
                    _WindowMessage.Message = gsLanguaje.GetLanguajeString("El archivo ya existe. Si continúa se sobreescribirá.\n¿Desea continuar?");
                    _WindowMessage.StackTrace = ""; 
                    _WindowMessage.EndInit();
                if (_WindowMessage.ShowDialog()==true)
                {
                    // Deleting the existing file on confirmation is what turns the later append
                    // into a replacement.
                    _ExistingFile.Delete();
                }
                else
                {
                    gsWindowMessage WindowMessageCanceled = new gsWindowMessage(this.TheCallerWindow);
                    WindowMessageCanceled.BeginInit();
                    WindowMessageCanceled.Kind = gsMessage.MensajeKind.Alert;
                    WindowMessageCanceled.Message = gsLanguaje.GetLanguajeString("Proceso de selección del archivo cancelado.");
                    WindowMessageCanceled.StackTrace = "";
                    WindowMessageCanceled.EndInit();
                    WindowMessageCanceled.ShowDialog();
                    
                    return null;
                }

            }
                _FilteredFileName = WindowCardSelectorSaveAs.GetDocument();
                WindowCardSelectorSaveAs = null;
                return _FilteredFileName; 

            }
            else
            {
                WindowCardSelectorSaveAs = null;
                this.TheCallerWindow.IsEnabled = true;
                return null;
            }
        }
    }
}
