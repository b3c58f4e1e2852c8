/*
 * Full electrical-meters page. It uses the same start-on-load, stop-on-unload polling as the ILS
 * page, over a longer variable list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;

namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for ElectricalMetersVW.xaml
    /// </summary>
    public partial class ElectricalMetersVW : LViewLorrotec
    {
        #region Attribute

        /// <summary>
        /// The first 31 entries match ElectricalMetersILSVW's list in order, and the last seven
        /// appear only here.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>()
        {
            "V10023", "V12000", "V12031", "V12010", "V12011", "V12020", "V12021", 
        
            "V10000", "V10003", "V10006", "V10001", "V10004", "V10007",
            "V10002", "V10005", "V10008", "V10010", "V10013", "V10016",
            "V10011", "V10014","V10017", "V10012", "V10015", "V10018",
            "V10019", "V10020","V10022", "V10025", "V10026", "V10021", 

            "V20000", "V20003", "V20001", "V20004","V20002", "V20005", "V20021"
        };
        #endregion

        #region Constructor
        public ElectricalMetersVW()
        {
            InitializeComponent();
            // Registering in the constructor ties polling to each load and unload of this view
            // instance.
            this.Loaded += new RoutedEventHandler(View_Loaded);
            this.Unloaded += new RoutedEventHandler(View_Unloaded);
        }
        #endregion

        /// <summary>
        /// Starts polling for this page's variables. It relies on DataContext being set to the
        /// LDeviceLorrotec before the view is loaded.
        /// </summary>
        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;
            // StartScada receives the same list instance that PageVars returns.
            dev.StartScada(_pageVars);
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;
            // Stopping on unload keeps polling from continuing after ChangeDevicePage replaces
            // this page.
            dev.StopScada();
        }

        #region LViewIF Member
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        #endregion
    }
}
