/*
 * Holds the navigation node a blank page shows and the command that changes the selected node;
 * both are plain settable properties.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using DravoVio.Util;

using GalaSoft.MvvmLight.Command;

namespace DravoVio.Device.GensysCompactV2.ViewModel
{
    public class BlankVM : ViewModelBase
    {
        public LNavigation Nav
        {
            get;
            set;
        }

        /// <summary>
        /// Command change nav
        /// </summary>
        public RelayCommand<LNavigation> CmdNavChange
        {
            get;
            set;
        }
    }
}
