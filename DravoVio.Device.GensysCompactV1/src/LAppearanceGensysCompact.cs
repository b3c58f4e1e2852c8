/*
 * Gives the device's user interface one lazily built view model and decides which commands are
 * enabled from the device's connection and transfer flags. MainWorkspace creates the DeviceVM on
 * first read and reuses it after that. Refresh forwards to that view model, so MainWorkspace must
 * have been read first.
 */
using DravoVio.Device.GensysCompactV1.ViewModel;
using DravoVio.Util;

namespace DravoVio.Device.GensysCompactV1
{
    /// <summary>
    /// Supplies <see cref="LWorkspace"/> for <see cref="LDeviceGensysCompact"/>
    /// </summary>
    public class LAppearanceGensysCompact : LAppearanceIF
    {
        /// <summary>
        /// Holds the owner <see cref="LDeviceGensysCompact"/>
        /// </summary>
        private readonly LDeviceGensysCompact _device;

        /// <summary>
        /// Holds the workspace that is created
        /// </summary>
        public DeviceVM _mainWorkspace;
        
        public LAppearanceGensysCompact(LDeviceGensysCompact d)
        {
            _device = d;
            _mainWorkspace = null;
        }

        public LWorkspace MainWorkspace
        {
            get
            {
                if (_mainWorkspace == null)
                {
                    _mainWorkspace = new DeviceVM(_device);
                }
                return _mainWorkspace;
            }
        }

        public void Refresh()
        {
            _mainWorkspace.Refresh();
        }

        /// <summary>
        /// Only UploadPageConfig needs a password-authenticated connection with no transfer
        /// running. The file-opening command is always off, and every other name, known or not,
        /// follows FileTransferEnable.
        /// </summary>
        public bool CanExecuteCommand(string name)
        {
            switch (name)
            {
                case "OpenELNETIAFiles":
                    return false;
                case "DownloadAllConfig":
                    return _device.FileTransferEnable;
                case "UploadAllConfig":
                    return _device.FileTransferEnable;
                case "UploadPageConfig":
                    if (_device.ConnectedStatusWithPassword)
                    {
                        return !_device.TransferInProgress;
                    }
                    return false;
                default:
                    return _device.FileTransferEnable;
            }
        }
    }
}
