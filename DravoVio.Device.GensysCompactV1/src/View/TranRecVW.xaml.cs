/*
 * Button handlers for the device's file and maintenance page. Each click reads the current
 * DataContext as an LDeviceGensysCompact and hands the work to it. The buttons download the device
 * file, the alarm and fault list or the log over HTTP, open an upload or firmware-update file
 * dialog, or reset the device to factory settings.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV1.View {
    /// <summary>
    /// Lógica de interacción para TranRecVW.xaml
    /// </summary>
    public partial class TranRecVW : LViewGensysCompact {

        /// <summary>
        /// The handlers are wired once, in the constructor. The DataContext is read at each click,
        /// so it can be set or changed after construction.
        /// </summary>
        public TranRecVW() {
            this.InitializeComponent();
            this.CmdDownloadFile.Click += CmdDownloadFile_Click;
            this.CmdAlarm.Click += CmdAlarm_Click;
            this.CmdDownLog.Click += CmdDownLog_Click;
            this.CmdUploadFile.Click += CmdUploadFile_Click;
            this.CmdUpdateFirmwareFile.Click += CmdUpdateFile_Click;
            this.CmdReset.Click += CmdReset_Click;
        }

        /// <summary>
        /// The DataContext must be an LDeviceGensysCompact when any button is clicked. Otherwise
        /// grid is null and the call fails.
        /// </summary>
        private void CmdDownloadFile_Click(object sender, EventArgs e) {
            LDeviceGensysCompact grid = this.DataContext as LDeviceGensysCompact;

            // The string key tells the device which HTTP download to run. This handler and the
            // next two differ only in that key.
            grid.DownloadHTTPData("GensysFile");
        }

        private void CmdDownLog_Click(object sender, EventArgs e) {
            LDeviceGensysCompact grid = this.DataContext as LDeviceGensysCompact;
            grid.DownloadHTTPData("LogFile");
        }

        private void CmdAlarm_Click(object sender, EventArgs e) {
            LDeviceGensysCompact grid = this.DataContext as LDeviceGensysCompact;
            grid.DownloadHTTPData("AlarmsFaults");
        }

        private void CmdUploadFile_Click(object sender, EventArgs e) {
            LDeviceGensysCompact grid = this.DataContext as LDeviceGensysCompact;
            // The dialog type picks upload versus firmware update. No extra argument is passed
            // here.
            grid.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPLOAD_FILE, null);
        }

        private void CmdUpdateFile_Click(object sender, EventArgs e) {
            LDeviceGensysCompact grid = this.DataContext as LDeviceGensysCompact;
            grid.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPDATE_FILE, null);
        }

        private void CmdReset_Click(object sender, EventArgs e) {
            LDeviceGensysCompact grid = this.DataContext as LDeviceGensysCompact;
            // The reset is sent straight away, with no confirmation step in this view.
            grid.ResetFactorySettings();
        }
    }
}
