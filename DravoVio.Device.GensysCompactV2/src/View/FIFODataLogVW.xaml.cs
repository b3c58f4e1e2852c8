/*
 * Drives a WPF page that configures ten logger slots on a Gensys Compact device, each slot made of
 * a variable number (D1_LOGn) and an interval (D1_LOGn_INTERVAL), plus the D1_LOGONOFF flag. The
 * static PageVars and GetPrintView list and tabulate those same variables for callers outside the
 * view. Once the page has loaded, InitTimersEnabled sets each slot's on/off combo and timer
 * controls from its stored interval. Later combo changes re-enable or disable those controls, and
 * turning a slot off zeroes its interval. Leaving a numeric box relabels its slot with the
 * resolved variable's label, and the erase button sends a one-shot erase flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Media;
using DravoVio;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV2;
using DravoVio.Device.GensysCompactV2.Define;
using DravoVio.Widget;
using DravoVio.Util;


namespace DravoVio.Device.GensysCompactV2.View
{
	public partial class FIFODataLogVW : LViewGensysCompact
	{
		/// <summary>
		/// Reassigned from DataContext by NUD_LostFocus and CmdEraseLog_Click; the other methods
		/// read DataContext into a local instead.
		/// </summary>
		private LDeviceGensysCompact dev;

		public FIFODataLogVW()
		{
			this.InitializeComponent();


			// Timer state is set on Loaded rather than here because FindChild walks the visual
			// tree, which is only populated once the control has loaded.
			this.Loaded += FIFODataLogVW_Loaded;
			CmdEraseLog.Click += CmdEraseLog_Click;
		}

		private void FIFODataLogVW_Loaded(object sender, RoutedEventArgs e)
		{			
            InitTimersEnabled();
		}

		/// <summary>
		/// Returns 21 names: the value and interval for each of slots 1 to 10 (slot 3 gives
		/// "D1_LOG3" and "D1_LOG3_INTERVAL"), then "D1_LOGONOFF". As a side effect, any slot whose
		/// stored number does not resolve to a device variable is reset to 0.
		/// </summary>
		public static List<string> PageVars(LDeviceGensysCompact d)
		{
			List<string> l = new List<string>();
			LVariableIF v;

			for (int i = 1; i <= 10; i++)
			{
				l.Add(String.Format("D1_LOG{0}", Convert.ToString(i)));
				l.Add(String.Format("D1_LOG{0}_INTERVAL", Convert.ToString(i)));

				// The slot's stored value is converted to a string and used as the variable number
				// to look up.
				v = d.GetVarByNum((Convert.ToString(d.Data[String.Format("D1_LOG{0}", Convert.ToString(i))].Value)));

				if (v == null)
				{
					d.Data[String.Format("D1_LOG{0}", Convert.ToString(i))].Value = 0;
				}
			}
			l.Add("D1_LOGONOFF");

			return l;
		}

		/// <summary>
		/// Works in three stages. An unresolved number marks the slot "n: (?)", a resolved value of
		/// 0 is also marked "(?)", and any other value shows "n:" followed by the variable's label.
		/// Any exception in the lookup, including a missing device in DataContext, returns without
		/// touching the label.
		/// </summary>
		private void NUD_LostFocus(Object sender, RoutedEventArgs e)
		{
			dev = this.DataContext as LDeviceGensysCompact;
			LVariableIF varp;

			LNumericUpDown nud = sender as LNumericUpDown;
			if (nud == null) return;			
			{				
				try
				{
                    varp = dev.GetVarByNum( Convert.ToString(nud.Value));
                    
                    if (varp == null)
					{						
                        // The box's Name picks the label, and names other than LOG1 to LOG10
                        // change nothing.
                        switch (nud.Name)
						{						
							case "LOG1":
								Lbl_LOG1.Content = "1: (?)";
								break;
							case "LOG2":
								Lbl_LOG2.Content = "2: (?)";
								break;
							case "LOG3":
								Lbl_LOG3.Content = "3: (?)";
								break;
							case "LOG4":
								Lbl_LOG4.Content = "4: (?)";
								break;
							case "LOG5":
								Lbl_LOG5.Content = "5: (?)";
								break;
							case "LOG6":
								Lbl_LOG6.Content = "6: (?)";
								break;
							case "LOG7":
								Lbl_LOG7.Content = "7: (?)";
								break;
							case "LOG8":
								Lbl_LOG8.Content = "8: (?)";
								break;
							case "LOG9":
								Lbl_LOG9.Content = "9: (?)";
								break;
							case "LOG10":
								Lbl_LOG10.Content = "10: (?)";
								break;
							default:
								break;
						}
						return;
					}
				}
				catch (Exception ex)
				{					
					return;
				}

				// Zero counts as "no variable" even when GetVarByNum resolved it.
				switch (nud.Name)
				{
					case "LOG1":
						if (nud.Value == 0)
						{
							Lbl_LOG1.Content = "1: (?)";
							return;
						}
						break;
					case "LOG2":
						if (nud.Value == 0)
						{
							Lbl_LOG2.Content = "2: (?)";
							return;
						}
						break;
					case "LOG3":
						if (nud.Value == 0)
						{
							Lbl_LOG3.Content = "3: (?)";
							return;
						}
						break;
					case "LOG4":
						if (nud.Value == 0)
						{
							Lbl_LOG4.Content = "4: (?)";
							return;
						}
						break;
					case "LOG5":
						if (nud.Value == 0)
						{
							Lbl_LOG5.Content = "5: (?)";
							return;
						}
						break;
					case "LOG6":
						if (nud.Value == 0)
						{
							Lbl_LOG6.Content = "6: (?)";
							return;
						}
						break;
					case "LOG7":
						if (nud.Value == 0)
						{
							Lbl_LOG7.Content = "7: (?)";
							return;
						}
						break;
					case "LOG8":
						if (nud.Value == 0)
						{
							Lbl_LOG8.Content = "8: (?)";
							return;
						}
						break;
					case "LOG9":
						if (nud.Value == 0)
						{
							Lbl_LOG9.Content = "9: (?)";
							return;
						}
						break;
					case "LOG10":
						if (nud.Value == 0)
						{
							Lbl_LOG10.Content = "10: (?)";
							return;
						}
						break;
					default:
						break;
				}

				// No space follows the colon here, unlike the "(?)" text.
				switch (nud.Name)
				{
					case "LOG1":
						Lbl_LOG1.Content = "1:" + varp.Label;
						break;
					case "LOG2":
						Lbl_LOG2.Content = "2:" + varp.Label;
						break;
					case "LOG3":
						Lbl_LOG3.Content = "3:" + varp.Label;
						break;
					case "LOG4":
						Lbl_LOG4.Content = "4:" + varp.Label;
						break;
					case "LOG5":
						Lbl_LOG5.Content = "5:" + varp.Label;
						break;
					case "LOG6":
						Lbl_LOG6.Content = "6:" + varp.Label;
						break;
					case "LOG7":
						Lbl_LOG7.Content = "7:" + varp.Label;
						break;
					case "LOG8":
						Lbl_LOG8.Content = "8:" + varp.Label;
						break;
					case "LOG9":
						Lbl_LOG9.Content = "9:" + varp.Label;
						break;
					case "LOG10":
						Lbl_LOG10.Content = "10:" + varp.Label;
						break;
					default:
						break;
				}
					
			}
		}

		/// <summary>
		/// Sets the erase flag to 1 and uploads only that variable with WRITECONFIG. It then blocks
		/// the calling thread for 100 ms. Finally it puts the flag back to 0 in the local data
		/// only, with no second upload.
		/// </summary>
		private void CmdEraseLog_Click(Object sender, EventArgs e)
		{
			dev = this.DataContext as LDeviceGensysCompact;
			if (dev == null) return;

			dev.Data["D1_ERASE_ARCHIVAGE"].Value = 1;
			dev.UploadData(LCommType.WRITECONFIG, new List<string>() { "D1_ERASE_ARCHIVAGE" });
			Thread.Sleep(100);
			dev.Data["D1_ERASE_ARCHIVAGE"].Value = 0;
		}

		/// <summary>
		/// Builds a four-column table of 12 rows: a header row with the localized "Logger" text and
		/// "h" in the Display column, one row per slot 1 to 10, then the on/off row. Returns null
		/// when no device is given.
		/// </summary>
		public static DataTable GetPrintView(LDeviceGensysCompact d)
		{
			if (d == null) return null;

			DataTable dt = new DataTable();
			dt.Columns.Add("Name", System.Type.GetType("System.String"));
			dt.Columns.Add("Display", System.Type.GetType("System.String"));
			dt.Columns.Add("Value", System.Type.GetType("System.String"));
			dt.Columns.Add("Unit", System.Type.GetType("System.String"));
			dt.Rows.Add(new object[] { d.Lang["Logger"].Value, "h", "", "" });
			for (int i = 1; i <= 10; i++)
			{				
				LVarParameter v = d.Data["D1_LOG" + Convert.ToString(i)] as LVarParameter;
				dt.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });			
			}

			LVarParameter vd = d.Data["D1_LOGONOFF"] as LVarParameter;
			dt.Rows.Add(new object[] { vd.Num, vd.Label, vd.ValueFormatted, vd.Unit.Label });

			return dt;
		}		

		/// <summary>
		/// For each slot, an interval of 0 disables the timer display and numeric box and selects
		/// combo index 0. Any other interval enables them and selects index 1.
		/// </summary>
		private void InitTimersEnabled()
        {
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact; 

            for (int i = 1; i <= 10; i++)
            {
                // The stored interval is read through Convert.ToInt16, so any nonzero value counts
                // as on.
                if (Convert.ToInt16(dev.Data[String.Format("D1_LOG{0}_INTERVAL", i)].Value) == 0)
                {
                    FindChild<Control>(LoggerGrid, "TimerLog" + i + "_DSP").IsEnabled = false;
                    FindChild<Control>(LoggerGrid, "TimerLog" + i + "_NUD").IsEnabled = false;
                    (FindChild<ComboBox>(LoggerGrid, "CB_Log" + i)).SelectedIndex = 0;
                }
                else
                {
                    FindChild<Control>(LoggerGrid, "TimerLog" + i + "_DSP").IsEnabled = true;
                    FindChild<Control>(LoggerGrid, "TimerLog" + i + "_NUD").IsEnabled = true;
                    (FindChild<ComboBox>(LoggerGrid, "CB_Log" + i)).SelectedIndex = 1;
                }
            }
        }

		private void CBLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null) return;
            if (combo.SelectedValue == null) return;

            // The slot number is everything after the first 'g' in the combo's name. "CB_Log7"
            // gives IndexOf 5, so the substring starts at 6 with length 1, yielding "7".
            // "CB_Log10" yields "10".
            string strLogNum = combo.Name.Substring(combo.Name.IndexOf('g') + 1, combo.Name.Length - combo.Name.IndexOf('g') - 1);
            LDeviceGensysCompact dev = this.DataContext as LDeviceGensysCompact; 
            // 0 means off and 1 means on, and other values fall through with no change.
            int logOnOff = Convert.ToInt16(combo.SelectedValue);
			switch (logOnOff)
            {
				case 0:
					FindChild<Control>(LoggerGrid, "TimerLog" + strLogNum + "_DSP").IsEnabled = false;
					FindChild<Control>(LoggerGrid, "TimerLog" + strLogNum + "_NUD").IsEnabled = false;
					// Turning a slot off stores a 0 interval. Turning it back on does not restore
					// the old value, so the interval stays 0 until the user sets it.
					dev.Data["D1_LOG" + strLogNum + "_INTERVAL"].Value = 0;
					break;
				case 1:
					FindChild<Control>(LoggerGrid, "TimerLog" + strLogNum + "_DSP").IsEnabled = true;
					FindChild<Control>(LoggerGrid, "TimerLog" + strLogNum + "_NUD").IsEnabled = true;
					break;
				default:
					break;
			}
        }


        /// <summary>
        /// Depth-first search of the visual tree. It returns the first element of type T whose Name
        /// equals childName, or the first T found at all when childName is null or empty, and null
        /// if none matches. Elements of other types are searched into recursively.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {
            // A null parent ends that branch, so the caller gets null rather than an exception.
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                var childType = child as T;
                if (childType == null)
                {

                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // A T with the wrong name is still searched into, since a matching element
                        // may be nested inside it.
                        foundChild = FindChild<T>(child, childName);
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }

            }

            return foundChild;
        }
		
	}
}
