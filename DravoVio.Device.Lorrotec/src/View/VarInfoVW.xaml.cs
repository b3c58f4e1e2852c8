/*
 * Shows up to ten device variables whose numbers are stored in slot variables. ResetPageVar reads
 * each slot's value as a variable number, turns it into a name, collects those names into
 * _scadaVars and can bind the slot's Value, Label and Unit labels to that target. On load,
 * scanning starts with those target names. When the user types a new number into a slot's text box
 * and leaves it, the number is checked, stored in the slot and rebound, and the scan restarts with
 * a rebuilt list. Unloading the page stops the scan.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class VarInfoVW : LViewLorrotec
    {
        /// <summary>
        /// Slot variables whose values are variable numbers. Only the targets they point to go into
        /// the scan, not the slots themselves.
        /// </summary>
        static readonly List<string> _pageVars = new List<string>
        {
                "V01011","V01012","V01013","V01014","V01015","V01016","V01017","V01018","V01019","V01020"
        };

        /// <summary>
        /// Returns the slot list reference, not a copy.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }

        /// <summary>
        /// Names of the target variables actually scanned, rebuilt from the slots by ResetPageVar.
        /// </summary>
        List<string> _scadaVars = new List<string>();

        public VarInfoVW()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(View_Loaded);

            this.Unloaded += new RoutedEventHandler(View_Unloaded);
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            // Has to run before StartScada because it fills _scadaVars; on load it also creates
            // every slot's bindings.
            ResetPageVar(true);

            // Quet bien trang
            dev.StartScada(_scadaVars);
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            dev.StopScada();
        }

        private void ResetPageVar(bool reBind)
        {
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            // Cleared first so that a rebuild replaces the previous targets instead of adding to
            // them.
            _scadaVars.Clear();

            LVarLorrotec var;
            string varName;
            foreach (string item in _pageVars)
            {
                // A slot missing from Data, or not an LVarLorrotec, yields null and adds no
                // target.
                var = dev.Data[item] as LVarLorrotec;
                if (var != null)
                {
                    // Lay so bien
                    varName = string.Empty;
                    // If converting the slot value or naming it throws, that slot is skipped: it
                    // gets no scan entry and its bindings stay unchanged.
                    try
                    {
                        varName = LVarLorrotec.GetVarName(Convert.ToInt32(var.Value));
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    _scadaVars.Add(varName);

                    // Name_LostFocus passes false because it has already rebound the one slot it
                    // changed.
                    if (reBind)
                    {
                        SetVarBinding(var.Name, varName);
                    }
                }
            }
        }

        private void Name_LostFocus(object sender, RoutedEventArgs e)
        {
            // Kiem tra nguon goi
            TextBox txtBox = sender as TextBox;
            if(txtBox == null)
            {
                return;
            }

            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;
            if (dev == null || dev.Data == null)
            {
                return;
            }

            // The text box Tag holds the name of the slot variable it edits, used as the Data key.
            LVarLorrotec item = dev.Data[txtBox.Tag.ToString()] as LVarLorrotec;

            // Kiem tra so bien nhap vao
            int varNum;
            try
            {
                varNum = Convert.ToInt32(txtBox.Text.Trim());
                // A number that IsVarValid rejects, or text that is not a number, puts the slot's
                // current formatted value back in the box, with no rebinding or rescan.
                if (!LConstantLorrotec.IsVarValid(varNum))
                {
                    txtBox.Text = item.ValueFormatted.ToString();
                    return;
                }
            }
            catch (Exception)
            {
                txtBox.Text = item.ValueFormatted.ToString();
                return;
            }

            // The slot now points to the typed variable, so the rebuilt scan list polls it.
            item.Value = varNum;
            // Rebinds only the edited slot's labels to the newly chosen target.
            SetVarBinding(item.Name, LVarLorrotec.GetVarName(varNum));

            // Quet lai
            ResetPageVar(false);
            // The scan is stopped and then started again so that StartScada receives the rebuilt
            // _scadaVars.
            dev.StopScada();
            dev.StartScada(_scadaVars);
        }

        private void SetVarBinding(string varName, string varDst)
        {
            // Labels are found by name: the slot name plus "Value", "Label" or "Unit", so slot
            // V01011 uses V01011Value. A missing element skips only that binding.
            Label binding = this.FindName(varName + "Value") as Label;
            if (binding != null)
            {
                // OneWay, because these labels only display the target's fields.
                Binding newBinding = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].ValueFormatted"),
                    Mode = BindingMode.OneWay
                };

                binding.SetBinding(Label.ContentProperty, newBinding);
            }

            binding = this.FindName(varName + "Label") as Label;
            if (binding != null)
            {
                Binding newBinding = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].Label"),
                    Mode = BindingMode.OneWay
                };

                binding.SetBinding(Label.ContentProperty, newBinding);
            }

            binding = this.FindName(varName + "Unit") as Label;
            if (binding != null)
            {
                // The unit path goes through the target's Unit object to its Label.
                Binding newBinding = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].Unit.Label"),
                    Mode = BindingMode.OneWay
                };

                binding.SetBinding(Label.ContentProperty, newBinding);
            }
        }
    }
}
