using DravoVio.Device.Gensys2.Define;
using DravoVio.Device.Gensys2.ViewModel;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Device GUI active
    /// </summary>
    public class LAppearanceGensys2 : LAppearanceIF
    {
        private readonly LDeviceGensys2 _device;
        /// <summary>
        /// VM
        /// </summary>
        public DeviceVM _mainWorkspace;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="d"></param>
        public LAppearanceGensys2(LDeviceGensys2 d)
        {
            _device = d;
            _mainWorkspace = null;
        }

        /// <summary>
        /// View 1
        /// </summary>
        public LWorkspace MainWorkspace
        {
            get
            {
                if (_mainWorkspace == null)
                    _mainWorkspace = new DeviceVM(_device);
                return _mainWorkspace;
            }
        }

        /// <summary>
        /// Refresh view
        /// </summary>
        public void Refresh()
        {
            // Nothing to refresh until MainWorkspace has been read, since the view model is only made
            // there.
            if (_mainWorkspace != null)
                _mainWorkspace.Refresh();
        }

        /// <summary>
        /// Tells the view which transfer commands are enabled.
        /// </summary>
        public bool CanExecuteCommand(string name)
        {
            // order : OpenCREFiles, DownloadAllConfig, UploadAllConfig, UploadPageConfig

            switch (name)
            {
                case "OpenCREFiles":
                    // Opening files from here is never allowed, whatever the device state.
                    return false; // always!
                case "DownloadAllConfig":
                    return _device.FileTransferEnable;
                case "UploadAllConfig":
                    return _device.FileTransferEnable;
                case "UploadPageConfig":
                    // Uploading one page needs a password-authenticated connection and no transfer
                    // already running.
                    if (_device.ConnectedStatusWithPassword)
                        return !_device.TransferInProgress;
                     return false;
                default:
                    // Any command name not listed follows the same rule as full downloads and
                    // uploads.
                    return _device.FileTransferEnable;
            }
        }
    }
}
