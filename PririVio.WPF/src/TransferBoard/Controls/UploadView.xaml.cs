/*
 * Code-behind for the upload list view; its constructor builds the XAML-defined content through
 * InitializeComponent, and the button and scroll handlers named in that markup are declared here.
 */
using System.Windows;
using System.Windows.Controls;

namespace PririVio.TransferBoard.Controls {
  /// <summary>
  /// UploadView.xaml 的交互逻辑
  /// </summary>
  public partial class UploadView : UserControl {
    public UploadView() {
      InitializeComponent();
    }


    int pageindex = 0;

    private void Button_Click(object sender, RoutedEventArgs e) {
    }

    private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e) {
    }
  }
}
