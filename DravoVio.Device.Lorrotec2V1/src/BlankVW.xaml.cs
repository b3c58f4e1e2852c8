using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for BlankVW.xaml
    /// </summary>
    public partial class BlankVW : LViewLorrotec2
    {
        /// <summary>
        /// Empty page with no variables and no print view.
        /// </summary>
        public BlankVW()
        {
            InitializeComponent();
        }
    }
}
