using GalaSoft.MvvmLight.Command;
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1.ViewModel
{
    /// <summary>
    /// Page shown for a navigation node that has no view of its own: it lists the node's children,
    /// and CmdNavChange opens the one chosen.
    /// </summary>
    public class BlankVM
    {
        public LNavigation Nav { get; set; }

        public RelayCommand<LNavigation> CmdNavChange { get; set; }
    }
}
