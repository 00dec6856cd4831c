/*
 * Shows data as a DevExpress chart inside an editor control, with a row of seven buttons that
 * switch the chart kind and an optional maximize button that reopens the series in a separate
 * chart window. AddSerie builds one series for the current kind, binds it to a
 * CollectionViewSource view and records its arguments in ChartSeries. ChangeCurrentChartKind
 * throws away the diagram, builds one for the new kind and replays that list. InitializeStyle
 * sizes and places the chart and buttons that InitializeLayout creates, and its empty catch
 * swallows the exception if they are missing. A popup menu and two commands open save-as dialogs
 * for PDF and Excel, and DestroyComponent raises OnRefreshDatabase before dropping its references.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Wpf.Charts;
using DevExpress.Wpf.Printing;
using DevExpress.Wpf.Printing.UI;
using pellaVo;
using pellaVo.Persistence;

namespace pellaVo.WPF
{
	public class gsEditChart : gsEditBaseControl
	{
		/// <summary>
		/// The order of these seven values ties each one to a toolbar button: button C gets
		/// ItemCodigo C and image gsCore.Chart[C], and a click casts C back to this enum, so
		/// reordering changes which button picks which kind.
		/// </summary>
		public enum SeriesChartKindEnum { LineSeries2D, AreaSeries2D, BarSeries2D, Pie2D, Area3D, Bar3D, Pie3D }

		gsPopupMenu gsPM;
		/// <summary>
		/// The axis titles are copied into the diagram only inside AddSerie for XY kinds, so
		/// changing them has no visible effect until the next series is added or the kind changes.
		/// </summary>
		public string XAXIS_TEXT;
		public string YAXIS_TEXT;

		protected ChartControl _ContentChart;
		/// <summary>
		/// Searched by _ContentGrid_CustomColumnDisplayText for an editor whose field name matches
		/// a grid column.
		/// </summary>
		protected List<gsEditor> EditorCollection;

		/// <summary>
		/// Holds the arguments of each series added from outside, so ChangeCurrentChartKind can
		/// rebuild them on a new diagram and the maximize window can copy them.
		/// </summary>
		public List<gsEditChartSeries> ChartSeries;

		public gsGridViewItemButtonV2TextLess Bt_ChartLine;
		public gsGridViewItemButtonV2TextLess Bt_ChartArea;
		public gsGridViewItemButtonV2TextLess Bt_ChartBar;
		public gsGridViewItemButtonV2TextLess Bt_ChartPie;

		private string[] BText = new string[] { "Desplaz.", "Pag. Arr.", "Linea Arr.", "Línea Ab.", "Pag. Ab." };
		private string[] BImag = new string[] { "tb_linprimera.png", "tb_pagarriba.png", "tb_linarriba.png", "tb_linabajo.png", "tb_pagabajo.png" };

		/// <summary>
		/// One button per SeriesChartKindEnum value, indexed by the enum's integer value.
		/// </summary>
		public gsGridViewItemButtonV2TextLess[] Bt;

		public gsGridViewItemButtonV2TextLess BtMaximize;

		/// <summary>
		/// InitializeStyle also forces this back to AreaSeries2D on every style pass.
		/// </summary>
		public SeriesChartKindEnum CurrentChartKind = SeriesChartKindEnum.AreaSeries2D;
		public bool CanMaximize = true;

		public gsEditChart ()
			: base ()
		{
			EditorCollection = new List<gsEditor>();
			this.elementBorderThickness = new Thickness(1);
			this.ElementBorderThickness = new Thickness(0);
			this.ElementBackground = new SolidColorBrush(Colors.Black);
			this.ElementBackground.Opacity = 0.15;
			this.ElementFontColor = new SolidColorBrush(Colors.Transparent);
			this.ChartSeries = new List<gsEditChartSeries>();
			// Only the array is allocated here; the buttons and the chart come from
			// InitializeLayout, so calling ChangeCurrentChartKind or AddSerie before layout meets
			// null references.
			Bt = new gsGridViewItemButtonV2TextLess[7];
		}

		protected override void InitializeLayout()
		{
			// Without ComponentInitialized the method does nothing, leaving the chart, buttons and
			// popup null.
			if (this.ComponentInitialized)
			{
				base.InitializeLayout();

				// The chart is added to the canvas before the buttons, so the buttons, added
				// later, draw above it when they overlap.
				_ContentChart = new ChartControl();
				_ContentCanvas.Children.Add(_ContentChart);

				CreatePopup();

				// Builds buttons 0 to 6; ItemCodigo stores the index as text for the click
				// handler, and gsCore.Chart must supply at least seven images.
				for (int C = 0; C <= 6; C++)
				{
					Bt[C] = new gsGridViewItemButtonV2TextLess();
					Bt[C].OnButtonsGridItemsClick +=new gsGridViewItem.ButtonsGridItemsClick(gsEditChart_OnButtonsGridItemsClick);
					Bt[C].BeginInit();
					Bt[C].Width = 40;
					Bt[C].Height = 40;
					// All buttons start selected; the first ChangeCurrentChartKind clears them and
					// reselects only the current kind's button.
					Bt[C].ItemSelected = true;
					Bt[C].ElementBackground = new SolidColorBrush(Colors.Transparent);
					Bt[C].ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
					Bt[C].ElementBorderCornerRadius = new CornerRadius(0);
					Bt[C].ElementBorderPadding = new Thickness(0);
					Bt[C].ElementBorderThickness = new Thickness(0);
					Bt[C].ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
					Bt[C].GridViewMode = gsEnum.ButtonsGridModeEnum.Normal;
					Bt[C].ItemCodigo = Convert.ToString(C);
					Bt[C].ItemActive = true;
					Bt[C].ItemImage = gsCore.Chart[C];
					Bt[C].ItemText = "";
					Bt[C].EndInit();
					_ContentCanvas.Children.Add(Bt[C]);
				}

				BtMaximize = new gsGridViewItemButtonV2TextLess();
				BtMaximize.OnButtonsGridItemsClick += new gsGridViewItem.ButtonsGridItemsClick(BtMaximize_OnButtonsGridItemsClick);
				BtMaximize.BeginInit();
				BtMaximize.Width = 40;
				BtMaximize.Height = 40;
				BtMaximize.ItemSelected = false;
				BtMaximize.ElementBackground = new SolidColorBrush(Colors.Transparent);
				BtMaximize.ElementBorderBrush = new SolidColorBrush(Colors.Transparent);
				BtMaximize.ElementBorderCornerRadius = new CornerRadius(0);
				BtMaximize.ElementBorderPadding = new Thickness(0);
				BtMaximize.ElementBorderThickness = new Thickness(0);
				BtMaximize.ElementButtonTextBackground = new SolidColorBrush(Colors.Transparent);
				BtMaximize.GridViewMode = gsEnum.ButtonsGridModeEnum.Normal;
				BtMaximize.ItemCodigo = "MAX";
				BtMaximize.ItemActive = true;
				BtMaximize.ItemImage = gsCore.Command_Previsualizar;
				BtMaximize.ItemText = "";
				BtMaximize.EndInit();
				// BtMaximize is always created and later positioned, but it reaches the canvas
				// only if CanMaximize is true at layout time; changing the flag afterwards neither
				// adds nor removes it.
				if (this.CanMaximize)
				{
					_ContentCanvas.Children.Add(BtMaximize);
				}
			}
		}

		/// <summary>
		/// Opens a separate chart window, copies every recorded series into it with false as the
		/// final flag, applies the current kind, then blocks in ShowDialog until it closes.
		/// </summary>
		void BtMaximize_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			gsWindowCardViewChart WND = new gsWindowCardViewChart(this.ParentWindow);
			WND.BeginInit();
			WND.EndInit();
			WND.Run();

			foreach (gsEditChartSeries EST in this.ChartSeries)
			{
				WND.AddSerie(EST.SeriesChartKind, EST.Name, EST.DisplayName, EST.ValueName, EST.DataSource, false);
			}

			WND.ChangeCurrentChartKind(this.CurrentChartKind);

			WND.ShowDialog();
		}

		/// <summary>
		/// Turns the button code back into a chart kind, for example "4" becomes Area3D, and
		/// rebuilds the chart with it.
		/// </summary>
		void gsEditChart_OnButtonsGridItemsClick(object sender, string ButtonCodigo)
		{
			string CODIGO = ((gsGridViewItemButtonV2TextLess)sender).ItemCodigo;
			this.ChangeCurrentChartKind((SeriesChartKindEnum)Convert.ToInt16(((gsGridViewItemButtonV2TextLess)sender).ItemCodigo));
			CODIGO = ((gsGridViewItemButtonV2TextLess)sender).ItemCodigo;
		}

		/// <summary>
		/// Disables the parent window while the popup is open; gsPM_Closed enables it again. The
		/// cast throws if ParentWindow is not a Window.
		/// </summary>
		void _ContentScroll_ButtonAction(object sender)
		{
			((Window)this.ParentWindow).IsEnabled = false;
			gsCore.RepositionPopup(gsPM, this, gsCore.PopupAlignEnum.Left);
			gsPM.IsOpen = true;
		}

		protected override void InitializeStyle()
		{
			if (this.ComponentInitialized)
			{
				try
				{
					// A zero height is replaced by 40 before the base style computes innerSize.
					if (this.Height == 0)
					{
						this.Height = 40;
					}
					base.InitializeStyle();

					int TitleHeight;

					// A non-empty caption reserves a 16-pixel title band above the button row.
					if (Caption == "")
					{
						TitleHeight = 0;
					}
					else
					{
						TitleHeight = 16;
					}

					// Worked example: innerSize 400 by 300 with a caption gives a chart 390 wide,
					// 300-16-6-42 = 236 high, placed at (5, 16+3+42 = 61), below the 40-pixel
					// button row.
					_ContentChart.Width = this.innerSize.Width - 10;
					_ContentChart.Height = this.innerSize.Height - TitleHeight - 6 - 42;
					PosicionaLeftTop(_ContentChart, 5, TitleHeight + 3 + 42);


					// Buttons step 44 pixels (40 wide plus a 4-pixel gap), so button 6 sits at x =
					// 5 + 264 = 269.
					for (int C = 0; C <= 6; C++)
					{
						PosicionaLeftTop(Bt[C], 5 + (C * 44), TitleHeight + 3);
					}

					// Right-aligns the maximize button with a 5-pixel margin, e.g. x = 355 when
					// innerSize.Width is 400.
					PosicionaLeftTop(BtMaximize, this.innerSize.Width  - 5 - 40, TitleHeight + 3);

					// Each style pass resets the kind to area, rebuilding the diagram and
					// replaying ChartSeries, so a kind chosen earlier is lost.
					ChangeCurrentChartKind(SeriesChartKindEnum.AreaSeries2D);

					// The legend is replaced after the diagram is built, so the Create methods set
					// visibility on the old legend or, on the first pass, on none; the new legend
					// keeps its default visibility until the next kind change.
					_ContentChart.Legend = new Legend() { HorizontalPosition = HorizontalPosition.RightOutside };
				}
				catch
				{
				}
			}

		}



		/// <summary>
		/// Gives the diagram explicit axes and empty AxisTitle objects so AddSerie can set
		/// Title.Text later without null checks.
		/// </summary>
		public void Create2DChart()
		{
			_ContentChart.Diagram = new XYDiagram2D();
			((XYDiagram2D)_ContentChart.Diagram).LabelsResolveOverlappingMinIndent = 1;
			((XYDiagram2D)_ContentChart.Diagram).AxisX = new AxisX2D();
			((XYDiagram2D)_ContentChart.Diagram).AxisY = new AxisY2D();
			((XYDiagram2D)_ContentChart.Diagram).AxisX.Title = new AxisTitle();
			((XYDiagram2D)_ContentChart.Diagram).AxisY.Title = new AxisTitle();
			if (_ContentChart.Legend != null)
			{
				_ContentChart.Legend.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// A pie diagram has no axes, so AddSerie skips axis titles for it; the legend is hidden.
		/// </summary>
		public void CreatePie2DChart()
		{
			_ContentChart.Diagram = new SimpleDiagram2D();
			if (_ContentChart.Legend != null)
			{
				_ContentChart.Legend.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		public void Create3DChart()
		{
			_ContentChart.Diagram = new XYDiagram3D();
			if (_ContentChart.Legend != null)
			{
				_ContentChart.Legend.Visibility = System.Windows.Visibility.Visible;
			}
			((XYDiagram3D)_ContentChart.Diagram).AxisX = new AxisX3D();
			((XYDiagram3D)_ContentChart.Diagram).AxisY = new AxisY3D();

			((XYDiagram3D)_ContentChart.Diagram).AxisX.Title = new AxisTitle();
			((XYDiagram3D)_ContentChart.Diagram).AxisY.Title = new AxisTitle();
		}

		public void CreatePie3DChart()
		{
			_ContentChart.Diagram = new SimpleDiagram3D();
			if (_ContentChart.Legend != null)
			{
				_ContentChart.Legend.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		/// <summary>
		/// Only detaches the diagram; ChangeCurrentChartKind clears its series before calling this.
		/// </summary>
		public void DestroyChart()
		{
			_ContentChart.Diagram = null;
		}

		public void CreateComponent()
		{
		}

		#region "Events Handlers"
		public delegate void gsGridErrorHandler(Object sender, string error, Exception e);
		public event gsGridErrorHandler gsGridError;

		/// <summary>
		/// Empties both the series on screen and the recorded list, so later kind changes replay
		/// nothing; the diagram itself stays.
		/// </summary>
		public void ClearSeries()
		{
			if (_ContentChart.Diagram != null && _ContentChart.Diagram.Series != null)
			{
				_ContentChart.Diagram.Series.Clear();
			}
			
			ChartSeries = null;
			ChartSeries = new List<gsEditChartSeries>();

		}


		/// <summary>
		/// Steps: clear series, drop the diagram, store the new kind, build the matching diagram,
		/// move the button selection, then replay the recorded series. The replay passes true so
		/// the list is not added to again; with false it would double on each switch.
		/// </summary>
		public void ChangeCurrentChartKind(SeriesChartKindEnum NewSeriesChartKind)
		{

			if (_ContentChart.Diagram != null && _ContentChart.Diagram.Series != null)
			{
				_ContentChart.Diagram.Series.Clear();
			}

			this.DestroyChart();
			this.CurrentChartKind = NewSeriesChartKind; 

			switch (this.CurrentChartKind)
			{
				case SeriesChartKindEnum.LineSeries2D:
				case SeriesChartKindEnum.AreaSeries2D:
				case SeriesChartKindEnum.BarSeries2D:
					this.Create2DChart();
					break;
				case SeriesChartKindEnum.Pie2D:
					this.CreatePie2DChart();
					break;
				case SeriesChartKindEnum.Area3D:
				case SeriesChartKindEnum.Bar3D:
					this.Create3DChart();
					break;
				case SeriesChartKindEnum.Pie3D:
					this.CreatePie3DChart();
					break;
			}

			for (int C = 0; C <= 6; C++)
			{
				Bt[C].ItemSelected = false;
			}

			// Works only because the enum values 0 to 6 line up with the button indices.
			Bt[(int)this.CurrentChartKind].ItemSelected = true;

			foreach (gsEditChartSeries EST in this.ChartSeries)
			{
				// Each replayed series is drawn in CurrentChartKind; the kind stored with it does
				// not select its shape.
				this.AddSerie(EST.SeriesChartKind, EST.Name, EST.DisplayName, EST.ValueName, EST.DataSource, true);
			}

		}

		/// <summary>
		/// The series type follows CurrentChartKind and the SeriesChartKind argument is only
		/// recorded. A diagram must exist, DataSource must be a CollectionViewSource or the cast
		/// throws, and both gsField arguments must be non-null.
		/// </summary>
		public void AddSerie(SeriesChartKindEnum SeriesChartKind, string name, gsField DisplayName, gsField ValueName, Object DataSource, bool internaladd)
		{
			Series Obj = null;
			gsEditChartSeries EST;
			switch (this.CurrentChartKind)
			{
				case SeriesChartKindEnum.AreaSeries2D:

					AreaSeries2D AreaS = new AreaSeries2D();
					// Partial transparency lets areas drawn behind this one show through it.
					AreaS.Transparency = 0.7;
					AreaS.MarkerSize = 20;
					AreaS.MarkerVisible = true;
					AreaS.MarkerModel = new RingMarker2DModel();

					_ContentChart.Diagram.Series.Add(AreaS);
					Obj = AreaS;
					break;
				case SeriesChartKindEnum.LineSeries2D:

					LineSeries2D Line = new LineSeries2D();
					_ContentChart.Diagram.Series.Add(Line);
					Obj = Line;
					break;

				case SeriesChartKindEnum.BarSeries2D:

					BarSideBySideSeries2D Bar = new BarSideBySideSeries2D();
					_ContentChart.Diagram.Series.Add(Bar);
					Obj = Bar;
					break;

				case SeriesChartKindEnum.Pie2D:

					PieSeries2D Pie = new PieSeries2D();
					// A qualitative argument scale treats each argument value as its own slice; a
					// hole radius of 0 draws a full pie, not a ring.
					Pie.ArgumentScaleType = ScaleType.Qualitative;
					Pie.HoleRadiusPercent = 0;
					_ContentChart.Diagram.Series.Add(Pie);
					Obj = Pie;
					break;


				case SeriesChartKindEnum.Bar3D:

					BarSeries3D Bar3D = new BarSeries3D();
					_ContentChart.Diagram.Series.Add(Bar3D);
					Obj = Bar3D;
					break;
				case SeriesChartKindEnum.Area3D:

					AreaSeries3D Area3D = new AreaSeries3D();
					_ContentChart.Diagram.Series.Add(Area3D);


					Obj = Area3D;
					break;


				case SeriesChartKindEnum.Pie3D:

					PieSeries3D Pie3D = new PieSeries3D();
					_ContentChart.Diagram.Series.Add(Pie3D);

					Pie3D.ArgumentScaleType = ScaleType.Qualitative;
					Pie3D.HoleRadiusPercent = 0;
					Obj = Pie3D;
					break;
			}

			if (Obj != null)
			{
				Obj.Label = new SeriesLabel();
                Obj.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
                if (CurrentChartKind == SeriesChartKindEnum.Pie2D || CurrentChartKind == SeriesChartKindEnum.Pie3D)
                {
                    Obj.Label.RenderMode = LabelRenderMode.Rectangle;
                }
				Obj.Label.Visible = true;
				Obj.DisplayName = name;
				// Legend values are formatted as currency for every chart kind.
				Obj.LegendPointOptions = new DevExpress.Wpf.Charts.PointOptions();
                Obj.LegendPointOptions.ValueNumericOptions = new DevExpress.Wpf.Charts.NumericOptions();
                Obj.LegendPointOptions.ValueNumericOptions.Format = DevExpress.Wpf.Charts.NumericFormat.Currency;

                // Pie labels show argument and value as a percentage; the other kinds label points
                // with the argument only.
                if (CurrentChartKind == SeriesChartKindEnum.Pie2D || CurrentChartKind == SeriesChartKindEnum.Pie3D)
                {
                    Obj.PointOptions = new DevExpress.Wpf.Charts.PointOptions();
                    Obj.PointOptions.PointView = PointView.ArgumentAndValues;
                    Obj.PointOptions.ValueNumericOptions = new DevExpress.Wpf.Charts.NumericOptions();
                    Obj.PointOptions.ValueNumericOptions.Format = DevExpress.Wpf.Charts.NumericFormat.Percent;
                }
                else
                {
                    Obj.PointOptions = new DevExpress.Wpf.Charts.PointOptions();
                    Obj.PointOptions.PointView = PointView.Argument;
                    Obj.PointOptions.ValueNumericOptions = new DevExpress.Wpf.Charts.NumericOptions();
                    Obj.PointOptions.ValueNumericOptions.Format = DevExpress.Wpf.Charts.NumericFormat.Currency;
                }

				Obj.ValueDataMember = ValueName.FieldName;
				Obj.ArgumentDataMember = DisplayName.FieldName;
				// The series binds to the view of the CollectionViewSource, not to the source
				// object itself.
				Obj.DataSource = ((CollectionViewSource)DataSource).View;
			}

			// Pie2D matches no case and Pie3D breaks at once, because their simple diagrams have
			// no axes to title.
			switch (this.CurrentChartKind)
			{
				case SeriesChartKindEnum.LineSeries2D:
				case SeriesChartKindEnum.AreaSeries2D:
				case SeriesChartKindEnum.BarSeries2D:
					((XYDiagram2D)_ContentChart.Diagram).AxisX.Title.Text = XAXIS_TEXT;
					((XYDiagram2D)_ContentChart.Diagram).AxisY.Title.Text = YAXIS_TEXT;
					break;
				case SeriesChartKindEnum.Area3D:
				case SeriesChartKindEnum.Bar3D:
					((XYDiagram3D)_ContentChart.Diagram).AxisX.Title.Text = XAXIS_TEXT;
					((XYDiagram3D)_ContentChart.Diagram).AxisY.Title.Text = YAXIS_TEXT;
					break;
				case SeriesChartKindEnum.Pie3D:
					break;
			}

			// Only outside calls are recorded; replays from ChangeCurrentChartKind pass true to
			// avoid duplicates.
			if (!internaladd)
			{
				EST = new gsEditChartSeries();
				EST.SeriesChartKind = SeriesChartKind;
				EST.Name = name;
				EST.DisplayName = DisplayName;
				EST.ValueName = ValueName;
				EST.DataSource = DataSource;
				ChartSeries.Add(EST);
			}

		}

		/// <summary>
		/// Builds the popup once at layout; items are added between Freeze and UnFreeze, and their
		/// codes are the strings gsPM_MenuItemClick switches on.
		/// </summary>
		void CreatePopup()
		{

			gsPM = new gsPopupMenu();
			gsPM.ContextMenuClosing += new ContextMenuEventHandler(gsPM_ContextMenuClosing);
			gsPM.Closed += new EventHandler(gsPM_Closed);
			gsPM.WindowWidth = 220;
			gsPM.WindowHeight = 370;
			gsPM.MenuCols = 1;
			gsPM.MenuRows = 12;
			gsPM.EndInit();
			gsPM.Freeze();

			CreatePopupMenuItem(214, 28, "Principio", 0, gsLanguaje.GetLanguajeString("Ir al principio"));
			CreatePopupMenuItem(214, 28, "Final", 1, gsLanguaje.GetLanguajeString("Ir al Final"));
			CreatePopupMenuItem(214, 28, "2", 2, "_");
			CreatePopupMenuItem(214, 28, "Print", 7, gsLanguaje.GetLanguajeString("Imprimir"));
			CreatePopupMenuItem(214, 28, "PDF", 8, gsLanguaje.GetLanguajeString("Exportar a PDF"));
			CreatePopupMenuItem(214, 28, "EXCEL", 9, gsLanguaje.GetLanguajeString("Exportar a EXCEL"));
			CreatePopupMenuItem(214, 28, "6", 10, "_");
			CreatePopupMenuItem(214, 28, "Salir", 999, gsLanguaje.GetLanguajeString("Salir"));

			gsPM.UnFreeze();
			gsPM.StaysOpen = true;
			gsPM.MenuItemClick += new gsPopupMenu.gsPopupMenuEventClick(gsPM_MenuItemClick);
		}

		/// <summary>
		/// gsPM must already exist, since the finished item is added to it at once.
		/// </summary>
		public gsGridViewItemMenu CreatePopupMenuItem(int Width, int Height, string ItemCodigo, int ItemOrder, string ItemText)
		{
			gsGridViewItemMenu _SampleGridViewItem = new gsGridViewItemMenu();
			_SampleGridViewItem.BeginInit();
			_SampleGridViewItem.Width = Width;
			_SampleGridViewItem.Height = Height;
			_SampleGridViewItem.ItemCodigo = ItemCodigo;
			_SampleGridViewItem.ItemOrder = ItemOrder;
			_SampleGridViewItem.ItemText = ItemText;
			_SampleGridViewItem.EndInit();
			gsPM.AddItem(_SampleGridViewItem);
			return _SampleGridViewItem;
		}



		/// <summary>
		/// Closes the popup first. For PDF and EXCEL it disables the parent window, shows a modal
		/// save-as dialog limited to one extension, then enables the parent again and restores
		/// focus.
		/// </summary>
		void gsPM_MenuItemClick(Object sender, string codigo)
		{
			gsPM.IsOpen = false;

			switch (codigo)
			{
				case "Principio":
				case "Final":
				case "Print":
					break;

				case "PDF":
					((Window)this.ParentWindow).IsEnabled = false;
					gsWindowCardSelectorSaveAs WND = new gsWindowCardSelectorSaveAs(this.ParentWindow);

					WND.BeginInit();
					WND.Caption = "";
					WND.Extensions.Clear();
					WND.Extensions.Add(".pdf");

					WND.EndInit();
					WND.ShowDialog();

					WND = null;
					((Window)this.ParentWindow).IsEnabled = true;
					gsCore.FocusMain();
					break;
				case "EXCEL":
					((Window)this.ParentWindow).IsEnabled = false;
					gsWindowCardSelectorSaveAs WNDExcel = new gsWindowCardSelectorSaveAs(this.ParentWindow);

					WNDExcel.BeginInit();
					WNDExcel.Caption = "";
					WNDExcel.Extensions.Clear();
					WNDExcel.Extensions.Add(".xls");

					WNDExcel.EndInit();
					WNDExcel.ShowDialog();

					WNDExcel = null;
					((Window)this.ParentWindow).IsEnabled = true;
					gsCore.FocusMain();

					break;
				
				default:
					break;
			}

		}

		/// <summary>
		/// Balances the disable done in _ContentScroll_ButtonAction, however the popup was closed.
		/// </summary>
		void gsPM_Closed(object sender, EventArgs e)
		{
			((Window)this.ParentWindow).IsEnabled = true;
			gsCore.FocusMain();
		}

		void gsPM_ContextMenuClosing(object sender, ContextMenuEventArgs e)
		{
		}
		
		public void Command_Print()
		{

		}

		/// <summary>
		/// Same sequence as the EXCEL menu item, callable without the popup.
		/// </summary>
		public void Command_Excel()
		{
			((Window)this.ParentWindow).IsEnabled = false;
			gsWindowCardSelectorSaveAs WNDExcel = new gsWindowCardSelectorSaveAs(this.ParentWindow);

			WNDExcel.BeginInit();
			WNDExcel.Caption = "";
			WNDExcel.Extensions.Clear();
			WNDExcel.Extensions.Add(".xls");

			WNDExcel.EndInit();
			WNDExcel.ShowDialog();

			WNDExcel = null;
			((Window)this.ParentWindow).IsEnabled = true;
			gsCore.FocusMain();

		}
		
		/// <summary>
		/// Same sequence as the PDF menu item, callable without the popup.
		/// </summary>
		public void Command_PDF()
		{
			((Window)this.ParentWindow).IsEnabled = false;
			gsWindowCardSelectorSaveAs WND = new gsWindowCardSelectorSaveAs(this.ParentWindow);

			WND.BeginInit();
			WND.Caption = "";
			WND.Extensions.Clear();
			WND.Extensions.Add(".pdf");

			WND.EndInit();
			WND.ShowDialog();

			WND = null;
			((Window)this.ParentWindow).IsEnabled = true;
			gsCore.FocusMain();
		}


		/// <summary>
		/// The preview window takes the link's printing system before the document is built from
		/// the grid view; it is shown topmost and not modal.
		/// </summary>
		void ShowPrintPreview(DevExpress.Wpf.Grid.TableView view)
		{
			PrintPreviewWindow wnd = new PrintPreviewWindow();
			VisualDataNodeLink link = new VisualDataNodeLink(view);
			wnd.PrintingSystem = link.PrintingSystem;
			link.CreateDocument(true);
			wnd.Topmost = true;
			wnd.Show();
		}

		/// <summary>
		/// Exports a grid TableView to an XLS file through a link titled "Grid Document".
		/// </summary>
		void ExportToXls(DevExpress.Wpf.Grid.TableView view, string fileName)
		{
			VisualDataNodeLink link = new VisualDataNodeLink(view, "Grid Document");
			link.ExportToXls(fileName);
		}

		void ExportToPdf(DevExpress.Wpf.Grid.TableView view, string fileName)
		{
			VisualDataNodeLink link = new VisualDataNodeLink(view, "Grid Document");
			link.ExportToPdf(fileName);
		}


		#endregion

		/// <summary>
		/// For each editor whose field matches the column, a lookup-kind domain replaces the raw
		/// value with the text stored under its string key; if several editors match, the last one
		/// wins.
		/// </summary>
		void _ContentGrid_CustomColumnDisplayText(object sender, DevExpress.Wpf.Grid.CustomColumnDisplayTextEventArgs e)
		{
			foreach (gsEditor gsEt in EditorCollection)
			{
				if (gsEt.EditorField.FieldName == e.Column.FieldName)
				{
					gsDataDomain DD = gsCommonDomains.GetDataDomainFindById(gsEt.EditorDomain);

					if (DD != null)
					{
						if (DD.Domain_Kind == DataDomainKind.LookupData)
						{
							e.DisplayText = (string)DD.Domain_Lookup.GetValueFromKey(Convert.ToString(e.Value));
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises OnRefreshDatabase first, swallowing handler exceptions so base teardown always
		/// runs, then releases the chart, editors and popup.
		/// </summary>
		protected override void DestroyComponent()
		{


			try
			{
				RefreshDatabase();
			}
			catch
			{
			}

				base.DestroyComponent();

			
			_ContentChart = null;
			EditorCollection = null;

			gsPM = null;
		}

		#region Events Raising
		// Delegates Declarations
		public delegate void RefreshDatabaseHandler();

		// Events Declaration
		public event RefreshDatabaseHandler OnRefreshDatabase;

		// Methods
		public void RefreshDatabase()
		{
			// With no subscribers, raising the event does nothing.
			if (OnRefreshDatabase != null)
			{
				OnRefreshDatabase();
			}
		}
		#endregion


        /// <summary>
        /// Builds a style based on a resource found by key (FindResource throws if it is missing)
        /// that paints the background red while the row's IsEditedPrefix flag for the column is
        /// true, e.g. column "Price" binds DataContext.IsEditedPrefixPrice.
        /// </summary>
        private Style CreateStyle(string baseStyleResourceKey, DevExpress.Wpf.Grid.GridColumn baseColumn)
        {
            Style result = new Style()
            {
                BasedOn = (Style)this.FindResource(baseStyleResourceKey),
                TargetType = typeof(Control)
            };
            result.Triggers.Add(new DataTrigger()
            {
                Binding = new Binding(DevExpress.Wpf.Grid.RowData.DataContextProperty.Name + ".IsEditedPrefix" + baseColumn.FieldName),
                Value = true,
                Setters = { new Setter() { Property = Control.BackgroundProperty, Value = Brushes.Red } }
            });
            return result;
        } 

	}

	/// <summary>
	/// Stores the arguments of one AddSerie call so the series can be rebuilt on a new diagram or
	/// copied to the maximize window.
	/// </summary>
	public class gsEditChartSeries
	{
		/// <summary>
		/// Recorded only; replays draw each series in the chart's current kind.
		/// </summary>
		public gsEditChart.SeriesChartKindEnum SeriesChartKind;
		public string Name;
		public gsField DisplayName;
		public gsField ValueName;
		public Object DataSource;
	}


}
