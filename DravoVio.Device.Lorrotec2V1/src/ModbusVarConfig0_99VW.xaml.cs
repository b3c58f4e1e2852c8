/*
 * Builds a WPF page of 100 numeric spinners, each two-way bound to one device data entry named
 * D1_MODBUS_VAR000 to D1_MODBUS_VAR099. The spinners are laid out as four columns of 25 in a grid.
 * When a spinner's value changes, that value is read as a variable number and looked up on the
 * device. The found variable's label is written into the Label named after the spinner's
 * three-digit suffix. The device is re-read from DataContext into the shared dev field at each
 * entry point. Two static helpers rebuild the same 100 names for a name list and a printable
 * table.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DravoVio.Widget;
using System.Windows.Data;
using DravoVio.Util;


#endregion

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class ModbusVarConfig0_99VW : LViewLorrotec2
    {
        /// <summary>
        /// Device behind the view, refreshed from DataContext by the loaded handler, the change
        /// handler and CheckVarInfor rather than cached once.
        /// </summary>
        private LDeviceLorrotec2 dev;
        public ModbusVarConfig0_99VW()
        { InitializeComponent();

            // Spinners are created on Loaded rather than here, so DataContext has been set and the
            // bindings and the dev cast see the device.
            this.Loaded += new RoutedEventHandler(ModbusVarConfig0_99VW_Loaded);
        }
        private void ModbusVarConfig0_99VW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            // Adds one spinner for each index 0 to 99; their placement relies on DynamicGrid
            // having at least 11 columns and 25 rows, as CreateGridAndHeader defines.
            for (int i = 0; i < 100; i++)
                AddModbusVarIntoView(DynamicGrid, i);


        }

        /// <summary>
        /// Creates one spinner for the variable at index noVar, binds it to that variable's entry
        /// in Data, and places it in DynGrid.
        /// </summary>
        public void AddModbusVarIntoView(Grid DynGrid, int noVar)
        {
            // Pads the index to three digits so the names match the data keys, for example 7
            // becomes "007" and 42 becomes "042".
            string xx = "";
            if (noVar < 10)
            {
                xx = "00" + Convert.ToString(noVar);
            }
            else if (noVar < 100)
            {
                xx = "0" + Convert.ToString(noVar);
            }
            else
            {
                xx = Convert.ToString(noVar);
            }
            // The path has no Source, so it resolves against the inherited DataContext's Data
            // indexer; the tooltip shows the entry's Num.
            Binding toolTip = new Binding("Data[D1_MODBUS_VAR" + xx + "].Num");
            LNumericUpDown nud = new LNumericUpDown();
            // TwoWay with LDoubleConverter so edits in the spinner are written back to the entry's
            // Value.
            Binding valueBinding = new Binding()
            {
                Path = new PropertyPath("Data[D1_MODBUS_VAR" + xx + "].Value"),
                Mode = BindingMode.TwoWay,
                Converter = new LDoubleConverter()
            };
            // Min and Max of the entry bound to the spinner's range, so each spinner follows its
            // own variable's limits.
            Binding minimumBinding = new Binding("Data[D1_MODBUS_VAR" + xx + "].Min");
            Binding maximumBinding = new Binding("Data[D1_MODBUS_VAR" + xx + "].Max");
            nud.SetBinding(LNumericUpDown.ValueProperty, valueBinding);
            nud.SetBinding(LNumericUpDown.MinimumProperty, minimumBinding);
            nud.SetBinding(LNumericUpDown.MaximumProperty, maximumBinding);
            nud.SetBinding(LNumericUpDown.ToolTipProperty, toolTip);
            // The "Nud_" prefix is four characters, which NUD_ValueChanged strips with
            // Substring(4) to recover the suffix and find the matching Label.
            nud.Name = "Nud_" + xx;
            nud.ValueChanged += NUD_ValueChanged;

            // Set first, then overridden by whichever range branch below matches.
            Grid.SetRow(nud, noVar);
            // Groups of 25 map to the spinner columns 1, 4, 7 and 10, the 70-pixel columns in
            // CreateGridAndHeader's layout; for example noVar 57 goes to row 7, column 7.
            if (noVar < 25)
            {
                System.Windows.Controls.Grid.SetRow(nud, noVar);
                System.Windows.Controls.Grid.SetColumn(nud, 1);
            }
            else if (noVar >= 25 && noVar < 50)
            {
                System.Windows.Controls.Grid.SetRow(nud, noVar - 25);
                System.Windows.Controls.Grid.SetColumn(nud, 4);
            }
            else if (noVar >= 50 && noVar < 75)
            {
                System.Windows.Controls.Grid.SetRow(nud, noVar - 50);
                System.Windows.Controls.Grid.SetColumn(nud, 7);
            }
            else if (noVar >= 75 && noVar < 100)
            {
                System.Windows.Controls.Grid.SetRow(nud, noVar - 75);
                System.Windows.Controls.Grid.SetColumn(nud, 10);
            }

            DynGrid.Children.Add(nud);
            return;
        }
        /// <summary>
        /// Reacts to a spinner change by showing the label of the device variable whose number
        /// equals the spinner value, or "(?)" when none exists.
        /// </summary>
        private void NUD_ValueChanged(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LNumericUpDown currentNud = sender as LNumericUpDown;
            if (currentNud == null)
            {
                return;
            }

            // Any exception in this block, including a failed conversion or a null device, makes
            // the handler return without changing any label.
            int var = 0;
            try
            {
                var = Convert.ToInt32(currentNud.Value);
                // Returns -1 when the device has no variable with this number, so -1 here means
                // "not found".
                var = CheckVarInfor(var);
                //获得D1变量的信息

                if (var == -1)
                {
                    // Name "Nud_042" gives suffix "042" and label name "Lbl_Modbus_042"; if no
                    // such label exists, the resulting exception is caught below and the handler
                    // returns.
                    Label modbusLabel = (this.FindName("Lbl_Modbus_" + currentNud.Name.Substring(4)) as Label);

                    // Marks the unknown number, for example "042: (?)".
                    modbusLabel.Content = currentNud.Name.Substring(4) + ": (?)";
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }

            // Looks the variable up again, now that CheckVarInfor has confirmed it exists.
            LVariableIF D1 = dev.GetVarByNum(Convert.ToString(var)) as LVariableIF;
            //预先分配空间，将currentNud的Name拿出来最后三个字节散查找对应modbus 标签
            if (D1 != null)
            {
                Label modbusLabel2 = new Label();
                modbusLabel2 = (this.FindName("Lbl_Modbus_" + currentNud.Name.Substring(4)) as Label);
                // Outside the try block, so a missing label is traced and skipped instead of
                // throwing.
                if (modbusLabel2 == null)
                {
                    System.Diagnostics.Trace.WriteLine("ModbusLabel2 == null");
                    return;
                }

                // Shows the suffix and the variable's label, for example "042:" followed by the
                // label text.
                modbusLabel2.Content = currentNud.Name.Substring(4) + ":" + D1.Label;
            }
        }


        /// <summary>
        /// Returns var when the device has a variable whose number string equals it, otherwise -1.
        /// </summary>
        private int CheckVarInfor(int var)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            LVariableIF D1 = dev.GetVarByNum(Convert.ToString(var)) as LVariableIF;
            if (D1 == null)
                return -1;
            // Traces only successful lookups.
            System.Diagnostics.Trace.WriteLine("CheckVarInfor=" + var);
            return var;
        }

        /// <summary>
        /// Defines a 12-column, 25-row layout in DynGrid: four groups of a 130-pixel column, a
        /// 70-pixel column and a star column, giving indices 0 to 11.
        /// </summary>
        public void CreateGridAndHeader(Grid DynGrid)
        {
            ColumnDefinition labelColumn = new ColumnDefinition();
            labelColumn.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition nudColumn = new ColumnDefinition();
            nudColumn.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition blankColumn = new ColumnDefinition();
            blankColumn.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition labelColumn2 = new ColumnDefinition();
            labelColumn2.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition nudColumn2 = new ColumnDefinition();
            nudColumn2.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition blankColumn2 = new ColumnDefinition();
            blankColumn2.Width = new GridLength(1, GridUnitType.Star);


            ColumnDefinition labelColumn3 = new ColumnDefinition();
            labelColumn3.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition nudColumn3 = new ColumnDefinition();
            nudColumn3.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition blankColumn3 = new ColumnDefinition();
            blankColumn3.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition labelColumn4 = new ColumnDefinition();
            labelColumn4.Width = new GridLength(130, GridUnitType.Pixel);
            ColumnDefinition nudColumn4 = new ColumnDefinition();
            nudColumn4.Width = new GridLength(70, GridUnitType.Pixel);
            ColumnDefinition blankColumn4 = new ColumnDefinition();
            blankColumn4.Width = new GridLength(1, GridUnitType.Star);

            // Added in group order so indices 1, 4, 7 and 10 are the 70-pixel columns that
            // AddModbusVarIntoView targets.
            DynGrid.ColumnDefinitions.Add(labelColumn);
            DynGrid.ColumnDefinitions.Add(nudColumn);
            DynGrid.ColumnDefinitions.Add(blankColumn);
            DynGrid.ColumnDefinitions.Add(labelColumn2);
            DynGrid.ColumnDefinitions.Add(nudColumn2);
            DynGrid.ColumnDefinitions.Add(blankColumn2);
            DynGrid.ColumnDefinitions.Add(labelColumn3);
            DynGrid.ColumnDefinitions.Add(nudColumn3);
            DynGrid.ColumnDefinitions.Add(blankColumn3);
            DynGrid.ColumnDefinitions.Add(labelColumn4);
            DynGrid.ColumnDefinitions.Add(nudColumn4);
            DynGrid.ColumnDefinitions.Add(blankColumn4);


            // Create Rows
            RowDefinition gridRow1 = new RowDefinition();
            // Default RowDefinition height is one star, so the 25 rows share the height equally;
            // there is one row for each spinner in a column group.
            DynGrid.RowDefinitions.Add(gridRow1);
            RowDefinition gridRow2 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow2);
            RowDefinition gridRow3 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow3);
            RowDefinition gridRow4 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow4);
            RowDefinition gridRow5 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow5);
            RowDefinition gridRow6 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow6);
            RowDefinition gridRow7 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow7);
            RowDefinition gridRow8 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow8);
            RowDefinition gridRow9 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow9);
            RowDefinition gridRow10 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow10);
            RowDefinition gridRow11 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow11);
            RowDefinition gridRow12 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow12);
            RowDefinition gridRow13 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow13);
            RowDefinition gridRow14 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow14);
            RowDefinition gridRow15 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow15);
            RowDefinition gridRow16 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow16);
            RowDefinition gridRow17 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow17);
            RowDefinition gridRow18 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow18);
            RowDefinition gridRow19 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow19);
            RowDefinition gridRow20 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow20);
            RowDefinition gridRow21 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow21);
            RowDefinition gridRow22 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow22);
            RowDefinition gridRow23 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow23);
            RowDefinition gridRow24 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow24);
            RowDefinition gridRow25 = new RowDefinition();
            DynGrid.RowDefinitions.Add(gridRow25);

        }

        #region Header

        /// <summary>
        /// Returns the 100 data keys of this page, in order, using the same three-digit padding as
        /// AddModbusVarIntoView.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 D)
        {
            List<string> varNames = new List<string>();
            for (int i = 0; i < 100; i++)
            {
                if (i < 10)
                {
                    varNames.Add("D1_MODBUS_VAR00" + Convert.ToString(i));
                }
                else if (i < 100)
                {
                    varNames.Add("D1_MODBUS_VAR0" + Convert.ToString(i));
                }
                else
                {
                    varNames.Add("D1_MODBUS_VAR" + Convert.ToString(i));
                }
            }
            return varNames;
        }


        /// <summary>
        /// Builds a four-column string table for printing, with a title row followed by one row for
        /// each variable of this page; returns null when no device is given.
        /// </summary>
        public static System.Data.DataTable GetPrintView(LDeviceLorrotec2 D)
        {
            if (D == null)
                return null;
            DataTable table = new DataTable();
            table.Columns.Add("Name", Type.GetType("System.String"));
            table.Columns.Add("Display", Type.GetType("System.String"));
            table.Columns.Add("Value", Type.GetType("System.String"));
            table.Columns.Add("Unit", Type.GetType("System.String"));
            // The title row takes its text from the device's language table, with "h" in the
            // Display column and the other cells empty.
            table.Rows.Add(
                               (D.Lang)["Modbus redirection variables 0->99"].Value,
                               "h",
                               "",
                               "");
        // Keys are rebuilt with the same padding as PageVars, from D1_MODBUS_VAR000 to
        // D1_MODBUS_VAR099.
        for ( int i = 0; i < 100; i++)
            {
                string varnameD1;
                if (i < 10)
                {
                    varnameD1 = "D1_MODBUS_VAR00" + Convert.ToString(i);
                }
                else if (i < 100)
                {
                    varnameD1 = "D1_MODBUS_VAR0" + Convert.ToString(i);
                }
                else
                {
                    varnameD1 = "D1_MODBUS_VAR" + Convert.ToString(i);
                }

                // Entries that aren't an LVarParameter are skipped, so the table can hold fewer
                // than 101 rows.
                LVarParameter var = D.Data[varnameD1] as LVarParameter;
                if (var != null)
                    table.Rows.Add(
                        var.Num,
                        var.Label,
                        var.ValueFormatted,
                        var.Unit.Label);
        }
            // Row order follows the variable index, after the title row.
            return table;
        }
        #endregion
    }


}
