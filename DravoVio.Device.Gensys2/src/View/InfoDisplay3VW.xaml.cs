/*
 * Shows ten configurable readouts. Each is backed by a slot variable, V1962 to V1971, which holds
 * the number of another variable. The view binds the value, label and unit of that target
 * variable. On load it binds every slot and starts a timer; each tick asks the device to download
 * the current targets plus six fixed variables. Editing a slot's text box rewrites the slot
 * variable and rebinds it, passing along the text present when the box got focus. Unloading
 * disables the timer.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
using DravoVio.Widget;

namespace DravoVio.Device.Gensys2.View
{
    public partial class InfoDisplay3VW : LViewGensys2
    {
        /// <summary>
        /// Created on each load and only disabled on unload. Its Elapsed handler runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        Timer tmrScadaUnit;
        /// <summary>
        /// These are the slot names themselves, exposed through PageVars. The targets they point to
        /// are read separately in PageVars_.
        /// </summary>
        static List<string> _pageVars = new List<string>() {
            "V1962", "V1963", "V1964", "V1965", "V1966",
            "V1967", "V1968", "V1969", "V1970", "V1971"
        };

        LDeviceGensys2 dev;
        /// <summary>
        /// Holds the slot box's text from when it last got focus, and is handed to CheckVar when
        /// the edit is committed.
        /// </summary>
        string _oldVar { get; set; }
        public InfoDisplay3VW()
        {
            this.InitializeComponent();
            this.Loaded += this.InfoDisplay3VW_Loaded;
            this.Unloaded += this.InfoDisplay3VW_Unloaded;
        }

        #region EventHanle
        private void InfoDisplay3VW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // When the DataContext is not a device, nothing is bound and no timer starts.
            dev = DataContext as LDeviceGensys2;
            if (null != dev)
            {
                List<string> diplaYs = new List<string>();
                // Both lists come back with one entry per slot in the same order, so index i pairs
                // slot V1962+i with its target.
                List<string> varNames = GetPageVars(ref diplaYs);
                // A failed slot holds null in the display list and is not bound.
                for (int i = 0; i < diplaYs.Count; i++)
                {
                    if (null != diplaYs[i])
                        SetVarBinding(varNames[i], diplaYs[i]);
                }               
                InitScadaTimer();
            }           
        }
        private void InfoDisplay3VW_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
            {
                tmrScadaUnit.Enabled = false;
            }
        }
        #endregion

      
        #region Methods
        private void InitScadaTimer()
        {
            this.tmrScadaUnit = new Timer();
            this.tmrScadaUnit.Elapsed += new ElapsedEventHandler(this.OnTimedEvent);
            this.tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL; // => per 2 seconds
            this.tmrScadaUnit.Enabled = true;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            UpdateScadaData(dev);
        }

        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // The download is skipped while the device's bloc_device flag is set, so that tick
            // does nothing.
            if (null != dev && !dev.bloc_device)
            {
                // PageVars_ is rebuilt on every tick, so a target changed in a text box is polled
                // from the next tick on.
                dev.DownloadData(LCommType.SCADA_ONE, PageVars_);
            }
        }
        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            LDeviceGensys2 dev = DataContext as LDeviceGensys2;

            TextBox tbV = sender as TextBox;
            if (tbV == null || tbV.Tag == null)
            {
                return;
            }
            // Blank input is ignored and leaves the slot unchanged.
            string textVar = tbV.Text.Trim();
            if (textVar.Length == 0)
            {
                return;
            }
            int varIndex = 0;
            try
            {
                // Non-numeric text, or an exception from CheckVar, ends the edit here without
                // writing anything. CheckVar's result, not the typed number, is what gets stored.
                varIndex = Convert.ToInt32(textVar);
                varIndex = dev.CheckVar(varIndex, _oldVar);
            }
            catch (Exception)
            {
                return;
            }
            // The target name is padded to four digits, e.g. 42 becomes "V0042", while the box
            // shows the bare "42".
            string varName = "V" + varIndex.ToString("0000");
            tbV.Text = varIndex.ToString();
            // The Tag names the slot variable. Storing the number there is what makes PageVars_
            // and the next load pick up the new target.
            dev.Data[tbV.Tag.ToString()].Value = varIndex;
            SetVarBinding(tbV.Tag.ToString(), varName);
        }

        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox tbV = sender as TextBox;
            if (null != tbV) { _oldVar = tbV.Text; }
        }
        /// <summary>
        /// Returns the ten slot names and fills lValue with the variable each slot points to. A
        /// slot whose value fails to convert holds null in lValue, so both lists keep one index.
        /// </summary>
        private List<string> GetPageVars(ref List<string> lValue)
        {
            LDeviceGensys2 dev = DataContext as LDeviceGensys2;
            List<string> lVarName = new List<string>();
            lValue = new List<string>();
            // Example: if V1962 holds 2071, the first pair is ("V1962", "V2071"). A value outside
            // the UInt16 range throws on conversion and yields null.
            for (int i = 1962; i < 1972; i++)
            {
                string item = "V" + i.ToString("0000");
                lVarName.Add(item);
                try
                {                   
                    lValue.Add("V" + Convert.ToUInt16(dev.Data[item].Value).ToString("0000"));
                }
                catch (Exception)
                {
                    lValue.Add(null);
                }           
            }
            return lVarName;
        }
        #endregion

        #region SetBinding Methods
        /// <summary>
        /// Binds the Value, Label and Unit labels named after the slot (e.g. V1962Value) to the
        /// target variable in the DataContext. Labels that are not found are skipped, and binding
        /// again replaces the earlier binding.
        /// </summary>
        private void SetVarBinding(string varName, string varDst)
        {

            #region Init Value
            Label lbl = this.FindName(varName + "Value") as Label;
            if (lbl != null)
            {
                Binding b1 = new Binding
                {
                    Path = new PropertyPath("Data[" + varDst + "].ValueFormatted"),
                    Mode = BindingMode.OneWay
                };
                lbl.SetBinding(Label.ContentProperty, b1);
            }
            #endregion

            #region Init Label
            lbl = this.FindName(varName + "Label") as Label;
            if (lbl != null)
            {
                Binding b1 = new Binding
                {
                    Path = new PropertyPath("Data[" + varDst + "].Label"),
                    Mode = BindingMode.OneWay
                };
                lbl.SetBinding(Label.ContentProperty, b1);
            }
            #endregion

            #region Init Unit
            lbl = this.FindName(varName + "Unit") as Label;
            if (lbl != null)
            {
                Binding b1 = new Binding
                {
                    Path = new PropertyPath("Data[" + varDst + "].Unit.Label"),
                    Mode = BindingMode.OneWay
                };
                lbl.SetBinding(Label.ContentProperty, b1);
            }
            #endregion
        }

        #endregion

        #region Properties
        private List<string> PageVars_
        {
            get
            {
                List<string> lVarPage = new List<string>();
                // Reads the slot values through the dispatcher; Invoke blocks the timer thread
                // until the UI thread has run the loop.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        for (int i = 1962; i < 1972; i++)// get all var 1962-1971
                        {
                            string item = "V" + i.ToString("0000");
                            try
                            {
                                lVarPage.Add("V" + Convert.ToUInt16(dev.Data[item].Value).ToString("0000"));
                            }
                            catch (Exception)
                            {
                                // Unlike GetPageVars, a failing slot is dropped rather than kept
                                // as null, so the list may hold fewer than ten targets before the
                                // six fixed ones are appended.
                                continue;
                            }                      
                        }
                    }));
                // These six are downloaded on every tick, whatever the slot settings.
                lVarPage.Add("V2071");
                lVarPage.Add("V2057");
                lVarPage.Add("V2507");
                lVarPage.Add("V2508");
                lVarPage.Add("V2509");
                lVarPage.Add("V2510");
                return lVarPage;
            }
        }

        /// <summary>
        /// Returns the same shared list instance to every caller. It lists the slot variables, not
        /// their targets.
        /// </summary>
        public static List<string> PageVars
        {
            get { return _pageVars; }
        }
        #endregion

       
    }
}
