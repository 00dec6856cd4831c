using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace pellaVo
{
    /// <summary>
    /// Component base gives designer support and the Events list used for PropertiesChanged;
    /// ISupportInitialize lets the designer bracket bulk property assignment with BeginInit and
    /// EndInit.
    /// </summary>
    [Description("gsSimpleButtonLayout es el componente de estilo para usar con gsButtonList."), ToolboxItem(true), ToolboxBitmap(typeof(pellaVo.gsButtonList), "gsButtonList.gsButtonList.bmp")]
    public class gsSimpleButtonLayout : System.ComponentModel.Component, ISupportInitialize
    {

        #region Variables locales

        // Para hacer visible el evento al usuario
        private static readonly object propertiesChanged = new object();

        // Propiedades
        private Font _textFontNormal;
        /// <summary>
        /// Each of the four states (normal, disabled, selected, pressed) has its own font, text
        /// colour, gradient pair, border size and border colour; no state falls back to another.
        /// </summary>
        private Font _textFontDisabled;
        private Font _textFontSelected;
        private Font _textFontPressed;

        private Color _textColorNormal;
        private Color _textColorDisabled;
        private Color _textColorSelected;
        private Color _textColorPressed;

        /// <summary>
        /// Each From/To pair gives the start and end colours of one state's background gradient.
        /// </summary>
        private Color _backFromColorNormal;
        private Color _backToColorNormal;
        private Color _backFromColorSelected;
        private Color _backToColorSelected;
        private Color _backFromColorDisabled;
        private Color _backToColorDisabled;
        private Color _backFromColorPressed;
        private Color _backToColorPressed;

        /// <summary>
        /// Border sizes are plain ints with no range check; negative values are stored as given.
        /// </summary>
        private int _borderSizeNormal;
        private int _borderSizeSelected;
        private int _borderSizeDisabled;
        private int _borderSizePressed;

        private Color _borderColorNormal;
        private Color _borderColorSelected;
        private Color _borderColorDisabled;
        private Color _borderColorPressed;

        /// <summary>
        /// Corner sizes per axis allow elliptical rounding; zero means no curve is described. No
        /// range check is applied.
        /// </summary>
        private int _cornerSizeX;
        private int _cornerSizeY;

        /// <summary>
        /// Margins are stored unchecked like the other sizes; any int, including negative, is
        /// accepted.
        /// </summary>
        private int _marginX;
        private int _marginY;
        private Color _backgroundColor;

        #endregion

        #region Propiedades públicas

        /// <summary>
        /// Tipo de letra para mostrar el texto del botón en estado normal
        /// </summary>
        [Category("Appearance"), Description("Tipo de letra para mostrar el texto del botón en estado normal")]
        public Font TextFontNormal
        {
            set
            {
                // Setters store the value and notify without comparing it to the current one, so
                // assigning an equal value still raises PropertiesChanged; a null font is stored
                // as given.
                _textFontNormal = value;
                OnPropertiesChanged();
            }
            get { return _textFontNormal; }
        }

        /// <summary>
        /// Tipo de letra para mostrar el texto del botón en estado inactivo
        /// </summary>
        [Category("Appearance"), Description("Tipo de letra para mostrar el texto del botón en estado inactivo")]
        public Font TextFontDisabled
        {
            set
            {
                _textFontDisabled = value;
                OnPropertiesChanged();
            }
            get { return _textFontDisabled; }
        }

        /// <summary>
        /// Tipo de letra para mostrar el texto del botón en estado seleccionado
        /// </summary>
        [Category("Appearance"), Description("Tipo de letra para mostrar el texto del botón en estado seleccionado")]
        public Font TextFontSelected
        {
            set
            {
                _textFontSelected = value;
                OnPropertiesChanged();
            }
            get { return _textFontSelected; }
        }

        /// <summary>
        /// Tipo de letra para mostrar el texto del botón en estado pulsado
        /// </summary>
        [Category("Appearance"), Description("Tipo de letra para mostrar el texto del botón en estado pulsado")]
        public Font TextFontPressed
        {
            set
            {
                _textFontPressed = value;
                OnPropertiesChanged();
            }
            get { return _textFontPressed; }
        }

        /// <summary>
        /// Color de texto para mostrar el texto del botón en estado normal
        /// </summary>
        [Category("Appearance"), Description("Color de texto para mostrar el texto del botón en estado normal")]
        public Color TextColorNormal
        {
            set
            {
                _textColorNormal = value;
                OnPropertiesChanged();
            }
            get { return _textColorNormal; }
        }
        /// <summary>
        /// Color de texto para mostrar el texto del botón en estado inactivo
        /// </summary>
        [Category("Appearance"), Description("Color de texto para mostrar el texto del botón en estado inactivo")]
        public Color TextColorDisabled
        {
            set
            {
                _textColorDisabled = value;
                OnPropertiesChanged();
            }
            get { return _textColorDisabled; }
        }
        /// <summary>
        /// Color de texto para mostrar el texto del botón en estado seleccionado
        /// </summary>
        [Category("Appearance"), Description("Color de texto para mostrar el texto del botón en estado seleccionado")]
        public Color TextColorSelected
        {
            set
            {
                _textColorSelected = value;
                OnPropertiesChanged();
            }
            get { return _textColorSelected; }
        }
        /// <summary>
        /// Color de texto para mostrar el texto del botón en estado pulsado
        /// </summary>
        [Category("Appearance"), Description("Color de texto para mostrar el texto del botón en estado pulsado")]
        public Color TextColorPressed
        {
            set
            {
                _textColorPressed = value;
                OnPropertiesChanged();
            }
            get { return _textColorPressed; }
        }

        /// <summary>
        /// Color de fondo del botón (ini - normal)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (ini - normal)")]
        public Color BackFromColorNormal
        {
            set
            {
                _backFromColorNormal = value;
                OnPropertiesChanged();
            }
            get { return _backFromColorNormal; }
        }

        /// <summary>
        /// Color de fondo del botón (fin - normal)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (fin - normal)")]
        public Color BackToColorNormal
        {
            set
            {
                _backToColorNormal = value;
                OnPropertiesChanged();
            }
            get { return _backToColorNormal; }
        }

        /// <summary>
        /// Color de fondo del botón (ini - seleccionado)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (ini - seleccionado)")]
        public Color BackFromColorSelected
        {
            set
            {
                _backFromColorSelected = value;
                OnPropertiesChanged();
            }
            get { return _backFromColorSelected; }
        }
        /// <summary>
        /// Color de fondo del botón (fin - seleccionado)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (fin - seleccionado)")]
        public Color BackToColorSelected
        {
            set
            {
                _backToColorSelected = value;
                OnPropertiesChanged();
            }
            get { return _backToColorSelected; }
        }


        /// <summary>
        /// Color de fondo del botón (ini - inactivo)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (ini - inactivo)")]
        public Color BackFromColorDisabled
        {
            set
            {
                _backFromColorDisabled = value;
                OnPropertiesChanged();
            }
            get { return _backFromColorDisabled; }
        }
        /// <summary>
        /// Color de fondo del botón (fin - inactivo)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (fin - inactivo)")]
        public Color BackToColorDisabled
        {
            set
            {
                _backToColorDisabled = value;
                OnPropertiesChanged();
            }
            get { return _backToColorDisabled; }
        }

        /// <summary>
        /// Color de fondo del botón (ini - pulsado)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (ini - pulsado)")]
        public Color BackFromColorPressed
        {
            set
            {
                _backFromColorPressed = value;
                OnPropertiesChanged();
            }
            get { return _backFromColorPressed; }
        }

        /// <summary>
        /// Color de fondo del botón (fin - pulsado)
        /// </summary>
        [Category("Appearance"), Description("Color de fondo del botón (fin - pulsado)")]
        public Color BackToColorPressed
        {
            set
            {
                _backToColorPressed = value;
                OnPropertiesChanged();
            }
            get { return _backToColorPressed; }
        }

        /// <summary>
        /// Grosor del borde en píxeles (normal)
        /// </summary>
        [Category("Appearance"), Description("Grosor del borde en píxeles (normal)")]
        public int BorderSizeNormal
        {
            set
            {
                _borderSizeNormal = value;
                OnPropertiesChanged();
            }
            get { return _borderSizeNormal; }
        }

        /// <summary>
        /// Grosor del borde en píxeles (seleccionado)
        /// </summary>
        [Category("Appearance"), Description("Grosor del borde en píxeles (seleccionado)")]
        public int BorderSizeSelected
        {
            set
            {
                _borderSizeSelected = value;
                OnPropertiesChanged();
            }
            get { return _borderSizeSelected; }
        }

        /// <summary>
        /// Grosor del borde en píxeles (inactivo)
        /// </summary>
        [Category("Appearance"), Description("Grosor del borde en píxeles (inactivo)")]
        public int BorderSizeDisabled
        {
            set
            {
                _borderSizeDisabled = value;
                OnPropertiesChanged();
            }
            get { return _borderSizeDisabled; }
        }

        /// <summary>
        /// Grosor del borde en píxeles (pulsado)
        /// </summary>
        [Category("Appearance"), Description("Grosor del borde en píxeles (pulsado)")]
        public int BorderSizePressed
        {
            set
            {
                _borderSizePressed = value;
                OnPropertiesChanged();
            }
            get { return _borderSizePressed; }
        }

        /// <summary>
        /// Color del borde del elemento (normal)
        /// </summary>
        [Category("Appearance"), Description("Color del borde del elemento (normal)")]
        public Color BorderColorNormal
        {
            set
            {
                _borderColorNormal = value;
                OnPropertiesChanged();
            }
            get { return _borderColorNormal; }
        }

        /// <summary>
        /// Color del borde del elemento (seleccionado)
        /// </summary>
        [Category("Appearance"), Description("Color del borde del elemento (seleccionado)")]
        public Color BorderColorSelected
        {
            set
            {
                _borderColorSelected = value;
                OnPropertiesChanged();
            }
            get { return _borderColorSelected; }
        }

        /// <summary>
        /// Color del borde del elemento (inactivo)
        /// </summary>
        [Category("Appearance"), Description("Color del borde del elemento (inactivo)")]
        public Color BorderColorDisabled
        {
            set
            {
                _borderColorDisabled = value;
                OnPropertiesChanged();
            }
            get { return _borderColorDisabled; }
        }

        /// <summary>
        /// Color del borde del elemento (pulsado)
        /// </summary>
        [Category("Appearance"), Description("Color del borde del elemento (pulsado)")]
        public Color BorderColorPressed
        {
            set
            {
                _borderColorPressed = value;
                OnPropertiesChanged();
            }
            get { return _borderColorPressed; }
        }


        /// <summary>
        /// Tamaño de la curva del esquinazo en píxeles (eje X)
        /// </summary>
        [Category("Appearance"), Description("Tamaño de la curva del esquinazo en píxeles (eje X)")]
        public int CornerSizeX
        {
            set
            {
                _cornerSizeX = value;
                OnPropertiesChanged();
            }
            get { return _cornerSizeX; }
        }

        /// <summary>
        /// Tamaño de la curva del esquinazo en píxeles (eje Y)
        /// </summary>
        [Category("Appearance"), Description("Tamaño de la curva del esquinazo en píxeles (eje Y)")]
        public int CornerSizeY
        {
            set
            {
                _cornerSizeY = value;
                OnPropertiesChanged();
            }
            get { return _cornerSizeY; }
        }

        /// <summary>
        /// Margen (padding) del elemento con el texto (eje X)
        /// </summary>
        [Category("Appearance"), Description("Margen (padding) del elemento con el texto (eje X)")]
        public int MarginX
        {
            set
            {
                _marginX = value;
                OnPropertiesChanged();
            }
            get { return _marginX; }
        }

        /// <summary>
        /// Margen (padding) del elemento con el texto (eje Y)
        /// </summary>
        [Category("Appearance"), Description("Margen (padding) del elemento con el texto (eje Y)")]
        public int MarginY
        {
            set
            {
                _marginY = value;
                OnPropertiesChanged();
            }
            get { return _marginY; }
        }

        /// <summary>
        /// Color de fondo
        /// </summary>
        [Category("Appearance"), Description("Color de fondo")]
        public Color BackgroundColor
        {
            set
            {
                _backgroundColor = value;
                OnPropertiesChanged();
            }
            get { return _backgroundColor; }
        }

        #endregion

        /// <summary>
        /// Construye el componente y sus eventos
        /// </summary>
        public gsSimpleButtonLayout()
            : base()
        {
            // Inicializamos las propiedades
            InitializeProperties();

            // Runs after InitializeProperties so any layout work could rely on initialized values;
            // both bodies are empty, so all fields keep their defaults: null fonts, Color.Empty
            // colours and zero sizes.
            CreateLayout();
        }

        /// <summary>
        /// Leaves every field at its default value, so fonts are null until assigned.
        /// </summary>
        private void InitializeProperties()
        {
        }


        private void CreateLayout()
        {
        }


        #region Eventos


        /// <summary>
        /// Ocurre cuando cambia alguna propiedad del estilo
        /// </summary>
        public event EventHandler PropertiesChanged
        {
            // Handlers are kept in Component.Events rather than a field, so an instance with no
            // subscribers adds no storage for this event.
            add { Events.AddHandler(propertiesChanged, value); }
            remove { Events.RemoveHandler(propertiesChanged, value); }
        }

        /// <summary>
        /// Virtual so derived styles can intercept or add to the notification; any handler
        /// exception propagates to the setter that raised it.
        /// </summary>
        protected virtual void RaisePropertiesChanged(EventArgs e)
        {
           // The handler is read once into a local before the null test, so the call uses the same
           // delegate that was checked. With no subscribers the lookup yields null and nothing is
           // raised.
           System.EventHandler h = (System.EventHandler)Events[propertiesChanged];
            if (h != null)
                h(this, e);
        }

        #endregion Eventos

        #region Interface

        /// <summary>
        /// Empty, so during designer initialization every property assignment still raises
        /// PropertiesChanged at once; listeners see one event per property set.
        /// </summary>
        public virtual void BeginInit()
        {
        }

        /// <summary>
        /// Nothing is deferred during initialization, so nothing is flushed here.
        /// </summary>
        public virtual void EndInit()
        {
        }


        /// <summary>
        /// Empty like BeginInit; setters between BeginUpdate and EndUpdate still notify one by one.
        /// </summary>
        public virtual void BeginUpdate()
        {
        }

        public virtual void EndUpdate()
        {
        }
        #endregion Interface


        #region Helper Functions
        /// <summary>
        /// Every property setter funnels through here, so a subclass can override this to batch,
        /// suppress or extend notification in one place instead of touching each setter.
        /// </summary>
        protected virtual void OnPropertiesChanged() {
            RaisePropertiesChanged(EventArgs.Empty);
        }
        #endregion Helper Functions
    }
}
