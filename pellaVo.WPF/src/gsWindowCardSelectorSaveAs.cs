/*
 * Save-as dialog card that hosts a gsPanelDirectorySaveAs inside a canvas frame and returns the
 * chosen path. Every constructor chains to the parameterless one, which creates the panel and
 * frame, so SetDocument, SetCurrentDirectory and Extensions work before the window is shown. The
 * overloads then set the caller window, size or kind. InitializeLayout attaches the panel to the
 * frame and InitializeStyle sizes it, while Aceptar closes only when the panel's CanClose agrees.
 */
using pellaVo;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Shell;

namespace pellaVo.WPF
{
    public class gsWindowCardSelectorSaveAs : gsWindowCard
    {
        #region Propiedades
        /// <summary>
        /// Lista de extensiones generada por el constructor de gsPanelDirectorySaveAs
        /// </summary>
        public List<String> Extensions
        {
            // Read straight from the panel, so it reflects whatever list the panel holds;
            // GetDocument uses only its first entry.
            get
            {
                return _ContentDirectoryDocument.Extensions;
            }
        }
        #endregion

        #region Variables
        protected Canvas _ContentFrameDirectory;
        protected gsPanelDirectorySaveAs _ContentDirectoryDocument;
        #endregion

        #region constructores
        /// <summary>
        /// Constructor de la ventana
        /// </summary>
        public gsWindowCardSelectorSaveAs()
            : base()
        {

            // Defaults of 800 by 650 and Directory kind; the overloads below replace them after
            // this body runs.
            Kind = gsEnum.CardKind.Directory;
            windowWidth = 800;
            windowHeight = 650;

            // The Closing handler is attached here, so every overload gets it. It sets Cancel to
            // false and so does not hold the close back.
            Closing += gsWindowCardSelectorImage_Closing;
            _ContentFrameDirectory = new Canvas();
            _ContentDirectoryDocument = new gsPanelDirectorySaveAs();
            _ContentDirectoryDocument.OnElementSelected += _ContentDirectoryDocument_OnElementSelected;
        }
        /// <summary>
        /// Captura el evento de selección de archivo.
        /// </summary>
        private void _ContentDirectoryDocument_OnElementSelected(object sender, string archivo)
        {
        }
        /// <summary>
        /// Prepara la ventana antes de cerrar.
        /// </summary>
        private void gsWindowCardSelectorImage_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
        }
        /// <summary>
        /// Constructor de la ventana
        /// </summary>
        public gsWindowCardSelectorSaveAs(object _TheCallerForm)
            : this()
        {
            // A null argument leaves TheCallerWindow null; any object that is not a Window throws
            // InvalidCastException at the cast.
            TheCallerWindow = (System.Windows.Window)_TheCallerForm;

        }
        /// <summary>
        /// Constructor de la ventana
        /// </summary>
        public gsWindowCardSelectorSaveAs(int msgWidth, int msgHeight)
            : this()
        {
            this.windowWidth = msgWidth;
            this.windowHeight = msgHeight;
        }

        /// <summary>
        ///  Constructor de la ventana
        /// </summary>
        public gsWindowCardSelectorSaveAs(object _TheCallerForm, int msgWidth, int msgHeight)
            : this()
        {
            TheCallerWindow = (System.Windows.Window)_TheCallerForm;
            this.windowWidth = msgWidth;
            this.windowHeight = msgHeight;
        }

        /// <summary>
        /// Constructor de la ventana
        /// </summary>
        public gsWindowCardSelectorSaveAs(object _TheCallerForm, int msgWidth, int msgHeight, gsEnum.CardKind fMK)
            : this()
        {
            TheCallerWindow = (System.Windows.Window)_TheCallerForm;
            this.windowWidth = msgWidth;
            this.windowHeight = msgHeight;
            Kind = fMK;
        }

        #endregion

        #region Subrutinas

        protected override void InitializeLayout()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeLayout();
                // The frame is added to the card canvas first. Then the panel gets this window and
                // the frame as owners between BeginInit and EndInit.
                _ContentCanvas.Children.Add(_ContentFrameDirectory);
                _ContentDirectoryDocument.BeginInit();
                _ContentDirectoryDocument.WindowOwner = this;
                _ContentDirectoryDocument.FrameOwner = _ContentFrameDirectory;
                _ContentDirectoryDocument.EndInit();
                _ContentFrameDirectory.Visibility = Visibility.Visible;
            }
        }
        protected override void InitializeStyle()
        {
            if (this.ComponentInitialized)
            {
                base.InitializeStyle();

                this.Caption = gsLanguaje.GetLanguajeString("Seleccione la ubicación y el nombre del archivo a guardar");
                _ContentFrameDirectory.Width = InnerSize.Width;
                // The frame spans the inner width and the inner height less 160 (100 + 60),
                // starting 70 down. For example, an inner height of 600 gives a frame 440 tall
                // covering 70 to 510.
                _ContentFrameDirectory.Height = InnerSize.Height - 100 - 60;
                PosicionaLeftTop(_ContentFrameDirectory, 0, 70);
            }
        }

        /// <summary>
        /// Función que devuelve el archivo seleccionado
        /// </summary>
        public string GetDocument()
        {
            // Example with first extension .pdf: report becomes report.pdf, and Report.PDF stays
            // as is because both sides are lowercased. report.txt becomes report.txt.pdf since
            // only the first extension is checked. A name no longer than the extension gets it
            // appended without comparing, and an empty list returns the name unchanged.
            string t = _ContentDirectoryDocument.GetCurrentFile();

            //Comprobamos si tiene extension. Si no la tiene le ponemos la primera de la lista
            if (Extensions.Count > 0)
            {
                if (t.Length - Extensions[0].Length > 0)
                {
                    if (t.ToLower().Substring(t.Length - Extensions[0].Length) != Extensions[0].ToLower())
                    {
                        t = t + Extensions[0];
                    }
                }
                else
                {
                    t = t + Extensions[0];
                }
            }

            return t;
        }

        /// <summary>
        /// Procedimiento para poner el documento actual de la ventana
        /// </summary>
        public void SetDocument(string currentfile)
        {
            // Both setters only forward to the panel, which every constructor creates.
            if (_ContentDirectoryDocument != null)
            {
                _ContentDirectoryDocument.SetCurrentFile(currentfile);
            }
        }

        /// <summary>
        /// Ruta por defecto para abrir la ventana y guardar archivos
        /// </summary>
        public void SetCurrentDirectory(string currentdirectory)
        {
            if (_ContentDirectoryDocument != null)
            {
                _ContentDirectoryDocument.SetCurrentDirectory(currentdirectory);
            }
        }

        /// <summary>
        ///  Procedimiento que salta al cerrar la pantalla
        /// </summary>
        protected override void gsMessageDialog_Click(object sender)
        {
            // Buttons are told apart by Name. The sender must be a gsEditButton, and any other
            // name does nothing.
            switch (((gsEditButton)sender).Name)
            {
                case "Aceptar":
                    // When the panel refuses, the card stays open and no click is reported.
                    if (this.CanCloseCard())
                    {
                        // Listeners hear the button before the down animation runs and
                        // DialogResult is set to true, which is what ShowDialog returns to the
                        // caller.
                        OnWindowCardClick(gsWindowCard.ButtonKindEnum.Aceptar);
                        this.RunDownAnnimation();
                        this.DialogResult = true;
                        Close();
                    }
                    break;
                case "Cancelar":
                    // Cancel never consults the panel: it reports, animates and closes with
                    // DialogResult false.
                    OnWindowCardClick(gsWindowCard.ButtonKindEnum.Cancelar);
                    this.RunDownAnnimation();
                    this.DialogResult = false;
                    Close();
                    break;
            }
        }
        
        /// <summary>
        /// Función que verifica que pueda cerrar la ventana sin haber capturado ningún error
        /// </summary>
        protected bool CanCloseCard()
        {
            // The result comes entirely from the panel's CanClose.
            if (_ContentDirectoryDocument.CanClose())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
