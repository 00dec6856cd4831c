namespace pellaVo.WPF {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	
    /// <summary>
    /// Versión del control para formar parte de un grid, mostrada sin textos
	/// </summary>
	public class gsGridViewItemImageless : gsGridViewItem {
	#region Propiedades

		#region Propiedades privadas
		// Elemento
		protected bool itemActive = false;
		protected ImageSource itemImage = null;

		// Controles de la plantilla
		private Border _LabelMaskBorder;
		private Label _ContentLabel;
		private System.Windows.Controls.Image _ContentImage;
		private AccessText _ContentText;
		private Viewbox _ContentIsEnabled;

		// Colores del botón
		private LinearGradientBrush color_Normal;
		private LinearGradientBrush color_Selected;
		private LinearGradientBrush color_Hover;

		#endregion
			
		#region Propiedades accesibles
			/// <summary>
			/// [item] Recibe el estado de desactivado que debe mostrar el botón
			/// </summary>
			public bool ItemActive {
				get {
					return itemActive;
				}
				set {
					itemActive = value;

					// Re-renders at once so the marker follows the new value; before the style is
					// initialized RenderImage does nothing and the value is only stored.
					SetDecorator();
				}
			}
			/// <summary>
			/// [item] Recibe el recurso de la imagen que se representa en el botón
			/// </summary>
			public ImageSource ItemImage {
				get {
					return itemImage;
				}
				set {
					itemImage = value;

					// Same path as the active flag: the image is reassigned by whichever render
					// state applies.
					SetImage();
				}
			}
		#endregion

		#region Valores de estilo
			private Brush elementButtonTextBackground = null;
			public Brush ElementButtonTextBackground {
				get {
					return elementButtonTextBackground;
				}
				set {
					elementButtonTextBackground = value;

					// InitializeStyle does nothing until ComponentInitialized, so a brush set
					// earlier is only stored and applied when the style is first built.
					InitializeStyle();
				}
			}
			private Brush elementButtonTextForeground = null;
			public Brush ElementButtonTextForeground {
				get {
					return elementButtonTextForeground;
				}
				set {
					elementButtonTextForeground = value;

					InitializeStyle();
				}
			}
		#endregion

		#endregion

	#region Setter
		protected override void SetText() { 
			_ContentText.Text = itemText;
		}
		private void SetImage() {
			RenderImage();
		}
		private void SetDecorator() {
			RenderImage();
		}
	#endregion

	#region Construtores y ajustes erstructurales

		public gsGridViewItemImageless() : base() {
			elementBorderThickness = new Thickness(2);

			elementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
			elementButtonTextBackground.Opacity = 1;
			elementButtonTextForeground = new SolidColorBrush(Colors.White);

			// Colores preseleccionados del botón
			color_Normal = new LinearGradientBrush();
				color_Normal.StartPoint = new Point(0, 0);
				color_Normal.EndPoint = new Point(0, 1);
				color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0));
				color_Normal.GradientStops.Add(new GradientStop(Colors.DarkGray, 0.29));
				color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 0.31));
				color_Normal.GradientStops.Add(new GradientStop(Colors.Black, 1));
				color_Normal.Opacity = 0.7;

			color_Selected = new LinearGradientBrush();
				color_Selected.StartPoint = new Point(0, 0);
				color_Selected.EndPoint = new Point(0, 1);
				color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0));
				color_Selected.GradientStops.Add(new GradientStop(Colors.Orange, 0.29));
				color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 0.31));
				color_Selected.GradientStops.Add(new GradientStop(Colors.DarkOrange, 1));
				color_Selected.Opacity = 0.7;

			color_Hover = new LinearGradientBrush();
				color_Hover.StartPoint = new Point(0, 0);
				color_Hover.EndPoint = new Point(0, 1);
				color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0));
				color_Hover.GradientStops.Add(new GradientStop(Colors.Green, 0.29));
				color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 0.31));
				color_Hover.GradientStops.Add(new GradientStop(Colors.DarkGreen, 1));
				color_Hover.Opacity = 0.7;

			// Template controls exist from construction so these fields are never null;
			// InitializeLayout adds them to the canvas later.
			_ContentImage = new System.Windows.Controls.Image();
			_LabelMaskBorder = new Border();
			_ContentLabel = new Label();
			_ContentText = new AccessText();
			_ContentIsEnabled = new Viewbox();
		}

		/// <summary>
        /// Este constructor copia los datos de un gsGridViewItem original para crear una copia independiente (sin respecto al tiempo de copia).
        /// </summary>
        /// <param name="org">Botón de tipo gsGridViewItem already constructed that is the original part</param>
        public gsGridViewItemImageless(gsGridViewItemImageless org) : this() {

			// Copiar propiedades específicas del control que no están en esta clase
            this.itemCodigo = org.itemCodigo;
            // this() runs first, so the copy gets its own brushes and template controls and shares
            // no visual child with org.
            this.itemOrder = org.itemOrder;
            this.itemText = org.itemText;
            this.itemState = org.itemState;
            this.itemRender = org.itemRender;
            this.itemSelectable = org.itemSelectable;
            this.itemSelected = org.ItemSelected;
            this.itemImage = org.itemImage;
            this.itemActive = org.itemActive;
            this.Row = org.Row;

			// Eliminar referencia que indica que está preparado para el modo que indica el check
            this.prepared = false;
        }
        #region Layout
            protected override void InitializeLayout() {
                if (ComponentInitialized) {
					// Algunos controles no pueden iniciarlos hasta que se haya generado el entorno de elementos, ya que en las propiedades dependen de ellos para ser inciados
					base.InitializeLayout();

					_ContentImage.VerticalAlignment = System.Windows.VerticalAlignment.Center;

					_LabelMaskBorder.Background = new SolidColorBrush(Colors.White);
					_LabelMaskBorder.CornerRadius = new CornerRadius(10, 10, 10, 10);
					// Provisional width, e.g. 120 wide with thickness 2 gives 112;
					// ArrangeChildElements later sets it to the canvas width.
					_LabelMaskBorder.Width = this.Width - this.ElementBorderThickness.Left*4;
					_LabelMaskBorder.Height = 100;

					// Add order sets the stacking: image at the bottom, caption over it and the
					// active marker on top.
					_ContentCanvas.Children.Add(_ContentImage);
					// Hidden here, so this variant shows the caption and marker without the image.
					_ContentImage.Visibility = Visibility.Hidden;

					_ContentLabel.Background = this.ElementButtonTextBackground;
					_ContentLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
					_ContentLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
					// The rounded border is used as an opacity mask, so the label background is
					// clipped to rounded corners.
					_ContentLabel.OpacityMask = new VisualBrush(_LabelMaskBorder);
					_ContentLabel.Foreground = this.ElementButtonTextForeground;

					// Negative margin lets the text use space inside the label's own padding.
					_ContentText.Margin = new Thickness(-4, -4, -4, -4);
					_ContentText.TextAlignment = TextAlignment.Left;
					_ContentText.TextWrapping = TextWrapping.Wrap;
					_ContentText.TextTrimming = TextTrimming.CharacterEllipsis;
					_ContentLabel.Content = _ContentText;

					_ContentCanvas.Children.Add(_ContentLabel);

					// Enabled
					_ContentIsEnabled = (Viewbox)gsDictionaryManager.ResourceIsActiveClone();
					_ContentIsEnabled.Opacity = 0.7;
					_ContentIsEnabled.Stretch = System.Windows.Media.Stretch.Fill;
					_ContentIsEnabled.Visibility = Visibility.Hidden;

					_ContentCanvas.Children.Add(_ContentIsEnabled);
                }
            }

            protected override void InitializeStyle() {
                if (ComponentInitialized) {
					// Algunos controles no pueden iniciar sus estilos hasta que se haya generado el entorno de elementos, ya que en las propiedades dependen de ellos para ser inciados
					base.InitializeStyle();


					// Ahora que se ha ajustado el tamaño, es necesario refrescar el estilo
					ArrangeChildElements();
					
					// Refrescar los filtros y visualización de la imagen
					RenderImage();
				}
			}

			protected override void ArrangeChildElements() {
                base.ArrangeChildElements();
				
				// Actualizar las propiedades de los controles de la plantilla a los establecidos en las propiedades del control
				// NOTA: a estas alturas las propiedades Altura y Anchura ya están seteadas con los valores del control
				try {
					_ContentLabel.Background = this.ElementButtonTextBackground;
					_ContentLabel.Foreground = this.ElementButtonTextForeground;

						// Border: ajustar según dimensiones del control (menos el thickness del control)
						_ContentCanvas.Width = _ContentBorder.Width - this.ElementBorderThickness.Left*2;
						_ContentCanvas.Height = _ContentBorder.Height - this.ElementBorderThickness.Left*2;

					_LabelMaskBorder.Width = _ContentCanvas.Width;
					_LabelMaskBorder.Height = 100;

					// Label
					_ContentLabel.FontSize = 13;
					_ContentLabel.Width = _ContentCanvas.Width;
					_ContentLabel.Height = _ContentCanvas.Height;
					_ContentLabel.MaxHeight = _ContentCanvas.Height;

					// Image
					_ContentImage.Width = _ContentCanvas.Height;
					_ContentImage.Height = _ContentCanvas.Height;
					_ContentIsEnabled.Width = _ContentCanvas.Width;
					_ContentIsEnabled.Height = _ContentCanvas.Height;

					PosicionaLeftTop(_ContentLabel, 0, 0);
					PosicionaLeftTop(_ContentImage, 0, 0);
					PosicionaLeftTop(_ContentIsEnabled, 0, 0);
				}
				catch { ;}
			}
			
            /// <summary>
            /// Disabled takes precedence over every drag and selection state. Drag states other
            /// than Normal and Drag leave the current look untouched, and nothing happens at all
            /// until StyleInitialized is true.
            /// </summary>
            protected override void RenderImage() {
				if (StyleInitialized) {
					// El diseño del estado se elige según la variable itemSelected. Una vez elegido, se actualiza la imagen para colorear y dibujar su estilo correspondiente, junto con el texto y la imagen
					if (!this.IsEnabled)
						RenderImageDisabled();
					else
						switch (dragState) {
							case DragStateEnum.Normal:	// es el valor por defeto
								if (itemSelected) {
									// Only these three modes show the selected colours; in any
									// other mode a selected item falls back to RenderImageNormal.
									switch(GridViewMode) {
										case gsEnum.ButtonsGridModeEnum.Selection:
										case gsEnum.ButtonsGridModeEnum.SelectionONEPLUS:
										case gsEnum.ButtonsGridModeEnum.SelectionONE:
											RenderImageSelected();
										break;

										default:
											RenderImageNormal();	// No se coloreará correctamente porqué esos modos no tienen seleccionables
										break;
									}
								}
								else {
									RenderImageUnselected();
								}

								// Altera el color según el estado activado o desactiado (solo caso de memoria de conmutadores)
								if (GridViewMode == gsEnum.ButtonsGridModeEnum.SelectionONEPLUS) {
									if (itemActive)
										_ContentIsEnabled.Visibility = Visibility.Hidden;
									else
										_ContentIsEnabled.Visibility = Visibility.Visible;
								}
								break;
							case DragStateEnum.Drag:
									RenderImageDragging();
								break;
						}
				}
			}

			protected override void RenderImageNormal() {
				try {
					this.Opacity = 1;

					// Borde
					this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
					_ContentBorder.BorderBrush = this.ElementBorderBrush;

					// Fondo del botón
					this.elementBackground = color_Selected;
					_ContentBorder.Background = this.ElementBackground;

					// Imagen del botón
					try {
						_ContentImage.Source = ItemImage;
					}
					catch { ;}
				}
				catch { ;}
			}
			
			protected override void RenderImageSelected() {
				try {
					// Estos estilos son los que se usan cuando renderiza seleccionado
					this.Opacity = 1;

					// Borde
					this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
					_ContentBorder.BorderBrush = this.ElementBorderBrush;

					// Fondo del botón
					this.elementBackground = color_Selected;
					_ContentBorder.Background = this.ElementBackground;

					// Imagen del botón
					try {
						_ContentImage.Source = ItemImage;
					}
					catch { ;}
				}
				catch { ;}
			}

			protected override void RenderImageUnselected() {
				try {
					// Estos estilos son los que se usan cuando render no seleccionado
					this.Opacity = 1;

					// Borde
					this.elementBorderBrush = new SolidColorBrush(Colors.Black);
					this.elementBorderBrush.Opacity = 0.30;
					_ContentBorder.BorderBrush = this.ElementBorderBrush;

					// Fondo del botón
					this.elementBackground = color_Normal;
					_ContentBorder.Background = this.ElementBackground;

					// Imagen del botón
					try {
						_ContentImage.Source = ItemImage;
					}
					catch { ;}
				}
				catch { ;}
			}

			// Estilo para arrastre remoto
			protected override void RenderImageDragging() {
				try {
					// Estos estilos son los que se usan cuando render cuando modo arrastre
					this.Opacity = 1;

					// Borde
					this.elementBorderBrush = new SolidColorBrush(Colors.Green);
					_ContentBorder.BorderBrush = this.ElementBorderBrush;

					// Fondo del botón
					this.elementBackground = color_Hover;
					_ContentBorder.Background = this.ElementBackground;

					// Imagen del botón
					try {
						_ContentImage.Source = ItemImage;
					}
					catch { ;}
				}
				catch { ;}
			}

            protected override void RenderImageDisabled() {
                try {
                    // The whole control fades to half opacity while border and background go
                    // transparent.
                    this.Opacity = 0.5;

					// Borde
					this.elementBorderBrush = new SolidColorBrush(Colors.Transparent);
					_ContentBorder.BorderBrush = this.ElementBorderBrush;

					// Fondo del botón
					this.elementBackground = new SolidColorBrush(Colors.Transparent);
					_ContentBorder.Background = this.ElementBackground;

					// Imagen del botón
					try {
						_ContentImage.Source = ItemImage;
					}
					catch { ;}
				}
				catch { ;}
            }

            protected override void SetStyleClick() {
                // Runs after the base so these colours override whatever the base applied for the
                // pressed state.
                base.SetStyleClick();

				// Borde
				this.elementBorderBrush = new SolidColorBrush(Color.FromRgb(245, 130, 32));
				_ContentBorder.BorderBrush = this.ElementBorderBrush;

				// Fondo del botón
				this.elementBackground = color_Selected;
				_ContentBorder.Background = this.ElementBackground;
			}

            protected override void SetStyleClickHold() {
                // A held press uses the same green colours as dragging.
                base.SetStyleClickHold();

				// Borde
				this.elementBorderBrush = new SolidColorBrush(Colors.Green);
				_ContentBorder.BorderBrush = this.ElementBorderBrush;

				// Fondo del botón
				this.elementBackground = color_Hover;
				_ContentBorder.Background = this.ElementBackground;
			}

        #endregion
    #endregion
    }
}
