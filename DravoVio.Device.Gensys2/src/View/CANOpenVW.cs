/*
 * Displays the CANopen settings page of a Gensys2 device and keeps it consistent. Five chained
 * rows, ID1 to ID5, each have an identifier and four counts (NB_IN, NB_OUT, NB_AIN, NB_AOUT). A
 * row is editable only while the row before it has a nonzero identifier and at least one positive
 * count. Each ValueChanged handler takes the device from DataContext into the shared dev field,
 * reloads its control from a V41xx device variable and then enables or clears later rows. Count
 * handlers also turn the matching MsgMax label red or black from the device's IsMaxCANOpen checks,
 * and the ID1 count handlers first call the device's MAJCANopen methods. The static GetPrintView
 * needs no view instance and picks the V41xx list or the older list according to IsGSoftv5.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using DravoVio;
using DravoVio.Device;
using DravoVio.Widget;
using DravoVio.Device.Gensys2;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Cette classe contient la logique d'affichage des parametres de la page "CANOpen".
    /// </summary>
    public partial class CANOpenVW : LViewGensys2
    {
        #region Attributs
        /// <summary>
        /// Device variable names in row order. V4140 is the ID1 identifier and V4141–V4144 are its
        /// four counts, in the order NB_IN, NB_OUT, NB_AIN, NB_AOUT. Each later row starts five
        /// names on, so ID3 is V4150 with counts V4151–V4154, and ID5 is V4160 with V4161–V4164.
        /// The handlers below read V4140 through V4160, and GetPrintView prints all 25 names.
        /// </summary>
        private static List<string> _pageVars = new List<string>() { "V4140", "V4141", "V4142", "V4143", "V4144", "V4145", "V4146", "V4147", "V4148", "V4149", "V4150", "V4151", "V4152", "V4153", "V4154", "V4155", "V4156", "V4157", "V4158", "V4159", "V4160", "V4161", "V4162", "V4163", "V4164" };

        /// <summary>
        /// Names printed instead when the device is not IsGSoftv5: V1603 first, then V1518–V1595,
        /// then V1875–V1892, which makes 97 entries in that order. No handler in this class reads
        /// them, so they only affect the printed table.
        /// </summary>
        private static List<string> _pageVarsOldConfig = new List<string>() { "V1603", "V1518", "V1519", "V1520", "V1521", "V1522", "V1523", "V1524", "V1525", "V1526", "V1527", "V1528", "V1529", "V1530", "V1531", "V1532", "V1533", "V1534", "V1535", "V1536", "V1537", "V1538", "V1539", "V1540", "V1541", "V1542", "V1543", "V1544", "V1545", "V1546", "V1547", "V1548", "V1549", "V1550", "V1551", "V1552", "V1553", "V1554", "V1555", "V1556", "V1557", "V1558", "V1559", "V1560", "V1561", "V1562", "V1563", "V1564", "V1565", "V1566", "V1567", "V1568", "V1569", "V1570", "V1571", "V1572", "V1573", "V1574", "V1575", "V1576", "V1577", "V1578", "V1579", "V1580", "V1581", "V1582", "V1583", "V1584", "V1585", "V1586", "V1587", "V1588", "V1589", "V1590", "V1591", "V1592", "V1593", "V1594", "V1595", "V1875", "V1876", "V1877", "V1878", "V1879", "V1880", "V1881", "V1882", "V1883", "V1884", "V1885", "V1886", "V1887", "V1888", "V1889", "V1890", "V1891", "V1892" };
        #endregion

        #region Constructeurs
        /// <summary>
        /// Constructeur par defaut de la vue "CANOpen".
        /// </summary>
        public CANOpenVW()
            : base()
        {
            // Creates the controls declared in the view's markup (the ID rows, their count fields
            // and the MsgMax labels), which every handler below refers to by name.
            InitializeComponent();
        }
        #endregion

        #region Proprietes

        /// <summary>
        /// Récupérer la liste les variables (params) affichè dans la page courante.
        /// </summary>
        public static List<string> PageVars
        {
            // Returns the shared static list itself, not a copy, so a caller that adds or removes
            // names changes what GetPrintView prints for every IsGSoftv5 device.
            get { return _pageVars; }
        }

        /// <summary>
        /// Récupérer la liste les variables (params) affichè dans la page courante (ancienne config).
        /// </summary>
        public static List<string> PageVarsOldConfig
        {
            // Returns the shared static list itself, so any change a caller makes also changes
            // what GetPrintView prints for every device that is not IsGSoftv5.
            get { return _pageVarsOldConfig; }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Constructeur impression
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPrintView(LDeviceGensys2 d)
        {
            // Builds a printable table of four string columns: two title rows, then one row per
            // page variable. A null device yields null rather than an empty table, so callers must
            // check for null before using the result.
            if (d == null)
                return null;

            DataTable tb = new DataTable();
            LVarParameter var;

            // The rows below add values by position, so the columns must stay in the order Name,
            // Display, Value, Unit. All four are typed System.String.
            tb.Columns.Add("Name", Type.GetType("System.String"));
            tb.Columns.Add("Display", Type.GetType("System.String"));
            tb.Columns.Add("Value", Type.GetType("System.String"));
            tb.Columns.Add("Unit", Type.GetType("System.String"));

            // Two title rows, both with the localized CANopen text as Name. The first has "h" in
            // Display and the second an empty Display. Each row passes three values for four
            // columns, so Unit keeps the column default, which is DBNull.
            tb.Rows.Add(new object[] { d.Lang["CANopen"].Value, "h", "" });
            tb.Rows.Add(new object[] { d.Lang["CANopen"].Value, "", "" });

            // IsGSoftv5 alone selects the list. True prints the 25 V41xx parameters; false prints
            // the 97 older names. Both branches build identical row layouts.
            if (d.IsGSoftv5)
            {
                foreach (string varName in _pageVars)
                {
                    // Each name must resolve in d.Data to an LVarParameter. If the as-cast yields
                    // null, var.Name on the next line throws NullReferenceException, and a null
                    // Unit fails the same way.
                    var = (d.Data[varName] as LVarParameter);
                    // Name, label, formatted value and unit label are added in the same order as
                    // the columns defined above.
                    tb.Rows.Add(new object[] { var.Name, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }
            else
            {
                foreach (string varName in _pageVarsOldConfig)
                {
                    // Same per-row layout as the IsGSoftv5 branch, applied to the older names in
                    // list order.
                    var = (d.Data[varName] as LVarParameter);
                    tb.Rows.Add(new object[] { var.Name, var.Label, var.ValueFormatted, var.Unit.Label });
                }
            }

            return tb;
        }

        /// <summary>
        /// Device last taken from DataContext. Every handler reassigns it on entry, so it carries
        /// no state from one call to the next. If DataContext is not an LDeviceGensys2, the as-cast
        /// leaves it null and the handler's first use of dev throws.
        /// </summary>
        private LDeviceGensys2 dev;

        /// <summary>
        /// Handles a change of the ID1 identifier, the head of the chain. It reloads the control
        /// from V4140. A zero clears and disables the ID1 counts and every later row, identifiers
        /// included. A positive value only unlocks the four ID1 counts and leaves ID2 onward as
        /// they were.
        /// </summary>
        private void ID1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID1.Value = Convert.ToDouble(dev.Data["V4140"].Value);
            //arrêt par défaut
            if(ID1.Value == 0)
            {
                // Zero: each ID1 count is disabled and set to 0, then rows ID2 to ID5 get the same
                // treatment. This way no later row keeps a value while ID1 is unset.
                ID1_NB_IN.IsEnabled = false;
                ID1_NB_IN.Value = 0;
                ID1_NB_OUT.IsEnabled = false;
                ID1_NB_OUT.Value = 0;
                ID1_NB_AIN.IsEnabled = false;
                ID1_NB_AIN.Value = 0;
                ID1_NB_AOUT.IsEnabled= false;
                ID1_NB_AOUT.Value = 0;
                
                // Later rows are cleared directly here rather than through their own handlers'
                // conditions, so the whole tail drops to 0 in this one call.
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID2_NB_AIN.IsEnabled = false;
                ID2_NB_AIN.Value = 0;
                ID2_NB_AOUT.IsEnabled = false;
                ID2_NB_AOUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if(ID1.Value > 0)
            {
                // Positive: only ID1's counts become editable; ID2 stays disabled until one of
                // these counts becomes positive. A negative value matches neither branch and
                // leaves every control unchanged.
                ID1_NB_IN.IsEnabled = true;
                ID1_NB_OUT.IsEnabled = true;
                ID1_NB_AIN.IsEnabled = true;
                ID1_NB_AOUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the ID1 NB_IN count. The four ID1 count handlers are the only ones that call
        /// MAJCANopenJ1939Protocol and MAJCANopenFaultOutputFunction. They then recolor their
        /// MsgMax label, reload the control from the device and apply the chain rule to ID2–ID5.
        /// </summary>
        private void ID1_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // These device calls run before IsMaxCANOpenDIReached, so the check sees whatever they
            // changed on the device.
            dev.MAJCANopenJ1939Protocol();
            dev.MAJCANopenFaultOutputFunction();
            // Red when the device reports the DI maximum reached, black otherwise. The NB_IN
            // handler of every row recolors this same MsgMaxDI label, so it shows the result of
            // whichever of them ran last.
            if (dev.IsMaxCANOpenDIReached())
            {
                MsgMaxDI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDI.Foreground = Brushes.Black;
            }

            // The displayed count is replaced by V4141 before the zero test, so the test uses the
            // device's number for NB_IN. The other three ID1 counts are read as currently shown.
            ID1_NB_IN.Value = Convert.ToDouble(dev.Data["V4141"].Value);
            //arrêt par défaut
            if (ID1_NB_IN.Value == 0 && ID1_NB_OUT.Value == 0 && ID1_NB_AIN.Value == 0 && ID1_NB_AOUT.Value == 0)
            {
                // When all four ID1 counts are 0, rows ID2–ID5 are disabled and zeroed, because a
                // row needs at least one positive count before the next row can be used.
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID2_NB_AIN.IsEnabled = false;
                ID2_NB_AIN.Value = 0;
                ID2_NB_AOUT.IsEnabled = false;
                ID2_NB_AOUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID1_NB_IN.Value > 0)
            {
                // Only this handler's own count decides enabling. Example: NB_IN 0 and NB_OUT 3
                // fails the all-zero test, but 0 is not above 0, so this call leaves ID2 as it is.
                // The NB_OUT handler is the one that enables ID2.
                ID2.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID1 NB_OUT handler, following the same order as the NB_IN one: device updates, MsgMaxDO
        /// from IsMaxCANOpenDOReached, reload from V4142, then the chain rule on ID2–ID5.
        /// </summary>
        private void ID1_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJCANopenJ1939Protocol();
            dev.MAJCANopenFaultOutputFunction();
            if (dev.IsMaxCANOpenDOReached())
            {
                MsgMaxDO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDO.Foreground = Brushes.Black;
            }
            // V4142 is the second ID1 count. It is reloaded before the all-zero test, which uses
            // this value together with the other three ID1 controls.
            ID1_NB_OUT.Value = Convert.ToDouble(dev.Data["V4142"].Value);
            //arrêt par défaut
            if (ID1_NB_IN.Value == 0 && ID1_NB_OUT.Value == 0 && ID1_NB_AIN.Value == 0 && ID1_NB_AOUT.Value == 0)
            {
                // Example: NB_OUT set back to 0 while NB_IN, NB_AIN and NB_AOUT are already 0
                // clears ID2 to ID5, even if ID2 held a nonzero identifier.
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID2_NB_AIN.IsEnabled = false;
                ID2_NB_AIN.Value = 0;
                ID2_NB_AOUT.IsEnabled = false;
                ID2_NB_AOUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID1_NB_OUT.Value > 0)
            {
                // Enables only the ID2 identifier. ID2's own counts stay disabled until
                // ID2_ValueChanged sees a positive identifier.
                ID2.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID1 NB_AIN handler: MAJCANopen device updates, MsgMaxAI from IsMaxCANOpenAIReached,
        /// reload from V4143, then the chain rule on ID2–ID5.
        /// </summary>
        private void ID1_NB_AIN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJCANopenJ1939Protocol();
            dev.MAJCANopenFaultOutputFunction();
            if (dev.IsMaxCANOpenAIReached())
            {
                MsgMaxAI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAI.Foreground = Brushes.Black;
            }
            // V4143 is the third name of the ID1 block, matching the NB_IN, NB_OUT, NB_AIN,
            // NB_AOUT order used throughout the page list.
            ID1_NB_AIN.Value = Convert.ToDouble(dev.Data["V4143"].Value);
            //arrêt par défaut
            if (ID1_NB_IN.Value == 0 && ID1_NB_OUT.Value == 0 && ID1_NB_AIN.Value == 0 && ID1_NB_AOUT.Value == 0)
            {
                // All four ID1 count handlers use the same all-zero test, so whether ID2–ID5 get
                // cleared depends only on the four values, not on which count changed.
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID2_NB_AIN.IsEnabled = false;
                ID2_NB_AIN.Value = 0;
                ID2_NB_AOUT.IsEnabled = false;
                ID2_NB_AOUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID1_NB_AIN.Value > 0)
            {
                // A positive NB_AIN alone is enough to enable ID2, just as a positive value in any
                // other ID1 count would be.
                ID2.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID1 NB_AOUT handler, in the same order, using MsgMaxAO, IsMaxCANOpenAOReached and V4144.
        /// </summary>
        private void ID1_NB_AOUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            dev.MAJCANopenJ1939Protocol();
            dev.MAJCANopenFaultOutputFunction();
            if (dev.IsMaxCANOpenAOReached())
            {
                MsgMaxAO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAO.Foreground = Brushes.Black;
            }
            // V4144 is the last ID1 count; the next name, V4145, is the ID2 identifier.
            ID1_NB_AOUT.Value = Convert.ToDouble(dev.Data["V4144"].Value);
            //arrêt par défaut
            if (ID1_NB_IN.Value == 0 && ID1_NB_OUT.Value == 0 && ID1_NB_AIN.Value == 0 && ID1_NB_AOUT.Value == 0)
            {
                // Clearing the tail here gives the same result as from the other ID1 count
                // handlers whenever the four values end up all zero.
                ID2.IsEnabled = false;
                ID2.Value = 0;
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID2_NB_AIN.IsEnabled = false;
                ID2_NB_AIN.Value = 0;
                ID2_NB_AOUT.IsEnabled = false;
                ID2_NB_AOUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID1_NB_AOUT.Value > 0)
            {
                // Enables the ID2 identifier only; ID2's counts still wait for a positive ID2
                // value.
                ID2.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the ID2 identifier and mirrors the ID1 handler one row down. It reloads from
        /// V4145. A zero clears the ID2 counts and rows ID3–ID5, while a positive value unlocks the
        /// ID2 counts. ID1 is never touched from here.
        /// </summary>
        private void ID2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // A null device value converts to 0 and clears the tail in the same way an explicit 0
            // does.
            ID2.Value = Convert.ToDouble(dev.Data["V4145"].Value);
            //arrêt par défaut
            if (ID2.Value == 0)
            {
                // Zero: ID2's own counts are cleared along with ID3–ID5, so ID3 stays disabled
                // until an ID2 count becomes positive again.
                ID2_NB_IN.IsEnabled = false;
                ID2_NB_IN.Value = 0;
                ID2_NB_OUT.IsEnabled = false;
                ID2_NB_OUT.Value = 0;
                ID2_NB_AIN.IsEnabled = false;
                ID2_NB_AIN.Value = 0;
                ID2_NB_AOUT.IsEnabled = false;
                ID2_NB_AOUT.Value = 0;

                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID2.Value > 0)
            {
                // Positive: the four ID2 counts become editable, while ID3 keeps its state until
                // one of them is positive.
                ID2_NB_IN.IsEnabled = true;
                ID2_NB_OUT.IsEnabled = true;
                ID2_NB_AIN.IsEnabled = true;
                ID2_NB_AOUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID2 NB_IN handler. Unlike the ID1 count handlers, it makes no MAJCANopen calls and
        /// reloads from V4146 before updating MsgMaxDI. It then applies the chain rule to ID3–ID5.
        /// </summary>
        private void ID2_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // Reading the device value first means the control already shows V4146 when the max
            // check recolors the label.
            ID2_NB_IN.Value = Convert.ToDouble(dev.Data["V4146"].Value);
            if (dev.IsMaxCANOpenDIReached())
            {
                MsgMaxDI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDI.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID2_NB_IN.Value == 0 && ID2_NB_OUT.Value == 0 && ID2_NB_AIN.Value == 0 && ID2_NB_AOUT.Value == 0)
            {
                // When all four ID2 counts are 0, ID3–ID5 are cleared, while ID2's own identifier
                // and ID1 are kept.
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID2_NB_IN.Value > 0)
            {
                // Enables only the ID3 identifier. Example: NB_IN 2 with the other ID2 counts at 0
                // fails the all-zero test, and 2 > 0, so ID3 becomes editable.
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID2 NB_OUT handler: reload from V4147, MsgMaxDO update from IsMaxCANOpenDOReached, then
        /// the chain rule on ID3–ID5.
        /// </summary>
        private void ID2_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID2_NB_OUT.Value = Convert.ToDouble(dev.Data["V4147"].Value);
            if (dev.IsMaxCANOpenDOReached())
            {
                MsgMaxDO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDO.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID2_NB_IN.Value == 0 && ID2_NB_OUT.Value == 0 && ID2_NB_AIN.Value == 0 && ID2_NB_AOUT.Value == 0)
            {
                // The all-zero test reads the other ID2 counts from their controls, not from
                // V4146, V4148 or V4149.
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID2_NB_OUT.Value > 0)
            {
                // Enables the ID3 identifier only; the ID3 counts follow once ID3_ValueChanged
                // sees a positive value.
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID2 NB_AIN handler: reload from V4148, MsgMaxAI update from IsMaxCANOpenAIReached, then
        /// the chain rule on ID3–ID5.
        /// </summary>
        private void ID2_NB_AIN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID2_NB_AIN.Value = Convert.ToDouble(dev.Data["V4148"].Value);
            if (dev.IsMaxCANOpenAIReached())
            {
                MsgMaxAI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAI.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID2_NB_IN.Value == 0 && ID2_NB_OUT.Value == 0 && ID2_NB_AIN.Value == 0 && ID2_NB_AOUT.Value == 0)
            {
                // This is the same clearing that ID2_ValueChanged does for a zero identifier,
                // except that ID2's own counts are left alone.
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID2_NB_AIN.Value > 0)
            {
                // A positive NB_AIN is enough on its own to unlock the ID3 identifier.
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID2 NB_AOUT handler: reload from V4149, MsgMaxAO update from IsMaxCANOpenAOReached, then
        /// the chain rule on ID3–ID5.
        /// </summary>
        private void ID2_NB_AOUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID2_NB_AOUT.Value = Convert.ToDouble(dev.Data["V4149"].Value);
            if (dev.IsMaxCANOpenAOReached())
            {
                MsgMaxAO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAO.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID2_NB_IN.Value == 0 && ID2_NB_OUT.Value == 0 && ID2_NB_AIN.Value == 0 && ID2_NB_AOUT.Value == 0)
            {
                // Rows ID3, ID4 and ID5 are each disabled and zeroed, identifier first and then
                // its four counts.
                ID3.IsEnabled = false;
                ID3.Value = 0;
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID2_NB_AOUT.Value > 0)
            {
                // Enables the ID3 identifier only.
                ID3.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the ID3 identifier, two rows down. It reloads from V4150. A zero clears the ID3
        /// counts and rows ID4–ID5, while a positive value unlocks the ID3 counts.
        /// </summary>
        private void ID3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // V4150 sits ten names after V4140, which is the five-name offset times two rows.
            ID3.Value = Convert.ToDouble(dev.Data["V4150"].Value);
            //arrêt par défaut
            if (ID3.Value == 0)
            {
                // Only ID3 and later rows change; ID1 and ID2 keep their values and enabled state.
                ID3_NB_IN.IsEnabled = false;
                ID3_NB_IN.Value = 0;
                ID3_NB_OUT.IsEnabled = false;
                ID3_NB_OUT.Value = 0;
                ID3_NB_AIN.IsEnabled = false;
                ID3_NB_AIN.Value = 0;
                ID3_NB_AOUT.IsEnabled = false;
                ID3_NB_AOUT.Value = 0;

                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID3.Value > 0)
            {
                // Positive: the ID3 counts become editable, and ID4 waits for one of them to be
                // positive.
                ID3_NB_IN.IsEnabled = true;
                ID3_NB_OUT.IsEnabled = true;
                ID3_NB_AIN.IsEnabled = true;
                ID3_NB_AOUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID3 NB_IN handler: reload from V4151, MsgMaxDI update, then the chain rule on ID4–ID5.
        /// </summary>
        private void ID3_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID3_NB_IN.Value = Convert.ToDouble(dev.Data["V4151"].Value);
            if (dev.IsMaxCANOpenDIReached())
            {
                MsgMaxDI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDI.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID3_NB_IN.Value == 0 && ID3_NB_OUT.Value == 0 && ID3_NB_AIN.Value == 0 && ID3_NB_AOUT.Value == 0)
            {
                // When all four ID3 counts are 0, ID4 and ID5 are disabled and zeroed.
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID3_NB_IN.Value > 0)
            {
                // Enables the ID4 identifier only.
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID3 NB_OUT handler: reload from V4152, MsgMaxDO update, then the chain rule on ID4–ID5.
        /// </summary>
        private void ID3_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID3_NB_OUT.Value = Convert.ToDouble(dev.Data["V4152"].Value);
            if (dev.IsMaxCANOpenDOReached())
            {
                MsgMaxDO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDO.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID3_NB_IN.Value == 0 && ID3_NB_OUT.Value == 0 && ID3_NB_AIN.Value == 0 && ID3_NB_AOUT.Value == 0)
            {
                // The test reads the other ID3 counts as displayed; if all four are 0, ID4 and ID5
                // are cleared.
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID3_NB_OUT.Value > 0)
            {
                // A positive NB_OUT enables the ID4 identifier, even when the other ID3 counts are
                // 0.
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID3 NB_AIN handler: reload from V4153, MsgMaxAI update, then the chain rule on ID4–ID5.
        /// </summary>
        private void ID3_NB_AIN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID3_NB_AIN.Value = Convert.ToDouble(dev.Data["V4153"].Value);
            if (dev.IsMaxCANOpenAIReached())
            {
                MsgMaxAI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAI.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID3_NB_IN.Value == 0 && ID3_NB_OUT.Value == 0 && ID3_NB_AIN.Value == 0 && ID3_NB_AOUT.Value == 0)
            {
                // ID4 and ID5 are cleared together, so ID5 can never keep values once ID4 is reset
                // from here.
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID3_NB_AIN.Value > 0)
            {
                // Enables the ID4 identifier only.
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID3 NB_AOUT handler: reload from V4154, MsgMaxAO update, then the chain rule on ID4–ID5.
        /// </summary>
        private void ID3_NB_AOUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID3_NB_AOUT.Value = Convert.ToDouble(dev.Data["V4154"].Value);
            if (dev.IsMaxCANOpenAOReached())
            {
                MsgMaxAO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAO.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID3_NB_IN.Value == 0 && ID3_NB_OUT.Value == 0 && ID3_NB_AIN.Value == 0 && ID3_NB_AOUT.Value == 0)
            {
                // All four ID3 counts at 0 clears ID4 and ID5, as in the other ID3 count handlers.
                ID4.IsEnabled = false;
                ID4.Value = 0;
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID3_NB_AOUT.Value > 0)
            {
                // Enables the ID4 identifier only.
                ID4.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the ID4 identifier. It reloads from V4155. A zero clears the ID4 counts and the
        /// ID5 row, while a positive value unlocks the ID4 counts.
        /// </summary>
        private void ID4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            // V4155 is fifteen names after V4140, the start of the fourth five-name block.
            ID4.Value = Convert.ToDouble(dev.Data["V4155"].Value);
            //arrêt par défaut
            if (ID4.Value == 0)
            {
                // Zero: the ID4 counts are cleared first, then ID5's identifier and counts.
                ID4_NB_IN.IsEnabled = false;
                ID4_NB_IN.Value = 0;
                ID4_NB_OUT.IsEnabled = false;
                ID4_NB_OUT.Value = 0;
                ID4_NB_AIN.IsEnabled = false;
                ID4_NB_AIN.Value = 0;
                ID4_NB_AOUT.IsEnabled = false;
                ID4_NB_AOUT.Value = 0;

                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID4.Value > 0)
            {
                // Positive: the four ID4 counts become editable, and ID5 waits for one of them to
                // be positive.
                ID4_NB_IN.IsEnabled = true;
                ID4_NB_OUT.IsEnabled = true;
                ID4_NB_AIN.IsEnabled = true;
                ID4_NB_AOUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID4 NB_IN handler: reload from V4156, MsgMaxDI update, then the chain rule applied to
        /// ID5 alone.
        /// </summary>
        private void ID4_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID4_NB_IN.Value = Convert.ToDouble(dev.Data["V4156"].Value);
            if (dev.IsMaxCANOpenDIReached())
            {
                MsgMaxDI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDI.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID4_NB_IN.Value == 0 && ID4_NB_OUT.Value == 0 && ID4_NB_AIN.Value == 0 && ID4_NB_AOUT.Value == 0)
            {
                // When all four ID4 counts are 0, only the ID5 row is cleared, since it is the
                // last row after ID4.
                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID4_NB_IN.Value > 0)
            {
                // ID5 is the last identifier, so this is the last row that a count can enable.
                ID5.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID4 NB_OUT handler: reload from V4157, MsgMaxDO update, then the chain rule on ID5.
        /// </summary>
        private void ID4_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID4_NB_OUT.Value = Convert.ToDouble(dev.Data["V4157"].Value);
            if (dev.IsMaxCANOpenDOReached())
            {
                MsgMaxDO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDO.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID4_NB_IN.Value == 0 && ID4_NB_OUT.Value == 0 && ID4_NB_AIN.Value == 0 && ID4_NB_AOUT.Value == 0)
            {
                // The all-zero test over the displayed ID4 counts decides whether ID5 is cleared.
                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID4_NB_OUT.Value > 0)
            {
                // Enables the ID5 identifier only.
                ID5.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID4 NB_AIN handler: reload from V4158, MsgMaxAI update, then the chain rule on ID5.
        /// </summary>
        private void ID4_NB_AIN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID4_NB_AIN.Value = Convert.ToDouble(dev.Data["V4158"].Value);
            if (dev.IsMaxCANOpenAIReached())
            {
                MsgMaxAI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAI.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID4_NB_IN.Value == 0 && ID4_NB_OUT.Value == 0 && ID4_NB_AIN.Value == 0 && ID4_NB_AOUT.Value == 0)
            {
                // ID5's identifier and four counts are disabled and set to 0.
                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID4_NB_AIN.Value > 0)
            {
                // Enables the ID5 identifier only.
                ID5.IsEnabled = true;
            }
        }

        /// <summary>
        /// ID4 NB_AOUT handler: reload from V4159, MsgMaxAO update, then the chain rule on ID5.
        /// </summary>
        private void ID4_NB_AOUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID4_NB_AOUT.Value = Convert.ToDouble(dev.Data["V4159"].Value);
            if (dev.IsMaxCANOpenAOReached())
            {
                MsgMaxAO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAO.Foreground = Brushes.Black;
            }
            //arrêt par défaut
            if (ID4_NB_IN.Value == 0 && ID4_NB_OUT.Value == 0 && ID4_NB_AIN.Value == 0 && ID4_NB_AOUT.Value == 0)
            {
                // With all four ID4 counts at 0, ID5 is cleared as in the other ID4 count
                // handlers.
                ID5.IsEnabled = false;
                ID5.Value = 0;
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID4_NB_AOUT.Value > 0)
            {
                // Enables the ID5 identifier only.
                ID5.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the ID5 identifier, the end of the chain. It reloads the control from V4160, and
        /// a zero disables and clears the four ID5 counts.
        /// </summary>
        private void ID5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            ID5.Value = Convert.ToDouble(dev.Data["V4160"].Value);
            //arrêt par défaut
            if (ID5.Value == 0)
            {
                // Only ID5's own counts are affected; no later row exists to clear.
                ID5_NB_IN.IsEnabled = false;
                ID5_NB_IN.Value = 0;
                ID5_NB_OUT.IsEnabled = false;
                ID5_NB_OUT.Value = 0;
                ID5_NB_AIN.IsEnabled = false;
                ID5_NB_AIN.Value = 0;
                ID5_NB_AOUT.IsEnabled = false;
                ID5_NB_AOUT.Value = 0;
            }
            else if (ID4.Value > 0)
            {
                ID5_NB_IN.IsEnabled = true;
                ID5_NB_OUT.IsEnabled = true;
                ID5_NB_AIN.IsEnabled = true;
                ID5_NB_AOUT.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only recolors MsgMaxDI from IsMaxCANOpenDIReached. No row follows ID5, so there is
        /// nothing to enable or clear.
        /// </summary>
        private void ID5_NB_IN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            if (dev.IsMaxCANOpenDIReached())
            {
                MsgMaxDI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDI.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Only recolors MsgMaxDO from IsMaxCANOpenDOReached; no later row depends on this count.
        /// </summary>
        private void ID5_NB_OUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            if (dev.IsMaxCANOpenDOReached())
            {
                MsgMaxDO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxDO.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Only recolors MsgMaxAI from IsMaxCANOpenAIReached; no later row depends on this count.
        /// </summary>
        private void ID5_NB_AIN_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            if (dev.IsMaxCANOpenAIReached())
            {
                MsgMaxAI.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAI.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Only recolors MsgMaxAO from IsMaxCANOpenAOReached; no later row depends on this count.
        /// </summary>
        private void ID5_NB_AOUT_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            dev = this.DataContext as LDeviceGensys2;
            if (dev.IsMaxCANOpenAOReached())
            {
                MsgMaxAO.Foreground = Brushes.Red;
            }
            else
            {
                MsgMaxAO.Foreground = Brushes.Black;
            }
        }
        #endregion
    }
}
