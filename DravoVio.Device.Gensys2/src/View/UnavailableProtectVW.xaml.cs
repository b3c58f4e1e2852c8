/*
 * Builds a printable table for a protection page that has one variable, V4134. The table has four
 * string columns: Name, Display, Value and Unit. It starts with two blank rows and two rows
 * carrying the translated "Power plant unavailable" label. One row per name in _group1 follows,
 * read from the device's Data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Widget;
using DravoVio.Util;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
  /// <summary>
  /// Interaction logic for UnavailableProtectVW.xaml
  /// </summary>
  public partial class UnavailableProtectVW : LViewGensys2
  {
    /// <summary>
    /// Names exposed through PageVars.
    /// </summary>
    private static List<String> _pageVars = new List<String>()
    {
      "V4134" // Power plant unavailable
    };

    /// <summary>
    /// Names that GetPrintView turns into data rows, in list order.
    /// </summary>
    private static List<String> _group1 = new List<String>()
    {
      "V4134" // Power plant unavailable
    };

    public UnavailableProtectVW()
    {
      InitializeComponent();
    }

    public static List<String> PageVars
    {
      get { return _pageVars; }
    }

    public static DataTable GetPrintView(LDeviceGensys2 d)
    {
      if (d == null) return null;
      DataTable dt = new DataTable();

      dt.Columns.Add("Name", System.Type.GetType("System.String"));
      dt.Columns.Add("Display", System.Type.GetType("System.String"));
      dt.Columns.Add("Value", System.Type.GetType("System.String"));
      dt.Columns.Add("Unit", System.Type.GetType("System.String"));

      for (int i = 0; i < 2; i++)
      {
        dt.Rows.Add(new Object[] { "", "", "", "" });
      }
      // Only three values are given for four columns, so Unit is left at its default value.
      dt.Rows.Add(new Object[] { d.Lang["Power plant unavailable"].Value, "h", "" });

      dt.Rows.Add(new Object[] { d.Lang["Power plant unavailable"].Value, "", "" });
      LVarParameter vp = null;
      foreach (String vn in _group1)
      {
        // Each name must resolve in d.Data to an LVarParameter with a Unit, since its Name, Label,
        // formatted value and unit label fill the row.
        vp = d.Data[vn] as LVarParameter;
        dt.Rows.Add(new Object[] { vp.Name, vp.Label, vp.ValueFormatted, vp.Unit.Label });
      }

      return dt;
    }

  }
}
