/*
 * Code-behind for the load-dependant start/stop page. The auxiliary hour label and up-down control
 * are enabled only in load/unload mode 5, and their button only if the device is also connected
 * with a password. This check runs on load from the device data and again on each mode change,
 * which then calls MAJLoadUnloadMode. A button resets the auxiliary meter through a timed series
 * of writes, and GetPrintView lists the page's parameters for PRIME devices only.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Threading;
using DravoVio.Device.GensysCompactV2.Define;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Логика взаимодействия для AutoLoadUnloadVW.xaml
    /// </summary>
    public partial class AutoLoadUnloadVW : LViewGensysCompact
    {
        private static List<string> _pageVars = new List<string>() { "D1_LOAD_UNLOAD_MODE", "D1_TPS_AVANT_LOAD", "D1_LV_LOAD", "D1_TPS_AVANT_UNLOAD", "D1_LV_UNLOAD", "D1_PRIORITY_NUMBER", "D1_BALANCE_DELTA_HOURS" , "D1_BALANCE_DELTA_HOURS", "D1_GEN_AUX_LSB_HOUR" , "D1_GEN_AUX_MSB_HOUR" };
        /// <summary>
        /// Variables printed by GetPrintView, with the same entries in the same order as PageVars.
        /// </summary>
        private static readonly List<string> _group1 = new List<string>() { "D1_LOAD_UNLOAD_MODE" , "D1_TPS_AVANT_LOAD" , "D1_LV_LOAD" , "D1_TPS_AVANT_UNLOAD" , "D1_LV_UNLOAD" , "D1_PRIORITY_NUMBER", "D1_BALANCE_DELTA_HOURS" , "D1_BALANCE_DELTA_HOURS" , "D1_GEN_AUX_LSB_HOUR" , "D1_GEN_AUX_MSB_HOUR" };

        public AutoLoadUnloadVW()
        {
			InitializeComponent();
            Loaded += AutoLoadUnloadVW_Loaded;
        }

        void AutoLoadUnloadVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            // Mode 5 is the only value that enables the auxiliary hour controls, and any other
            // value disables all three.
            if (Convert.ToInt32(dev.Data["D1_LOAD_UNLOAD_MODE"].Value) == 5)
            {
                D1_GEN_AUX_LSB_HOUR_LB.IsEnabled = true;
                D1_GEN_AUX_LSB_HOUR_UDSP.IsEnabled = true;

                if (dev.ConnectedStatusWithPassword)
                {
                    D1_GEN_AUX_LSB_HOUR_BT.IsEnabled = true;
                }
            }
            else
            {
                D1_GEN_AUX_LSB_HOUR_LB.IsEnabled = false;
                D1_GEN_AUX_LSB_HOUR_UDSP.IsEnabled = false;
                D1_GEN_AUX_LSB_HOUR_BT.IsEnabled = false;
            }
        }

        private void D1_LOAD_UNLOAD_MODE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            // Applies the same rule as on load, but reads the mode from the combo box's selected
            // value instead of the device data.
            if (Convert.ToInt32(cb.SelectedValue) == 5)
            {
                D1_GEN_AUX_LSB_HOUR_LB.IsEnabled = true;
                D1_GEN_AUX_LSB_HOUR_UDSP.IsEnabled = true;
                if (dev.ConnectedStatusWithPassword)
                {
                    D1_GEN_AUX_LSB_HOUR_BT.IsEnabled = true;
                }
            }
            else
            {
                D1_GEN_AUX_LSB_HOUR_LB.IsEnabled = false;
                D1_GEN_AUX_LSB_HOUR_UDSP.IsEnabled = false;
                D1_GEN_AUX_LSB_HOUR_BT.IsEnabled = false;
            }
            LDataGensysCompact data = (LDataGensysCompact)dev.Data;
            // Runs after the controls are updated, on every selection change.
            data.MAJLoadUnloadMode();
        }
        public static List<string> PageVars { get { return _pageVars; } }

        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // Non-PRIME devices get no print table.
            if (d == null || !d.IsPrime) return null;
            DataTable dataTable_CTabItem = new DataTable();
            dataTable_CTabItem.Columns.Add("Name", Type.GetType("System.String"));
            dataTable_CTabItem.Columns.Add("Display", Type.GetType("System.String"));
            dataTable_CTabItem.Columns.Add("Value", Type.GetType("System.String"));
            dataTable_CTabItem.Columns.Add("Unit", Type.GetType("System.String"));
            dataTable_CTabItem.Rows.Add(new object[] { d.Lang["Load dependant start/stop"].Value, "h", "", "" });
            dataTable_CTabItem.Rows.Add(new object[] { d.Lang["Load dependant start/stop"].Value, "", "", "" });
            LVarParameter lvp = null;
            foreach (string varName in _group1)
            {
                lvp = (LVarParameter)d.Data[varName];
                dataTable_CTabItem.Rows.Add(new object[] { lvp.Num, lvp.Label, lvp.ValueFormatted, lvp.Unit.Label });
            }
            return dataTable_CTabItem;
        }

        /// <summary>
        /// Per-instance list holding the single reset variable, used both to read it and to write
        /// it back.
        /// </summary>
        private List<string> ResetMaintenanceMeterVar2 = new List<string>() { "D1_RESET_MAINTENANCE_METER_2" };
        /// <summary>
        /// Reset sequence: read the reset variable, set D1_MODBUS_READ_OR_WRITE to 1 and write it,
        /// write the reset variable with bit 0 set, then write D1_MODBUS_READ_OR_WRITE back as 0,
        /// with a 100 ms pause between steps.
        /// </summary>
        private void ResetAuxiliaryMeter_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;

            // Nothing is sent when there is no device or bloc_device is set.
            if (dev == null || dev.bloc_device)
            {
                return;
            }

            dev.DownloadData(LCommType.SCADA_ONE, ResetMaintenanceMeterVar2);

            // Thread.Sleep runs on the calling UI thread, so the page stops responding for about
            // 300 ms across the three pauses.
            Thread.Sleep(100);

            dev.Data["D1_MODBUS_READ_OR_WRITE"].Value = 1;
            dev.UploadData(Define.LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });

            Thread.Sleep(100);

            // Sets bit 0 and keeps the other bits of the value just read, so 0x0004 becomes
            // 0x0005.
            int num = Convert.ToUInt16(dev.Data["D1_RESET_MAINTENANCE_METER_2"].Value) | 0x0001;
            dev.Data["D1_RESET_MAINTENANCE_METER_2"].Value = num;
            dev.UploadData(Define.LCommType.WRITECONFIG, ResetMaintenanceMeterVar2);

            Thread.Sleep(100);

            dev.Data["D1_MODBUS_READ_OR_WRITE"].Value = 0;
            dev.UploadData(Define.LCommType.WRITECONFIG, new List<string>() { "D1_MODBUS_READ_OR_WRITE" });

            // The auxiliary hour values are zeroed only in local data, and this method uploads
            // nothing for them.
            dev.Data["D1_GEN_AUX_LSB_HOUR"].Value = 0;
            dev.Data["D1_GEN_AUX_MSB_HOUR"].Value = 0;
        }
    }

}
