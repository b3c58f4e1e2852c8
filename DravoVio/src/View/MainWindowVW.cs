/*
 * Code-behind for the main view; it sends print and print-preview commands by name to the shared
 * main view model and opens the about dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DravoVio.ViewModel;

namespace DravoVio.View
{
    /// <summary>
    /// CREConfig visible object class.  Main viewer.
    /// </summary>
    public partial class MainWindowVW : UserControl
    {
        /// <summary>
        /// class constructor
        /// </summary>
        public MainWindowVW()
        {
            InitializeComponent();
        } // New

        private void Cmd_Print( object sender, ExecutedRoutedEventArgs e )
        {
            // Only the command name string is passed on, and the routed event arguments are
            // ignored.
            ViewModelLocator.MainStatic.PassCommandToDevice( "Print" );
        } // Cmd_Print

        private void Cmd_PrintPreview( object sender, ExecutedRoutedEventArgs e )
        {
            ViewModelLocator.MainStatic.PassCommandToDevice( "PrintPreview" );
        } // Cmd_PrintPreview

        private void OnAbout( object sender, RoutedEventArgs e )
        {
            // Setting the owner to the application's main window keeps the dialog over it;
            // ShowDialog blocks until the box closes.
            new AboutBoxVW() { Owner = Application.Current.MainWindow }.ShowDialog();
        } // OnAbout

    } // MainWindowVW

} // DravoVio.View
