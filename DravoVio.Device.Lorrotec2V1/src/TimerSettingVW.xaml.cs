/*
 * Lists the time-out and delay parameters and renders them as a printable DataTable. PageVars
 * returns a new list each call that holds only the names found in the device's Data, in _pageVars
 * order; it returns null for a null device. GetPrintView adds a title row and then one row for
 * each name that resolves to an LVarParameter.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Collections.Generic;
using DravoVio.Device.Lorrotec2V1.ViewModel;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for TimerSettingVW.xaml
	/// </summary>
	public partial class TimerSettingVW : LViewLorrotec2
	{
		public TimerSettingVW()
		{
			InitializeComponent();
			// add handle
			Loaded += new RoutedEventHandler(TimerSettingVW_Loaded);
		}
		void TimerSettingVW_Loaded(object sender, RoutedEventArgs e)
		{
            var vm = DataContext;
		}
        static List<string> _pageVars = new List<string>()
		{
			"D1_TPS_SPEED_STAB",
			"D1_TPS_VOLT_STAB",
			"D1_TM_SENSOR_LOST",
			"D1_GEN_TM_STOP_HORN",
           
        };
        /// <summary>
        /// Takes the device as an argument because the result depends on which names exist in that
        /// device's Data.
        /// </summary>
        public static List<string> PageVars (LDeviceLorrotec2 d)
        {
            List<string> _pageTestVars = new List<string>();
            if (d == null)
            {
                return null;
            }

            foreach (var item in _pageVars)
            {
                if (d.Data[item] != null)
                {
                    _pageTestVars.Add(item);
                }

            }
            return _pageTestVars;

        }
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			if (d == null)
				return null;
			DataTable table = new DataTable();
			table.Columns.Add("Name", Type.GetType("System.String"));
			table.Columns.Add("Display", Type.GetType("System.String"));
			table.Columns.Add("Value", Type.GetType("System.String"));
			table.Columns.Add("Unit", Type.GetType("System.String"));

			// The title row passes only three values into four columns, so its Unit cell keeps its
			// default.
			table.Rows.Add(d.Lang["Time-outs and delays"].Value, "h", "");
			foreach (var item in _pageVars)
			{
				LVarParameter par = d.Data[item] as LVarParameter;
				if (par != null)
				{
					table.Rows.Add(
						par.Num,
						par.Label,
						par.ValueFormatted,
						par.Unit.Label);
				}
			}
			return table;
		}
	}
}
