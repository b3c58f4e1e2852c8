/*
 * Looks up one device parameter by its number and shows it in an editable row: the number and
 * label text boxes plus a numeric spinner, all bound by path to the device's Data indexer.
 * SearchVar resolves the parameter, rebuilds the spinner and records the parameter name in _vars,
 * which the upload handlers send to the device. A value change shows or hides the add-custom
 * button according to IsFunctionIOParameter, and clicking that button calls the same method with
 * its second argument set to true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DravoVio.Device.GensysCompactV2.Define;
using DravoVio.Util;
using DravoVio.Widget;

namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// Interaction logic for SearchWindowVW.xaml
    /// </summary>
    public partial class SearchWindowVW : DravoVio.Device.GensysCompactV2.LViewGensysCompact
    {
        /// <summary>
        /// Read again from DataContext in each handler instead of being kept from construction.
        /// </summary>
        private LDeviceGensysCompact dev;
        /// <summary>
        /// Names sent by the upload handlers; SearchVar leaves at most one entry.
        /// </summary>
        private List<string> _vars = new List<string>();

        public SearchWindowVW()
        {
            InitializeComponent();
            BtAddCustom.Visibility = Visibility.Collapsed;
        }

        private void CmdSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchVar();
        }

        private void SearchVar()
        {
            if (string.IsNullOrEmpty(TxtVarText.Text))
            {
                return;
            }

            dev = this.DataContext as LDeviceGensysCompact;

            // Cleared before parsing, so non-numeric or out-of-range input leaves nothing for the
            // upload handlers to send.
            _vars.Clear();

            int varNum;
            if (!int.TryParse(TxtVarText.Text, out varNum))
            {
                return;
            }

            // Only numbers from 2000 to 3999 and from 8000 to 8999 are looked up; others return
            // without touching the grid. Example: 2030 passes, 4000 does not.
            if (varNum >= 2000 && varNum <= 3999 || varNum >= 8000 && varNum <= 8999)
            {
                LVarParameter p = dev.GetVarByNum(TxtVarText.Text) as LVarParameter;
                if (p == null)
                {
                    _vars.Clear();
                    varGrid.Visibility = Visibility.Hidden;
                    return;
                }
                // Paths resolve against the DataContext; for a parameter named X this binds to
                // Data[X].Num.
                Binding bnum = new Binding("Data[" + p.Name + "].Num");
                txtVarNumber.SetBinding(TextBox.TextProperty, bnum);

                Binding blabel = new Binding("Data[" + p.Name + "].Label");
                txtLabel.SetBinding(TextBox.TextProperty, blabel);

                // The value binding is set to two-way so spinner edits reach the parameter,
                // converted through LDoubleConverter.
                Binding bvalue = new Binding("Data[" + p.Name + "].Value")
                {
                    Mode = BindingMode.TwoWay,
                    Converter = new LDoubleConverter()
                };

                Binding bmin = new Binding("Data[" + p.Name + "].Min");
                Binding bmax = new Binding("Data[" + p.Name + "].Max");
                Binding btip = new Binding("Data[" + p.Name + "].Num");
                Binding bdecplace = new Binding("Data[" + p.Name + "].Accuracy.Place");

                // Removes the spinner left by an earlier search, walking backwards so RemoveAt
                // skips nothing, and detaches its handler and bindings so it stops updating the
                // previous parameter.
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

                LNumericUpDown nud = new LNumericUpDown();
                nud.SetBinding(LNumericUpDown.ValueProperty, bvalue);
                nud.SetBinding(LNumericUpDown.MinimumProperty, bmin);
                nud.SetBinding(LNumericUpDown.MaximumProperty, bmax);
                nud.SetBinding(LNumericUpDown.ToolTipProperty, btip);
                nud.SetBinding(LNumericUpDown.DecimalPlacesProperty, bdecplace);

                // The removal loop looks for this name on the next search.
                nud.Name = "Nud_ValueParam";
                nud.ValueChanged += new RoutedPropertyChangedEventHandler<double>(NUD_ValueChanged);

                Grid.SetRow(nud, 1);
                Grid.SetColumn(nud, 2);

                varGrid.Children.Add(nud);
                varGrid.Visibility = Visibility.Visible;
                _vars.Add(p.Name);
                return;
            }
            else
            {
                return;
            }
        }

        private void NUD_ValueChanged(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;

            LNumericUpDown nud = sender as LNumericUpDown;
            if (nud == null)
            {
                return;
            }

            // The parameter is found again from the bound number text, not from _vars.
            LVarParameter param = dev.GetVarByNum(txtVarNumber.Text) as LVarParameter;

            if (param == null)
            {
                return;
            }

            // The third argument is the mains functions list when IsMains, otherwise the prime
            // list when IsPrime, otherwise null; a false result hides the button.
            if ((dev.Data as LDataGensysCompact).IsFunctionIOParameter(param.Name,false,dev.IsMains?GensysCompactConstantFile.MAINSFUNCTIONSLIST:(dev.IsPrime?GensysCompactConstantFile.PRIMEFUNCTIONSLIST:null)))
            {
                BtAddCustom.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                BtAddCustom.Visibility = Visibility.Collapsed;
                return;
            }
        }

        private void Upload_Click(object sender, RoutedEventArgs e)
        {   
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null || _vars == null)
            {
                return;
            }
            dev.UploadData(LCommType.WRITECONFIG, _vars);
        }

        private void Add_Custom_Click(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceGensysCompact;
            if (dev == null || _vars == null)
            {
                return;
            }

            // Same lookup as NUD_ValueChanged, then IsFunctionIOParameter is called with true and
            // its result is ignored.
            LVarParameter param = dev.GetVarByNum(txtVarNumber.Text) as LVarParameter;

            if (param == null)
            {
                return;
            }

            (dev.Data as LDataGensysCompact).IsFunctionIOParameter(param.Name, true, dev.IsMains ? GensysCompactConstantFile.MAINSFUNCTIONSLIST : (dev.IsPrime ? GensysCompactConstantFile.PRIMEFUNCTIONSLIST : null));
        }

        private void OnKeyDownHandlerSearch(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchVar();
            }
        }

        /// <summary>
        /// Pressing Return in this field uploads _vars, the same as Upload_Click.
        /// </summary>
        private void OnKeyDownHandlerUpload(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dev = this.DataContext as LDeviceGensysCompact;
                if (dev == null || _vars == null)
                {
                    return;
                }
                dev.UploadData(LCommType.WRITECONFIG, _vars);
            }
        }

        /// <summary>
        /// Hides the row whenever the search box gets focus, until the next successful search shows
        /// it again.
        /// </summary>
        private void TxtVarText_GotFocus(object sender, RoutedEventArgs e)
        {
            varGrid.Visibility = Visibility.Hidden;
        }
    }
}
