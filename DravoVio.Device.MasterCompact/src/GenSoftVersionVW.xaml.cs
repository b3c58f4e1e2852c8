/*
 * Shows the device's serial number and software version. On Loaded it requests the seven PageVars
 * values with SCADA_ONE, waits on the calling thread until bloc_device reads false, and then calls
 * GetSoftVersion. The static GetPrintView builds a four-row string table from the device's
 * language strings, serial number, product type and software version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.MasterCompact.Define;
using System.Threading;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for GenSoftVersionVW.xaml
    /// </summary>
    public partial class GenSoftVersionVW : LViewGensysCompact
    {
        public GenSoftVersionVW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(GenSoftVersionVW_Loaded);
        }

        public static List<string> PageVars
        {
            get 
            {
                return new List<string>() { "D1_SERIAL_NUMBER1", "D1_SERIAL_NUMBER2", "D1_SERIAL_NUMBER3"
                , "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3", "D1_VERSION_4"};
            }
        }

        void GenSoftVersionVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            if (dev != null)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
                // Sleeps 50 ms before the first check, then rechecks bloc_device every 10 ms. This
                // all happens inside the Loaded handler on the UI thread.
                Thread.Sleep(50);
                while(dev.bloc_device)
                    Thread.Sleep(10);
                // Runs only after bloc_device has read false. Its return value is not used here.
                dev.GetSoftVersion();
            }
        }

        #region Print
        public static List<string> _page1
        {
            get { return new List<string>() { "D1_VERSION_1", "D1_VERSION_2", "D1_VERSION_3", "D1_VERSION_4" }; }
        }
        public static List<string> _page2
        {
            get { return new List<string>() { "D1_SERIAL_NUMBER1", "D1_SERIAL_NUMBER2", "D1_SERIAL_NUMBER3"}; }
        }
        /// <summary>
        /// Returns null for a null device. The title row carries "h" in Display. Product type puts
        /// the name in Display and the type in Value. The three data rows hold a single space as
        /// Unit, and GetSoftVersion is called again here.
        /// </summary>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null) return null;
            // Create an unbound DataTable.
            return new DataTable()
            {
                Columns = {
                    { "Name", Type.GetType("System.String") },           
                    { "Display", Type.GetType("System.String") },
                    { "Value", Type.GetType("System.String") }, 
                    { "Unit", Type.GetType("System.String") }
                    }, 
                Rows = {
                    { d.Lang["About"].Value, "h", "", "" }, 
                    { d.Lang["Serial number"].Value, d.GetSerialNumber(), "", " " }, 
                    { d.Lang["Product type"].Value, d.TypeProductName, d.TypeProduct, " " }, 
                    { d.Lang["Soft version"].Value, d.GetSoftVersion(), "", " " }
                }
            };
        }
        #endregion
    }
}
