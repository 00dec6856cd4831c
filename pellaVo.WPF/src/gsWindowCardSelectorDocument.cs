/*
 * Shows a dialog card for choosing a file to open, built around a gsPanelDirectoryDocument placed
 * in its own canvas. The constructor creates the canvas and the panel. InitializeLayout adds the
 * canvas to the content area and gives the panel this window and that canvas as its owners.
 * InitializeStyle sets the caption and sizes the canvas below a 100-unit top band. "Aceptar"
 * closes with DialogResult true only when the panel reports a non-null current file, while
 * "Cancelar" always closes with false. After that, GetDocument returns the panel's current file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;

namespace pellaVo.WPF
{
    /// <summary>
    /// gsWindowCardSelectorDocument
    /// </summary>
    [DesignTimeVisible(true)]
    public class gsWindowCardSelectorDocument : gsWindowCard
    {
        protected Canvas _ContentFrameDirectory;
        protected gsPanelDirectoryDocument _ContentDirectoryDocument;

        /// <summary>
        /// Reads straight through to the panel. Because the panel is created in the constructor,
        /// this never meets a null panel.
        /// </summary>
        public List<string> Extensions
        {
            get { return _ContentDirectoryDocument.Extensions; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public gsWindowCardSelectorDocument()
            : base()
        {
            // Default kind and size. The constructor overloads chain to this one first, so the
            // values they assign afterwards replace these.
            Kind = gsEnum.CardKind.Directory;

            windowWidth = 800;
            windowHeight = 650;

            this.Closing +=
                new CancelEventHandler(gsWindowCardSelectorImage_Closing);

            _ContentFrameDirectory = new Canvas();
            _ContentDirectoryDocument = new gsPanelDirectoryDocument();
        }

        /// <summary>
        /// Closing is never cancelled here. The Aceptar check happens only in the button handler.
        /// </summary>
        void gsWindowCardSelectorImage_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm"></param>
        public gsWindowCardSelectorDocument(Object _TheCallerForm)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msgWidth"></param>
        /// <param name="msgHeight"></param>
        public gsWindowCardSelectorDocument(int msgWidth, int msgHeight)
            : this()
        {
            // Replaces the 800 by 650 default with the caller's size.
            windowWidth = msgWidth;
            windowHeight = msgHeight;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm"></param>
        /// <param name="msgWidth"></param>
        /// <param name="msgHeight"></param>
        public gsWindowCardSelectorDocument(Object _TheCallerForm,
            int msgWidth, int msgHeight)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            windowWidth = msgWidth;
            windowHeight = msgHeight;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_TheCallerForm"></param>
        /// <param name="msgWidth"></param>
        /// <param name="msgHeight"></param>
        /// <param name="fMK"></param>
        public gsWindowCardSelectorDocument(Object _TheCallerForm,
            int msgWidth, int msgHeight, gsEnum.CardKind fMK)
            : this()
        {
            TheCallerWindow = (Window)_TheCallerForm;
            windowWidth = msgWidth;
            windowHeight = msgHeight;
            Kind = fMK;
        }

        /// <summary>
        /// Crea el Layout del Card
        /// </summary>
        protected override void InitializeLayout()
        {
            if (ComponentInitialized)
            {
                base.InitializeLayout();
                
                // The frame canvas is added to the content area before the panel receives it as
                // FrameOwner, between BeginInit and EndInit.
                _ContentCanvas.Children.Add(_ContentFrameDirectory);

                _ContentDirectoryDocument.BeginInit();

                _ContentDirectoryDocument.WindowOwner = this;
                _ContentDirectoryDocument.FrameOwner = _ContentFrameDirectory;

                _ContentDirectoryDocument.EndInit();

                _ContentFrameDirectory.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Sets the Original State of the Layout
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                base.InitializeStyle();

                Caption = gsLanguaje.GetLanguajeString("Seleccione la ubicación y el nombre del archivo a abrir");

                _ContentFrameDirectory.Width = this.InnerSize.Width;
                // The canvas starts 100 below the top and is 160 shorter than the inner area,
                // leaving 60 free below it. For an inner height of 600, the canvas is 440 high and
                // spans 100 to 540.
                _ContentFrameDirectory.Height = this.InnerSize.Height - 100 - 60;
                PosicionaLeftTop(_ContentFrameDirectory, 0, 100);
            }
        }        

        public string GetDocument()
        {
            // Returns whatever the panel reports, which may be null when no file is selected, the
            // same case CanCloseCard rejects.
            return _ContentDirectoryDocument.GetCurrentFile();
        }
        public void SetCurrentDirectory(string currentdirectory)
        {
            // Guards against a null panel before passing the directory on.
            if (_ContentDirectoryDocument != null)
                _ContentDirectoryDocument.SetCurrentDirectory(currentdirectory);
        }

        /// <summary>
        /// Pulsación de los botones del diálogo
        /// </summary>
        /// <param name="sender"></param>
        protected override void gsMessageDialog_Click(object sender)
        {
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    // If no file is selected, the card stays open and no click event is raised.
                    if (CanCloseCard() == true)
                    {
                        OnWindowCardClick(ButtonKindEnum.Aceptar);

                        RunDownAnnimation();

                        DialogResult = true;
                        this.Close();
                    }
                    break;
                // Cancel skips the file check and always closes with a false result.
                case "Cancelar":
                    OnWindowCardClick(ButtonKindEnum.Cancelar);

                    RunDownAnnimation();

                    DialogResult = false;
                    this.Close();
                    break;
            }
        }

        protected bool CanCloseCard()
        {
            // True exactly when the panel reports a current file, so an empty selection keeps
            // Aceptar from closing the card.
            if (_ContentDirectoryDocument.GetCurrentFile() != null)
                return true;
            return false;
        }
    }
}
