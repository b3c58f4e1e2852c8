/*
 * Code-behind for a modal about dialog whose close handler, wired from its markup, just shuts the
 * window.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.View
{
  /// <summary>
  /// Interaction logic for AboutBoxVW.xaml
  /// </summary>
  public partial class AboutBoxVW : Window
  {
    public AboutBoxVW()
    {
      InitializeComponent();
    }

    private void OnClose(object sender, RoutedEventArgs e)
    {
      Close();
    }

  }

}
