/*
 * Defines an empty page view that only loads its XAML, with no page variables, handlers or print
 * view.
 */
using System.Windows;
using System.Windows.Controls;

using DravoVio.Widget;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for BlankVW.xaml
    /// </summary>
    public partial class BlankVW : LViewGensysCompact
    {
        public BlankVW()
        {
            InitializeComponent();
        }
    }
}
