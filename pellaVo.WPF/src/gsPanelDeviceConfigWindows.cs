/*
 * Lets the user choose one of the printers installed on the machine. It adds to the generic panel
 * a labeled combo box below the caption, filled with the installed printer names when layout runs.
 * QueueName reads or sets the chosen name, and Filled reports whether anything is selected. Value
 * changes reported by the combo are passed on as this panel's own OnControlValueChanged.
 */
using pellaVo;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace pellaVo.WPF
{
    public class gsPanelDeviceConfigWindows:gsPanelDeviceConfigGeneric
    {

        protected gsEditComboBox _ContentQueue;
        public string QueueName
        {
            // The items are plain strings, so the selected value is the printer name itself, or
            // null when nothing is selected.
            get { return (string)(this._ContentQueue._ContentComboBox.SelectedValue); }
            set
            {
              this._ContentQueue._ContentComboBox.SelectedValue = value;
            }
        }

        public gsPanelDeviceConfigWindows()
        {
            this.Caption = gsLanguaje.GetLanguajeString("Seleccione la Impresora de Windows");
            // Runs after the base constructor and replaces its defaults with a 1-unit white border
            // and a transparent fill.
            this.elementBorderThickness = new Thickness(1);
            this.elementBorderBrush = new SolidColorBrush(Colors.White);
            this.elementBackground = new SolidColorBrush(Colors.Transparent);
            _ContentQueue = new gsEditComboBox();
        }
        protected override void InitializeLayout()
        {
            if (ComponentInitilized)
            {
                // The base layout runs first because it creates the content canvas that the combo
                // gets as its parent.
                base.InitializeLayout();

                _ContentQueue.BeginInit();
                _ContentQueue.ElementFontColor = new SolidColorBrush(Colors.White);
                _ContentQueue.Parent = this._ContentCanvas;
                _ContentQueue.Width = 250;
                _ContentQueue.Caption = gsLanguaje.GetLanguajeString("Impresora de Windows:");
                // Subscribed before the combo's EndInit and before filling, so every change the
                // combo reports from here on is passed on.
                _ContentQueue.OnControlValueChanged += _ContentQueue_OnControlValueChanged;
                _ContentQueue.EndInit();

                FillQueueComboBox();
                
            }

        }

        void _ContentQueue_OnControlValueChanged(Object sender, Object newvalue)
        {
            this.ControlValueChanged();
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitilized)
            {
                try
                {
                    // With no height set, assigning 48 re-enters this method through Resized. That
                    // inner call styles the panel, and the outer call then styles it a second
                    // time.
                    if (Height == 0)
                    {
                        Height = 48;
                    }
                    base.InitializeStyle();
                    // Placed below the caption label, which the base puts at (5, 0).
                    PosicionaLeftTop(this._ContentQueue, 5, 19);
                }
                catch
                {
                    
                }
            }
            
        }

        public bool Filled()
        {

            // -1 is the combo's index when nothing is selected.
            if (this._ContentQueue._ContentComboBox.SelectedIndex != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
            
        }

        protected void FillQueueComboBox()
        {
            // Clearing first stops repeated calls from adding duplicate entries, and it also drops
            // any earlier selection.
            this._ContentQueue._ContentComboBox.Items.Clear();
            foreach (String strPrinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                // Each installed printer name is added in the order the system returns it.
                this._ContentQueue._ContentComboBox.Items.Add(strPrinter);
            }
        }

      

     

    }
}
