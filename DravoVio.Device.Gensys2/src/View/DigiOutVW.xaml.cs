/*
 * Code-behind for a WPF page that shows a Gensys2 device's digital outputs and relays and builds a
 * printable table of the same settings. On load, the page takes its device from the DataContext
 * and calls MAJProtectionsOutputsFunctions on it. The function combo boxes share open and close
 * handlers that remember the current item and put it back when the item with value -1 is picked.
 * Each combo also keeps its own last non-null value and restores it when the selection becomes
 * null. When a label text box loses focus empty, a default label is rebuilt from the output's
 * function code; otherwise unsupported characters are replaced.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
  /// <summary>
  /// Logique d'interaction pour DigiOutVW.xaml
  /// </summary>
  public partial class DigiOutVW : LViewGensys2
  {
    private LDeviceGensys2 dev;

    public DigiOutVW()
    {
      InitializeComponent();
      this.Loaded += DigiOutVW_Loaded;
    }

    #region VARIABLES POUR PAGE DE VUE
    /// <summary>
    /// Variable keys this page uses, exposed through PageVars.
    /// </summary>
    private static List<string> _pageVars = new List<string> {
      "V1436", "V1437", "V1438", "V1260", "V1261", "V1262", "V1439", "V1440", "V1263", "V1264",
      "V1989", "V1916", "L2020", "L2021", "L2022", "L2023", "L2024","L2913", "L2914"
    };

    public static List<string> PageVars {
      get { return _pageVars; }
    }

    /// <summary>
    /// Print rows for outputs 1 to 5, three per output in the order V202x, V126x, V143x.
    /// GetPrintView prints them in exactly this order.
    /// </summary>
    private static List<string> _group1 = new List<string> {
      "V2020", "V1260", "V1436", "V2021", "V1261", "V1437", "V2022", "V1262", "V1438", "V2023", "V1263", "V1439", "V2024", "V1264", "V1440"
    };
    /// <summary>
    /// Print rows for the two relays: V2913 with V1989, and V2914 with V1916. CtrlIOLbl_LostFocus
    /// uses the same pairing for relays 6 and 7.
    /// </summary>
    private static List<string> _group2 = new List<string> {
      "V2913", "V1989", "V2914", "V1916"
    };

    /// <summary>
    /// Returns null for a null device. Section header rows pass only three values, so their Unit
    /// cell stays empty; each parameter row fills all four columns.
    /// </summary>
    public static DataTable GetPrintView(LDeviceGensys2 d)
    {
      if (d == null) return null;
      DataTable ret = new DataTable();
      ret.Columns.Add("Name", Type.GetType("System.String"));
      ret.Columns.Add("Display", Type.GetType("System.String"));
      ret.Columns.Add("Value", Type.GetType("System.String"));
      ret.Columns.Add("Unit", Type.GetType("System.String"));
      ret.Rows.Add(new object[] { d.Lang["Digital outputs/relays"].Value, "h", "" });
      ret.Rows.Add(new object[] { d.Lang["Digital outputs"].Value, "", "" });
      LVarParameter v;
      foreach (string s in _group1) {
        v = d.Data[s] as LVarParameter;
        ret.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
      }
      ret.Rows.Add(new object[] { d.Lang["Relays"].Value, "", "" });
      foreach (string s in _group2) {
        v = d.Data[s] as LVarParameter;
        ret.Rows.Add(new object[] { v.Name, v.Label, v.ValueFormatted, v.Unit.Label });
      }
      return ret;
    }
    #endregion  
    
    void DigiOutVW_Loaded(object sender, RoutedEventArgs e)
    {
      dev = DataContext as LDeviceGensys2;
      dev.MAJProtectionsOutputsFunctions();
		}
		
		/// <summary>
		/// Shared by every combo box wired to these handlers. It is set when a dropdown opens and
		/// read when it closes.
		/// </summary>
		int CBCurrentValue;
		private void FCT_IO_DropDownOpened(object sender, EventArgs e)
		{
			ComboBox r = sender as ComboBox;
      if (r == null) return;
      LItem s = r.SelectedItem as LItem;      
      if(s==null) return;   
			CBCurrentValue=s.Value;
		}
		
		
    private void FCT_IO_DropDownClosed(object sender, EventArgs e)
    {
      dev = DataContext as LDeviceGensys2;      
			ComboBox r = sender as ComboBox;
      if (r == null) return;
      LItem s = r.SelectedItem as LItem;      
      if (s == null) return;      
      
			if(CBCurrentValue==s.Value) return;

			// The -1 item is not kept. For example, if the dropdown opened on 3 and -1 is chosen,
			// the selection goes back to 3.
			if (s.Value==-1) {
        	r.SelectedValue=CBCurrentValue;
        	return;
			}
    }

    private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
    {
      dev = DataContext as LDeviceGensys2;
      TextBox t = sender as TextBox;
      if (t == null) return;
      // An empty label is not stored as typed; a default is rebuilt instead.
      if (t.Text.Length == 0) {
        // The output number follows the first seven characters of the control name. A name with a
        // seven-character prefix ending in "3" gives i = 3.
        int i = Convert.ToInt16(t.Name.Substring(7));
        string v = null;
        if(i <= 5){
          // Outputs 1 to 5 map to V2020 to V2024. For example, i = 3 gives V2022.
          v = "V" + Convert.ToString(2020 + i - 1);     
        }else if(i == 6){
          v = "V" + Convert.ToString(2913);  
        }else if(i == 7){
          v = "V" + Convert.ToString(2914);  
        }
        
        int vv = 0;       
        if(i <= 5){
        	// The function code for output i is read from V1260 + i - 1. For example, i = 3 reads
        	// V1262.
        	vv = Convert.ToInt32(dev.Data["V" + Convert.ToString(1260 + i - 1)].Value);   
        }else if(i == 6){
          vv = Convert.ToInt32(dev.Data["V" + Convert.ToString(1989)].Value);  
        }else if(i == 7){
          vv = Convert.ToInt32(dev.Data["V" + Convert.ToString(1916)].Value);  
        } 
         
        // Codes 0 and 1 give a generic label such as "Output C3". Any other code copies the label
        // of the parameter it names, padded to four digits, so code 85 reads V0085.
        if (vv == 0 || vv == 1) {
          if(i <= 5){
          	dev.Data[v].Label = dev.Lang["Output C"].Value + i;
          	}else if(i == 6){
          	dev.Data[v].Label = dev.Lang["Relay A1"].Value;  
          	}else if(i == 7){
          	dev.Data[v].Label = dev.Lang["Relay A2"].Value;  
          } 
          }else {
          	LVarParameter p = dev.Data[String.Format("V{0:D4}", vv)] as LVarParameter;
          	dev.Data[v].Label = p.Label;                
        } 
      }else {
        // Each character outside the allowed set becomes '?', so "é1" becomes "?1".
        t.Text = Regex.Replace(t.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;=\\[\\]\\^_\\x20]", "?");
      }     
    }   

    /// <summary>
    /// A null selection is put back to the last non-null value; any other selection becomes the new
    /// remembered value. The other six handlers below work the same way for their own combo.
    /// </summary>
    private void FCT_IO1_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO1_oldValue;
        return;
      }
      FCT_IO1_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    private void FCT_IO2_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO2_oldValue;
        return;
      }
      FCT_IO2_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    private void FCT_IO3_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO3_oldValue;
        return;
      }
      FCT_IO3_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    private void FCT_IO4_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO4_oldValue;
        return;
      }
      FCT_IO4_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    private void FCT_IO5_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO5_oldValue;
        return;
      }
      FCT_IO5_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    private void FCT_IO6_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO6_oldValue;
        return;
      }
      FCT_IO6_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    private void FCT_IO7_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox t = sender as ComboBox;
      if (t.SelectedValue == null) {
        t.SelectedValue = FCT_IO7_oldValue;
        return;
      }
      FCT_IO7_oldValue = Convert.ToInt32(t.SelectedValue);
    }

    /// <summary>
    /// One remembered value per combo box, starting at 0 until a selection is stored.
    /// </summary>
    int FCT_IO1_oldValue;
    int FCT_IO2_oldValue;
    int FCT_IO3_oldValue;
    int FCT_IO4_oldValue;
    int FCT_IO5_oldValue;
    int FCT_IO6_oldValue;
    int FCT_IO7_oldValue;

  }
}
