/*
 * Shows twenty indirectly addressed device values: each slot V1312–V1321 and V1700–V1709 stores a
 * number n, and the labels named after that slot are bound to the value, label and unit of
 * variable Vnnnn in the device's Data. On load the view takes the device from its DataContext,
 * binds every slot and starts a timer that asks the device to download the pointed-to variables
 * plus six fixed ones. Editing a slot's text box stores a new number in the slot and rebinds its
 * labels to the new target. Focus-in records the old text so the device can check the change
 * against it.
 */
namespace DravoVio.Device.Gensys2.View
{
    using System;
    using System.Collections.Generic;
    using DravoVio.Device.Gensys2.Define;
    using System.Windows;
    using System.Windows.Controls;
    using System.Timers;
    using System.Windows.Data;
    using System.Windows.Threading;

    public partial class InfoDisplay1VW : LViewGensys2
    {
        /// <summary>
        /// Created on each load and only disabled on unload; its Elapsed handler runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        Timer tmrScadaUnit;
        LDeviceGensys2 dev;
        public InfoDisplay1VW()
            : base()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(InfoDisplay1VW_Loaded);
            this.Unloaded += new RoutedEventHandler(InfoDisplay1VW_Unloaded);
        }

      
        /// <summary>
        /// Static list exposed through PageVars; the loading and polling code in this view builds
        /// its own lists instead of reading it.
        /// </summary>
        private static List<string> _pageVars = new List<string>()
        {
           "V1700","V1701","V1702","V1703","V1704","V1700","V1705",
		   "V1706","V1707","V1708","V1709","V1312","V1313","V1314",
		   "V1315","V1316","V1317","V1318","V1319","V1320","V1321"
        };

        void InfoDisplay1VW_Loaded(object sender, RoutedEventArgs e)
        {
            this.dev = this.DataContext as LDeviceGensys2;
            if (this.dev != null)
            {
                List<string> ldsts = new List<String>();
                // ldst holds the slot keys and ldsts, filled through ref, the target key read from
                // each slot at the same index; a null target leaves that slot's labels unbound.
                List<string> ldst = this.GetPageVars(ref ldsts);
                for (int i = 0; i < ldsts.Count; i++)
                    if (ldsts[i] != null)
                        this.SetVarBinding(ldst[i], ldsts[i]);

                // Polling starts only when a device is present, after the bindings are set.
                this.InitScadaTimer();
            }
        }
        void InfoDisplay1VW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.tmrScadaUnit != null)
                this.tmrScadaUnit.Enabled = false;
        }

        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // Set the Interval to 2 seconds (2000 milliseconds).
            tmrScadaUnit.Interval = LConstantGensys2.SCADA_INTERVAL;
            tmrScadaUnit.Enabled = true;
        }


        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            UpdateScadaData(this.dev);
        }
        private void UpdateScadaData(LDeviceGensys2 dev)
        {
            // While the device's bloc_device flag is set the tick does nothing, and the next tick
            // tries again.
            if (dev != null && !dev.bloc_device)
            {
                dev.DownloadData(LCommType.SCADA_ONE, this.PageVars_);
            }
        }

        /// <summary>
        /// Text the edited box held when it got focus, passed to CheckVar as the previous value.
        /// </summary>
        string _oldVar { get; set; }
        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 dev = this.DataContext as LDeviceGensys2;
            TextBox txt = sender as TextBox;
            if (txt == null || txt.Tag == null)
                return;
            string v = txt.Text.Trim();
            if (v.Length == 0)
                return;
            int i = 0;
            // A non-numeric entry, or an exception from CheckVar, returns early and leaves the
            // box, the device data and the bindings unchanged.
            try
            {
                i = Convert.ToInt32(v);
                i = dev.CheckVar(i, this._oldVar);
            }
            catch (Exception)
            {
                return;
            }
            // Example: entering 42 with CheckVar returning 42 gives vstr "V0042", stores 42 in the
            // slot named by the box's Tag, and rebinds that slot's labels to Data[V0042]; the Tag
            // is both the slot key and the label-name prefix.
            string vstr = string.Format("V{0:D4}", i);

            txt.Text = i.ToString();
            dev.Data[txt.Tag.ToString()].Value = i;
            this.SetVarBinding(txt.Tag.ToString(), vstr);

        }
        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
                this._oldVar = txt.Text;
        }

        /// <summary>
        /// Returns the slot keys in fixed order, V1312–V1321 then V1700–V1709, and replaces lValue
        /// with one target key per slot, so both lists have twenty entries.
        /// </summary>
        List <string> GetPageVars(ref List<string> lValue)
        {
            List<string> lst = new List<string>();
            lValue = new List<string>();
            for (int i = 1312; i < 1322; i++)
            {
                string key = string.Format("V{0:D4}", i);
                lst.Add(key);
                try
                {
                    // A stored value of 42 gives "V0042". A value outside 0..65535 makes ToUInt16
                    // throw, and that slot adds a null entry so later slots keep their index.
                    lValue.Add(string.Format("V{0:D4}", Convert.ToUInt16(dev.Data[key].Value)));
                }
                catch (Exception) { lValue.Add(null); }
            }
            for (int i = 1700; i < 1710; i++)
            {
                string key = string.Format("V{0:D4}", i);
                lst.Add(key);
                try
                {
                    lValue.Add(string.Format("V{0:D4}", Convert.ToUInt16(dev.Data[key].Value)));
                }
                catch (Exception) { lValue.Add(null); }
            }
            return lst;
        }

        /// <summary>
        /// Binds up to three labels, found by varName plus the suffix Value, Label or Unit, to
        /// matching properties of Data[varDst]; a label not found by name is skipped. The paths
        /// resolve against the labels' DataContext.
        /// </summary>
        void SetVarBinding(string varName, string varDst)
        {

            Label lb = this.FindName(varName + "Value") as Label;
            if (lb != null)
            {
                Binding b = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].ValueFormatted"),
                    Mode = BindingMode.OneWay
                };
                lb.SetBinding(Label.ContentProperty, b);
            }

            lb = this.FindName(varName + "Label") as Label;
            if (lb != null)
            {
                Binding b = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].Label"),
                    Mode = BindingMode.OneWay
                };
                lb.SetBinding(Label.ContentProperty, b);
            }

            lb = this.FindName(varName + "Unit") as Label;
            if (lb != null)
            {
                Binding b = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].Unit.Label"),
                    Mode = BindingMode.OneWay
                };
                lb.SetBinding(Label.ContentProperty, b);
            }
        }

        /// <summary>
        /// Builds the download list for each tick. Slots are read through a synchronous
        /// Dispatcher.Invoke because the timer calls this from another thread. Unreadable slots are
        /// dropped rather than stored as null, so this list does not line up index by index with
        /// the slots.
        /// </summary>
        List<string> PageVars_
        {
            get
            {
                List<string> lst = new List<string>();
                
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                   new Action(() =>
                       {
                           for (int i = 1312; i < 1322; i++)
                           {
                               string key = string.Format("V{0:D4}", i);
                               try
                               {
                                   lst.Add(string.Format("V{0:D4}", Convert.ToUInt16(this.dev.Data[key].Value)));
                               }
                               catch (Exception) { }
                           }
                           for (int i = 1700; i < 1710; i++)
                           {
                               string key = string.Format("V{0:D4}", i);
                               try
                               {
                                   lst.Add(string.Format("V{0:D4}", Convert.ToUInt16(this.dev.Data[key].Value)));
                               }
                               catch (Exception) { }
                           }
                       }
                ));
                // Six fixed variables are requested after the pointed-to ones on every tick.
                lst.Add("V2071");
                lst.Add("V2057");
                lst.Add("V2507");
                lst.Add("V2508");
                lst.Add("V2509");
                lst.Add("V2510");
                return lst;
            }
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy, so a change made through it is seen
        /// by every instance.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return InfoDisplay1VW._pageVars;
            }
        }


    }
}
