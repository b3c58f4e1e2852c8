/*
 * Drives a four-channel plot page for a Lorrotec device: each device slot O00001 to O00004 holds a
 * variable address, and while a channel is active a 350 ms timer samples that variable, scales it
 * into a 400-unit-high plot and rebuilds a WPF path string for the matching curve. The samples,
 * path strings, active flags and the shared write index max_value_var all live on the device, so
 * the handlers and the timer callback work through those fields. Loaded takes the device from
 * DataContext, binds the slot labels and starts the timer; Unloaded stops the timer and the
 * device's SCADA polling. The check, uncheck, restart and scale handlers set max_value_var to 0
 * and rebind the curves, so drawing starts again from the left edge. The timer thread reaches UI
 * elements only through Dispatcher.BeginInvoke.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Threading;
//***********************************************************************************
namespace DravoVio.Device.Lorrotec.View
{
    /// <summary>
    /// Interaction logic for OscilloVW.xaml
    /// </summary>
    public partial class OscilloVW : LViewLorrotec
    {
        private Timer tmrScadaUnit;
        private LDeviceLorrotec dev;

        /// <summary>
        /// start_stop_curves decides whether a timer tick does any work; Stop_refresh clears it and
        /// Start_refresh sets it again.
        /// </summary>
        private string _oldVar { get; set; }
        bool start_stop_curves = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public OscilloVW()
        {
            InitializeComponent();

            // The legend labels show the device's max_graph, moy_graph and min_graph values;
            // Min_Max_LostFocus binds them again after the scale is edited.
            ForceBindingLabel("legende1", "max_graph");
            ForceBindingLabel("legende2", "moy_graph");
            ForceBindingLabel("legende3", "min_graph");

            Loaded += OscilloVW_Loaded;
            Unloaded += OscilloVW_Unloaded;

            start_stop_curves = true;
        }

        /// <summary>
        /// Control loaded
        /// </summary>
        private void OscilloVW_Loaded(object sender, RoutedEventArgs e)
        {
            // The device is read at load time rather than in the constructor, so it is the
            // DataContext the view has once it is shown.
            dev = DataContext as LDeviceLorrotec;
            start_stop_curves = true;

            if (dev != null)
            {
                List<string> lPageVar = new List<string>();
                // lPageOsc always holds the four slot names, and lPageVar holds the V names read
                // from them; entry i of one is paired with entry i of the other.
                List<string> lPageOsc = GetPageVars(ref lPageVar);

                for (int i = 0; i < lPageVar.Count; i++)
                {
                    SetVarBinding(lPageOsc[i], lPageVar[i]);
                }

                InitScadaTimer();
            }

            // Each load starts with every channel inactive and the write index at 0, and all four
            // curves are unbound from their path strings.
            dev.max_value_var = 0;
            dev.is_active_1 = false;
            dev.is_active_2 = false;
            dev.is_active_3 = false;
            dev.is_active_4 = false;

            // An empty binding path binds Data to the data context object itself instead of a
            // chaine_var string, which takes the old curve off the screen.
            ForceBinding("curve1", "");
            ForceBinding("curve2", "");
            ForceBinding("curve3", "");
            ForceBinding("curve4", "");
        }

        /// <summary>
        /// Control unloaded
        /// </summary>
        private void OscilloVW_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer keeps its Elapsed handler and is only disabled, so a later load creates a
            // new timer and does not restart this one.
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;

            dev.StopScada();
        }

        /// <summary>
        /// Turning a channel on restarts every curve at index 0, because all four share
        /// max_value_var and so share x positions.
        /// </summary>
        private void Checked1(object sender, RoutedEventArgs e)
        {
            dev.is_active_1 = true;
            dev.max_value_var = 0;
            ForceBinding("curve1", "");
                ForceBinding("curve2", "");
                ForceBinding("curve3", "");
                ForceBinding("curve4", "");
        }

        private void Checked2(object sender, RoutedEventArgs e)
        {
            dev.is_active_2 = true;
            dev.max_value_var = 0;
            ForceBinding("curve1", "");
                ForceBinding("curve2", "");
                ForceBinding("curve3", "");
                ForceBinding("curve4", "");
        }
        private void Checked3(object sender, RoutedEventArgs e)
        {
            dev.is_active_3 = true;
            dev.max_value_var = 0;
            ForceBinding("curve1", "");
                ForceBinding("curve2", "");
                ForceBinding("curve3", "");
                ForceBinding("curve4", "");
        }
        private void Checked4(object sender, RoutedEventArgs e)
        {
            dev.is_active_4 = true;
            dev.max_value_var = 0;
            ForceBinding("curve1", "");
                ForceBinding("curve2", "");
                ForceBinding("curve3", "");
                ForceBinding("curve4", "");
        }

        /// <summary>
        /// Turning a channel off clears only its own curve, but the shared index reset also makes
        /// the other active curves start again from the left on the next tick.
        /// </summary>
        private void UnChecked1(object sender, RoutedEventArgs e)
        {
            dev.is_active_1 = false;
            dev.max_value_var = 0;
            ForceBinding("curve1", "");
        }
        private void UnChecked2(object sender, RoutedEventArgs e)
        {
            dev.is_active_2 = false;
            dev.max_value_var = 0;
            ForceBinding("curve2", "");
        }

        private void UnChecked3(object sender, RoutedEventArgs e)
        {
            dev.is_active_3 = false;
            dev.max_value_var = 0;
            ForceBinding("curve3", "");
        }
        private void UnChecked4(object sender, RoutedEventArgs e)
        {
            dev.is_active_4 = false;
            dev.max_value_var = 0;
            ForceBinding("curve4", "");
        }

        private void Save_curve_click(object sender, RoutedEventArgs e)
        {
            dev.HandleCommand("Save_curve", null);
        }
        private void Stop_refresh(object sender, RoutedEventArgs e)
        {
            start_stop_curves = false;
        }
        /// <summary>
        /// Only acts after Stop_refresh; a restart throws away the drawn history, because the
        /// samples missed while stopped would leave a gap the index cannot show.
        /// </summary>
        private void Start_refresh(object sender, RoutedEventArgs e)
        {
            if (start_stop_curves == false)
            {

                dev.max_value_var = 0;

                ForceBinding("curve1", "");
                ForceBinding("curve2", "");
                ForceBinding("curve3", "");
                ForceBinding("curve4", "");

                start_stop_curves = true;
            }

        }


        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread and repeats every 350 ms
        /// until disabled.
        /// </summary>
        private void InitScadaTimer()
        {
            tmrScadaUnit = new Timer();
            tmrScadaUnit.Elapsed += OnTimedEvent;
            tmrScadaUnit.Interval = 350;
            tmrScadaUnit.Enabled = true;
        }


        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (start_stop_curves)
                UpdateScadaData(dev);
        }



        /// <summary>
        /// Each tick re-reads the slot addresses, samples every active channel at index
        /// max_value_var, rebuilds its path from indexes 0 to max_value_var, then moves the index
        /// on once for all channels.
        /// </summary>
        private void UpdateScadaData(LDeviceLorrotec dev)
        {

            if (dev != null)
            {

                // StartScada is given PageVars on every tick, so an address typed into a slot is
                // polled from the next tick on.
                dev.StartScada(PageVars);

                if (dev.is_active_1)
                {
                    string v1;
                    double v1calcul;

                    // The path string uses WPF path markup: "M" moves to the first point, and the
                    // points after it are joined by straight lines.
                    dev.chaine_var1 = "M ";

                    try
                    {
                        // The slot holds a variable number, not a value: a slot value of 12 gives
                        // the name V00012.
                        v1 = string.Format("V{0:D5}", System.Convert.ToUInt16(dev.Data["O00001"].Value));
                        // Maps min_graph to 400 and max_graph to 0, so larger readings are drawn
                        // higher. Example: max 100, min 20, ratio 1, reading 25 gives (100 - 25) *
                        // (400 / 80) = 375.
                        v1calcul = (dev.max_graph_int - ((System.Convert.ToDouble(dev.Data[v1].Value)) * dev.ratio1_double)) * (400d / (dev.max_graph_int - dev.min_graph_int));
                        if (v1calcul < 0)
                            v1calcul = 0;
                        else if (v1calcul > 400)
                            v1calcul = 400;

                        // Commas become dots because ToString follows the current culture, and a
                        // decimal comma would clash with the comma that separates x and y in the
                        // path markup. tab_file_var keeps the unscaled reading; only tab_stock_var
                        // feeds the drawn path.
                        dev.tab_file_var1[dev.max_value_var] = System.Convert.ToString(dev.Data[v1].Value).Replace(",", ".");
                        dev.tab_stock_var1[dev.max_value_var] = System.Convert.ToString(v1calcul).Replace(",", ".");

                    }
                    catch (Exception)
                    {
                        // A missing slot, a non-numeric value or an address above the UInt16 range
                        // all land here and record 0, which draws the point at the top edge (the
                        // max_graph level).
                        dev.tab_file_var1[dev.max_value_var] = "0";
                        dev.tab_stock_var1[dev.max_value_var] = "0";
                    }
                    for (int j = 0; j < dev.max_value_var; j++)
                    {
                        // Once the index has reached its cap of nb_points_graph_int - 1, each tick
                        // moves every stored y one slot left and drops the oldest, so the curve
                        // scrolls instead of growing.
                        if (dev.max_value_var == dev.nb_points_graph_int - 1)
                        {
                            dev.tab_stock_var1[j] = dev.tab_stock_var1[j + 1];
                        }

                        // Slots that were never written are drawn at y 0.
                        if (dev.tab_stock_var1[j] == null)
                            dev.tab_stock_var1[j] = "0";

                        // Points are spread evenly over 400 units: with 100 points each step is 4,
                        // so index 99 sits at x 396.
                        double posX = (400d / dev.nb_points_graph_int) * j;

                        string coord_y = posX.ToString();
                        coord_y = coord_y.Replace(",", ".");

                        dev.chaine_var1 += coord_y + ","+ dev.tab_stock_var1[j] + " ";

                    }

                    // The current sample is added last and without a trailing space, so the string
                    // ends on a complete x,y pair.
                    double posX1 = dev.max_value_var * (400d / dev.nb_points_graph_int);
                    string coord_y1 = posX1.ToString();
                    coord_y1 = coord_y1.Replace(",", ".");

                    dev.chaine_var1 += coord_y1 + "," + dev.tab_stock_var1[dev.max_value_var];

                    // A new binding reads chaine_var1 as it is now, even if the device raises no
                    // change notice for it.
                    ForceBinding("curve1", "chaine_var1");


                }

                // Same steps as channel 1, using slot O00002, ratio2_double and the var2 buffers.
                if (dev.is_active_2)
                {
                    string v2;
                    double v2calcul;

                    dev.chaine_var2 = "M ";

                    try
                    {
                        v2 = string.Format("V{0:D5}", System.Convert.ToUInt16(dev.Data["O00002"].Value));
                        v2calcul = (dev.max_graph_int - ((System.Convert.ToDouble(dev.Data[v2].Value)) * dev.ratio2_double)) * (400d / (dev.max_graph_int - dev.min_graph_int));
                        if (v2calcul < 0)
                            v2calcul = 0;
                        else if (v2calcul > 400)
                            v2calcul = 400;
                        dev.tab_file_var2[dev.max_value_var] = System.Convert.ToString(dev.Data[v2].Value).Replace(",", ".");

                        dev.tab_stock_var2[dev.max_value_var] = System.Convert.ToString(v2calcul).Replace(",", ".");
                    }
                    catch (Exception)
                    {
                        dev.tab_file_var2[dev.max_value_var] = "0";
                        dev.tab_stock_var2[dev.max_value_var] = "0";
                    }
                    for (int j = 0; j < dev.max_value_var; j++)
                    {
                        if (dev.max_value_var == dev.nb_points_graph_int - 1)
                        {
                            dev.tab_stock_var2[j] = dev.tab_stock_var2[j + 1];
                        }

                        if (dev.tab_stock_var2[j] == null)
                            dev.tab_stock_var2[j] = "0";

                        double posX = (400d / dev.nb_points_graph_int) * j;

                        string coord_y = posX.ToString();
                        coord_y = coord_y.Replace(",", ".");

                        dev.chaine_var2 += coord_y + "," + dev.tab_stock_var2[j] + " ";

                    }

                    double posX1 = dev.max_value_var * (400d / dev.nb_points_graph_int);
                    string coord_y1 = posX1.ToString();
                    coord_y1 = coord_y1.Replace(",", ".");

                    dev.chaine_var2 += coord_y1 + "," + dev.tab_stock_var2[dev.max_value_var];

                    ForceBinding("curve2", "chaine_var2");


                }

                // Same steps as channel 1, using slot O00003, ratio3_double and the var3 buffers.
                if (dev.is_active_3)
                {
                    dev.chaine_var3 = "M ";


                    string v3;
                    double v3calcul;


                    try
                    {
                        v3 = string.Format("V{0:D5}", System.Convert.ToUInt16(dev.Data["O00003"].Value));
                        v3calcul = (dev.max_graph_int - ((System.Convert.ToDouble(dev.Data[v3].Value)) * dev.ratio3_double)) * (400d / (dev.max_graph_int - dev.min_graph_int));
                        if (v3calcul < 0)
                            v3calcul = 0;
                        else if (v3calcul > 400)
                            v3calcul = 400;

                        dev.tab_file_var3[dev.max_value_var] = System.Convert.ToString(dev.Data[v3].Value).Replace(",", ".");
                        dev.tab_stock_var3[dev.max_value_var] = System.Convert.ToString(v3calcul).Replace(",", ".");
                    }
                    catch (Exception)
                    {
                        dev.tab_file_var3[dev.max_value_var] = "0";
                        dev.tab_stock_var3[dev.max_value_var] = "0";
                    }
                    for (int j = 0; j < dev.max_value_var; j++)
                    {
                        if (dev.max_value_var == dev.nb_points_graph_int - 1)
                        {
                            dev.tab_stock_var3[j] = dev.tab_stock_var3[j + 1];
                        }

                        if (dev.tab_stock_var3[j] == null)
                            dev.tab_stock_var3[j] = "0";

                        double posX = (400d / dev.nb_points_graph_int) * j;

                        string coord_y = posX.ToString();
                        coord_y = coord_y.Replace(",", ".");

                        dev.chaine_var3 += coord_y + "," + dev.tab_stock_var3[j] + " ";

                    }

                    double posX1 = dev.max_value_var * (400d / dev.nb_points_graph_int);
                    string coord_y1 = posX1.ToString();
                    coord_y1 = coord_y1.Replace(",", ".");

                    dev.chaine_var3 += coord_y1 + "," + dev.tab_stock_var3[dev.max_value_var];

                    ForceBinding("curve3", "chaine_var3");
                }

                // Same steps as channel 1, using slot O00004, ratio4_double and the var4 buffers.
                if (dev.is_active_4)
                {
                    dev.chaine_var4 = "M ";

                    string v4;
                    double v4calcul;


                    try
                    {
                        v4 = string.Format("V{0:D5}", System.Convert.ToUInt16(dev.Data["O00004"].Value));
                        v4calcul = (dev.max_graph_int - ((System.Convert.ToDouble(dev.Data[v4].Value)) * dev.ratio4_double)) * (400d / (dev.max_graph_int - dev.min_graph_int));
                        if (v4calcul < 0)
                            v4calcul = 0;
                        else if (v4calcul > 400)
                            v4calcul = 400;



                        dev.tab_file_var4[dev.max_value_var] = System.Convert.ToString(dev.Data[v4].Value).Replace(",", ".");
                        dev.tab_stock_var4[dev.max_value_var] = System.Convert.ToString(v4calcul).Replace(",", ".");
                    }
                    catch (Exception)
                    {
                        dev.tab_file_var4[dev.max_value_var] = "0";
                        dev.tab_stock_var4[dev.max_value_var] = "0";
                    }
                    for (int j = 0; j < dev.max_value_var; j++)
                    {
                        if (dev.max_value_var == dev.nb_points_graph_int - 1)
                        {
                            dev.tab_stock_var4[j] = dev.tab_stock_var4[j + 1];
                        }

                        if (dev.tab_stock_var4[j] == null)
                            dev.tab_stock_var4[j] = "0";

                        double posX = (400d / dev.nb_points_graph_int) * j;

                        string coord_y = posX.ToString();
                        coord_y = coord_y.Replace(",", ".");

                        dev.chaine_var4 += coord_y + "," + dev.tab_stock_var4[j] + " ";

                    }

                    double posX1 = dev.max_value_var * (400d / dev.nb_points_graph_int);
                    string coord_y1 = posX1.ToString();
                    coord_y1 = coord_y1.Replace(",", ".");

                    dev.chaine_var4 += coord_y1 + "," + dev.tab_stock_var4[dev.max_value_var];

                    ForceBinding("curve4", "chaine_var4");

                }

                // The index advances once per tick for all channels together, and only while at
                // least one is active; the cap keeps later writes on the last slot, where the
                // shift above makes the curve scroll.
                if (dev.is_active_1 || dev.is_active_2 || dev.is_active_3 || dev.is_active_4)
                {
                    dev.max_value_var++;
                    if (dev.max_value_var > (dev.nb_points_graph_int - 1))
                        dev.max_value_var = dev.nb_points_graph_int - 1;
                }

            }
        }




        /// <summary>
        /// Samples already stored were scaled with the old limits, so after the limits change the
        /// legend is bound again and drawing starts over from index 0.
        /// </summary>
        private void Min_Max_LostFocus(object sender, RoutedEventArgs e)
        {


            ForceBindingLabel("legende1", "max_graph");
            ForceBindingLabel("legende2", "moy_graph");
            ForceBindingLabel("legende3", "min_graph");
            dev.max_value_var = 0;
            ForceBinding("curve1", "");
            ForceBinding("curve2", "");
            ForceBinding("curve3", "");
            ForceBinding("curve4", "");

        }
        /// <summary>
        /// TextBox LostFocus
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
           
            // The text box Tag names the slot to change, such as O00001, and the text holds the
            // variable number for it.
            TextBox txt = sender as TextBox;
            if (txt == null || txt.Tag == null)
                return;

            string txtVar = txt.Text.Trim();
            if (txtVar.Length == 0)
                return;

            int addr = 0;
            try
            {
                // Text that does not parse as an int leaves both the slot and the binding
                // unchanged.
                addr = Convert.ToInt32(txtVar);
            }
            catch (Exception) { return; }

            // Example: " 0012 " is parsed to 12, shown again as "12", stored in the slot and bound
            // as V00012. A number above the UInt16 range is stored here, but later ticks cannot
            // convert it, so that channel records 0 and the slot is left out of PageVars.
            string varDst = string.Format("V{0:D5}", addr);

            txt.Text = addr.ToString();
            dev.Data[txt.Tag.ToString()].Value = addr;

            SetVarBinding(txt.Tag.ToString(), varDst);
        }

        /// <summary>
        /// TextBox GotFocus
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
                _oldVar = txt.Text;
        }
        /// <summary>
        /// Returns the four slot names O00001 to O00004 and puts into lValue a V name for each slot
        /// whose value converts to UInt16; any slot that fails to convert is skipped in lValue
        /// only.
        /// </summary>
        private List<string> GetPageVars(ref List<string> lValue)
        {
            LDeviceLorrotec dev = DataContext as LDeviceLorrotec;

            List<string> lName = new List<string>();
            lValue = new List<string>();

            for (int i = 1; i < 5; i++)
            {
                string s = string.Format("O{0:D5}", i);

                lName.Add(s);
                try {
                    lValue.Add(string.Format("V{0:D5}", Convert.ToUInt16(dev.Data[s].Value)));
                }
                catch(Exception) {}
            }

            return lName;
        }

        /// <summary>
        /// Set the specified var Label and Value
        /// </summary>
        private void SetVarBinding(string varName, string varDst)
        {
            // Binds the labels named after the slot (varName + "Value" and varName + "Label") to
            // the chosen variable through the Data indexer, for example
            // Data[V00012].ValueFormatted; a label that does not exist is skipped.
            Label lbl;

            lbl = FindName(varName + "Value") as Label;
            if (lbl != null)
            {
                Binding binding = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].ValueFormatted"),
                    Mode = BindingMode.OneWay,
                };

                lbl.SetBinding(ContentProperty, binding);
            }

            lbl = FindName(varName + "Label") as Label;
            if (lbl != null)
            {
                Binding binding = new Binding()
                {
                    Path = new PropertyPath("Data[" + varDst + "].Label"),
                    Mode = BindingMode.OneWay,
                };

                lbl.SetBinding(ContentProperty, binding);
            }
        }


        /// <summary>
        /// Runs through the dispatcher because UpdateScadaData calls it from the timer thread, and
        /// WPF elements may only be changed on their own thread; the binding is applied some time
        /// after the call returns.
        /// </summary>
        private void ForceBinding(string name_curve, string chaine_binding)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var conj = this.FindName(name_curve) as System.Windows.Shapes.Path;
                if (conj != null)
                {
                    Binding binding = new Binding()
                    {
                        Path = new PropertyPath(chaine_binding),
                        Mode = BindingMode.OneWay
                    };

                    conj.SetBinding(System.Windows.Shapes.Path.DataProperty, binding);
                }
            }));

        }

        /// <summary>
        /// Uses the same dispatcher route as ForceBinding, here for Label content.
        /// </summary>
        private void ForceBindingLabel(string name_label, string chaine_binding)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                var label = this.FindName(name_label) as Label;
                if (label != null)
                {
                    Binding binding = new Binding()
                    {
                        Path = new PropertyPath(chaine_binding),
                        Mode = BindingMode.OneWay
                    };

                    label.SetBinding(Label.ContentProperty, binding);

                }
            }));

        }


        /// <summary>
        /// Rebuilt on every read, so a slot changed in TextBox_LostFocus is used at the next timer
        /// tick.
        /// </summary>
        private List<string> PageVars
        {
            get
            {
                List<string> lPageOsc = new List<string>();
                // Filled before it is returned, since StartScada resolves the names at once. Slots
                // whose value does not convert are left out.
                for (int i = 1; i < 5; i++)
                {
                    string s = string.Format("O{0:D5}", i);
                    try
                    {
                        lPageOsc.Add(string.Format("V{0:D5}", Convert.ToUInt16(dev.Data[s].Value)));
                    }
                    catch (Exception) { }
                }

                return lPageOsc;
            }
        }

    }
}
