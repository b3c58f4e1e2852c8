/*
 * Bundles what one device entry needs: its caption, image URI, a create command with a string
 * parameter, and its help-button visibility and command.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace DravoVio.ViewModel
{
    public class LDeviceInfo
    {
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public RelayCommand<string> CmdCreating { get; set; }
        public Visibility ShowDeviceHelp { get; set;}
        public RelayCommand CmdDeviceHelp { get; set; }
    }
}
