/*
 * Edits serial port settings (port, speed, data bits, parity and stop bits) through five combo
 * boxes on the panel canvas. The constructor creates the boxes. InitializeLayout captions them,
 * wires their change events and fills their item lists, and InitializeStyle sizes the panel and
 * places the boxes. Each enum property converts between a combo selection and an enum by position
 * in the matching gsEnum literal array. Filled reports whether every box has a selection.
 */
namespace pellaVo.WPF {
    using System;
    using System.IO.Ports;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class gsPanelDeviceConfigSerial : gsPanelDeviceConfigGeneric {
        protected gsEditComboBox _ContentPort;
        protected gsEditComboBox _ContentBauds;
        protected gsEditComboBox _ContentBits;
        protected gsEditComboBox _ContentStopBits;
        protected gsEditComboBox _ContentParity;

        /// <summary>
        /// The port is exchanged as the raw port name string, because FillPortComboBox lists the
        /// names returned by SerialPort.GetPortNames.
        /// </summary>
        public  string PortNumber { get => (string)_ContentPort._ContentComboBox.SelectedValue; set => _ContentPort._ContentComboBox.SelectedValue = value; } 
        /// <summary>
        /// The enum value is the selected literal's position in SerialPortSpeedLit, so the enum
        /// order must match that array. If the selection is not in the array, IndexOf yields -1 and
        /// that value is cast without an exception. The 9600 default is returned only when IndexOf
        /// throws.
        /// </summary>
        public  gsEnum.SerialPortSpeedEnum  PortSpeed  { get 
            {    try  { return ( gsEnum.SerialPortSpeedEnum ) Array.IndexOf( gsEnum.SerialPortSpeedLit, _ContentBauds._ContentComboBox.SelectedValue ); }
             catch  { return gsEnum.SerialPortSpeedEnum.bps_9600; } } 
            // Selects SerialPortSpeedLit[(int)value]; for example, a value whose integer is 2
            // selects the third literal. An index outside the array throws, and the exception is
            // ignored, so the selection stays as it was.
            set 
            { try  { _ContentBauds._ContentComboBox.SelectedValue = gsEnum.SerialPortSpeedLit[ ( int ) value ]; } catch  { } } 
        }
        public gsEnum.SerialPortBitsEnum  PortBits  { get 
            { try  { return ( gsEnum.SerialPortBitsEnum ) Array.IndexOf( gsEnum.SerialPortBitsLit, _ContentBits._ContentComboBox.SelectedValue ); }
            catch  { return gsEnum.SerialPortBitsEnum.b_8; } } 
            set 
            { try  { _ContentBits._ContentComboBox.SelectedValue = gsEnum.SerialPortBitsLit[ ( int ) value ]; }
                catch  { } } 
        }
        public gsEnum.SerialPortParityEnum PortParity { get 
            { try { return ( gsEnum.SerialPortParityEnum ) Array.IndexOf( gsEnum.SerialPortParityLit, _ContentParity._ContentComboBox.SelectedValue ) ; }
            catch { return gsEnum.SerialPortParityEnum.prt_None; } } 
            // Unlike the other setters, an out-of-range parity falls back to the first item in the
            // list instead of leaving the previous selection.
            set { try  { _ContentParity._ContentComboBox.SelectedValue = gsEnum.SerialPortParityLit[ ( int ) value ]; } catch { _ContentParity._ContentComboBox.SelectedIndex = 0; } }
        }
        /// <summary>
        /// On an exception the fallback is the enum's zero value, not a named member.
        /// </summary>
        public gsEnum.SerialPortStopBitsEnum PortStopBits { get 
            { try { return ( gsEnum.SerialPortStopBitsEnum ) Array.IndexOf( gsEnum.SerialPortStopBitsLit, _ContentStopBits._ContentComboBox.SelectedValue ); }
            catch { return default( gsEnum.SerialPortStopBitsEnum ); } }
            set { try { _ContentStopBits._ContentComboBox.SelectedValue = gsEnum.SerialPortStopBitsLit[ ( int ) value ]; } catch { } }
        }

        public gsPanelDeviceConfigSerial() {
            Caption = gsLanguaje.GetLanguajeString( "Configure los parámetros del puerto SERIE" );
            elementBorderThickness = new Thickness(1);
            elementBorderBrush = new SolidColorBrush( Colors.White );
            elementBackground = new SolidColorBrush( Colors.Transparent );
            _ContentPort = new gsEditComboBox();
            _ContentBauds = new gsEditComboBox();
            _ContentBits = new gsEditComboBox();
            _ContentParity = new gsEditComboBox();
            _ContentStopBits = new gsEditComboBox();
        }

        /// <summary>
        /// Runs only after the component is initialized. Each box is configured between BeginInit
        /// and EndInit and then filled, so its list is loaded after its parent and change handler
        /// are in place.
        /// </summary>
        protected override void InitializeLayout() {
            if ( ComponentInitilized == true ) {
                base.InitializeLayout();

                _ContentPort.BeginInit();
                _ContentPort.ElementFontColor = new SolidColorBrush( Colors.White );
                _ContentPort.Parent = _ContentCanvas;
                _ContentPort.Width = 180;
                _ContentPort.Caption = gsLanguaje.GetLanguajeString( "Puerto:" );
                // Each of the five handlers forwards to ControlValueChanged, so a change in any
                // box raises the same notification from the panel.
                _ContentPort.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler( _ContentPort_OnControlValueChanged );
                _ContentPort.EndInit();

                _ContentBauds.BeginInit();
                _ContentBauds.ElementFontColor = new SolidColorBrush( Colors.White );
                _ContentBauds.Parent = _ContentCanvas;
                _ContentBauds.Width = 180;
                _ContentBauds.Caption = gsLanguaje.GetLanguajeString( "Velocidad:" );
                _ContentBauds.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler( _ContentBauds_OnControlValueChanged );
                _ContentBauds.EndInit();

                _ContentBits.BeginInit();
                _ContentBits.ElementFontColor = new SolidColorBrush( Colors.White );
                _ContentBits.Parent = _ContentCanvas;
                _ContentBits.Width = 180;
                _ContentBits.Caption = gsLanguaje.GetLanguajeString( "Bits:" );
                _ContentBits.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler( _ContentBits_OnControlValueChanged );
                _ContentBits.EndInit();

                _ContentParity.BeginInit();
                _ContentParity.ElementFontColor = new SolidColorBrush( Colors.White );
                _ContentParity.Parent = _ContentCanvas;
                _ContentParity.Width = 180;
                _ContentParity.Caption = gsLanguaje.GetLanguajeString( "Paridad:" );
                _ContentParity.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler( _ContentParity_OnControlValueChanged );
                _ContentParity.EndInit();

                _ContentStopBits.BeginInit();
                _ContentStopBits.ElementFontColor = new SolidColorBrush( Colors.White );
                _ContentStopBits.Parent = _ContentCanvas;
                _ContentStopBits.Width = 180;
                _ContentStopBits.Caption = gsLanguaje.GetLanguajeString( "Bits de parada:" );
                _ContentStopBits.OnControlValueChanged += new gsEditBaseControl.ControlValueChangedHandler( _ContentStopBits_OnControlValueChanged );
                _ContentStopBits.EndInit();


                // Each Fill method clears its list first, so repeated layout passes do not
                // duplicate items. Previously selected values may need to be set again afterwards.
                FillPortComboBox();
                FillBaudsComboBox();
                FillBitsComboBox();
                FillParityComboBox();
                FillStopBitsComboBox();
            }
        }

        /// <summary>
        /// The sender and new value are not used; only the fact that a change occurred is
        /// forwarded.
        /// </summary>
        private void _ContentStopBits_OnControlValueChanged( object sender, object newvalue ) {
            ControlValueChanged();
        }

        private void _ContentParity_OnControlValueChanged( object sender, object newvalue ) {
            ControlValueChanged();
        }

        private void _ContentBits_OnControlValueChanged( object sender, object newvalue ) {
            ControlValueChanged();
        }

        private void _ContentBauds_OnControlValueChanged( object sender, object newvalue ) {
            ControlValueChanged();
        }

        private void _ContentPort_OnControlValueChanged( object sender, object newvalue ) {
            ControlValueChanged();
        }

        protected override void InitializeStyle() {
            if ( ComponentInitilized == true ) {
                try {
                    // A zero height is replaced with 48 before the base style runs, so the base
                    // sees a nonzero size. Any height already set is kept.
                    if ( Height == 0 ) {
                        Height = 48;
                    }
                    base.InitializeStyle();

                    // Boxes are 180 wide and laid out in two columns at x 5 and 192, leaving a
                    // 7-unit gap. Rows are at y 19, 69 and 119, 50 apart, with stop bits alone in
                    // the third row. Any exception during positioning is swallowed.
                    PosicionaLeftTop( _ContentPort,5, 19 );
                    PosicionaLeftTop( _ContentBauds,192, 19 );

                    PosicionaLeftTop( _ContentBits,5, 69);
                    PosicionaLeftTop( _ContentParity,192, 69);

                    PosicionaLeftTop( _ContentStopBits,5,119 );
                } catch {
                }
            }
        }

        /// <summary>
        /// True only when all five boxes have a selection (SelectedIndex not -1). If no serial
        /// ports are present, the port list is empty and this stays false.
        /// </summary>
        public bool Filled() {
            if ( _ContentPort._ContentComboBox.SelectedIndex != -1 && _ContentBauds._ContentComboBox.SelectedIndex != -1 && 
                    _ContentBits._ContentComboBox.SelectedIndex != -1 && _ContentParity._ContentComboBox.SelectedIndex != -1 && 
                _ContentStopBits._ContentComboBox.SelectedIndex != -1) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Lists the port names present at the moment of the call; ports attached later appear only
        /// after the list is filled again.
        /// </summary>
        protected void FillPortComboBox( ) {
            _ContentPort._ContentComboBox.Items.Clear( );
            string[] myPortsNames = SerialPort.GetPortNames( );

            for ( int i = 0; i < myPortsNames.Count( ); i++ ) {
                _ContentPort._ContentComboBox.Items.Add( myPortsNames[ i ] );
            }
        }

        /// <summary>
        /// Items are added in array order, so an item's index equals its position in
        /// SerialPortSpeedLit, which the PortSpeed getter and setter depend on. The parity, bits
        /// and stop bits lists below follow the same rule with their own arrays.
        /// </summary>
        protected void FillBaudsComboBox() {
            _ContentBauds._ContentComboBox.Items.Clear();
            for (int i = 0; i < gsEnum.SerialPortSpeedLit.Count(); i++) {
                _ContentBauds._ContentComboBox.Items.Add( gsEnum.SerialPortSpeedLit[i] );
            }
        }

        protected void FillParityComboBox() {
            _ContentParity._ContentComboBox.Items.Clear();
            for (int i = 0; i < gsEnum.SerialPortParityLit.Count(); i++) {
                _ContentParity._ContentComboBox.Items.Add( gsEnum.SerialPortParityLit[i] );
            }
        }

        protected void FillBitsComboBox() {
            _ContentBits._ContentComboBox.Items.Clear();
            for (int i = 0; i < gsEnum.SerialPortBitsLit.Count(); i++) {
                _ContentBits._ContentComboBox.Items.Add(gsEnum.SerialPortBitsLit[i]);
            }
        }

        protected void FillStopBitsComboBox() {
            _ContentStopBits._ContentComboBox.Items.Clear();
            for (int i = 0; i < gsEnum.SerialPortStopBitsLit.Count(); i++) {
                _ContentStopBits._ContentComboBox.Items.Add(gsEnum.SerialPortStopBitsLit[i]);
            }
        }
    }
}
