/*
 * Extends gsEditBaseControl by adding a restyle chosen by the editor's label class on top of the
 * base appearance.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace pellaVo.WPF
{
    public class gsEditPanel : gsEditBaseControl
    {
        public gsEditPanel()
            : base()
        { 
        }

        public void CreateComponent()
        {
        }

        /// <summary>
        /// After the base style is applied, an editor whose LabelClass is BorderlessBlack gets no
        /// border and a black background at 0.4 opacity. Other label classes keep the base look,
        /// and errors are caught and ignored.
        /// </summary>
        protected override void InitializeStyle()
        {
            if (ComponentInitialized)
            {
                try
                {
                    base.InitializeStyle();
                    if (Editor != null)
                    {
                        switch (Editor.LabelClass)
                        {
                            case "BorderlessBlack":
                                {
                                    _ContentBorder.BorderThickness=new Thickness(0);
                                    _ContentBorder.Background = new SolidColorBrush(Colors.Black);
                                    _ContentBorder.Background.Opacity = 0.4;
                                    break;
                                }
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
