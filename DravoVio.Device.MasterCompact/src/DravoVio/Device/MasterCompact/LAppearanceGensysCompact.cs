using DravoVio.Device.MasterCompact.ViewModel;
using DravoVio.Util;

namespace DravoVio.Device.MasterCompact
{
    /// <summary>
    /// Supplies the workspace of <see cref="LDeviceGensysCompact"/> and which menu commands it
    /// takes.
    /// </summary>
    public class LAppearanceGensysCompact : LAppearanceIF
    {
        private readonly LDeviceGensysCompact _device;

        /// <summary>
        /// The workspace, once the program has asked for it.
        /// </summary>
        public DeviceVM _mainWorkspace;

        public LAppearanceGensysCompact(LDeviceGensysCompact d)
        {
            _device = d;
            _mainWorkspace = null;
        }

        /// <summary>
        /// The workspace is created on first access and reused after.
        /// </summary>
        public LWorkspace MainWorkspace
        {
            get
            {
                if (_mainWorkspace == null)
                {
                    _mainWorkspace = new DeviceVM(_device);
                    // The navigation follows the settings the data holds.
                    _device.UpdateDisabledMenu();
                }
                return _mainWorkspace;
            }
        }

        /// <summary>
        /// Rebuilds the navigation of a workspace already shown; before that there is nothing to
        /// refresh.
        /// </summary>
        public void Refresh()
        {
            if (_mainWorkspace != null)
                _mainWorkspace.Refresh();
        }

        /// <summary>
        /// Has the menu and toolbar ask again whether their commands can run.
        /// </summary>
        public void RequeryCommands()
        {
            if (_mainWorkspace != null)
                _mainWorkspace.MAJInvalidateRequerySuggested();
        }

        public bool CanExecuteCommand(string name)
        {
            switch (name)
            {
                case "Connection":
                    return true;
                case "Open":
                case "Save":
                case "SaveAs":
                case "Print":
                case "PrintPreview":
                    return !_device.TransferInProgress;
                case "UploadPageConfig":
                    // Page upload needs a password-authenticated connection and no transfer in
                    // progress, the engine may run.
                    return _device.ConnectedStatusWithPassword && !_device.TransferInProgress;
                case "DownloadAllConfig":
                case "UploadAllConfig":
                    return _device.FileTransferEnable;
                default:
                    return false;
            }
        }
    }
}
