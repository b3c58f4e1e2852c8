/*
 * Finds a single configuration parameter by its number, 2000 to 3999, and shows its number, label
 * and an editable value bound two-way to the device data. Each search swaps in a fresh up-down
 * control and records the one parameter name in _vars, which the upload handlers send as a
 * configuration write. A value change decides whether the Add Custom button appears, and that
 * button calls the same IO-parameter check with its second argument set to true.
 */
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Util;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace DravoVio.Device.GensysCompactV1.View
{
    /// <summary>
    /// Interaction logic for SearchWindowVW.xaml
    /// </summary>
    public partial class SearchWindowVW : LViewGensysCompact
    {
        private LDeviceGensysCompact dev;
        /// <summary>
        /// Names to upload; holds at most one name, the parameter of the latest successful search.
        /// </summary>
        private List<string> _vars = new List<string>();

        public SearchWindowVW()
        {
            this.InitializeComponent();
            // Hidden until a value change finds the parameter in the current function list.
            BtAddCustom.Visibility = Visibility.Collapsed;
        }

        private void CmdSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchVar();
        }

        /// <summary>
        /// Empty text does nothing. _vars is cleared before the number is validated, so a rejected
        /// or unknown number leaves nothing to upload. Out-of-range or non-numeric input returns
        /// without touching the grid; an unknown number also hides it.
        /// </summary>
        private void SearchVar()
        {
            if (string.IsNullOrEmpty(TxtVarText.Text))
                return;

            dev = this.DataContext as LDeviceGensysCompact;
            _vars.Clear();

            int varNum;
            if (!int.TryParse(TxtVarText.Text, out varNum) || varNum < 2000 || varNum > 3999)
                return;

            LVarParameter varP = dev.GetVarByNum(TxtVarText.Text) as LVarParameter;
            if (varP == null)
            {
                _vars.Clear();
                varGrid.Visibility = Visibility.Hidden;
                return;
            }

            // Binding paths index Data by parameter name and are resolved against this view's
            // DataContext.
            Binding bind = new Binding(string.Format("Data[{0}].Num", varP.Name));
            txtVarNumber.SetBinding(TextBox.TextProperty, bind);

            bind = new Binding(string.Format("Data[{0}].Label", varP.Name));

            txtLabel.SetBinding(TextBox.TextProperty, bind);
            // The up-down control of the previous search is removed before a new one is added.
            for (int i = varGrid.Children.Count - 1; i >= 0; i--)
            {
                LNumericUpDown old = varGrid.Children[i] as LNumericUpDown;
                if (old != null && old.Name == "Nud_ValueParam")
                {
                    old.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(NUD_ValueChanged);
                    BindingOperations.ClearAllBindings(old);
                    varGrid.Children.RemoveAt(i);
                }
            }
            DravoVio.Widget.LNumericUpDown varValue = new DravoVio.Widget.LNumericUpDown();
            // Two-way binding through LDoubleConverter, so edits in the control write back into
            // the parameter's Value; Min and Max are bound to the parameter's own limits.
            var bindValue = new Binding()
            {
                Path = new PropertyPath(string.Format("Data[{0}].Value", varP.Name)),
                Mode = BindingMode.TwoWay,
                Converter = new LDoubleConverter()
            };

            var bindMin = new Binding(string.Format("Data[{0}].Min", varP.Name));
            var bindMax = new Binding(string.Format("Data[{0}].Max", varP.Name));
            var bindVarNum = new Binding(string.Format("Data[{0}].Num", varP.Name));

            varValue.SetBinding(LNumericUpDown.ValueProperty, bindValue);
            varValue.SetBinding(LNumericUpDown.MinimumProperty, bindMin);
            varValue.SetBinding(LNumericUpDown.MaximumProperty, bindMax);
            varValue.SetBinding(LNumericUpDown.ToolTipProperty, bindVarNum);
            varValue.Name = "Nud_ValueParam";
            varValue.ValueChanged += new RoutedPropertyChangedEventHandler<double>(NUD_ValueChanged);

            // Placed at row 1, column 2 of varGrid, where the removed control sat.
            Grid.SetRow(varValue, 1);
            Grid.SetColumn(varValue, 2);
            varGrid.Children.Add(varValue);
            varGrid.Visibility = Visibility.Visible;
            _vars.Add(varP.Name);
        }

        /// <summary>
        /// Looks the parameter up again from the number text box. The function list passed is the
        /// mains list for a mains device, else the prime list for a prime device, else null. The
        /// result decides whether Add Custom is visible.
        /// </summary>
        private void NUD_ValueChanged(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            DravoVio.Widget.LNumericUpDown NUD = sender as DravoVio.Widget.LNumericUpDown;
            if (NUD == null)
                return;

            LVarParameter varP = dev.GetVarByNum(txtVarNumber.Text) as LVarParameter;
            if (varP == null)
                return;

            LDataGensysCompact data = dev.Data as LDataGensysCompact;

            if (data.IsFunctionIOParameter(varP.Name, false, (dev.IsMains) ? GensysCompactConstantFile.MAINSFUNCTIONSLIST : (dev.IsPrime) ? GensysCompactConstantFile.PRIMEFUNCTIONSLIST : null))
                BtAddCustom.Visibility = Visibility.Visible;
            else
                BtAddCustom.Visibility = Visibility.Collapsed;
        }

        private void Upload_Click(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null || _vars == null)
                return;

            dev.UploadData(LCommType.WRITECONFIG, _vars);
        }

        /// <summary>
        /// Same check and list choice as NUD_ValueChanged, but with the second argument true; the
        /// returned result is not used here.
        /// </summary>
        private void Add_Custom_Click(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null || _vars == null)
                return;

            LVarParameter varP = dev.GetVarByNum(txtVarNumber.Text) as LVarParameter;
            if (varP == null)
                return;

            LDataGensysCompact data = dev.Data as LDataGensysCompact;
            data.IsFunctionIOParameter(varP.Name, true, (dev.IsMains) ? GensysCompactConstantFile.MAINSFUNCTIONSLIST : (dev.IsPrime) ? GensysCompactConstantFile.PRIMEFUNCTIONSLIST : null);
        }

        #region Event

        private void OnKeyDownHandlerSearch(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                SearchVar();
        }

        /// <summary>
        /// Enter in the value field uploads the same single-name list as the Upload button.
        /// </summary>
        private void OnKeyDownHandlerUpload(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dev = this.DataContext as LDeviceGensysCompact;
                if (dev == null || _vars == null)
                    return;

                dev.UploadData(LCommType.WRITECONFIG, _vars);
            }
        }
        #endregion

        /// <summary>
        /// Hides the previous result while a new number is typed; SearchVar shows the grid again
        /// after a match.
        /// </summary>
        private void TxtVarText_GotFocus(object sender, RoutedEventArgs e)
        {
            varGrid.Visibility = Visibility.Hidden;
        }
    }
}
