/*
 * Shows a Lorrotec2 device's serial number and software version. On load it downloads the seven
 * names in PageVars, then waits on the calling thread while the device's bloc_device flag is set,
 * and finally calls GetSerialNumber and GetSoftVersion. GetPrintView builds a four-column print
 * table holding a title row plus the serial number, product type and software version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;

using DravoVio;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1.Define;



namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Interaction logic for GenSoftVersionVW.xaml
    /// </summary>
    public partial class GenSoftVersionVW : LViewLorrotec2
    {
        #region Scada Unit params
        /// <summary>
        /// Builds a new list on each access: three serial-number names followed by four version
        /// names, the same entries as _page2 and then _page1.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                   

               "D1_SERIAL_NUMBER1",   // 0. Serial Number
               "D1_SERIAL_NUMBER2",   // 1. Serial Number
               "D1_SERIAL_NUMBER3",   // 2. Serial Number

               
               "D1_VERSION_1",		// 0 Version
               "D1_VERSION_2",		// 1 Version
               "D1_VERSION_3",		// 2 Version
               "D1_VERSION_4"		// 3 Version

                };
            }
        }
        #endregion
        #region Contructor/Destructor
        /// <summary>
        /// Only Loaded is hooked; no Unloaded handler is attached and no timer is started.
        /// </summary>
        public GenSoftVersionVW()
        {
            InitializeComponent();

            Loaded += GenSoftVersionVW_Loaded;
        }
        // Read all parameters via the device data 
        private void GenSoftVersionVW_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a device, every step below is skipped except the 50 ms sleep.
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            if (dev != null)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars);
            }
            // Loaded runs on the UI thread, so this sleep and the loop below hold that thread
            // until bloc_device clears; the 50 ms pause comes before the flag is first checked.
            Thread.Sleep(50);
            while (dev != null && dev.bloc_device)
            {
                Thread.Sleep(10);
            }
			
            if (dev != null)
            {
                // Return values aren't used here; GetPrintView calls the same methods again to get
                // the strings it prints.
                dev.GetSerialNumber();
                dev.GetSoftVersion();
            }
        }
        #endregion
        #region Variapels pages.
        /// <summary>
        /// Version names only, in the same order as the last four entries of PageVars; a new list
        /// is built on each access.
        /// </summary>
        public static List<string> _page1
        {
            get
            {
                return new List<string>()
                {  
                
                "D1_VERSION_1",		// 0 Version
               "D1_VERSION_2",		// 1 Version
               "D1_VERSION_3",		// 2 Version
               "D1_VERSION_4"		// 3 Version
                 };
            }
        }
        /// <summary>
        /// Serial-number names only, matching the first three entries of PageVars.
        /// </summary>
        public static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                
               "D1_SERIAL_NUMBER1",   // 0. Serial Number
               "D1_SERIAL_NUMBER2",   // 1. Serial Number
               "D1_SERIAL_NUMBER3"   // 2. Serial Number

                 };
            }
        }
        #endregion
        #region Functions for the classes LDevice_Lorrotec2.
        // called by the button print view.
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            // Returns null only when there is no device; unlike GenPowVW.GetPrintView, there is no
            // multi-group check.
            if (d == null) return null;

            // The collection initializers call Columns.Add(name, type) and Rows.Add(object[]) in
            // order. Serial number and software version go in the Display column with Value empty,
            // product type puts TypeProductName in Display and TypeProduct in Value, and Unit
            // holds a single space.
            return new DataTable
            {
                Columns =
                {
                    {"Name",typeof(string)},
                    {"Display",typeof(string)},
                    {"Value", typeof(string)},
                    {"Unit",typeof(string)}
                },
                Rows =
                {
                    new object[]{d.Lang["About"].Value,"h","","" },
                    new object[]{d.Lang["Serial number"].Value,d.GetSerialNumber(),"", " " },
                    new object[]{d.Lang["Product type"].Value, d.TypeProductName,d.TypeProduct,  " " },
                    new object[]{d.Lang["Soft version"].Value , d.GetSoftVersion() ,"" , " " }
                    
                }
            };
        }
        #endregion

    }




}
