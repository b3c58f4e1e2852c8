/*
 * Settings page for vector jump and ROCOF protection bound to a LDeviceGensysCompact, plus a
 * static builder of its print table. When the view unloads, it casts the device data to
 * LDataGensysCompact and calls MAJMainsVectorJumpProtOutputList on it. The D1_CT_SAUT_VECT combo
 * box remembers its last non-null selection and puts it back when the selection becomes null.
 * PageVars names all five printed variables, and the three group lists split them into the print
 * sections in the same order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DravoVio.Device.MasterCompact.View
{
    /// <summary>
    /// Interaction logic for MainVectorProtectVW.xaml
    /// </summary>
    public partial class MainVectorProtectVW : LViewGensysCompact
    {
        /// <summary>
        /// Last non-null value of the D1_CT_SAUT_VECT combo box; 0 until a value has been selected.
        /// </summary>
        int D1_CT_SAUT_VECT_oldValue;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MainVectorProtectVW()
        {
            InitializeComponent();

            this.Unloaded += MainVectorProtectVW_Unloaded;
        }

        private void MainVectorProtectVW_Unloaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact;
            LDataGensysCompact data = dev.Data as LDataGensysCompact;

            data.MAJMainsVectorJumpProtOutputList();
        }

        #region данные

        /// <summary>
        /// печатаемые переменные
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                // Returns the shared static list, so a change made by one caller is seen by every
                // later caller.
                return _pageVars;
            }
        }

        private static List<string> _pageVars = new List<string>()
        {
            "D1_LV_SAUT_VECT",
            "D1_CT_SAUT_VECT",
            "D1_LV_DF_DT",
            "D1_CT_DF_DT",
            "D1_TM_DFDT_VECTOR"
        };

        private static List<string> _group1 = new List<string>()
        {
            "D1_LV_SAUT_VECT",
            "D1_CT_SAUT_VECT"
        };

        private static List<string> _group2 = new List<string>()
        {
            "D1_LV_DF_DT",
            "D1_CT_DF_DT"
        };

        private static List<string> _group3 = new List<string>()
        {
            "D1_TM_DFDT_VECTOR"
        };

        #endregion

        #region статика

        /// <summary>
        /// Получить список данных для печати
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            if (d == null)
                return null;

            DataTable printResult = new DataTable();
            printResult.Columns.Add("Name", System.Type.GetType("System.String"));
            printResult.Columns.Add("Display", System.Type.GetType("System.String"));
            printResult.Columns.Add("Value", System.Type.GetType("System.String"));
            printResult.Columns.Add("Unit", System.Type.GetType("System.String"));

            printResult.Rows.Add(new object[] { d.Lang["Vector jump/ROCOF(df/dt)"].Value, "h", "", "" });
            printResult.Rows.Add(new object[] { d.Lang["Vector jump protection"].Value, "", "", "" });
            // Names missing from d.Data are left out, but the section heading row is still added.
            foreach (string p in _group1)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }
            printResult.Rows.Add(new object[] { d.Lang["ROCOF (df/dt) protection"].Value,  "", "", "" });
            foreach (string p in _group2)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }
            // Group three has a single name, so this section prints at most one parameter row.
            printResult.Rows.Add(new object[] { d.Lang["Initialising delay after mains paralleling"].Value, "", "", "" });
            foreach (string p in _group3)
            {
                if (d.Data[p] != null)
                {
                    LVarParameter par = d.Data[p] as LVarParameter;
                    printResult.Rows.Add(new object[] { par.Num, par.Label, par.ValueFormatted, par.Unit.Label });
                }
            }

            return printResult;
        }

        #endregion

        private void D1_CT_SAUT_VECT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox currentTextBox = sender as ComboBox;
            // A null selection is replaced by the remembered value. For example, after choosing 2
            // the field holds 2; if SelectedValue later turns null it is set back to 2, and if
            // that raises this handler again, the non-null branch stores 2 again.
            if (currentTextBox.SelectedValue == null)
                currentTextBox.SelectedValue = D1_CT_SAUT_VECT_oldValue;
            else
                D1_CT_SAUT_VECT_oldValue = Convert.ToInt32(currentTextBox.SelectedValue);
        }
    }
}
