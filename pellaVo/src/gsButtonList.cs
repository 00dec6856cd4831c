using System.Windows.Forms;

namespace pellaVo
{
    /// <summary>
    /// The button list control that gsSimpleButtonLayout styles; its toolbox bitmap is looked up
    /// through this type. Nothing else of it is used.
    /// </summary>
    public class gsButtonList : Control
    {
    }
}
