/*
 * Provides a borderless, transparent, non-resizable window that draws its content inside a
 * shadowed, rounded border inset from the window edge, and fades in and out when
 * gsCore.GraphicGoodies is set. The constructor stores default style values, prepares the
 * storyboards and, with animations on, starts the window at Opacity 0. EndInit sets
 * ComponentInitialized, builds the Border, ScrollViewer and Canvas tree in InitializeLayout, then
 * sizes it, styles it and adds the shadow in InitializeStyle. From then on, most style setters
 * rerun InitializeStyle on a changed value. WindowHeight and ElementExternalPadding only store
 * theirs. The Loaded handler fades the window in, and RunDownAnnimation fades it out while pumping
 * the dispatcher.
 */
using System;
using System.Windows.Media;

namespace pellaVo.WPF
{
	public class gsBaseWindowV2 : System.Windows.Window
	{
		/// <summary>
		/// Mirrors Owner; it is only assigned through TheCallerWindow, whose setter writes both.
		/// </summary>
		private System.Windows.Window theCallerWindow;
		/// <summary>
		/// Unscaled drawing-area size, recomputed on every InitializeStyle run; it is the canvas
		/// coordinate space before scaling.
		/// </summary>
		private System.Windows.Size innerSize;

		#region "       Styles"
		protected Brush elementBorderBrush;
		private System.Windows.Thickness elementBorderThickness;
		private System.Windows.Thickness elementBorderPadding;
		private System.Windows.Thickness elementPadding;
		/// <summary>
		/// Gap between the window edge and the bordered content, 10 per side by default;
		/// InitializeStyle subtracts its Left and Top twice from each layer size.
		/// </summary>
		private System.Windows.Thickness elementExternalPadding;
		private System.Windows.CornerRadius elementBorderCornerRadius;
		protected Brush elementBackground;
		protected double windowWidth;
		protected double windowHeight;

		protected System.Windows.Media.Animation.Storyboard storyboard_in;
		protected System.Windows.Media.Animation.Storyboard storyboard_out;

		protected System.TimeSpan duration_in;
		protected System.TimeSpan duration_out;

		/// <summary>
		/// InitializeLayout nests _ContentScroll in _ContentBorder and _ContentCanvas in
		/// _ContentScroll. _ContentScrollBorder is used only as the opacity-mask source. All of
		/// these stay null until EndInit.
		/// </summary>
		protected System.Windows.Controls.Border _ContentBorder;
		protected System.Windows.Controls.Border _ContentScrollBorder;
		protected System.Windows.Controls.ScrollViewer _ContentScroll;
		protected System.Windows.Controls.StackPanel _ContentPanel;
		protected System.Windows.Controls.Canvas _ContentCanvas;

		/// <summary>
		/// Set by EndInit; until then InitializeLayout and InitializeStyle return without doing
		/// anything.
		/// </summary>
		protected bool ComponentInitialized = false;

		#endregion

		#region "		Properties"

		/// <summary>
		/// Also sets Owner, which decides centering at the next InitializeStyle; this setter does
		/// not restyle on its own.
		/// </summary>
		protected System.Windows.Window TheCallerWindow
		{
			get { return this.theCallerWindow; }
			set	{
					this.theCallerWindow = value;
					this.Owner = this.theCallerWindow;
				}
		}

		/// <summary>
		/// Overwritten whenever InitializeStyle runs.
		/// </summary>
		public System.Windows.Size InnerSize
		{
			get{return this.innerSize;}
			set{this.innerSize = value;}
		}

		/// <summary>
		/// Reference comparison: a different brush instance with identical color still restyles.
		/// </summary>
		public Brush ElementBorderBrush
		{
			get{return this.elementBorderBrush;}
			set{
				if(!ReferenceEquals(this.elementBorderBrush,value))
					{
						this.elementBorderBrush = value;
						this.InitializeStyle();
					}
			}
		}

		/// <summary>
		/// Equality checks all four sides, but sizing reads only Left and Top, doubled, so the
		/// right and bottom sides are assumed to match.
		/// </summary>
		public System.Windows.Thickness ElementBorderThickness
		{
			get{return this.elementBorderThickness;}
			set{
				if(!this.elementBorderThickness.Equals(value))
				{
					this.elementBorderThickness = value;
					this.InitializeStyle();
				}
			}
		}

		public System.Windows.Thickness ElementBorderPadding
		{
			get{return this.elementBorderPadding;}
			set{
				if(!this.elementBorderPadding.Equals(value))
				{
					this.elementBorderPadding = value;
					this.InitializeStyle();
				}
			}
		}

		public System.Windows.Thickness ElementPadding
		{
			get{return this.elementPadding;}
			set{
				if(!this.elementPadding.Equals(value))
				{
					this.elementPadding = value;
					this.InitializeStyle();
				}
			}
		}

		/// <summary>
		/// Stores the value without calling InitializeStyle, so a change shows only once another
		/// setter or EndInit restyles the window.
		/// </summary>
		public System.Windows.Thickness ElementExternalPadding
		{
			get{return this.elementExternalPadding;}
			set{
				this.elementExternalPadding = value;
			}
		}

		public System.Windows.CornerRadius ElementBorderCornerRadius
		{
			get{return this.elementBorderCornerRadius;}
			set{
				if(!this.elementBorderCornerRadius.Equals(value))
				{
					this.elementBorderCornerRadius = value;
					this.InitializeStyle();
				}
			}
		}

		public Brush ElementBackground
		{
			get{return this.elementBackground;}
			set{
				if(!ReferenceEquals(this.elementBackground,value))
				{
					this.elementBackground = value;
					this.InitializeStyle();
				}
			}
		}

		/// <summary>
		/// Design units; InitializeStyle scales this by gsScreen.xFactor for the real Width.
		/// </summary>
		public double WindowWidth
		{
			get{return this.windowWidth;}
			set{
				if(this.windowWidth != value)
					{
						this.windowWidth = value;
						this.InitializeStyle();
					}
			}
		}
			
		/// <summary>
		/// Unlike WindowWidth, this setter only stores the value; Height is recomputed from it at
		/// the next InitializeStyle.
		/// </summary>
		public double WindowHeight
		{
			get{return this.windowHeight;}
			set{
				if(this.windowHeight != value)
					{
						this.windowHeight = value;
					}
			}
		}
		#endregion

		#region "		Constructors"
		public gsBaseWindowV2()
		{
			// With animations on, the window starts fully transparent so nothing shows before the
			// Loaded fade-in raises it to 1. Otherwise it is opaque from the start and no fade
			// runs.
			if (gsCore.GraphicGoodies)
			{
				this.Opacity = 0;
			}
			else
			{
				this.Opacity = 1;
			}
			LoadAnnimation();
			this.windowWidth = 250;
			this.windowHeight = 300;
			// The fade-in is tied to Loaded, not to construction.
			this.Loaded += new System.Windows.RoutedEventHandler(gsBaseWindow_Loaded);

			this.innerSize = new System.Windows.Size(0,0);

			//Styles
			LinearGradientBrush backBrush = new LinearGradientBrush();
			backBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
			backBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
			// No angle is set, so the gradient keeps its direction; only the rotation center is
			// placed mid-brush.
			RotateTransform relativeTransform = new RotateTransform();
			relativeTransform.CenterX = 0.5;
			relativeTransform.CenterY = 0.5;
			backBrush.RelativeTransform = relativeTransform;
			this.elementBackground = backBrush;

			this.elementBorderBrush = new SolidColorBrush(Colors.White);
			this.elementBorderThickness = new System.Windows.Thickness(4.0,4.0,4.0,4.0);
			this.elementBorderCornerRadius = new System.Windows.CornerRadius(10,10,10,10);
			this.elementBorderPadding = new System.Windows.Thickness(1,1,1,1);
			this.elementPadding = new System.Windows.Thickness(0,0,0,0);
			this.elementExternalPadding = new System.Windows.Thickness(10,10,10,10);
			//OwnerlessWindowFormat
			this.ShowInTaskbar=false;
			// Requires WindowStyle None in WPF. It lets the transparent outer margin and the
			// shadow show over whatever lies behind the window.
			this.AllowsTransparency=true;
			this.ResizeMode = System.Windows.ResizeMode.NoResize;
			// Matches what InitializeStyle picks for a window without an Owner.
			this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			this.WindowStyle = System.Windows.WindowStyle.None;
			this.Background = new SolidColorBrush(Colors.Transparent);
		}
		#endregion

		#region "		EventHandlers"
		private void gsBaseWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
			{
				RunUpAnnimation();
			}
		#endregion

		#region "		Overrides"
		/// <summary>
		/// The flag must be set before the builders run, or both would skip. Layout precedes style
		/// because InitializeStyle uses the controls InitializeLayout creates.
		/// </summary>
		public override void EndInit()
			{
				this.ComponentInitialized = true;
				base.EndInit();
				this.InitializeLayout();
				this.InitializeStyle();
			}
		#endregion

		#region "       Logic"
		/// <summary>
		/// Both fades act on Opacity for 300 ms with no target, so Begin(this) animates the window;
		/// the fade-out holds 0 when done.
		/// </summary>
		protected virtual void LoadAnnimation()
		{
			storyboard_in = new System.Windows.Media.Animation.Storyboard();
			duration_in = new TimeSpan(0,0,0,0,300);
			System.Windows.Media.Animation.DoubleAnimation ContentAnimation = new System.Windows.Media.Animation.DoubleAnimation();
			ContentAnimation.From = 0;
			ContentAnimation.To = 1;
			ContentAnimation.Duration = this.duration_in;
			System.Windows.Media.Animation.Storyboard.SetTargetProperty(ContentAnimation,new System.Windows.PropertyPath(System.Windows.Controls.Border.OpacityProperty));
			storyboard_in.Children.Add(ContentAnimation);
			
			storyboard_out = new System.Windows.Media.Animation.Storyboard();
			duration_out = new TimeSpan(0,0,0,0,300);
			System.Windows.Media.Animation.DoubleAnimation doubleAnimation_out = new System.Windows.Media.Animation.DoubleAnimation();
			doubleAnimation_out.From = 1;
			doubleAnimation_out.To = 0;
			doubleAnimation_out.Duration = this.duration_out;
			System.Windows.Media.Animation.Storyboard.SetTargetProperty(doubleAnimation_out,new System.Windows.PropertyPath(System.Windows.Controls.Border.OpacityProperty));
			storyboard_out.Children.Add(doubleAnimation_out);
		}

		/// <summary>
		/// Rebuilds the tree on each call and replaces Content; all sizing is left to
		/// InitializeStyle.
		/// </summary>
		protected virtual void InitializeLayout()
		{
			if (this.ComponentInitialized)
			{
				this._ContentBorder = new System.Windows.Controls.Border();
				
				this._ContentBorder.Background = new SolidColorBrush(Colors.Transparent);


				this._ContentScrollBorder = new System.Windows.Controls.Border();
				this._ContentScrollBorder.Background = new SolidColorBrush(Colors.White);
				this._ContentScrollBorder.CornerRadius = new System.Windows.CornerRadius(7);

				this._ContentScroll = new System.Windows.Controls.ScrollViewer();
				// Masks the scroll viewer with the rounded white border so that its content is
				// clipped to 7-unit corners; both are given the same size later so that the shapes
				// coincide.
				this._ContentScroll.OpacityMask = new System.Windows.Media.VisualBrush(this._ContentScrollBorder);
				this._ContentScroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
				this._ContentScroll.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;

				this._ContentBorder.Child = this._ContentScroll;

				this._ContentCanvas = new System.Windows.Controls.Canvas();
				this._ContentScroll.Content = this._ContentCanvas;

				this.Content = this._ContentBorder;


			}
		}

		/// <summary>
		/// With the defaults and both factors at 1, the window is 250 by 300 and _ContentBorder is
		/// 230 by 280. The scroll viewer is 250 - 8 - 2 - 20 = 220 by 270, and innerSize is also
		/// 220 by 270, so the canvas scale is 1.
		/// </summary>
		protected virtual void InitializeStyle()
		{
			if (this.ComponentInitialized)
			{
				this.Width = this.WindowWidth * gsScreen.xFactor;
				this.Height = this.WindowHeight * gsScreen.yFactor;

				// Exceptions from these steps are caught and dropped, keeping any values already
				// assigned.
				try
				{
					// Leaves a margin of elementExternalPadding on each side. Because the window
					// background is transparent, that margin is see-through and gives the drop
					// shadow room to draw.
					this._ContentBorder.Width = this.Width - this.elementExternalPadding.Left * 2;
					this._ContentBorder.Height = this.Height - this.elementExternalPadding.Top * 2;
					this._ContentBorder.BorderBrush = this.ElementBorderBrush;
					this._ContentBorder.BorderThickness = this.ElementBorderThickness;
					this._ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
					this._ContentBorder.Padding = this.ElementBorderPadding;

					// A new effect is built on every restyle: a black shadow 7 units deep toward
					// 320 degrees, with blur 10 and opacity 0.9.
					System.Windows.Media.Effects.DropShadowEffect ContentBorderShadow = new System.Windows.Media.Effects.DropShadowEffect();
					ContentBorderShadow.Color= Colors.Black;
					ContentBorderShadow.Direction= 320;
					ContentBorderShadow.ShadowDepth= 7;
					ContentBorderShadow.Opacity= 0.9;
					ContentBorderShadow.BlurRadius= 10;
					ContentBorderShadow.RenderingBias=System.Windows.Media.Effects.RenderingBias.Quality;

					this._ContentBorder.Effect = ContentBorderShadow;

					this._ContentScrollBorder.Width  = this.Width - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementExternalPadding.Left * 2;
					this._ContentScrollBorder.Height = this.Height - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementExternalPadding.Top * 2;
					this._ContentScroll.Width  = this.Width - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementExternalPadding.Left * 2;
					this._ContentScroll.Height = this.Height - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementExternalPadding.Top * 2;
					this._ContentScroll.Background = this.ElementBackground;
					this._ContentScroll.Padding = this.ElementPadding;

					this.innerSize.Width = this.WindowWidth - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementPadding.Left * 2 - this.ElementExternalPadding.Left * 2;
					this.innerSize.Height = this.WindowHeight - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementPadding.Top * 2 - this.ElementExternalPadding.Top * 2;
					// Uses the smaller ratio so that the canvas scales evenly and fits both
					// dimensions. With xFactor 2 and yFactor 1.5, the window is 500 by 450 and the
					// scroll viewer 470 by 420 against 220 by 270. The ratios are about 2.14 and
					// 1.56, so the scale is 1.56 on both axes. A zero inner size gives Infinity or
					// NaN, not an exception.
					if ((this._ContentScroll.Width/this.innerSize.Width) <= (this._ContentScroll.Height / this.innerSize.Height))
						this._ContentCanvas.RenderTransform = new System.Windows.Media.ScaleTransform(this._ContentScroll.Width / this.innerSize.Width,this._ContentScroll.Width / this.innerSize.Width);
					else
						this._ContentCanvas.RenderTransform = new System.Windows.Media.ScaleTransform(this._ContentScroll.Height / this.innerSize.Height,this._ContentScroll.Height / this.innerSize.Height);
                    
					// Topmost is false on both branches; only the startup location depends on
					// whether an Owner is set.
					if (this.Owner == null)
					{
						this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
						this.Topmost = false;
					}
					else
					{
						this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
						this.Topmost = false;
					}

				}
				catch{}
			}
		}

		#region "		Helpers"
		/// <summary>
		/// Writes Canvas attached properties, so it affects only Canvas children such as those of
		/// _ContentCanvas, in unscaled canvas coordinates.
		/// </summary>
		protected void PosicionaLeftTop(System.Windows.Media.Visual Elemento, double X, double Y)
		{
			Elemento.SetValue(System.Windows.Controls.Canvas.LeftProperty,X);
			Elemento.SetValue(System.Windows.Controls.Canvas.TopProperty,Y);
		}

		protected void PosicionaRightTop(System.Windows.Media.Visual Elemento, double X, double Y)
		{
			Elemento.SetValue(System.Windows.Controls.Canvas.RightProperty,X);
			Elemento.SetValue(System.Windows.Controls.Canvas.TopProperty,Y);
		}

		/// <summary>
		/// Converts seconds to 100 ns ticks: 1 second is 10,000,000, so 0.3 gives 3,000,000. The
		/// cast truncates, and non-positive input returns immediately.
		/// </summary>
		protected void Yield( double seconds)
		{
			double ticks = seconds * 10 * 1000 * 1000;
			long duration = (long)ticks;
			long endTime = System.DateTime.Now.AddTicks(duration).Ticks;
			// Each pass runs an empty callback at Background priority, which returns only after
			// queued higher-priority work such as rendering has run, so the UI keeps updating
			// during the wait.
			while (System.DateTime.Now.Ticks < endTime)
				this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused) { return null; }),null);
		}
		/// <summary>
		/// Same wait with the length given in ticks, as RunDownAnnimation passes
		/// duration_out.Ticks.
		/// </summary>
		protected void Yield( long ticks)
		{
			long endTime = System.DateTime.Now.AddTicks(ticks).Ticks;
			while (System.DateTime.Now.Ticks < endTime)
				this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused) { return null; }),null);
		}	

		/// <summary>
		/// Returns false without touching Opacity when gsCore.GraphicGoodies is false.
		/// </summary>
		protected bool RunUpAnnimation()
		{
			if (gsCore.GraphicGoodies)
			{
				storyboard_in.Begin(this);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Starts the fade-out and blocks for its 300 ms while pumping the dispatcher, so the
		/// caller resumes only after the window is transparent. Without GraphicGoodies it returns
		/// false at once.
		/// </summary>
		protected bool RunDownAnnimation()
		{
			if (gsCore.GraphicGoodies)
			{
				this.storyboard_out.Begin(this);
				this.Yield(this.duration_out.Ticks);
				return true;
			}
			return false;
		}
		#endregion
		#endregion
	}
}
