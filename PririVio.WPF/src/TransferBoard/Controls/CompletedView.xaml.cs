/*
 * Code-behind for the completed-transfers view; it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PririVio.TransferBoard.Controls {
  /// <summary>
  /// CompletedView.xaml 的交互逻辑
  /// </summary>
  public partial class CompletedView : UserControl {
    public CompletedView() {
      InitializeComponent();
    }
  }
}
