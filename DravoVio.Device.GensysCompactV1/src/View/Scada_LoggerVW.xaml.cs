/*
 * Lets the user choose a CSV file and start or stop the device's SCADA logging into it. The device
 * reference is captured when the view loads, and all three button handlers use it, so they rely on
 * Loaded having run first. Starting creates the log file through the device and starts the logger
 * timer only if file creation succeeds.
 */
using DravoVio.Device.GensysCompactV1.Define;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for Scada_LoggerVW.xaml
    /// </summary>
    public partial class Scada_LoggerVW : LViewGensysCompact
    {
        LDeviceGensysCompact dev;

        public Scada_LoggerVW()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(Scada_LoggerVW_Loaded);
            CmdBrowFile.Click += new RoutedEventHandler(CmdBrowFile_Click);
            CmdStartLogFile.Click += new RoutedEventHandler(CmdStartLogFile_Click);
            CmdStopLogFile.Click += new RoutedEventHandler(CmdStopLogFile_Click);
        }

        void Scada_LoggerVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
        }

        void CmdBrowFile_Click(object sender, EventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // Filter labels come from the device's language table; FilterIndex is 1-based, so the
            // CSV filter is preselected.
            openFileDialog.Filter = string.Format("{0} (*.csv)|*.csv|{1} (*.*)|*.*", dev.Lang["Text files"].Value, dev.Lang["All files"].Value);
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = dev.Lang["Open log file"].Value;

            //Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true (the user confirmed a
            // file) copies the path into the text box.
            if (result != null && (bool)result == true)
                TxtLogFile.Text = openFileDialog.FileName;
        }

        void CmdStartLogFile_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("CmdStartLogFile_Click");

            // If the file cannot be created from the typed path, an error status is set and the
            // timer is not started.
            if(!dev.CreateFileScadaLogger(TxtLogFile.Text))
            {
                dev.SetStatusErr(dev.Lang["File path and/or filename invalid"].Value);
                return;
            }
            dev.StartLoggerTimer();
        }

        void CmdStopLogFile_Click(object sender, RoutedEventArgs e)
        {
            dev.StopLoggerTimer();
        }
    }
}
