/*
 * Page with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class SerialNumSoftVerVW : LViewLorrotec
    {
        public SerialNumSoftVerVW()
        {
            InitializeComponent();
        }
    }
}
