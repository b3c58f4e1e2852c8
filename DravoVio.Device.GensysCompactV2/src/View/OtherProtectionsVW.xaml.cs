/*
 * Code-behind for the other-protections page. It hides the bus measurement error group on mains
 * devices, keeps two combo boxes from being left without a selection, and builds the page's print
 * table. The static lists name the five parameters shown: GetPrintView prints them in three titled
 * groups, while PageVars and DeleteVarsFromList work on the flat list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Util;


namespace DravoVio.Device.GensysCompactV2.View
{
	/// <summary>
	/// Interaction logic for OtherProtectionsVW.xaml
	/// </summary>
	public partial class OtherProtectionsVW : LViewGensysCompact
	{
		public OtherProtectionsVW()
		{
			this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(OtherProtectionsVW_Loaded);
		}

        private void OtherProtectionsVW_Loaded(object sender, RoutedEventArgs e)
        {
            // IsMains decides only whether the bus measurement group is visible; the parameter
            // stays in the lists and GetPrintView still prints it.
            LDeviceGensysCompact dev = DataContext as LDeviceGensysCompact;
            if (dev.IsMains)
            {
                BusMeasureError_group.Visibility = Visibility.Collapsed;
            }
        }

        //去除现场为空的参数
        public static List<string> DeleteVarsFromList(LDataGensysCompact data)
        {
            // Returns a new list holding the names from _pageVars that exist in the given data, in
            // their original order. If none are present the list is empty, and the static list
            // itself is not modified.
            List<string> str = new List<string>();
            foreach (string varName in _pageVars)
            {
                if (data[varName] != null)
                {
                    str.Add(varName);
                }
            }

            return str;
        }


		#region Print
		// ----------------------------------------------------------------------------
		// 打印
		// ----------------------------------------------------------------------------

		private static List<string> _pageVars = new List<string>{"D1_TM_MIN_MAX_SPEED_OUTPUT", "D1_CT_MIN_MAX_SPEED_OUTPUT", "D1_TM_MIN_MAX_AVR_OUTPUT",
                "D1_CT_MIN_MAX_AVR_OUTPUT", "D1_BUS_MEASURE_ERR_INHIB"};

        /// <summary>
        /// _group1 to _group3 split the same five names as _pageVars into print sections, so
        /// PageVars and the printout agree only while the two sets match.
        /// </summary>
        private static List<string> _group1 = new List<string> { "D1_TM_MIN_MAX_SPEED_OUTPUT", "D1_CT_MIN_MAX_SPEED_OUTPUT"};

        private static List<string> _group2 = new List<string> { "D1_TM_MIN_MAX_AVR_OUTPUT", "D1_CT_MIN_MAX_AVR_OUTPUT" };

        private static List<string> _group3 = new List<string> { "D1_BUS_MEASURE_ERR_INHIB" };

		public static List<string> PageVars
		{
			get { return _pageVars; }
		}


		/// <summary>
		/// Same table layout as the CANopen print view, with a title row marked "h" in Display.
		/// Each group then gets a subheading row with empty Display, Value and Unit, followed by
		/// one row per parameter. Every grouped name must map to an LVarParameter with a unit.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			if (d == null)
			{
				return null;
			}

			DataTable table = new DataTable();
			table.Columns.Add("Name", Type.GetType("System.String"));
			table.Columns.Add("Display", Type.GetType("System.String"));
			table.Columns.Add("Value", Type.GetType("System.String"));
			table.Columns.Add("Unit", Type.GetType("System.String"));

			// 表头信息
			table.Rows.Add(new object[] { d.Lang["Other protections"].Value, "h", "", "" });  // 其他保护页面
            table.Rows.Add(new object[] { d.Lang["Max/Min speed output protection"].Value, "", "", "" });
			LVarParameter var;
			foreach (string varName in _group1)
			{
				var = d.Data[varName] as LVarParameter;
				table.Rows.Add(new object[] { var.Num, var.Label, var.ValueFormatted, var.Unit.Label });
			}

            table.Rows.Add(new object[] { d.Lang["Max/Min AVR output protection"].Value, "", "", "" });
            LVarParameter var1;
            foreach (string varName in _group2)
            {
                var1 = d.Data[varName] as LVarParameter;
                table.Rows.Add(new object[] { var1.Num, var1.Label, var1.ValueFormatted, var1.Unit.Label });
            }

            table.Rows.Add(new object[] { d.Lang["Bus measure error"].Value, "", "", "" });
            LVarParameter var2;
            foreach (string varName in _group3)
            {
                var2 = d.Data[varName] as LVarParameter;
                table.Rows.Add(new object[] { var2.Num, var2.Label, var2.ValueFormatted, var2.Unit.Label });
            }

			return table;
		}
		#endregion

        #region 值改变事件辅助函数

        //解决ComboBox的item为不同的两个单位时，改变会报错的问题
        int D1_CT_MIN_MAX_SPEED_OUTPUT_oldValue = 0;
        /// <summary>
        /// Remembers the last non-null selection and writes it back when the selected value becomes
        /// null, starting from 0. If the restored value matches an item, the selection changes
        /// again and this handler runs once more with a non-null value. The selected value must
        /// convert to Int32.
        /// </summary>
        private void D1_CT_MIN_MAX_SPEED_OUTPUT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MIN_MAX_SPEED_OUTPUT_oldValue;
            }
            else
            {
                D1_CT_MIN_MAX_SPEED_OUTPUT_oldValue = Convert.ToInt32(cb.SelectedValue);
            }
        }


        int D1_CT_MIN_MAX_AVR_OUTPUT_oldValue = 0;
        /// <summary>
        /// Same restore-last-selection logic for the AVR output combo box, with its own remembered
        /// value.
        /// </summary>
        private void D1_CT_MIN_MAX_AVR_OUTPUT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if(cb.SelectedValue == null)
            {
                cb.SelectedValue = D1_CT_MIN_MAX_AVR_OUTPUT_oldValue;
            }
            else
            {
                D1_CT_MIN_MAX_AVR_OUTPUT_oldValue = Convert.ToInt32(cb.SelectedValue);
            }

        }
        #endregion
    }
}
