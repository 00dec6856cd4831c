/*
 * Provides a borderless, transparent, non-resizable window that builds its own content tree and
 * fades itself in and out when gsCore.GraphicGoodies is set. The constructor only stores default
 * style values and prepares the two storyboards; no controls exist yet. EndInit sets
 * ComponentInitialized, builds the Border, ScrollViewer and Canvas tree in InitializeLayout, then
 * sizes and styles it in InitializeStyle. After that, the style and size setters rerun
 * InitializeStyle whenever they receive a changed value. Before EndInit they only store the value.
 * The Loaded handler starts the fade-in, and RunDownAnnimation fades out while pumping the
 * dispatcher until the fade has had time to finish.
 */
using System;
using System.Windows.Media;

namespace pellaVo.WPF
{
	public class gsBaseWindow : System.Windows.Window
	{
		/// <summary>
		/// Mirrors Owner; it is only assigned through TheCallerWindow, whose setter writes both.
		/// </summary>
		private System.Windows.Window theCallerWindow;
		/// <summary>
		/// Unscaled size of the drawing area, recomputed on every InitializeStyle run; it is the
		/// canvas coordinate space before the canvas scale transform.
		/// </summary>
		private System.Windows.Size innerSize;

		#region "       Styles"
		protected Brush elementBorderBrush;
		private System.Windows.Thickness elementBorderThickness;
		private System.Windows.Thickness elementBorderPadding;
		private System.Windows.Thickness elementPadding;
		private System.Windows.CornerRadius elementBorderCornerRadius;
		protected Brush elementBackground;
		protected double windowWidth;
		protected double windowHeight;

		protected System.Windows.Media.Animation.Storyboard storyboard_in;
		protected System.Windows.Media.Animation.Storyboard storyboard_out;

		protected System.TimeSpan duration_in;
		protected System.TimeSpan duration_out;

		/// <summary>
		/// Content tree built by InitializeLayout: _ContentBorder holds _ContentScroll, which holds
		/// _ContentCanvas. _ContentScrollBorder is never placed in the tree and only feeds the
		/// scroll viewer's opacity mask. All of these stay null until EndInit.
		/// </summary>
		protected System.Windows.Controls.Border _ContentBorder;
		protected System.Windows.Controls.Border _ContentScrollBorder;
		protected System.Windows.Controls.ScrollViewer _ContentScroll;
		protected System.Windows.Controls.StackPanel _ContentPanel;
		protected System.Windows.Controls.Canvas _ContentCanvas;

		/// <summary>
		/// Set by EndInit; until then InitializeLayout and InitializeStyle do nothing, so setters
		/// called earlier only store their values.
		/// </summary>
		protected bool ComponentInitialized = false;

		#endregion

		#region "		Properties"

		/// <summary>
		/// Setting this also sets Owner, which the next InitializeStyle reads to choose centering
		/// and Topmost; the setter itself does not restyle.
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
		/// Any value set here is overwritten the next time InitializeStyle runs.
		/// </summary>
		public System.Windows.Size InnerSize
		{
			get{return this.innerSize;}
			set{this.innerSize = value;}
		}
		/// <summary>
		/// Compared by reference: a new brush instance with the same color still triggers a
		/// restyle.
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
		/// Thickness equality covers all four sides, but InitializeStyle reads only Left and Top
		/// and doubles each, so sizing assumes the opposite sides match.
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
		/// In design units; InitializeStyle multiplies it by gsScreen.xFactor to get the real
		/// Width, while innerSize is derived from this unscaled value.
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
		public double WindowHeight
		{
			get{return this.windowHeight;}
			set{
				if(this.windowHeight != value)
					{
						this.windowHeight = value;
						this.InitializeStyle();
					}
			}
		}
		#endregion

		#region "		Constructors"
		public gsBaseWindow()
		{
			LoadAnnimation();
			// Assigned to the fields directly, so no InitializeStyle call happens here.
			this.windowWidth = 250;
			this.windowHeight = 300;
			// The fade-in starts when the window is loaded, not when it is constructed.
			this.Loaded += new System.Windows.RoutedEventHandler(gsBaseWindow_Loaded);

			this.innerSize = new System.Windows.Size(0,0);

			//Styles
			LinearGradientBrush backBrush = new LinearGradientBrush();
			backBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
			backBrush.GradientStops.Add(new GradientStop(Colors.LightGray, 1.0));
			// No angle is set, so the rotation leaves the gradient direction unchanged; only its
			// center is placed mid-brush.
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
			//OwnerlessWindowFormat
			this.ShowInTaskbar=false;
			// Together with WindowStyle None and a transparent Background, this lets the area
			// outside the rounded border corners show through. WPF requires WindowStyle None
			// whenever AllowsTransparency is true.
			this.AllowsTransparency=true;
			this.ResizeMode = System.Windows.ResizeMode.NoResize;
			// Provisional; InitializeStyle replaces it with CenterScreen when there is no Owner.
			this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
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
		/// The flag is set first so that the two builders, run after base.EndInit, are not skipped.
		/// InitializeLayout must precede InitializeStyle, which dereferences the controls it
		/// creates.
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
		/// Both storyboards animate Opacity over 300 ms and have no target set, so Begin(this)
		/// applies them to the window itself. The fade-out holds its end value of 0 after
		/// finishing.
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
		/// Creates a fresh tree on each call and replaces the window Content with it; sizes and
		/// brushes are left to InitializeStyle.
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
				// The VisualBrush uses the rounded white _ContentScrollBorder as a mask, so only
				// the area inside its 7-unit corners shows. InitializeStyle gives the mask border
				// the scroll viewer's size so that the corners line up.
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
		/// Sizes the window and its layers from the style fields. With the defaults and both
		/// factors at 1, Width is 250 and Height is 300. The scroll viewer is then 250 - 4*2 - 1*2
		/// = 240 by 300 - 8 - 2 = 290, innerSize is also 240 by 290, and the canvas scale is 1.
		/// </summary>
		protected virtual void InitializeStyle()
		{
			if (this.ComponentInitialized)
			{
				this.Width = this.WindowWidth * gsScreen.xFactor;
				this.Height = this.WindowHeight * gsScreen.yFactor;

				// Any exception in these steps is caught and discarded, leaving whatever
				// properties were already assigned.
				try
				{
					this._ContentBorder.BorderBrush = this.ElementBorderBrush;
					this._ContentBorder.BorderThickness = this.ElementBorderThickness;
					this._ContentBorder.CornerRadius = this.ElementBorderCornerRadius;
					this._ContentBorder.Padding = this.ElementBorderPadding;
					this._ContentScrollBorder.Width = this.Width - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2;
					this._ContentScrollBorder.Height = this.Height - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2;
					this._ContentScroll.Width = this.Width - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2;
					this._ContentScroll.Height = this.Height - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2;
					this._ContentScroll.Background = this.ElementBackground;
					this._ContentScroll.Padding = this.ElementPadding;

					this.innerSize.Width = this.WindowWidth - this.ElementBorderThickness.Left * 2 - this.ElementBorderPadding.Left * 2 - this.ElementPadding.Left * 2;
					this.innerSize.Height = this.WindowHeight - this.ElementBorderThickness.Top * 2 - this.ElementBorderPadding.Top * 2 - this.ElementPadding.Top * 2;
					// Takes the smaller of the two ratios so the canvas scales uniformly and fits
					// both ways. With xFactor 2 and yFactor 1.5, the scroll viewer is 490 by 440
					// against an inner size of 240 by 290. The ratios are about 2.04 and 1.52, so
					// both axes scale by 1.52. With doubles, a zero inner size yields Infinity or
					// NaN rather than an exception.
					if ((this._ContentScroll.Width/this.innerSize.Width) <= (this._ContentScroll.Height / this.innerSize.Height))
						this._ContentCanvas.RenderTransform = new System.Windows.Media.ScaleTransform(this._ContentScroll.Width / this.innerSize.Width,this._ContentScroll.Width / this.innerSize.Width);
					else
						this._ContentCanvas.RenderTransform = new System.Windows.Media.ScaleTransform(this._ContentScroll.Height / this.innerSize.Height,this._ContentScroll.Height / this.innerSize.Height);
                    
					// An ownerless window is centered on screen and kept on top, while an owned
					// one is centered over its owner. WindowStartupLocation only has an effect if
					// this runs before the window is shown.
					if (this.Owner == null)
					{
						this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
						this.Topmost = true;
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

		/// <summary>
		/// Sets Canvas attached properties, so it positions only children of a Canvas such as
		/// _ContentCanvas. The values are canvas coordinates, applied before the canvas scale
		/// transform.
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
		/// Busy-waits on the calling thread. One second is 10,000,000 ticks of 100 ns, so 0.3 gives
		/// 3,000,000; the cast truncates, and zero or negative input returns at once.
		/// </summary>
		protected void Yield( double seconds)
		{
			double ticks = seconds * 10 * 1000 * 1000;
			long duration = (long)ticks;
			long endTime = System.DateTime.Now.AddTicks(duration).Ticks;
			// Each pass invokes an empty callback at Background priority, which blocks until
			// queued higher-priority work has run, so rendering and animations keep advancing
			// during the wait.
			while (System.DateTime.Now.Ticks < endTime)
				this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused) { return null; }),null);
		}
		protected void Yield( long ticks)
		{
			long endTime = System.DateTime.Now.AddTicks(ticks).Ticks;
			while (System.DateTime.Now.Ticks < endTime)
				this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,new System.Windows.Threading.DispatcherOperationCallback(delegate(object unused) { return null; }),null);
		}	

		/// <summary>
		/// Returns false and leaves Opacity untouched when gsCore.GraphicGoodies is false.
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
		/// Starts the fade-out, then waits the full duration_out (3,000,000 ticks for 300 ms)
		/// before returning, so the caller resumes only after the window has faded. Without
		/// GraphicGoodies it returns false at once.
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
	}
}
