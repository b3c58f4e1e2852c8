/*
 * Edits nine digital inputs and three control settings on a device taken from DataContext, reading
 * and writing entries through its Data collection by name. Each input's function combo box
 * remembers its last non-null value in a per-input field, so a selection that turns null is rolled
 * back. The FCT_IO drop-downs record the value when opened and, when closed on a new choice,
 * relabel the matching D1_INPUTn entry. Label text boxes rebuild that same label when emptied and
 * filter characters otherwise. Two preset buttons rewrite all nine inputs after confirmation,
 * while static helpers list the page variables and build a print table in _pageVars order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Device;

namespace DravoVio.Device.Lorrotec2V1.View
{
  public partial class DigiInVW : LViewLorrotec2
  {
    /// <summary>
    /// Value of the FCT_IO drop-down at the moment it opened; DropDownClosed compares against it,
    /// so Opened must run first. One field serves every drop-down because only one can be open at a
    /// time.
    /// </summary>
    private int CBCurrentValue;

    /// <summary>
    /// Last non-null function value per input, used by the matching SelectionChanged handler to
    /// undo a null selection and kept in step by the preset buttons.
    /// </summary>
    private int D1_DIJ1_FUNCTION_oldValue;
    private int D1_DIJ2_FUNCTION_oldValue;
    private int D1_DIJ3_FUNCTION_oldValue;
    private int D1_DIJ4_FUNCTION_oldValue;
    private int D1_DIJ5_FUNCTION_oldValue;
    private int D1_DIJ6_FUNCTION_oldValue;
    private int D1_DIJ7_FUNCTION_oldValue;
    private int D1_DIJ8_FUNCTION_oldValue;
    private int D1_DIJ9_FUNCTION_oldValue;

    public DigiInVW()
    {
      InitializeComponent();
    }



    /// <summary>
    /// Each of the three control-setting combo boxes ends in the same MAJLorrotecControl call on
    /// the device data, so any of them changing has the same effect.
    /// </summary>
    private void D1_LORROTEC_ACTIVATION_CONFIG_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
      LDataLorrotec2 data = dev.Data as LDataLorrotec2;
      data.MAJLorrotecControl();
    }

    private void D1_LESTAGE_CONFIG_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
      LDataLorrotec2 data = dev.Data as LDataLorrotec2;
      data.MAJLorrotecControl();
    }

    private void D1_CTRL_MAINS_BREAKER_CONFIG_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
      LDataLorrotec2 data = dev.Data as LDataLorrotec2;
      data.MAJLorrotecControl();
    }

    /// <summary>
    /// Captures the selection before the user picks, so the close handler can tell whether anything
    /// changed and where to revert to.
    /// </summary>
    private void FCT_IO_DropDownOpened(object sender, EventArgs e)
    {
      ComboBox ctrl = sender as ComboBox;
      if (ctrl == null)
        return;

      // A combo box with no LItem selected leaves CBCurrentValue at its previous value.
      LItem item = ctrl.SelectedItem as LItem;
      if (item == null)
        return;

      CBCurrentValue = item.Value;
    }

    /// <summary>
    /// On close, applies the chosen function to the input's label: an unchanged choice does
    /// nothing, -1 reverts the selection, 0 restores the generic label, and any other value copies
    /// the label of the parameter with that number.
    /// </summary>
    private void FCT_IO_DropDownClosed(object sender, EventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;

      ComboBox ctrl = sender as ComboBox;
      if (ctrl == null)
        return;

      LItem item = ctrl.SelectedItem as LItem;
      if (item == null)
        return;

      // Closing without picking a different item leaves the label untouched, including any text
      // the user typed.
      if (CBCurrentValue == item.Value)
        return;

      // Items with value -1 are refused: the selection is put back to the value recorded at open.
      if (item.Value == -1)
      {
        ctrl.SelectedValue = CBCurrentValue;
        return;
      }

      // The control name after its first six characters must be the input number; a suffix of "3"
      // gives 3 and targets D1_DIJ3_FUNCTION and D1_INPUT3. A non-numeric suffix makes
      // Convert.ToInt16 throw a FormatException.
      int numIO = Convert.ToInt16(ctrl.Name.Substring(6));
      string sNumIO = Convert.ToString(numIO);

      int currentValueFonctionIO = Convert.ToInt32(dev.Data["D1_DIJ" + sNumIO + "_FUNCTION"].Value);

      // Function 0 means no parameter is assigned, so the label becomes the localized "LBL_INPUT"
      // text plus the number, e.g. "<LBL_INPUT> 3".
      if (item.Value == 0)
      {
        dev.Data["D1_INPUT" + sNumIO].Label = dev.Lang["LBL_INPUT"].Value + " " + sNumIO;
        return;
      }

      // The item value is passed as a parameter number; if no LVarParameter matches, the label is
      // left as it was.
      LVarParameter varParam = dev.GetVarByNum(Convert.ToString(item.Value)) as LVarParameter;
      if (varParam != null)
        dev.Data["D1_INPUT" + sNumIO].Label = varParam.Label;
    }

    /// <summary>
    /// When a label box loses focus, an empty box gets back the label derived from the input's
    /// current function, using the same rules as the drop-down; any other text has each character
    /// outside letters, digits, space and the listed punctuation replaced by '?'.
    /// </summary>
    private void CtrlIOLbl_LostFocus(object sender, RoutedEventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;

      TextBox ctrl = sender as TextBox;
      if (ctrl == null)
        return;

      if (ctrl.Text.Length == 0)
      {
        // Here the input number comes from the name after seven characters; a suffix of "5"
        // targets D1_DIJ5_FUNCTION and D1_INPUT5.
        int numIO = Convert.ToInt16(ctrl.Name.Substring(7));
        string sNumIO = Convert.ToString(numIO);
 
        // Unlike the drop-down path, this reads the stored function value from the data, because
        // no new selection exists.
        int currentValueFonctionIO = Convert.ToInt32(dev.Data["D1_DIJ" + sNumIO + "_FUNCTION"].Value);
        if (currentValueFonctionIO == 0)
        {
          dev.Data["D1_INPUT" + sNumIO].Label = dev.Lang["LBL_INPUT"].Value + " " + sNumIO;
          return;
        }

        LVarParameter varParam = dev.GetVarByNum(Convert.ToString(currentValueFonctionIO)) as LVarParameter;
        if (varParam != null)
          dev.Data["D1_INPUT" + sNumIO].Label = varParam.Label;
      }
      else
        ctrl.Text = System.Text.RegularExpressions.Regex.Replace(ctrl.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
    }

    /// <summary>
    /// Returns the names from _pageVars that the device actually has, keeping their order, or null
    /// when no device is given.
    /// </summary>
    public static List<string> PageVars(LDeviceLorrotec2 d)
    {
      List<string> lst = new List<string>();
      if (d == null)
        return null;

      foreach (string var in _pageVars)
      {
        if (d.Data[var] != null)
          lst.Add(var);
      }

      return lst;
    }

    /// <summary>
    /// Builds a four-column table (Name, Display, Value, Unit) for printing; section title rows
    /// carry "h" in Display and empty Value and Unit, and parameter rows hold Num, Label, formatted
    /// value and unit label.
    /// </summary>
    public static DataTable GetPrintView(LDeviceLorrotec2 d)
    {
      if (d == null)
        return null;

      DataTable dt = new DataTable();
      dt.Columns.Add("Name", Type.GetType("System.String"));
      dt.Columns.Add("Display", Type.GetType("System.String"));
      dt.Columns.Add("Value", Type.GetType("System.String"));
      dt.Columns.Add("Unit", Type.GetType("System.String"));

      dt.Rows.Add(new object[] { d.Lang["Digital inputs"].Value, "h", "", "" });
      // Nine input sections, each with a localized "Input n" row using the 1-based number.
      for (int numIONode = 0; numIONode < 9; numIONode++)
      {
        dt.Rows.Add(new object[] { d.Lang["Input"].Value + " " + (numIONode + 1), "", "", "" });
        // Takes the six consecutive names for this input from _pageVars: for numIONode 2 that is
        // indices 12 to 17, D1_INPUT3 through D1_DIJ3_FUNCTION. Entries that are missing or not
        // LVarParameter are skipped.
        for (int numVar = 6 * numIONode; numVar < (6 * numIONode + 6); numVar++)
        {
          LVarParameter varParam = d.Data[_pageVars[numVar]] as LVarParameter;
          if (varParam != null)
            dt.Rows.Add(new object[] { varParam.Num, varParam.Label, varParam.ValueFormatted, varParam.Unit.Label });
        }
      }
      // The three control settings are fetched by name rather than from the last three _pageVars
      // entries, under their own localized section title.
      dt.Rows.Add(new object[] { d.Lang["LORROTEC control"].Value, "h", "", "" });
      LVarParameter varParam1 = d.Data["D1_LORROTEC_ACTIVATION_CONFIG"] as LVarParameter;
      if (varParam1 != null)
        dt.Rows.Add(new object[] { varParam1.Num, varParam1.Label, varParam1.ValueFormatted, varParam1.Unit.Label });
      LVarParameter varParam2 = d.Data["D1_LESTAGE_CONFIG"] as LVarParameter;
      if (varParam2 != null)
        dt.Rows.Add(new object[] { varParam2.Num, varParam2.Label, varParam2.ValueFormatted, varParam2.Unit.Label });
      LVarParameter varParam3 = d.Data["D1_CTRL_MAINS_BREAKER_CONFIG"] as LVarParameter;
      if (varParam3 != null)
        dt.Rows.Add(new object[] { varParam3.Num, varParam3.Label, varParam3.ValueFormatted, varParam3.Unit.Label });

      return dt;
    }


    /// <summary>
    /// Order matters: entries 0 to 53 are nine blocks of six names per input, which GetPrintView
    /// indexes as 6 * input + offset, followed by the three control settings, 57 names in all.
    /// </summary>
    private static List<string> _pageVars = new List<string>() { "D1_INPUT1", "D1_TM_DIJ1_ACTIVATION", "D1_TM_DIJ1_DESACTIVATION", "D1_CT_DIJ1", "D1_DIJ1_POLA", "D1_DIJ1_FUNCTION",
                                                                 "D1_INPUT2", "D1_TM_DIJ2_ACTIVATION", "D1_TM_DIJ2_DESACTIVATION", "D1_CT_DIJ2", "D1_DIJ2_POLA", "D1_DIJ2_FUNCTION",
                                                                 "D1_INPUT3", "D1_TM_DIJ3_ACTIVATION", "D1_TM_DIJ3_DESACTIVATION", "D1_CT_DIJ3", "D1_DIJ3_POLA", "D1_DIJ3_FUNCTION",
                                                                 "D1_INPUT4", "D1_TM_DIJ4_ACTIVATION", "D1_TM_DIJ4_DESACTIVATION", "D1_CT_DIJ4", "D1_DIJ4_POLA", "D1_DIJ4_FUNCTION",
                                                                 "D1_INPUT5", "D1_TM_DIJ5_ACTIVATION", "D1_TM_DIJ5_DESACTIVATION", "D1_CT_DIJ5", "D1_DIJ5_POLA", "D1_DIJ5_FUNCTION",
                                                                 "D1_INPUT6", "D1_TM_DIJ6_ACTIVATION", "D1_TM_DIJ6_DESACTIVATION", "D1_CT_DIJ6", "D1_DIJ6_POLA", "D1_DIJ6_FUNCTION",
                                                                 "D1_INPUT7", "D1_TM_DIJ7_ACTIVATION", "D1_TM_DIJ7_DESACTIVATION", "D1_CT_DIJ7", "D1_DIJ7_POLA", "D1_DIJ7_FUNCTION",
                                                                 "D1_INPUT8", "D1_TM_DIJ8_ACTIVATION", "D1_TM_DIJ8_DESACTIVATION", "D1_CT_DIJ8", "D1_DIJ8_POLA", "D1_DIJ8_FUNCTION",
                                                                 "D1_INPUT9", "D1_TM_DIJ9_ACTIVATION", "D1_TM_DIJ9_DESACTIVATION", "D1_CT_DIJ9", "D1_DIJ9_POLA", "D1_DIJ9_FUNCTION",
                                                                 "D1_LORROTEC_ACTIVATION_CONFIG", "D1_LESTAGE_CONFIG", "D1_CTRL_MAINS_BREAKER_CONFIG"};


    /// <summary>
    /// If the binding leaves the combo box with no value, the last recorded value is put back;
    /// otherwise the new value is recorded. Inputs 2 to 9 repeat this with their own field.
    /// </summary>
    private void D1_DIJ1_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      // A null SelectedValue is handled here, before Convert.ToInt32 runs, so it is never recorded
      // as the last value.
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ1_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ1_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ2_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ2_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ2_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ3_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ3_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ3_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ4_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ4_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ4_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ5_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ5_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ5_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ6_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ6_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ6_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ7_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ7_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ7_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ8_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ8_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ8_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    private void D1_DIJ9_FUNCTION_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox cb = sender as ComboBox;
      if (cb.SelectedValue == null)
      {
        cb.SelectedValue = this.D1_DIJ9_FUNCTION_oldValue;
        return;
      }
      this.D1_DIJ9_FUNCTION_oldValue = Convert.ToInt32(cb.SelectedValue);
    }

    /// <summary>
    /// Preset where inputs 1 and 2 receive labels copied from D1_GEN_BREAK_IN and
    /// D1_LORROTEC_ACTIVATION_DI with function codes 4501 and 4601, and inputs 3 to 9 get function
    /// 0 with generic labels. Every input gets zero activation and deactivation delays and polarity
    /// 0.
    /// </summary>
    private void GE_GE_GE_Click(object sender, RoutedEventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
      LDataLorrotec2 data = dev.Data as LDataLorrotec2;

      // Nothing changes unless the user confirms with OK; Cancel or closing the box leaves all
      // settings as they were.
      MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow, dev.Lang["You will lose all current setting of this page"].Value, dev.Lang["Set default configuration"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
      if (res != MessageBoxResult.OK)
        return;

      // The label is copied from another data entry, so it follows that entry's label in the
      // current language.
      data["D1_INPUT1"].Label = data["D1_GEN_BREAK_IN"].Label;
      data["D1_TM_DIJ1_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ1_DESACTIVATION"].Value = 0;
      data["D1_DIJ1_POLA"].Value = 0;
      // Each function value is mirrored into its old-value field, so a later null selection rolls
      // back to the preset rather than to the value before the reset.
      data["D1_DIJ1_FUNCTION"].Value = 4501;
      D1_DIJ1_FUNCTION_oldValue = 4501;

      data["D1_INPUT2"].Label = data["D1_LORROTEC_ACTIVATION_DI"].Label;
      data["D1_TM_DIJ2_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ2_DESACTIVATION"].Value = 0;
      data["D1_DIJ2_POLA"].Value = 0;
      data["D1_DIJ2_FUNCTION"].Value = 4601;
      D1_DIJ2_FUNCTION_oldValue = 4601;

      // Inputs without a preset function get the same generic "LBL_INPUT n" label that function 0
      // yields in the drop-down handler.
      data["D1_INPUT3"].Label = dev.Lang["LBL_INPUT"].Value + " 3";
      data["D1_TM_DIJ3_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ3_DESACTIVATION"].Value = 0;
      data["D1_DIJ3_POLA"].Value = 0;
      data["D1_DIJ3_FUNCTION"].Value = 0;
      D1_DIJ3_FUNCTION_oldValue = 0;

      data["D1_INPUT4"].Label = dev.Lang["LBL_INPUT"].Value + " 4";
      data["D1_TM_DIJ4_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ4_DESACTIVATION"].Value = 0;
      data["D1_DIJ4_POLA"].Value = 0;
      data["D1_DIJ4_FUNCTION"].Value = 0;
      D1_DIJ4_FUNCTION_oldValue = 0;

      data["D1_INPUT5"].Label = dev.Lang["LBL_INPUT"].Value + " 5";
      data["D1_TM_DIJ5_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ5_DESACTIVATION"].Value = 0;
      data["D1_DIJ5_POLA"].Value = 0;
      data["D1_DIJ5_FUNCTION"].Value = 0;
      D1_DIJ5_FUNCTION_oldValue = 0;

      data["D1_INPUT6"].Label = dev.Lang["LBL_INPUT"].Value + " 6";
      data["D1_TM_DIJ6_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ6_DESACTIVATION"].Value = 0;
      data["D1_DIJ6_POLA"].Value = 0;
      data["D1_DIJ6_FUNCTION"].Value = 0;
      D1_DIJ6_FUNCTION_oldValue = 0;

      data["D1_INPUT7"].Label = dev.Lang["LBL_INPUT"].Value + " 7";
      data["D1_TM_DIJ7_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ7_DESACTIVATION"].Value = 0;
      data["D1_DIJ7_POLA"].Value = 0;
      data["D1_DIJ7_FUNCTION"].Value = 0;
      D1_DIJ7_FUNCTION_oldValue = 0;

      data["D1_INPUT8"].Label = dev.Lang["LBL_INPUT"].Value + " 8";
      data["D1_TM_DIJ8_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ8_DESACTIVATION"].Value = 0;
      data["D1_DIJ8_POLA"].Value = 0;
      data["D1_DIJ8_FUNCTION"].Value = 0;
      D1_DIJ8_FUNCTION_oldValue = 0;

      data["D1_INPUT9"].Label = dev.Lang["LBL_INPUT"].Value + " 9";
      data["D1_TM_DIJ9_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ9_DESACTIVATION"].Value = 0;
      data["D1_DIJ9_POLA"].Value = 0;
      data["D1_DIJ9_FUNCTION"].Value = 0;
      D1_DIJ9_FUNCTION_oldValue = 0;
    }

    /// <summary>
    /// Same as the other preset, but three inputs are assigned: 1 as before with 4501, 2 labelled
    /// from D1_MAINS_BREAK_IN with 4500, and 3 taking the 4601 assignment that input 2 has in the
    /// other preset.
    /// </summary>
    private void GE_Mains_Click(object sender, RoutedEventArgs e)
    {
      LDeviceLorrotec2 dev = DataContext as LDeviceLorrotec2;
      LDataLorrotec2 data = dev.Data as LDataLorrotec2;

      MessageBoxResult res = MessageBox.Show(Application.Current.MainWindow, dev.Lang["You will lose all current setting of this page"].Value, dev.Lang["Set default configuration"].Value, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
      if (res != MessageBoxResult.OK)
        return;

      data["D1_INPUT1"].Label = data["D1_GEN_BREAK_IN"].Label;
      data["D1_TM_DIJ1_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ1_DESACTIVATION"].Value = 0;
      data["D1_DIJ1_POLA"].Value = 0;
      data["D1_DIJ1_FUNCTION"].Value = 4501;
      D1_DIJ1_FUNCTION_oldValue = 4501;

      // Input 2's label and function code are what set this preset apart from the other one.
      data["D1_INPUT2"].Label = data["D1_MAINS_BREAK_IN"].Label;
      data["D1_TM_DIJ2_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ2_DESACTIVATION"].Value = 0;
      data["D1_DIJ2_POLA"].Value = 0;
      data["D1_DIJ2_FUNCTION"].Value = 4500;
      D1_DIJ2_FUNCTION_oldValue = 4500;

      data["D1_INPUT3"].Label = data["D1_LORROTEC_ACTIVATION_DI"].Label;
      data["D1_TM_DIJ3_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ3_DESACTIVATION"].Value = 0;
      data["D1_DIJ3_POLA"].Value = 0;
      data["D1_DIJ3_FUNCTION"].Value = 4601;
      D1_DIJ3_FUNCTION_oldValue = 4601;

      // From input 4 onward both presets are identical: function 0, generic label, zero delays and
      // polarity.
      data["D1_INPUT4"].Label = dev.Lang["LBL_INPUT"].Value + " 4";
      data["D1_TM_DIJ4_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ4_DESACTIVATION"].Value = 0;
      data["D1_DIJ4_POLA"].Value = 0;
      data["D1_DIJ4_FUNCTION"].Value = 0;
      D1_DIJ4_FUNCTION_oldValue = 0;

      data["D1_INPUT5"].Label = dev.Lang["LBL_INPUT"].Value + " 5";
      data["D1_TM_DIJ5_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ5_DESACTIVATION"].Value = 0;
      data["D1_DIJ5_POLA"].Value = 0;
      data["D1_DIJ5_FUNCTION"].Value = 0;
      D1_DIJ5_FUNCTION_oldValue = 0;

      data["D1_INPUT6"].Label = dev.Lang["LBL_INPUT"].Value + " 6";
      data["D1_TM_DIJ6_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ6_DESACTIVATION"].Value = 0;
      data["D1_DIJ6_POLA"].Value = 0;
      data["D1_DIJ6_FUNCTION"].Value = 0;
      D1_DIJ6_FUNCTION_oldValue = 0;

      data["D1_INPUT7"].Label = dev.Lang["LBL_INPUT"].Value + " 7";
      data["D1_TM_DIJ7_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ7_DESACTIVATION"].Value = 0;
      data["D1_DIJ7_POLA"].Value = 0;
      data["D1_DIJ7_FUNCTION"].Value = 0;
      D1_DIJ7_FUNCTION_oldValue = 0;

      data["D1_INPUT8"].Label = dev.Lang["LBL_INPUT"].Value + " 8";
      data["D1_TM_DIJ8_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ8_DESACTIVATION"].Value = 0;
      data["D1_DIJ8_POLA"].Value = 0;
      data["D1_DIJ8_FUNCTION"].Value = 0;
      D1_DIJ8_FUNCTION_oldValue = 0;

      data["D1_INPUT9"].Label = dev.Lang["LBL_INPUT"].Value + " 9";
      data["D1_TM_DIJ9_ACTIVATION"].Value = 0;
      data["D1_TM_DIJ9_DESACTIVATION"].Value = 0;
      data["D1_DIJ9_POLA"].Value = 0;
      data["D1_DIJ9_FUNCTION"].Value = 0;
      D1_DIJ9_FUNCTION_oldValue = 0;
    }
  }
}
