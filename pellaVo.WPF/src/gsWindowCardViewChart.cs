/*
 * Modal card window, 1010x750, that shows one large gsEditChart with a single Close button.
 * InitializeLayout places a fresh chart on the content canvas. The public chart methods pass
 * straight through to whatever instance the field holds at call time, so series should be added
 * after layout has run. Only the button named "Cancelar" is handled: it raises the card click,
 * animates and closes with a false dialog result.
 */
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using pellaVo;
using pellaVo.Persistence;


namespace pellaVo.WPF
{
    public class gsWindowCardViewChart : gsWindowCard
    {
        
        public gsTicket TicketActual;
        private gsEditChart _ContentChart;
        public gsEditChart.SeriesChartKindEnum CurrentChartKind = gsEditChart.SeriesChartKindEnum.AreaSeries2D;

        public gsWindowCardViewChart()
        {
            Kind = gsEnum.CardKind.None;
            windowWidth = 1010;
            windowHeight = 750;
            // The Closing handler always clears Cancel, so every close goes ahead.
            Closing += new System.ComponentModel.CancelEventHandler(gsWindowCardPreviewTicket_Closing);
            Caption = gsLanguaje.GetLanguajeString("Vista ampliada del Gráfico");
            _ContentChart = new gsEditChart();
        }
        public gsWindowCardViewChart(object _TheCallerForm): this()
        {
            // The caller must be a Window, or the cast throws InvalidCastException.
            TheCallerWindow = (Window)_TheCallerForm;
        }
        void gsWindowCardPreviewTicket_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = false;
        }
        
        protected override void InitializeLayout()
        {
            if( ComponentInitialized )
            {
                base.InitializeLayout();

                // Replaces the chart made in the constructor, so only this instance is shown and
                // receives later series calls.
                _ContentChart = new gsEditChart();

                _ContentChart.BeginInit();
                _ContentChart.Width = 965;
                _ContentChart.Height = 600;
                _ContentChart.Parent = _ContentCanvas;
                _ContentChart.Left = 10;
                _ContentChart.Top = 60;
                _ContentChart.CanMaximize = false;
                _ContentChart.EndInit();
                _ContentChart.CreateComponent();
                
            }
        }
        protected override void InitializeStyle()
        {
            if ( ComponentInitialized )
            {
                base.InitializeStyle();
                // The first button is hidden and the second relabeled as close, leaving a single
                // visible button.
                TheButtons[0].Visibility = Visibility.Hidden;
                TheButtons[1].ButtonText = gsLanguaje.GetLanguajeString("Cerrar");
            }
        }
        protected override void gsMessageDialog_Click(object sender)
        {
            // Button names other than "Cancelar" fall through the switch, so the window ignores
            // them.
            switch (((gsEditButton)sender).Name)
            {
                case "Cancelar":
                    OnWindowCardClick(ButtonKindEnum.Cancelar);
                    RunDownAnnimation();
                    // DialogResult is set before Close, so the caller sees false as the modal
                    // result.
                    DialogResult = false;
                    Close();
                    break;
            }
        }

        
        protected bool CanCloseCard()
        {
            return true;
        }

        public void ChangeCurrentChartKind(gsEditChart.SeriesChartKindEnum NewSeriesChartKind)
        {
            _ContentChart.ChangeCurrentChartKind(NewSeriesChartKind);
            
        }
        public void ClearSeries()
        {
            _ContentChart.ClearSeries();
        }
        public void AddSerie(gsEditChart.SeriesChartKindEnum SeriesChartKind, string name, gsField DisplayName, gsField ValueName, object DataSource, bool internaladd)
        {
            _ContentChart.AddSerie(SeriesChartKind, name, DisplayName, ValueName, DataSource, internaladd);
        }

    }
}
