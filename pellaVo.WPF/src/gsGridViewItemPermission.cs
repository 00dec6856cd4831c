using System.Windows;
using System.Windows.Controls;
using pellaVo.Persistence;


namespace pellaVo.WPF
{
    public partial class gsGridViewItemPermission : gsGridViewItem
    {
    }
}
