using System.Windows;
using System.Windows.Controls;

namespace DravoVio.View
{
    /// <summary>
    /// CREConfig visible object class.  Home page.
    /// </summary>
    public partial class HomepageVW : UserControl
    {
        /// <summary>
        /// class constructor
        /// </summary>
        public HomepageVW()
        {
            // Loads the XAML layout and creates homeImage; it must run before code uses that
            // element.
            InitializeComponent();
        } // New

    } // HomepageVW

} // DravoVio.View
