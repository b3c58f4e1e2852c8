using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour Scada_LoggerVW.xaml
    /// </summary>
    public partial class Scada_LoggerVW : LViewLorrotec2
    {
        /// <summary>
        /// Captured when the view loads. The button handlers read it without re-fetching
        /// DataContext, so they see the device that was bound at load time.
        /// </summary>
        private LDeviceLorrotec2 dev;

        #region Constructor
        public Scada_LoggerVW()
        {
            InitializeComponent();

            // The device is read in Loaded rather than in the constructor, because DataContext is
            // usually not yet set during InitializeComponent.
            this.Loaded += new RoutedEventHandler(Scada_LoggerVW_Loaded);
            
            // Events buttons
            CmdBrowFile.Click += new RoutedEventHandler(CmdBrowFile_Click);
            CmdStartLogFile.Click += new RoutedEventHandler(CmdStartLogFile_Click);
            CmdStopLogFile.Click += new RoutedEventHandler(CmdStopLogFile_Click);
        }

        private void Scada_LoggerVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;
        }
        #endregion

        /// <summary>
        /// Open a windows with file choice 
        /// </summary>
        /// <param name="sender">CmdBrowFile</param>
        /// <param name="e"></param>
        private void CmdBrowFile_Click(object sender, EventArgs e)
        {
            // Init a new file dialog
            OpenFileDialog dlg = new OpenFileDialog();
            // The first filter pair is *.csv, and FilterIndex is 1-based, so the dialog opens on
            // CSV files.
            dlg.Filter = string.Format("{0} (*.csv)|*.csv|{1} (*.*)|*.*", dev.Lang["Text files"].Value, dev.Lang["All files"].Value);
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            dlg.Title = dev.Lang["Open log file"].Value;
            
            // If user selects a file, its path is put in the log file text box
            bool? result = dlg.ShowDialog();
            // ShowDialog returns null or false on cancel, so the text box changes only when the
            // user confirms a file.
            if (result == true && result != null)
                TxtLogFile.Text = dlg.FileName;
        }

        /// <summary>
        /// Validates a file selection and starts polling
        /// </summary>
        /// <param name="sender">CmdStartLogFile</param>
        /// <param name="e">no sense here</param>
        private void CmdStartLogFile_Click(object sender, EventArgs e)
        {
            // Logging starts only if the device accepts the path typed or picked in the text box.
            Trace.WriteLine("CmdStartLogFile_Click");

            // Check if user selected a valid file
            if (!dev.CreateFileScadaLogger(TxtLogFile.Text))
            {
                // On a rejected path the timer is not started. The user sees only a status error.
                dev.SetStatusErr(dev.Lang["File path and/or filename invalid"].Value);
                return;
            }

            dev.StartLoggerTimer();
        }

        private void CmdStopLogFile_Click(object sender, RoutedEventArgs e)
        {
            dev.StopLoggerTimer();
        }
    }
}
