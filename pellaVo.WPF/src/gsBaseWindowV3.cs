namespace pellaVo.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Windows.Media.Effects;
    using System.Windows.Controls;
    using pellaVo.Persistence;

    public class gsBaseWindowV3 : Window
    {
        //Controles internos

        #region Atributos
        /// <summary>
        /// Janela que chama a janela este componente
        /// </summary>
        private Window theCallerWindow;

        /// <summary>
        /// Tamanho máximo do componente
        /// </summary>
        private Size innerSize;
        #endregion

        #region Atributos de interfase por defeito do elemento

        /// <summary>
        /// Brush da Borda do Elemento por defeito
        /// </summary>
        protected Brush elementBorderBrush;

        /// <summary>
        /// Espessura da Borda do Elemento por defeito
        /// </summary>
        private Thickness elementBorderThickness;

        /// <summary>
        /// Espessura da Borda Interna do Elemento por defeito
        /// </summary>
        private Thickness elementBorderPadding;

        /// <summary>
        /// Espessura Interna do Elemento por defeito
        /// </summary>
        private Thickness elementPadding;

        /// <summary>
        /// Espessura Externa do Elemento por defeito
        /// </summary>
        private Thickness elementExternalPadding;

        /// <summary>
        /// Quinadas da Borda do Elemento por defeito
        /// </summary>
        private CornerRadius elementBorderCornerRadius;

        /// <summary>
        /// Brush do Fundo do Elemento por defeito
        /// </summary>
        protected Brush elementBackground;

        /// <summary>
        /// Largura do Diálogo por defeito
        /// </summary>
        protected double windowWidth;

        /// <summary>
        /// Altura do Diálogo por defeito
        /// </summary>
        protected double windowHeight;
        #endregion

        #region Annimations
        /// <summary>
        /// Storyboard de entrada do elemento
        /// </summary>
        protected Storyboard storyboard_in;

        /// <summary>
        /// Storyboard de saida do elemento
        /// </summary>
        protected Storyboard storyboard_out;

        /// <summary>
        /// TimeSpan de entrada com durção por defeito de três decimos de segundo
        /// </summary>
        protected TimeSpan duration_in;

        /// <summary>
        /// TimeSpan de saida com durção por defeito de três decimos de segundo
        /// </summary>
        protected TimeSpan duration_out;
        #endregion

        /// <summary>
        /// Dummy com a dimensão da janela sem recorte e sem a área do scrollviewer, para ser utilizado na escala do display
        /// </summary>
        protected Canvas _ContentDummy;

        /// <summary>
        /// Borda externa do diálogo onde aplicar o efeito de Shadow
        /// </summary>
        protected Border _ContentBorder;

        /// <summary>
        /// Borda interna do diálogo para obter o recorte necessário para obter o efeito de Autosize e ScrollViewer só nos lados necessários
        /// </summary>
        protected Border _ContentScrollBorder;

        /// <summary>
        /// ScrollViewer do diálogo onde alojar os elementos do diálogo
        /// </summary>
        protected ScrollViewer _ContentScroll;

        /// <summary>
        /// StackPanel disponível para os elementos internos
        /// </summary>
        protected StackPanel _ContentPanel;

        /// <summary>
        /// Posicionado dentro do ScrollViewer o Canvas onde se devem colocar os elementos internos
        /// </summary>
        protected Canvas _ContentCanvas;

        /// <summary>
        /// Indicador de término de inicialização do elemento para mais tarde efectuar a lógica
        /// </summary>
        protected bool ComponentInitialized;

        #region Propriedades
        /// <summary>
        /// Janela que chamou este componente
        /// </summary>
        protected Window TheCallerWindow
        {
            get
            {
                return theCallerWindow;
            }
            set
            {
                theCallerWindow = value;
                // Assigning the caller also makes it the WPF owner, so the dialog stays above it
                // and is centred on it by InitializeStyle.
                Owner = theCallerWindow;
                // With no caller, the open application window named "FMAIN" becomes owner and
                // caller. If several windows carry that name, the last one enumerated wins, and if
                // none matches, both stay null.
                if (value == null)
                {
                    foreach (Window w in System.Windows.Application.Current.Windows)
                    {
                        if (w.Name == "FMAIN")
                        {
                            Owner = w;
                            theCallerWindow = w;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tamanho máximo do componente
        /// </summary>
        public Size InnerSize
        {
            get { return innerSize; }
            set { innerSize = value; }
        }

        /// <summary>
        /// Brush da Borda do Elemento por defeito
        /// </summary>
        public Brush ElementBorderBrush
        {
            get
            {
                return elementBorderBrush;

            }
            set
            {
                if (elementBorderBrush != value)
                {
                    elementBorderBrush = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Espessura da Borda do Elemento por defeito
        /// </summary>
        public Thickness ElementBorderThickness
        {
            get { return elementBorderThickness; }
            set
            {
                if (elementBorderThickness != value)
                {
                    elementBorderThickness = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Espessura da Borda Interna do Elemento por defeito
        /// </summary>
        public Thickness ElementBorderPadding
        {
            get { return elementBorderPadding; }
            set
            {
                if (elementBorderPadding != value)
                {
                    elementBorderPadding = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Espessura Interna do Elemento por defeito
        /// </summary>
        public Thickness ElementPadding
        {
            get { return elementPadding; }
            set
            {
                if (elementPadding != value)
                {
                    elementPadding = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Espessura Externa do Elemento por defeito
        /// </summary>
        public Thickness ElementExternalPadding
        {
            get { return elementExternalPadding; }
            set
            {
                // Unlike the other style setters, this one does not call InitializeStyle, so a new
                // value only takes effect at the next restyle triggered by another property or by
                // EndInit.
                elementExternalPadding = value;
			}
		}

        

		/// <summary>
		/// Quinadas da Borda do Elemento por defeito
		/// </summary>
		public CornerRadius ElementBorderCornerRadius
        {
            get { return elementBorderCornerRadius; }
            set
            {
                if (elementBorderCornerRadius != value)
                {
                    elementBorderCornerRadius = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Brush do Fundo do Elemento por defeito
        /// </summary>
        public Brush ElementBackground
        {
            get
            {
                return elementBackground;

            }
            set
            {
                if (elementBackground != value)
                {
                    elementBackground = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Largura do Diálogo por defeito
        /// </summary>
        public double WindowWidth
        {
            get
            {
                return windowWidth;

            }
            set
            {
                if (windowWidth != value)
                {
                    windowWidth = value;
                    this.InitializeStyle();
                }
            }
        }

        /// <summary>
        /// Altura do Diálogo por defeito
        /// </summary>
        public double WindowHeight
        {
            get
            {
                return windowHeight;

            }
            set
            {
                if (windowHeight != value)
                {
                    // Changing the height does not restyle either; it is read only when
                    // InitializeStyle next runs.
                    windowHeight = value;
                }
            }
        }
        #endregion

        #region Initialization

        #region Constructors

        /// <summary>
        /// Construtor por defeito do componente gsBaseWindow customizado
        /// </summary>
        public gsBaseWindowV3()
            : base()
		{
			// With graphic effects on, the window starts fully transparent and only becomes
			// visible through the entry storyboard started on Loaded. With effects off, it shows
			// at once.
			if (pellaVo.WPF.gsCore.GraphicGoodies)
			{
				this.Opacity = 0;
			}
			else
            {
				this.Opacity = 1;
            }
			// The storyboards must exist before Loaded fires, since RunUpAnnimation begins
			// storyboard_in without a null check.
			this.LoadAnnimation();

			// Design size in unscaled units; InitializeStyle multiplies it by the screen factors
			// to get the real window size.
			windowWidth = 250;
			windowHeight = 300;

            this.Loaded += gsBaseWindow_Loaded;
            innerSize = new Size(0, 0);

            //Propriedades para ElementBackground
            LinearGradientBrush ElementBackground = new LinearGradientBrush();
            ElementBackground.GradientStops.Add(new GradientStop(Colors.White, 0));
            ElementBackground.GradientStops.Add(new GradientStop(Colors.LightGray, 1));
            System.Windows.Media.RotateTransform Desfoque = new System.Windows.Media.RotateTransform();
            Desfoque.CenterX = 0.5;
            Desfoque.CenterY = 0.5;
            ElementBackground.RelativeTransform = Desfoque;

            this.elementBackground = ElementBackground;
            this.elementBorderBrush = new SolidColorBrush(Colors.White);
            this.elementBorderThickness = new Thickness(4);
            this.elementBorderCornerRadius = new System.Windows.CornerRadius(10);
            this.elementBorderPadding = new Thickness(1);
            this.elementPadding = new Thickness(0);
            this.elementExternalPadding = new Thickness(10);
            

            //Propriedades por defeito do Dialog
            ShowInTaskbar = false;
            // Transparency needs WindowStyle.None, set a few lines below. WPF rejects the
            // combination only when the window is shown, so the order of these assignments within
            // the constructor does not matter.
            AllowsTransparency = true;
            ResizeMode = System.Windows.ResizeMode.NoResize;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            WindowStyle = WindowStyle.None;
            Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Execução do figurino de entrada do diálogo
        /// </summary>
        void
        gsBaseWindow_Loaded(
        object sender,
        RoutedEventArgs e)
        {
            RunUpAnnimation();
        }
        #endregion

        /// <summary>
        /// Método para ser chamado pelos parâmetros do XAML para forçar re-inicializar face à 
        /// mudança dos parâmetros fora desta classe
        /// </summary>
        public override void EndInit()
        {
            // The flag is set before base.EndInit so that the layout and style methods, which do
            // nothing while it is false, run from here on. Any property setter called earlier,
            // such as from XAML attributes, only stores its value.
            ComponentInitialized = true;
            base.EndInit();
            // Layout must come before style because InitializeStyle dereferences the parts created
            // by InitializeLayout.
            InitializeLayout();
            InitializeStyle();
        }

		/// <summary>
		/// Carrega os figurinos de entrada e saida
		/// </summary>
		protected virtual void
		LoadAnnimation()
		{
			////Annimations
			//Para entrar no ecrân
			storyboard_in = new Storyboard();
			// 300 ms expressed as days, hours, minutes, seconds and milliseconds.
			duration_in = new TimeSpan(0, 0, 0, 0, 300);
			DoubleAnimation opacityAnimation_in = new DoubleAnimation();
			opacityAnimation_in.From = 0.0;
			opacityAnimation_in.To = 1.0;
			opacityAnimation_in.Duration = new Duration(duration_in);
			Storyboard.SetTargetProperty(opacityAnimation_in, new PropertyPath(OpacityProperty));
			storyboard_in.Children.Add(opacityAnimation_in);

			//Para sair do ecrân
			storyboard_out = new Storyboard();
			// RunDownAnnimation waits for exactly this span, so the wait and the fade stay in step
			// when this value changes.
			duration_out = new TimeSpan(0, 0, 0, 0, 300);
			DoubleAnimation opacityAnimation_out = new DoubleAnimation();
			opacityAnimation_out.From = 1.0;
			opacityAnimation_out.To = 0.0;
			opacityAnimation_out.Duration = new Duration(duration_out);
			Storyboard.SetTargetProperty(opacityAnimation_out, new PropertyPath(OpacityProperty));
			storyboard_out.Children.Add(opacityAnimation_out);
		}

        /// <summary>
        /// Inicializa os valores de interface para o componente
        /// </summary>
        protected virtual void InitializeLayout()
        {
            // Each call replaces the whole visual tree with new parts, so references taken to the
            // previous parts become detached.
            if (ComponentInitialized)
            {
                _ContentDummy = new Canvas();
                _ContentBorder = new Border();
                _ContentBorder.Background = new SolidColorBrush(Colors.Transparent);

                _ContentScrollBorder = new Border();
                _ContentScrollBorder.Background = new SolidColorBrush(Colors.White);
                _ContentScrollBorder.CornerRadius = new CornerRadius(7);

                _ContentScroll = new ScrollViewer();
                // Using the white rounded border as an opacity mask clips the scroll area to
                // radius 7 corners without the border itself being in the tree.
                _ContentScroll.OpacityMask = new VisualBrush(_ContentScrollBorder);
                _ContentScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentScroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                _ContentBorder.Child = _ContentScroll;

                _ContentCanvas = new Canvas();
                _ContentScroll.Content = _ContentCanvas;

                _ContentDummy.Children.Add(_ContentBorder);
                // The window content is the unscaled canvas; scaling is applied later as a
                // RenderTransform on it, so children are laid out in design units.
                Content = _ContentDummy;
            }
        }

        /// <summary>
        /// Sets the Style of the Control
        /// </summary>
        protected virtual void
        InitializeStyle()
        {
            if (ComponentInitialized)
            {
                // Only the window and the dummy canvas get scaled sizes. With 250 by 300 and
                // factors 1.6 and 1.2, the window is 400 by 360 while the inner parts keep design
                // sizes and are enlarged by the ScaleTransform.
                this.Width = WindowWidth * gsScreen.xFactor;
                this.Height = WindowHeight * gsScreen.yFactor;

                _ContentDummy.Width = this.Width;
                _ContentDummy.Height = this.Height;

                try
                {
                    // Only the left and top margins are doubled, so the margins are assumed
                    // symmetric. For example, 250 - 2*10 = 230.
                    _ContentBorder.Width = WindowWidth - (elementExternalPadding.Left * 2);
                    _ContentBorder.Height = WindowHeight - (elementExternalPadding.Top * 2);
                    _ContentBorder.BorderBrush = ElementBorderBrush;
                    _ContentBorder.BorderThickness = ElementBorderThickness;
                    _ContentBorder.CornerRadius = ElementBorderCornerRadius;
                    _ContentBorder.Padding = ElementBorderPadding;
                    DropShadowEffect Sombra = new DropShadowEffect();
                    Sombra.Color = Colors.Black;
                    Sombra.Direction = 320;
                    Sombra.ShadowDepth = 7;
                    Sombra.Opacity = 0.9;
                    Sombra.BlurRadius = 10;
                    Sombra.RenderingBias = RenderingBias.Quality;

					Microsoft.Windows.Themes.SystemDropShadowChrome Chrome = new Microsoft.Windows.Themes.SystemDropShadowChrome();

                    // Defaults give 250 - 8 - 2 - 20 = 220 wide and 300 - 8 - 2 - 20 = 270 high.
                    _ContentScrollBorder.Width = this.WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.ElementExternalPadding.Left * 2);
                    _ContentScrollBorder.Height = this.WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.ElementExternalPadding.Top * 2);

                    _ContentScroll.Width = this.WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.ElementExternalPadding.Left * 2);
                    _ContentScroll.Height = this.WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.ElementExternalPadding.Top * 2);
                    _ContentScroll.Background = ElementBackground;
                    _ContentScroll.Padding = ElementPadding;

                    // Subclasses size their children from this. With the default zero padding it
                    // equals the scroll size, 220 by 270. Thicknesses large enough make it
                    // negative, and WPF then throws when the size is assigned to a child.
                    innerSize.Width = this.WindowWidth - (this.ElementBorderThickness.Left * 2) - (this.ElementBorderPadding.Left * 2) - (this.ElementPadding.Left * 2) - (this.ElementExternalPadding.Left * 2);
                    innerSize.Height = this.WindowHeight - (this.ElementBorderThickness.Top * 2) - (this.ElementBorderPadding.Top * 2) - (this.ElementPadding.Top * 2) - (this.ElementExternalPadding.Top * 2);

                    // A new transform is created on every restyle, so the scale tracks the current
                    // gsScreen factors.
                    _ContentDummy.RenderTransform = new ScaleTransform(gsScreen.xFactor, gsScreen.yFactor);

                    // Startup location only matters before Show. Restyling an open window does not
                    // move it.
                    if (this.Owner == null)
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        Topmost = false;
                    }
                    else
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        Topmost = false;
                    }
                }
                catch { }
            }
        }
        #endregion

        #region Auxiliar Methods
        /// <summary>
        /// Coloca o elemento em left e top
        /// </summary>
        /// <param name="Elemento"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        protected void PosicionaLeftTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.LeftProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// Coloca o elemento em right e top
        /// </summary>
        /// <param name="Elemento"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        protected void PosicionaRightTop(Visual Elemento, double X, double Y)
        {
            Elemento.SetValue(Canvas.RightProperty, X);
            Elemento.SetValue(Canvas.TopProperty, Y);
        }

        /// <summary>
        /// If the application has heavy work, or uses many long-running event handlers, 
        /// or calls MoveNext repeatedly in a tight loop, the dispatcher frames may not get processed. 
        /// A workaround for this situation is to use a less aggressive priority for dispatcher 
        /// frames that should be run, which in turn takes care that other work or event 
        /// handlers get run first:
        /// </summary>
        /// <param name="seconds"> Number of seconds to wait</param>
        protected void Yield(double seconds)
        {
            // DateTime ticks are 100 ns, so 1 second becomes 10,000,000 ticks.
            double ticks = seconds * TimeSpan.TicksPerSecond;
            long etks = (long)ticks + System.DateTime.Now.Ticks;
            // This busy-waits on the calling thread. Each pass pumps the dispatcher at Background
            // priority so that rendering, animations and input keep running while the method has
            // not returned. A zero or negative span returns immediately.
            while (System.DateTime.Now.Ticks < etks)
            {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    (DispatcherOperationCallback)delegate (object unused)
                    { return null; },
                    null);
            }
        }

        /// <summary>
        /// If the application has heavy work, or uses many long-running event handlers, 
        /// or calls MoveNext repeatedly in a tight loop, the dispatcher frames may not get processed. 
        /// A workaround for this situation is to use a less aggressive priority for dispatcher 
        /// frames that should be run, which in turn takes care that other work or event 
        /// handlers get run first:
        /// </summary>
        /// <param name="ticks"> Number of ticks to wait</param>
        protected void Yield(long ticks)
        {
            long etks = ticks + System.DateTime.Now.Ticks;
            while (System.DateTime.Now.Ticks < etks)
            {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    (DispatcherOperationCallback)delegate (object unused)
                    { return null; },
                    null);
            }
        }

        /// <summary>
        /// Executa o figurino de entrada se possível
        /// </summary>
        /// <returns></returns>
        protected bool RunUpAnnimation()
        {
            if (pellaVo.WPF.gsCore.GraphicGoodies)
            {
                storyboard_in.Begin(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executa o figurino de saida se possível
        /// </summary>
        /// <returns></returns>
        protected bool RunDownAnnimation()
        {
            if (pellaVo.WPF.gsCore.GraphicGoodies)
            {
                storyboard_out.Begin(this);
                // This blocks until the fade-out has had time to finish, so a caller that closes
                // the window afterwards does not cut the animation short. With effects off, it
                // returns at once with false.
                Yield(duration_out.Ticks);
                return true;
            }
            return false;
        }
        #endregion
    }
}
