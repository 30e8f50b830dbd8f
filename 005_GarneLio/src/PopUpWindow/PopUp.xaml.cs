/*
 * A WPF window with a fixed title, WhiteSmoke background and screen-centred start, hosting modal
 * pop-up content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarneLio.PopUpWindow
{
    public class PopUp : Window
    {
        public PopUp()
        {
            Title = "弹出框";
            Background = new SolidColorBrush(Colors.WhiteSmoke);
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
