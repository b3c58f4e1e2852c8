/*
 * Code-behind for the generator equations page; it only loads its XAML layout and adds no logic.
 */
using DravoVio.Util;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for GenEquationsVW.xaml
    /// </summary>
    public partial class GenEquationsVW : LViewGensys2
    {
        public GenEquationsVW(  )
        {
            InitializeComponent( );
        }
    }
}
