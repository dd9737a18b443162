/*
 * Code-behind for the download list view; its constructor builds the XAML-defined content through
 * InitializeComponent, and its scroll handler is declared here.
 */
using System.Windows;
using System.Windows.Controls;

namespace PririVio.TransferBoard.Controls {
  /// <summary>
  /// DownLoadView.xaml 的交互逻辑
  /// </summary>
  public partial class DownLoadView : UserControl {
    public DownLoadView() {
      InitializeComponent();
    }

    int pageindex = 0;
    private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e) {
    }
  }
}
