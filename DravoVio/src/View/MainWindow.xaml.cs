using System;
using System.Windows;
using DravoVio.ViewModel;

namespace DravoVio.View
{
    /// <summary>
    /// Main window: owner of the devices' dialogs, hosting the main viewer.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes every device and releases the main view model.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
    }
}
