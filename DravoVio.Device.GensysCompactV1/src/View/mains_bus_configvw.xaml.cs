/*
 * Backs the mains/bus configuration page of a Gensys Compact device. It holds the page's variable
 * names, builds a print table and shows or enables controls. On Loaded, a prime device loses some
 * grid rows and the electrical-fault block. On Unloaded, a mains device's data gets
 * MAJEarthFaultProtMainsOutputList called. Combo box handlers enable or disable dependent controls
 * from the selected index. GetPrintView reads the same variables by name from the device data into
 * a four-column table, and adds the electrical-fault section only for mains devices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Util;
using DravoVio.Device.GensysCompactV1.Define;
using DravoVio.Device.GensysCompactV1.ViewModel;


namespace DravoVio.Device.GensysCompactV1.View
{
  /// <summary>
  /// Interaction logic for Mains_Bus_ConfigVW.xaml
  /// </summary>
  ///
  public partial class Mains_Bus_ConfigVW : LViewGensysCompact
  {
    #region Properties

    /// <summary>
    /// Returns the shared static list itself, so a caller that edits it also changes what
    /// DeleteVarsFromList scans.
    /// </summary>
    public static List<string> PageVars
    {
      get { return _pageVars; }
    }

    /// <summary>
    /// Keeps, in _pageVars order, each name that the data object resolves to a non-null entry;
    /// nothing is removed from data or from _pageVars. If data holds none of them the result is an
    /// empty list, not null.
    /// </summary>
    public static List<string> DeleteVarsFromList( LDataGensysCompact data )
    {
      List<string>  delVars = new List<string>();

      foreach ( string varName in _pageVars )
      {
        if ( data [ varName ] != null )
          delVars.Add ( varName );
      }

      return delVars;
    }

    #endregion

    #region privates
    private static List<string> _pageVars = new List<string>() { "D1_MAINS_KW_MEAS",
                                                                 "D1_BUS_CT_RATIO",
                                                                 "D1_BUS_PT_RATIO",
                                                                 "D1_BUS_V_NOM",
                                                                 "D1_MAINS_NOMINAL_FREQUENCY",
                                                                 "D1_TM_MAINS_BREAKER_OPENING",
                                                                 "D1_CT_MAINS_BREAKER_OPENING",
                                                                 "D1_START_ON_FAULT",
                                                                 "D1_BREAK_MAINS_FAULT",
                                                                 "D1_BUS_KW_SETPOINT1",
                                                                 "D1_BUS_KW_SETPOINT2"
    };

    /// <summary>
    /// Variables printed under the Mains or Bus heading by GetPrintView, in this order rather than
    /// _pageVars order.
    /// </summary>
    private static List<string> _group1 = new List<string>() { "D1_MAINS_KW_MEAS", "D1_BUS_KW_SETPOINT1", "D1_BUS_KW_SETPOINT2",
                                                               "D1_BUS_CT_RATIO", "D1_BUS_PT_RATIO", "D1_BUS_V_NOM",  "D1_MAINS_NOMINAL_FREQUENCY"};

    /// <summary>
    /// Variables printed under the Electrical fault heading; GetPrintView reads them only for mains
    /// devices.
    /// </summary>
    private static List<string> _group2 = new List<string>() { "D1_BREAK_MAINS_FAULT", "D1_START_ON_FAULT", "D1_CT_MAINS_BREAKER_OPENING", "D1_TM_MAINS_BREAKER_OPENING"};
    #endregion

    #region Ctor & Dtor
    public Mains_Bus_ConfigVW()
    {
      InitializeComponent();
      this.Loaded += Mains_Bus_ConfigVW_Loaded;
      this.Unloaded += Mains_Bus_ConfigVW_Unloaded;
    }

    /// <summary>
    /// For a prime device, grid rows 0, 1 and 4 get zero height and the electrical-fault block is
    /// collapsed, so those controls stay in the tree but take no space. Any other DataContext
    /// leaves the layout as defined in XAML.
    /// </summary>
    private void Mains_Bus_ConfigVW_Loaded( object sender, RoutedEventArgs e )
    {
      LDeviceGensysCompact       d = DataContext as LDeviceGensysCompact;

      if ( d != null && d.IsPrime )
      {
          MainsBusConfig_Grid.RowDefinitions [ 0 ].Height = new GridLength ( 0 );
          MainsBusConfig_Grid.RowDefinitions [ 1 ].Height = new GridLength ( 0 );
          MainsBusConfig_Grid.RowDefinitions [ 4 ].Height = new GridLength(0);
          Mains_electrical_fault.Visibility = Visibility.Collapsed;
      }
    }
    /// <summary>
    /// Acts only when the DataContext is a mains device whose Data is an LDataGensysCompact;
    /// otherwise leaving the page does nothing.
    /// </summary>
    private void Mains_Bus_ConfigVW_Unloaded(object sender, RoutedEventArgs e)
    {
        LDeviceGensysCompact d = DataContext as LDeviceGensysCompact;
        LDataGensysCompact data = d != null ? d.Data as LDataGensysCompact : null;

        if (d != null && d.IsMains && data != null)
        {
            data.MAJEarthFaultProtMainsOutputList();
        }
    }
    #endregion

    #region Print Views
    /// <summary>
    /// Builds four string columns: Name, Display, Value and Unit. The first row is the section
    /// title with "h" in Display, and the second repeats the title as a plain heading. After these
    /// comes one row per present _group1 variable. Returns null for a null device.
    /// </summary>
    public static DataTable GetPrintView( LDeviceGensysCompact d )
    {
      if ( d == null ) return null;

      DataTable dt =  new DataTable();
      dt.Columns.Add( "Name", System.Type.GetType( "System.String" ) );
      dt.Columns.Add( "Display", System.Type.GetType( "System.String" ) );
      dt.Columns.Add( "Value", System.Type.GetType( "System.String" ) );
      dt.Columns.Add( "Unit", System.Type.GetType( "System.String" ) );

      // IsMains is tested first, so a device reporting both flags is printed as Mains.
      String section = "";

      if ( d.IsMains )
        section = "Mains";
      else if ( d.IsPrime )
        section = "Bus";

      dt.Rows.Add( d.Lang[section].Value,  "h", "", "" );

      dt.Rows.Add( d.Lang[section].Value, "", "", "" );
      foreach ( String name in _group1 )
      {
        // Names the device data does not hold are skipped, so the table only has rows for
        // variables that exist.
        if ( d.Data [ name ] != null )
        {
          if (name == "D1_TM_MAINS_BREAKER_OPENING" && d.Data [ "D1_BREAK_MAINS_FAULT" ].Value.Equals(3))
            continue;

          LVarParameter p = d.Data [ name ] as LVarParameter;
          // Each row carries the parameter number, label, formatted value and unit label.
          dt.Rows.Add( p.Num, p.Label, p.ValueFormatted, p.Unit.Label );
        }
      }

      // Prime devices end after the first section; only mains devices get the electrical-fault
      // heading and the _group2 rows.
      if ( d.IsMains )
      {
        dt.Rows.Add( d.Lang["Electrical fault"].Value, "", "", "" );
        foreach ( String name in _group2 )
        {
          if ( d.Data [ name ] != null )
          {
            LVarParameter p = d.Data [ name ] as LVarParameter;
            dt.Rows.Add( p.Num, p.Label, p.ValueFormatted, p.Unit.Label );
          }
        }
      }

      return dt;
    }


    #endregion


    #region Event Handlers

    /// <summary>
    /// Index 0 enables the three D1_BUS_CT_RATIO controls and any other index disables them.
    /// UpdateDisabledMenu runs in both branches, so the device menu is refreshed whichever way the
    /// selection moves.
    /// </summary>
    private void D1_MAINS_KW_MEAS_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      ComboBox              cb = sender as ComboBox;
      if ( cb == null ) return;

      LDeviceGensysCompact       d = DataContext as LDeviceGensysCompact;
      DeviceVM                   vm = d.Appearance.MainWorkspace as DeviceVM;
      LNavigation                dnav = vm.DeviceConfig.DeviceNav;

      if ( cb.SelectedIndex == 0 )
      {
        d.UpdateDisabledMenu();

        D1_BUS_CT_RATIO_DSP.IsEnabled = true;
        D1_BUS_CT_RATIO_NUP.IsEnabled = true;
        D1_BUS_CT_RATIO_UDSP.IsEnabled = true;

      }
      else
      {
        d.UpdateDisabledMenu();

        D1_BUS_CT_RATIO_DSP.IsEnabled = false;
        D1_BUS_CT_RATIO_NUP.IsEnabled = false;
        D1_BUS_CT_RATIO_UDSP.IsEnabled = false;
      }
    }
    /// <summary>
    /// Only index 3 enables the four D1_TM_MAINS_BREAKER_OPENING controls; for example, selecting
    /// index 1 disables all four.
    /// </summary>
    private void D1_CT_MAINS_BREAKER_OPENING_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      ComboBox              cb = sender as ComboBox;
      if ( cb == null ) return;

      if ( cb.SelectedIndex == 3 ) 
      {
        D1_TM_MAINS_BREAKER_OPENING_DSP.IsEnabled = true;
        D1_TM_MAINS_BREAKER_OPENING_NUD.IsEnabled = true;
        D1_TM_MAINS_BREAKER_OPENING_UDSP.IsEnabled = true;
        D1_TM_MAINS_BREAKER_OPENING_SL.IsEnabled = true;

      }
      else
      {
        D1_TM_MAINS_BREAKER_OPENING_DSP.IsEnabled = false;
        D1_TM_MAINS_BREAKER_OPENING_NUD.IsEnabled = false;
        D1_TM_MAINS_BREAKER_OPENING_UDSP.IsEnabled = false;
        D1_TM_MAINS_BREAKER_OPENING_SL.IsEnabled = false;
      }
    }
    #endregion
  }
}
