/*
 * Connects a device to the appearance interface. It builds one view model for the device the first
 * time MainWorkspace is read and forwards refresh requests to it. It also uses the device's status
 * flags to decide whether a named command may run.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;
using DravoVio.Device;

namespace DravoVio.Device.Lorrotec2V1
{
    public class LAppearanceLorrotec2 : LAppearanceIF
    {
        readonly LDeviceLorrotec2 _device;

        public DravoVio.Device.Lorrotec2V1.ViewModel.DeviceVM _mainWorkspace;

        public LAppearanceLorrotec2(LDeviceLorrotec2 d)
        {
            _device = d;
            _mainWorkspace = null;
        }

        public LWorkspace MainWorkspace
        {
            get
            {
                // The view model is created once and then reused. Refresh calls it directly, so
                // MainWorkspace must be read before Refresh is called.
                if (_mainWorkspace == null)
                {
                    _mainWorkspace = new Lorrotec2V1.ViewModel.DeviceVM(_device);
                }
                return _mainWorkspace;
            }
        }

        public void Refresh()
        {
            _mainWorkspace.Refresh();
        }

        public bool CanExecuteCommand(String name)
        {
            switch (name)
            {
                case "OpenELNETIAFiles":
                    return (_device.IsPMS || _device.IsILS);
                case "DownloadAllConfig":
                    return _device.FileTransferEnable;
                case "UploadAllConfig":
                    return _device.FileTransferEnable;
                case "UploadPageConfig":
                    // A page upload needs a password-authenticated connection and no transfer in
                    // progress. Any other command name falls back to the file-transfer flag, as
                    // download and upload do.
                    return (_device.ConnectedStatusWithPassword && (_device.TransferInProgress == false));
                default:
                    return _device.FileTransferEnable;
            }
        }
    }
}
