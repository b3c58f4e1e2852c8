/*
 * Builds a print table of the device's identity for a view whose code-behind only loads its XAML.
 * The table holds the serial number, software version and host name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DravoVio.Util;
using DravoVio.Device;
using DravoVio.Widget;
using DravoVio.Device.Gensys2.Define;
using System.Data;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Логика взаимодействия для GenSoftVersionVW.xaml
    /// </summary>
    public partial class GenSoftVersionVW : LViewGensys2
    {
	public GenSoftVersionVW()
	{
	    InitializeComponent();
	}

	public static DataTable GetPrintView(LDeviceGensys2 d)
	{
	    if (d == null)
		return null;
	    // Identity strings go in the Display column and Value stays empty, unlike the measurement
	    // views. The title row alone carries "h" in Display.
	    return new DataTable()
	    {
		Columns = {
		    { "Name", System.Type.GetType("System.String") },
		    { "Display", System.Type.GetType("System.String") },
		    { "Value", System.Type.GetType("System.String") },
		    { "Unit", System.Type.GetType("System.String") } },
		Rows = { new object[] { d.Lang["About"].Value, "h", "", "" },
		    new object[] { d.Lang["Serial number"].Value, d.GSerialNumber, "", " " },
		    new object[] { d.Lang["Soft version"].Value, d.GSoftVersion, "", " " },
		    new object[] { d.Lang["Hostname"].Value, d.GDefaultName, "", " " }
		}
	    };
	}
    }
}
