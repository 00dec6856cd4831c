/*
 * Device configuration panel for the keyboard, which has nothing to set: it only shows a white,
 * localized message label centered in its border. The label is created in the constructor,
 * configured between BeginInit and EndInit during layout, and centered during styling. Filled
 * always reports true.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using pellaVo;

namespace pellaVo.WPF
{
    public class gsPanelDeviceConfigKeyboard : gsPanelDeviceConfigGeneric
    {
        protected gsEditLabel _ContentDummy;
        public gsPanelDeviceConfigKeyboard()
        {
            Caption = gsLanguaje.GetLanguajeString("Configure los parámetros del TECLADO");

            elementBorderThickness = new Thickness(1.0);
            elementBorderBrush = new SolidColorBrush(Colors.White);
            elementBackground = new SolidColorBrush(Colors.Transparent);

            // Created early so InitializeLayout can configure it.
            _ContentDummy = new gsEditLabel();
        }


        protected override void InitializeLayout()
        {
            if (ComponentInitilized)
            {
                base.InitializeLayout();
                _ContentDummy.BeginInit();
                _ContentDummy.ElementFontColor = new SolidColorBrush(Colors.White);
                // Setting Parent puts the label on this panel's content canvas.
                _ContentDummy.Parent = _ContentCanvas;
                _ContentDummy.Width = 180;
                _ContentDummy.Height = 50;
                _ContentDummy.Caption = gsLanguaje.GetLanguajeString("No hay parámetros que configurar.");
                _ContentDummy.EndInit();
            }
        }

        protected override void InitializeStyle()
        {
            if (ComponentInitilized)
            {
                try
                {
                    if (Height == 0)
                    {
                        Height = 48;
                    }
                    base.InitializeStyle();

                    // Centers the 180x50 label in the border. For example, a 400x200 border gives
                    // left 400/2-90 = 110 and top 200/2-25 = 75.
                    PosicionaLeftTop(_ContentDummy, _ContentBorder.Width / 2 - _ContentDummy.Width / 2,
                                                                      _ContentBorder.Height / 2 - _ContentDummy.Height / 2);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// There is nothing to fill in, so the panel is always complete.
        /// </summary>
        public bool Filled()
        {
            bool Result = true;

            return Result;
        }
    }
}
