/*
 * Shows twenty configurable display slots, V1942 through V1961, where each slot's value is the
 * number of another device variable whose formatted value, label and unit are shown beside it. On
 * load, GetPageVars reads the slot values and turns them into target names, and SetVarBinding
 * binds each slot's labels to its target. A timer then repeatedly asks the device to download
 * those targets plus six fixed variables. Editing a slot's text box rewrites the slot value and
 * rebinds its labels. If the DataContext is not an LDeviceGensys2, nothing is bound and no timer
 * starts.
 */
using DravoVio.Device.Gensys2.Define;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DravoVio.Device.Gensys2.View
{
    public partial class InfoDisplay2VW : LViewGensys2
    {
        /// <summary>
        /// Created on each load and disabled on unload; its Elapsed handler runs on a thread-pool
        /// thread, not the UI thread.
        /// </summary>
        private Timer tmrScadaUnit;
        private LDeviceGensys2 dev;
        /// <summary>
        /// Holds the same twenty slot names that GetPageVars builds, exposed through PageVars.
        /// </summary>
        private static readonly List<string> _pageVars = new List<string> {
             "V1942", "V1943", "V1944", "V1945", "V1946",
             "V1947", "V1948", "V1949", "V1950", "V1951",
             "V1952", "V1953", "V1954", "V1955", "V1956",
             "V1957", "V1958", "V1959", "V1960", "V1961"
            };

        /// <summary>
        /// Text of the slot box when it gained focus, handed to CheckVar when focus is lost.
        /// </summary>
        private string _oldVar { get; set; }

        public InfoDisplay2VW()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(InfoDisplay2VW_Loaded);
            this.Unloaded += new RoutedEventHandler(InfoDisplay2VW_Unloaded);
        }

        private void InfoDisplay2VW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceGensys2;
            if (dev != null)
            {
                List<string> PageVarVals = new List<string>();
                // PageVars and PageVarVals line up by index as slot name and target name, e.g.
                // V1942 holding 57 gives V0057.
                var PageVars = GetPageVars(ref PageVarVals);
                // A slot whose value fails conversion holds null in PageVarVals and is not bound.
                for (int i = 0; i < PageVarVals.Count; i++)
                {
                    if (PageVarVals[i] != null)
                        SetVarBinding(PageVars[i], PageVarVals[i]);
                }

                InitScadaTimer();
            }
        }

        private void InfoDisplay2VW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }

        #region Timer

        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // Skips the request while bloc_device is set; dev is the field read at load.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, PageVars_);
            }
        }
        #endregion

        #region Event Handler

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var dev = DataContext as LDeviceGensys2;
            var varBox = sender as TextBox;
            // Tag must hold the slot name, e.g. V1942, because it keys dev.Data and is the prefix
            // of the label names.
            if (varBox == null || varBox.Tag == null)
            {
                return;
            }
            string varID = varBox.Text.Trim();
            if (varID.Length == 0)
            {
                return;
            }

            int varNum = 0;

            // Non-numeric or overflowing text, or an exception from CheckVar, returns here,
            // leaving the box as typed and the slot unchanged.
            try
            {
                varNum = Convert.ToInt32(varID);
                varNum = dev.CheckVar(varNum, _oldVar);
            }
            catch (Exception)
            {
                return;
            }

            string varNumStr = string.Format("V{0:D4}", varNum);
            // Shows the number without padding, so typing 0057 leaves 57 in the box while the
            // binding target is V0057.
            varBox.Text = varNum.ToString();

            dev.Data[varBox.Tag.ToString()].Value = varNum;
            SetVarBinding(varBox.Tag.ToString(), varNumStr);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox varBox = sender as TextBox;
            if (varBox != null)
            {
                _oldVar = varBox.Text;
            }
        }
        #endregion

        /// <summary>
        /// Lay tat ca bien trong doi tuong PageVars duoi dang string
        /// </summary>
        private List<string> GetPageVars(ref List<string> lValue)
        {
            dev = DataContext as LDeviceGensys2;

            List<string> PageVars = new List<string>();
            lValue = new List<string>();

            // i runs from 1942 to 1961, giving twenty entries in each list.
            for (int i = 1942; i < 1962; i++)
            {
                string sPageVar = string.Format("V{0:D4}", i);
                PageVars.Add(sPageVar);

                try
                {
                    // Convert.ToUInt16 throws outside 0..65535; that slot then holds null, so later
                    // slots keep their index.
                    lValue.Add(string.Format("V{0:D4}", Convert.ToUInt16(dev.Data[sPageVar].Value)));
                }
                catch (Exception)
                {
                    lValue.Add(null);
                }
            }
            return PageVars;
        }

        private void SetVarBinding(string varName, string varDst)
        {
            // Each slot has up to three labels, named slot plus Value, Label and Unit (e.g.
            // V1942Value); a missing one is skipped. The bindings resolve against the DataContext.
            Label labelControl = FindName(varName + "Value") as Label;
            if (labelControl != null)
            {
                Binding binding = new Binding
                {
                    Path = new PropertyPath("Data[" + varDst + "].ValueFormatted"),
                    Mode = BindingMode.OneWay
                };
                labelControl.SetBinding(ContentControl.ContentProperty, binding);
            }

            labelControl = FindName(varName + "Label") as Label;
            if (labelControl != null)
            {
                Binding binding = new Binding
                {
                    Path = new PropertyPath("Data[" + varDst + "].Label"),
                    Mode = BindingMode.OneWay
                };
                labelControl.SetBinding(ContentControl.ContentProperty, binding);
            }

            labelControl = FindName(varName + "Unit") as Label;
            if (labelControl != null)
            {
                Binding binding = new Binding
                {
                    Path = new PropertyPath("Data[" + varDst + "].Unit.Label"),
                    Mode = BindingMode.OneWay
                };
                labelControl.SetBinding(ContentControl.ContentProperty, binding);
            }
        }

        private List<string> PageVars_
        {
            get
            {
                List<string> PageVars = new List<string>();
                // Reads dev.Data on the UI thread because this getter is called from the timer
                // thread; Invoke blocks until the loop is done. Unlike GetPageVars, a failing slot
                // is dropped rather than kept as null, since only the list of names is used here.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                  ()=>
                  {
                      for (int i = 1942; i < 1962; i++)
                      {
                          string sPageVar = string.Format("V{0:D4}", i);
                          try
                          {
                              PageVars.Add(string.Format("V{0:D4}", Convert.ToUInt16(dev.Data[sPageVar].Value)));
                          }
                          catch (Exception)
                          {
                          }
                      }
                      return;
                  }));

                // These six fixed variables are requested on every tick in addition to the slot
                // targets.
                PageVars.Add("V2071");
                PageVars.Add("V2057");
                PageVars.Add("V2507");
                PageVars.Add("V2508");
                PageVars.Add("V2509");
                PageVars.Add("V2510");

                return PageVars;
            }
        }

        public static List<string> PageVars
        {
            get
            {
                return _pageVars;
            }
        }
    }
}
