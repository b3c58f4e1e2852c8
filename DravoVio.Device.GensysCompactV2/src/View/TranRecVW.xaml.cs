/*
 * Wires six buttons of the transfer page to calls on the device bound as DataContext. Three
 * buttons start HTTP downloads named by a string key, two open file dialogs for upload and
 * firmware update, and one resets factory settings. No state is kept: each handler reads
 * DataContext on click, so it must hold an LDeviceGensysCompact by then.
 */
using DravoVio.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.GensysCompactV2.Define;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Logique d'interaction pour TranRecVW.xaml
    /// </summary>
    public partial class TranRecVW : LViewGensysCompact
    {
        public TranRecVW()
        {
            InitializeComponent();

            CmdDownloadFile.Click += new RoutedEventHandler(CmdDownloadFile_Click);
            CmdAlarm.Click += new RoutedEventHandler(CmdAlarm_Click);
            CmdDownLog.Click += new RoutedEventHandler(CmdDownLog_Click);
            CmdUploadFile.Click += new RoutedEventHandler(CmdUploadFile_Click);
            // The firmware button CmdUpdateFirmwareFile is wired to CmdUpdateFile_Click; the other
            // buttons match their handler names.
            CmdUpdateFirmwareFile.Click += new RoutedEventHandler(CmdUpdateFile_Click);
            CmdReset.Click += new RoutedEventHandler(CmdReset_Click);
        }

        #region Click events

        /// <summary>
        /// The keys GensysFile, LogFile and AlarmsFaults select what DownloadHTTPData fetches, and
        /// the three download handlers differ only in that key.
        /// </summary>
        void CmdDownloadFile_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            d.DownloadHTTPData("GensysFile");
        }

        void CmdDownLog_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            d.DownloadHTTPData("LogFile");
        }

        void CmdAlarm_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            d.DownloadHTTPData("AlarmsFaults");
        }

        /// <summary>
        /// The upload and update handlers differ only in the LFileDialogType they pass; the second
        /// argument is null in both.
        /// </summary>
        void CmdUploadFile_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;

            d.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPLOAD_FILE, null);
        }

        void CmdUpdateFile_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;

            d.ConfigAndLaunchFileDialog(LFileDialogType.OPEN_UPDATE_FILE, null);
        }

        void CmdReset_Click(object sender, EventArgs e)
        {
            LDeviceGensysCompact d = this.DataContext as LDeviceGensysCompact;
            d.ResetFactorySettings();
        }

        #endregion
    }
}
