/*
 * User control that creates its own MessageNotifyViewModel, so its bindings resolve against that
 * view model and not an inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// MessageNotify.xaml 的交互逻辑
    /// </summary>
    public partial class MessageNotify : UserControl
    {
        public MessageNotify()
        {
            InitializeComponent();
            
            this.DataContext = new ViewModels.MessageNotifyViewModel();
        }
    }
}
