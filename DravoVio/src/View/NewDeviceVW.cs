using System.Windows;
using System.Windows.Controls;

namespace DravoVio.View
{
    /// <summary>
    /// CREConfig visible object class.  New device page.
    /// </summary>
    public partial class NewDeviceVW : UserControl
    {
        /// <summary>
        /// class constructor
        /// </summary>
        public NewDeviceVW()
        {
            // Loads the XAML layout, which at present is only an empty Grid.
            InitializeComponent();
        } // New

    } // NewDeviceVW

} // DravoVio.View
