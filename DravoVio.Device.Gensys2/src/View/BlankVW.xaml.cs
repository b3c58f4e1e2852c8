/*
 * A blank Gensys2 view whose constructor only loads the XAML-defined content, with no bindings,
 * timers or device logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Gensys2;
using DravoVio.Device.Gensys2.View;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for BlankVW.xaml
    /// </summary>
    public partial class BlankVW : LViewGensys2
    {
        public BlankVW()
        {
            InitializeComponent();
        }
    }
}
