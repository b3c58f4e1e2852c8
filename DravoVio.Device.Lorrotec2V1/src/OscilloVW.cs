// ************************************************************
// Maj 14/11/2016 : Version MTU 3G
// Le graphe peut afficher maintenant 4 courbes
// ************************************************************
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Windows.Shapes;

namespace DravoVio.Device.Lorrotec2V1.View
{
    // ************************************************************
    // * Vue script de l'onglet Oscillo (OscilloVW)                *
    // ************************************************************

    public partial class OscilloVW : LViewLorrotec2
    {
        /// <summary>
        /// Constructeur initialisant les références de ioboxes.
        /// </summary>
        public OscilloVW()
        {
            this.InitializeComponent();
            // Deferred through the dispatcher, so the legend bindings are applied after
            // construction rather than immediately.
            this.ForceBindingLabel("legende1", "max_graph");
            this.ForceBindingLabel("legende2", "moy_graph");
            this.ForceBindingLabel("legende3", "min_graph");
            this.Loaded += new RoutedEventHandler(OscilloVW_Loaded);
            this.Unloaded += new RoutedEventHandler(OscilloVW_Unloaded);
            start_stop_curves = true;
        }
        #region Event Handlers
        // ------------------------------
        // Loaded WPF Event Handler.
        // fonction : écrasé 
        //            initialise les variables device.
        // ------------------------------
        private void OscilloVW_Loaded(object sender, RoutedEventArgs e)
        {
            dev = this.DataContext as LDeviceLorrotec2;
            // Loading always resumes refreshing, even if Stop was pressed before the tab was left.
            start_stop_curves = true;
            if (dev != null)
            {
                // Bind 'datacontext' to each textbox & label.
                List<String> listVP = new List<String>();
                // listVP can end up shorter than initCtrlList when a selector value fails to
                // convert, and the pairing is by position, so a failure shifts later rows onto the
                // wrong selector.
                List<String> initCtrlList = GetPageVars(ref listVP);
                for (int i = 0; i < listVP.Count; i++)
                    SetVarBinding(initCtrlList[i], listVP[i]);

                // Start Timer.
                this.InitScadaTimer();                                                              // Initialise le timer quand on a initialisé le device.
            }
            // Without a device there is nothing to reset.
            if (dev == null) return;
            dev.max_value_var = 0;                                                                  // la taille max a afficher sur la courbe.
            // All curves start inactive on every load, whatever the checkboxes show, until a box
            // is checked again.
            dev.is_active_1 = false;
            dev.is_active_2 = false;
            dev.is_active_3 = false;
            dev.is_active_4 = false;
            // on force la mise a jour du path.
            ForceBinding("curve1", "");
            ForceBinding("curve2", "");
            ForceBinding("curve3", "");
            ForceBinding("curve4", "");
        }

        // ------------------------------
        // Unloaded WPF Event Handler.
        // fonction : écrasé.
        //            termine l'onglet et stop le timer.
        // ------------------------------
        private void OscilloVW_Unloaded(object sender, RoutedEventArgs e)
        {
            if (tmrScadaUnit != null)
                tmrScadaUnit.Enabled = false;
        }

        // checkbox curve : variable active
        private void Checked1(object sender, RoutedEventArgs e)
        {
            // Checking any curve restarts every curve from the left edge so all four stay aligned
            // on the same index.
            dev.is_active_1 = true;
            dev.max_value_var = 0;
            // on force la mise a jour du path.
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
        // checkbox curve : variable Unactive
        private void UnChecked1(object sender, RoutedEventArgs e)
        {
            // Unchecking clears only its own curve but still resets the shared index, so the other
            // curves restart from the left.
            dev.is_active_1 = false;
            dev.max_value_var = 0;
            // on force la mise a jour du path.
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

        // Sauvegarde des courbes dans le fichier
        private void Save_curve_click(object sender, RoutedEventArgs e)
        {
            dev.HandleCommand("Save_curve", null);
        }
        // stop courbes
        private void Stop_refresh(object sender, RoutedEventArgs e)
        {
            // Only halts new samples; the timer keeps running and the curves keep their last
            // trace.
            start_stop_curves = false;
        }
        // redémarrage des courbes avec refresh a 0
        private void Start_refresh(object sender, RoutedEventArgs e)
        {
            // Start does nothing while running, so pressing it twice does not wipe the trace.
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

        #endregion

        #region Own Specific
        // Timer associé a cet onglet.
        private System.Timers.Timer tmrScadaUnit;

        // Device associé a cet onglet.
        private LDeviceLorrotec2 dev;

        // variable de sauvegarde du tmp pour contrôle des conditions d'erreur.
        private string _oldVar { get; set; }
        // valeur pour activer ou non la mise a jour des courbes
        private bool start_stop_curves = true;
        // Variable listant la suite des variables de cette page
        // O == variable de l'oscillo.
        private List<String> PageVars
        {
            get
            {
                // Each O0000n holds a variable number chosen in the selector boxes; the list sent
                // for polling is those numbers as text.
                return new List<String>()
                {
                    Convert.ToString(dev.Data["O00001"].Value),
                    Convert.ToString(dev.Data["O00002"].Value),
                    Convert.ToString(dev.Data["O00003"].Value),
                    Convert.ToString(dev.Data["O00004"].Value) 
                };
            }
        }

        // Initalise le timer.
        private void InitScadaTimer()
        {
            this.tmrScadaUnit = new System.Timers.Timer();
            this.tmrScadaUnit.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            // Samples every 350 ms on a thread-pool thread, so all UI changes from here must go
            // through ForceBinding.
            this.tmrScadaUnit.Interval = (Double)350; tmrScadaUnit.Enabled = true;
        }

        // Evènement sur mise a jour Timer Scada Unit
        // Appel UpdateScadaData
        private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e)
        { if (start_stop_curves) UpdateScadaData(dev); }

        // ------------------------------
        // Mise à jour des données en mode Scada.
        // On récupère juste le résultat de la demande:  COMM_TYPE_SCADA_ONE.
        // ------------------------------
        private void UpdateScadaData(LDeviceLorrotec2 dev)
        {
            // When the device is busy the whole tick is skipped, including the index advance, so
            // the trace pauses rather than drawing a gap.
            if (dev != null && !dev.bloc_device)                // On vérifie qu'on est pas en train de lire/écrire une var.
            {
                dev.DownloadData(Define.LCommType.SCADA_ONE, PageVars);

                // VARIABLE 1 : MAJ TRAME
                if (dev.is_active_1)
                {
                    // Each tick rebuilds the full path string from scratch, starting with a
                    // move-to.
                    dev.chaine_var1 = "M";
                    try
                    {
                        LVariableIF varInfor = dev.GetVarByNum(Convert.ToString(dev.Data["O00001"].Value));                                 // on retrouve le nom a partir de son numéro
                        // An unknown variable number returns from the whole method, so later
                        // curves are not drawn and the shared index does not advance this tick.
                        if (varInfor == null) return;
                        string name = varInfor.Name;
                        // Maps a value to a canvas Y coordinate, top being max. With max 100, min
                        // 0 and ratio 1, a value of 25 gives (100 - 25) * 400 / 100 = 300. max
                        // equal to min divides by zero.
                        double tmp = ((Convert.ToDouble(dev.max_graph_int) - (Convert.ToDouble(dev.Data[name].Value) * dev.ratio1_double)) * (400 / (Convert.ToDouble(dev.max_graph_int - dev.min_graph_int))));             // on multiplie la valeur de la variable par le ratio et on retranche par rapport au max de l'axe Y
                        // Clamped to the 400-pixel canvas height so out-of-range values sit on the
                        // edge.
                        if (tmp < 0) tmp = 0;
                        else
                            if (tmp > 400) tmp = 400;
                        // Decimal commas become points so the text stays parseable whatever the
                        // culture.
                        dev.tab_file_var1[dev.max_value_var] = Convert.ToString(dev.Data[name].Value).Replace(',', '.');                          // on stocke la valeur reel
                        dev.tab_stock_var1[dev.max_value_var] = Convert.ToString(tmp).Replace(',', '.');                                          // on stocke l'image de la valeur pour l'oscilloscope
                    }
                    catch (Exception)
                    {
                        // Any failure in reading or conversion records 0 rather than stopping the
                        // tick.
                        dev.tab_file_var1[dev.max_value_var] = "0";                                                                           // on stocke 0 si echec
                        dev.tab_stock_var1[dev.max_value_var] = "0";
                    }
                    // Once the buffer is full, every point shifts one slot left before drawing, so
                    // the newest sample stays at the right edge.
                    for (int i = 0; i < (dev.max_value_var); i++)                                                                           // cette boucle gère le défilement des valeurs pour l'effet de défilement sur les courbes.
                    {
                        // The full condition is tested on each point, so the shift happens only
                        // after the index has reached the last slot.
                        if (dev.max_value_var == (dev.nb_points_graph_int - 1))
                            dev.tab_stock_var1[i] = dev.tab_stock_var1[i + 1];
                        // Slots never written default to "0", which is the top of the canvas.
                        if (dev.tab_stock_var1[i] == null)
                            dev.tab_stock_var1[i] = "0";
                        // X step is 400 / nb_points_graph_int; with 100 points, point 10 is at x =
                        // 40.
                        double tmp1 = (400 / (Convert.ToDouble(dev.nb_points_graph_int))) * (Convert.ToDouble(i));
                        var temp1 = Convert.ToString(tmp1);
                        temp1 = temp1.Replace(',', '.');
                        // No separator before or between points apart from the comma in each pair;
                        // the result is parsed by the path geometry binding.
                        dev.chaine_var1 += temp1 + "," + dev.tab_stock_var1[i];                                                                        // on stock la valeur dans la trame qui va créer les curves
                    }
                    var temp2 = Convert.ToString((dev.max_value_var) * (400 / (Convert.ToDouble(dev.nb_points_graph_int))));
                    temp2 = temp2.Replace(',', '.');
                    // The newest sample is appended last, at the current index.
                    dev.chaine_var1 += temp2 + "," + dev.tab_stock_var1[dev.max_value_var];

                    // on demarre la mise a jour de la courbe en forçant la mise a jour du path.
                    ForceBinding("curve1", "chaine_var1");

                }
                // VARIABLE 2 : MAJ TRAME
                if (dev.is_active_2)
                {
                    dev.chaine_var2 = "M";
                    try
                    {

                        LVariableIF varInfor = dev.GetVarByNum(Convert.ToString(dev.Data["O00002"].Value));                                 // on retrouve le nom a partir de son numéro
                        if (varInfor == null) return;
                        string name = varInfor.Name;
                        double tmp = ((Convert.ToDouble(dev.max_graph_int) - (Convert.ToDouble(dev.Data[name].Value) * dev.ratio2_double)) * (400 / (Convert.ToDouble(dev.max_graph_int - dev.min_graph_int))));             // on multiplie la valeur de la variable par le ratio et on retranche par rapport au max de l'axe Y
                        if (tmp < 0) tmp = 0;
                        else
                            if (tmp > 400) tmp = 400;
                        dev.tab_file_var2[dev.max_value_var] = Convert.ToString(dev.Data[name].Value).Replace(',', '.');                          // on stocke la valeur reel
                        dev.tab_stock_var2[dev.max_value_var] = Convert.ToString(tmp).Replace(',', '.');                                          // on stocke l'image de la valeur pour l'oscilloscope
                    }
                    catch (Exception)
                    {
                        dev.tab_file_var2[dev.max_value_var] = "0";                                                                           // on stocke 0 si echec
                        dev.tab_stock_var2[dev.max_value_var] = "0";
                    }
                    for (int i = 0; i < (dev.max_value_var); i++)                                                                           // cette boucle gère le défilement des valeurs pour l'effet de défilement sur les courbes.
                    {
                        if (dev.max_value_var == (dev.nb_points_graph_int - 1))
                            dev.tab_stock_var2[i] = dev.tab_stock_var2[i + 1];
                        if (dev.tab_stock_var2[i] == null)
                            dev.tab_stock_var2[i] = "0";
                        double tmp1 = (400 / (Convert.ToDouble(dev.nb_points_graph_int))) * (Convert.ToDouble(i));
                        var temp1 = Convert.ToString(tmp1);
                        temp1 = temp1.Replace(',', '.');
                        dev.chaine_var2 += temp1 + "," + dev.tab_stock_var2[i];                                                                        // on stock la valeur dans la trame qui va créer les curves
                    }
                    var temp2 = Convert.ToString((dev.max_value_var) * (400 / (Convert.ToDouble(dev.nb_points_graph_int))));
                    temp2 = temp2.Replace(',', '.');
                    dev.chaine_var2 += temp2 + "," + dev.tab_stock_var2[dev.max_value_var];
                    // on demarre la mise a jour de la courbe en forçant la mise a jour du path.
                    ForceBinding("curve2", "chaine_var2");
                }
                // VARIABLE 3 : MAJ TRAME
                if (dev.is_active_3)
                {
                    dev.chaine_var3 = "M";
                    try
                    {

                        LVariableIF varInfor = dev.GetVarByNum(Convert.ToString(dev.Data["O00003"].Value));                                 // on retrouve le nom a partir de son numéro
                        if (varInfor == null) return;
                        string name = varInfor.Name;
                        double tmp = ((Convert.ToDouble(dev.max_graph_int) - (Convert.ToDouble(dev.Data[name].Value) * dev.ratio3_double)) * (400 / (Convert.ToDouble(dev.max_graph_int - dev.min_graph_int))));             // on multiplie la valeur de la variable par le ratio et on retranche par rapport au max de l'axe Y
                        if (tmp < 0) tmp = 0;
                        else
                            if (tmp > 400) tmp = 400;
                        dev.tab_file_var3[dev.max_value_var] = Convert.ToString(dev.Data[name].Value).Replace(',', '.');                          // on stocke la valeur reel
                        dev.tab_stock_var3[dev.max_value_var] = Convert.ToString(tmp).Replace(',', '.');                                          // on stocke l'image de la valeur pour l'oscilloscope
                    }
                    catch (Exception)
                    {
                        dev.tab_file_var3[dev.max_value_var] = "0";                                                                           // on stocke 0 si echec
                        dev.tab_stock_var3[dev.max_value_var] = "0";
                    }
                    for (int i = 0; i < (dev.max_value_var); i++)                                                                           // cette boucle gère le défilement des valeurs pour l'effet de défilement sur les courbes.
                    {
                        if (dev.max_value_var == (dev.nb_points_graph_int - 1))
                            dev.tab_stock_var3[i] = dev.tab_stock_var3[i + 1];
                        if (dev.tab_stock_var3[i] == null)
                            dev.tab_stock_var3[i] = "0";
                        double tmp1 = (400 / (Convert.ToDouble(dev.nb_points_graph_int))) * (Convert.ToDouble(i));
                        var temp1 = Convert.ToString(tmp1);
                        temp1 = temp1.Replace(',', '.');
                        dev.chaine_var3 += temp1 + "," + dev.tab_stock_var3[i];                                                                        // on stock la valeur dans la trame qui va créer les curves
                    }
                    var temp2 = Convert.ToString((dev.max_value_var) * (400 / (Convert.ToDouble(dev.nb_points_graph_int))));
                    temp2 = temp2.Replace(',', '.');
                    dev.chaine_var3 += temp2 + "," + dev.tab_stock_var3[dev.max_value_var];
                    // on demarre la mise a jour de la courbe en forçant la mise a jour du path.
                    ForceBinding("curve3", "chaine_var3");
                }
                // VARIABLE 4 : MAJ TRAME
                if (dev.is_active_4)
                {
                    dev.chaine_var4 = "M";
                    try
                    {

                        LVariableIF varInfor = dev.GetVarByNum(Convert.ToString(dev.Data["O00004"].Value));                                 // on retrouve le nom a partir de son numéro
                        if (varInfor == null) return;
                        string name = varInfor.Name;
                        double tmp = ((Convert.ToDouble(dev.max_graph_int) - (Convert.ToDouble(dev.Data[name].Value) * dev.ratio4_double)) * (400 / (Convert.ToDouble(dev.max_graph_int - dev.min_graph_int))));             // on multiplie la valeur de la variable par le ratio et on retranche par rapport au max de l'axe Y
                        if (tmp < 0) tmp = 0;
                        else
                            if (tmp > 400) tmp = 400;
                        dev.tab_file_var4[dev.max_value_var] = Convert.ToString(dev.Data[name].Value).Replace(',', '.');                          // on stocke la valeur reel
                        dev.tab_stock_var4[dev.max_value_var] = Convert.ToString(tmp).Replace(',', '.');                                          // on stocke l'image de la valeur pour l'oscilloscope
                    }
                    catch (Exception)
                    {
                        dev.tab_file_var4[dev.max_value_var] = "0";                                                                           // on stocke 0 si echec
                        dev.tab_stock_var4[dev.max_value_var] = "0";
                    }
                    for (int i = 0; i < (dev.max_value_var); i++)                                                                           // cette boucle gère le défilement des valeurs pour l'effet de défilement sur les courbes.
                    {
                        if (dev.max_value_var == (dev.nb_points_graph_int - 1))
                            dev.tab_stock_var4[i] = dev.tab_stock_var4[i + 1];
                        if (dev.tab_stock_var4[i] == null)
                            dev.tab_stock_var4[i] = "0";
                        double tmp1 = (400 / (Convert.ToDouble(dev.nb_points_graph_int))) * (Convert.ToDouble(i));
                        var temp1 = Convert.ToString(tmp1);
                        temp1 = temp1.Replace(',', '.');
                        dev.chaine_var4 += temp1 + "," + dev.tab_stock_var4[i];                                                                        // on stock la valeur dans la trame qui va créer les curves
                    }
                    var temp2 = Convert.ToString((dev.max_value_var) * (400 / (Convert.ToDouble(dev.nb_points_graph_int))));
                    temp2 = temp2.Replace(',', '.');
                    dev.chaine_var4 += temp2 + "," + dev.tab_stock_var4[dev.max_value_var];
                    // on demarre la mise a jour de la courbe en forçant la mise a jour du path.
                    ForceBinding("curve4", "chaine_var4");
                }                
                // The index advances once per tick, shared by all four curves, and only while at
                // least one is active.
                if (dev.is_active_1 || dev.is_active_2 || dev.is_active_3 || dev.is_active_4)
                {
                    // The index is capped at the last slot; from then on each tick scrolls the
                    // curves instead of growing them.
                    if (++dev.max_value_var >= (dev.nb_points_graph_int - 1))                                                                   // on gère l'index max de la tab_stock_var : quand on arrive à la fin on effectue le décalage.
                        dev.max_value_var = dev.nb_points_graph_int - 1;
                }
            }
        }
        #region event
        // ------------------------------
        // update des labels avec LostFocus Event Handler.
        // ------------------------------
        private void Min_Max_LostFocus(object sender, RoutedEventArgs e)
        {
            // Re-applied after the limits change so the legends show the new max, mean and min.
            this.ForceBindingLabel("legende1", "max_graph");
            this.ForceBindingLabel("legende2", "moy_graph");
            this.ForceBindingLabel("legende3", "min_graph");
            // The Y scale changed, so every curve is redrawn from the start with the new mapping.
            dev.max_value_var = 0;
            // on force la mise a jour du path.
            ForceBinding("curve1", "");
            ForceBinding("curve2", "");
            ForceBinding("curve3", "");
            ForceBinding("curve4", "");
        }
        // ------------------------------
        // GotFocus, LostFocus WPF Event Handler.
        // fonction : rafraichi les données
        // 
        // ------------------------------
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox; if (txt == null) return;
            if (txt.Tag == null) return;
            // Empty input leaves the selector and its binding unchanged.
            string txtValue = txt.Text.Trim(); if (txtValue.Length == 0) return;

            int num = 0;
            try
            {
                // Non-numeric input returns here, leaving the typed text in the box; the previous
                // value is not put back.
                num = Convert.ToInt32(txtValue);

                // check if varnum is in database. if not return.
                num = CheckVarInfor(num);
            }
            catch (Exception) { return; }

            LVariableIF varInfor = dev.GetVarByNum(Convert.ToString(num));                                 // on retrouve le nom a partir de son numéro
            if (varInfor == null) return;
            string name = varInfor.Name;

            txt.Text = num.ToString();
            // Stores the number as the selector value so the next poll uses it.
            dev.Data[txt.Tag.ToString()].Value = num;
            // The label pair is rebound to the variable's name from GetVarByNum, not to a
            // formatted number.
            SetVarBinding(txt.Tag.ToString(), name);
        }

        // Pour savoir ancienne valeur en cas d'erreur
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
                _oldVar = txt.Text;
        }
        #endregion

        #region Binding
        // fabrique la liste des num ab, cd etc pour le 1er bx
        private List<String> GetPageVars(ref List<String> lValue)
        {
            LDeviceLorrotec2 dev = this.DataContext as LDeviceLorrotec2;
            List<String> initCtrlList = new List<string>();

            lValue = new List<string>();                                        // liste des variables AB,CD

            // Builds four selector names, O00001 to O00004.
            for (int i = 1; i < 5; i++)
            {
                string tmp = String.Format("O{0:D5}", i);                     // liste des variables O00** pour le bindinglist
                initCtrlList.Add(tmp);

                try
                {
                    // les 4 variables
                    lValue.Add(String.Format("V{0:D5}", Convert.ToUInt16(dev.Data[tmp].Value)));
                }
                catch (Exception) { }
            }
            return initCtrlList;
        }
        // bind les labels avec le nom exacte
        void SetVarBinding(string varName, string varDst)
        {
            // Looks up controls named selector + "Value" and selector + "Label"; renaming them in
            // the markup silently drops the binding.
            Label lbl = FindName(varName + "Value") as Label;
            if (lbl != null)
            {
                Binding b = new Binding();
                b.Path = new PropertyPath("Data[" + varDst + "].ValueFormatted");
                b.Mode = BindingMode.OneWay;
                lbl.SetBinding(Label.ContentProperty, b);
            }

            lbl = FindName(varName + "Label") as Label;
            if (lbl != null)
            {
                Binding b = new Binding();
                b.Path = new PropertyPath("Data[" + varDst + "].Label");
                b.Mode = BindingMode.OneWay;
                lbl.SetBinding(Label.ContentProperty, b);
            }
        }

        // Bind curve.        
        private void ForceBinding(string name_curve, string chaine_binding)
        {
            // Deferred to the UI thread because the timer calls this from a worker thread; curve
            // updates therefore land after this method returns, in call order.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate // on rafraichi l'ui depuis un autre thread
           {
               Path curve = this.FindName(name_curve) as Path;
               if (curve != null)
               {
                   Binding b = new Binding();
                   b.Path = new PropertyPath(chaine_binding);
                   b.Mode = BindingMode.OneWay;
                   curve.SetBinding(Path.DataProperty, b);
               }
           }));
        }
        // bind label
        private void ForceBindingLabel(string name_label, string chaine_binding)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate // on rafraichi l'ui depuis un autre thread, pour eviter le crash a cause de timer tick
            {
                Label label = this.FindName(name_label) as Label;
                if (label != null)
                {
                    Binding b = new Binding();
                    b.Path = new PropertyPath(chaine_binding);
                    b.Mode = BindingMode.OneWay;
                    label.SetBinding(Label.ContentProperty, b);
                }
            }));
        }
        #endregion
        #region Control validation [Still in props as Helper] 

        // check l'existance du numéro de variable dans la base.
        private int CheckVarInfor(int var)
        {
            LVariableIF varInfor = dev.GetVarByNum(Convert.ToString(var));
            // Returns the previous text as the fallback; if that text is not a number the
            // conversion throws, which the caller catches.
            if (varInfor == null) return Convert.ToInt32(_oldVar);
            return var;
        }

        #endregion
        #endregion
    }
}
