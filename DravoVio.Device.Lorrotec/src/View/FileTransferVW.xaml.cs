/*
 * Parameter file transfer page: on load it asks the device once for the page variables, and the
 * buttons download parameters, pick a text file into the upload path box, upload that path, and
 * send a save-to-flash command. Every handler reaches the device by casting the DataContext to
 * LDeviceLorrotec, so that context has to be set before the page loads or a button is clicked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class FileTransferVW : LViewLorrotec
    {
        /// <summary>
        /// Read once on load through GET_VARS; this page starts no continuous scan, unlike the
        /// monitoring pages.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>
        {
                "V12000"
        };

        public FileTransferVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(View_Loaded);
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            // The whole variable list is passed as the single element of the argument array.
            dev.SendCommand(LDeviceLorrotec.DeviceCommand.GET_VARS, new object[] { _pageVars });
        }

        private void Download_Click(object sender, System.EventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.DownloadTxtParam();
        }

        private void Browse_Click(object sender, System.EventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            OpenFileDialog dlg = new OpenFileDialog();

            // Two filter entries with localized captions; index 1 selects the first one, the *.txt
            // entry.
            dlg.Filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*", dev.Lang["Text files"].Value, dev.Lang["All files"].Value);
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.Title = dev.Lang["Open parameters file"].Value;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            // The main window owns the dialog, so the dialog stays modal over it.
            bool? result = dlg.ShowDialog(Application.Current.MainWindow);

            // Only a confirmed pick (true) copies the path; Cancel (false) leaves the box as it
            // was.
            if (result.GetValueOrDefault() && result.HasValue)
            {
                uploadPath.Text = dlg.FileName;
            }
        }

        private void Upload_Click(object sender, System.EventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            string filePath = uploadPath.Text.Trim();
            // An empty or whitespace-only path sends nothing to the device.
            if (filePath.Length == 0)
            {
                return;
            }

            dev.UploadTxtParam(filePath);
        }

        private void Flash_Click(object sender, System.EventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.SendCommand(LDeviceLorrotec.DeviceCommand.SAVE_FLASH, null);
        }
    }
}
