/*
 * Builds a grid at load time with one row of bound controls per generator of the power plant, then
 * keeps those values fresh by polling the device on a timer. On Loaded, the generator count is
 * read from the device and the grid is laid out. AddGEIntoView then adds each generator's row and
 * appends that generator's variable names to the shared static _pageVars list. Each timer tick
 * downloads the names in that list, and GetPrintView reads the same list, so the print layout
 * depends on the order in which AddGEIntoView appends names. Unloaded only disables the timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Data;
using System.Data;
using System.Timers;

using DravoVio.Comm;
using DravoVio.Util;
using DravoVio.Widget;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1;
using DravoVio.Device.Lorrotec2V1.Define;

namespace DravoVio.Device.Lorrotec2V1.View
{
	/// <summary>
	/// Interaction logic for PowerPlantVW.xaml
	/// </summary>
	public partial class PowerPlantVW : LViewLorrotec2
	{
		/// <summary>
		/// Static, so every PowerPlantVW shares one list; it is cleared and refilled on each Loaded
		/// that finds a device, and stays empty until then.
		/// </summary>
		private static List<string> _pageVars = new List<string>();
		/// <summary>
		/// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the download in
		/// UpdateScadaData runs off the UI thread.
		/// </summary>
		Timer tmrScadaUnit;
		LDeviceLorrotec2 dev;
		
		public PowerPlantVW()
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(PowerPlantVW_Loaded);
			this.Unloaded += new RoutedEventHandler(PowerPlantVW_Unloaded);
		
			
		}
		
		
		private void PowerPlantVW_Loaded(object sender, RoutedEventArgs e)
		{
			dev = DataContext as LDeviceLorrotec2;
			Grid DynGrid = new Grid();
			ListGE.Content = DynGrid;
			CreateGridAndHeader(DynGrid);
			// The grid is attached and sized before the device check, so a null DataContext leaves
			// an empty grid and starts no timer.
			int NbOfGE = 32;
			List<LVariableIF> vars = new List<LVariableIF>();
			if (dev == null) return;
			vars = dev.DownloadDataValues(new List<string> { "D1_NB_GROUP" });
			if (vars == null || vars.Count == 0)
			{
				// problem take it by default 
				NbOfGE = 32;
				// When the count download fails, every generator mode variable from 01 to 32 is
				// reset to 0, and then all 32 rows are drawn.
				RAZGEState ();
				
			}
			else
			{
				LVarParameter nbGe = vars[0] as LVarParameter;
				// Convert.ToInt16 throws if Value cannot be converted; a count of 0 gives no
				// generator rows.
				NbOfGE = System.Convert.ToInt16(nbGe.Value);
			}	
				// D1_MY_GEN_NUMBER must stay at index 0, because GetPrintView starts at index 1
				// and steps by the five names each generator adds.
				_pageVars.Clear();
				_pageVars.Add("D1_MY_GEN_NUMBER");
				
				
			// Generators are numbered from 1, so grid row 0 is never filled by a generator row.
			for (int i=1; i<=NbOfGE; i++)
			{
				AddGEIntoView(DynGrid,i);
			}
			
			// Data download
			if (dev != null)
				InitScadaTimer();
		}
		
		/// <summary>
		/// Uses the same two-digit numbering as AddGEIntoView, e.g. j = 5 gives D1_MODE_GE05 and j
		/// = 12 gives D1_MODE_GE12. It always covers 32 generators, whatever count was downloaded.
		/// </summary>
		public void RAZGEState ()
		{
			string StrVarName = "D1_MODE_GE";
			string StrNo ="";
			
			for (int j=1; j<=32;j++) {
				if (j < 10)
					{			
						StrNo = "0"+System.Convert.ToString(j);
					}
					else
					{
					StrNo = System.Convert.ToString(j);
					}

				dev.Data[StrVarName + StrNo].Value = 0;
				}
		}

		
		/// <summary>
		/// Example: noGE = 7 pads to "07", fills grid row 7, and appends D1_MODE_GE07, D1_GE07_KW,
		/// D1_GE07_NOM_KW, D1_GE07_KVAR and D1_GE07_NOM_KVAR in that order.
		/// </summary>
		public void AddGEIntoView(Grid DynGrid, int noGE)
		{
			
			string StrnoGE ="";
			if (noGE < 10)
			{			
				StrnoGE = "0"+System.Convert.ToString(noGE);
			}
			else
			{
				StrnoGE = System.Convert.ToString(noGE);
			}
			
			AddNameAndLabels(DynGrid,StrnoGE, noGE);
			AddKW(DynGrid, StrnoGE, noGE);
			AddKVAR(DynGrid, StrnoGE, noGE);
			AddNomKW (DynGrid, StrnoGE, noGE);
			AddNomKVAR (DynGrid, StrnoGE, noGE);
			
			_pageVars.Add("D1_MODE_GE" + StrnoGE);
			_pageVars.Add("D1_GE" + StrnoGE + "_KW");
			_pageVars.Add("D1_GE" + StrnoGE + "_NOM_KW");
			_pageVars.Add("D1_GE" + StrnoGE + "_KVAR");
			_pageVars.Add("D1_GE" + StrnoGE + "_NOM_KVAR");
		}
		
		public void AddNameAndLabels(Grid DynGrid, string StrnoGE, int noGE)
		{
			// Column 0 shows the mode variable itself through the Lorrotec2DSP template. Column 1
			// shows a label whose text LStateCodeConverter derives from the mode value and the
			// PowerState option items, with the variable's Num as tooltip.
			Control uc1 = new Control();
			Binding binding = new Binding("Data[D1_MODE_GE" + StrnoGE + "]");
			uc1.SetBinding(Control.DataContextProperty, binding);
			uc1.Template = (ControlTemplate)FindResource("Lorrotec2DSP");
			
			Label uc =new Label ();
			MultiBinding mbinding = new MultiBinding();
			Binding binding1 = new Binding("Data[D1_MODE_GE" + StrnoGE + "].Value");			
			Binding binding2 = new Binding("Data.Constant.Options[PowerState].Items");
			mbinding.Bindings.Add(binding1);
			mbinding.Bindings.Add(binding2);
			mbinding.Converter = new LStateCodeConverter();
			uc.SetBinding (Label.ContentProperty, mbinding);
			Binding binding3 = new Binding("Data[D1_MODE_GE" + StrnoGE + "].Num");
			uc.SetBinding (Label.ToolTipProperty, binding3);
			
			
			Grid.SetRow(uc1, noGE);
			Grid.SetColumn(uc1, 0);
			Grid.SetRow(uc, noGE);
			Grid.SetColumn(uc, 1);
			
			DynGrid.Children.Add(uc1);
			DynGrid.Children.Add(uc);
		}
		
		/// <summary>
		/// Fills columns 2 to 5: the kW variable through the Lorrotec2VALF and Lorrotec2UDSP
		/// templates, then a label that LKWFromNOMConverter computes from the nominal and actual kW
		/// values (in that binding order), then the nominal kW variable through Lorrotec2UDSP.
		/// </summary>
		public void AddKW(Grid DynGrid, string StrnoGE, int noGE)
		{
			Binding Lbinding = new Binding ("Data[D1_GE" + StrnoGE + "_KW]");
			Control uc = new Control ();
			uc.SetBinding (Control.DataContextProperty, Lbinding);
			uc.Template = (ControlTemplate)FindResource("Lorrotec2VALF");
			
						
			Control uc2 = new Control ();
			uc2.SetBinding (Control.DataContextProperty, Lbinding);
			uc2.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");
			
			
			Label uc1 =new Label ();
			MultiBinding mbinding = new MultiBinding();
			Binding binding1 = new Binding("Data[D1_GE" + StrnoGE + "_NOM_KW].Value");			
			Binding binding2 = new Binding("Data[D1_GE" + StrnoGE + "_KW].Value");
			mbinding.Bindings.Add(binding1);
			mbinding.Bindings.Add(binding2);
			mbinding.Converter = new LKWFromNOMConverter();
			uc1.SetBinding (Label.ContentProperty, mbinding);
			
			Binding Lbinding1 = new Binding ("Data[D1_GE" + StrnoGE + "_NOM_KW]");
			Control uc3 = new Control ();
			uc3.SetBinding (Control.DataContextProperty, Lbinding1);
			uc3.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");
			
			Grid.SetRow(uc, noGE);
			Grid.SetColumn(uc, 2);
			
			Grid.SetRow(uc2, noGE);
			Grid.SetColumn(uc2, 3);
			
			Grid.SetRow(uc1, noGE);
			Grid.SetColumn(uc1, 4);
			
			Grid.SetRow(uc3, noGE);
			Grid.SetColumn(uc3, 5);
			
			DynGrid.Children.Add(uc);
			DynGrid.Children.Add(uc2);
			DynGrid.Children.Add(uc1);
			DynGrid.Children.Add(uc3);
		}
		
		/// <summary>
		/// Follows the same four-column pattern as AddKW for the kVAR pair, placed in columns 6 to
		/// 9 and using LKVARFromNOMConverter.
		/// </summary>
		public void AddKVAR(Grid DynGrid, string StrnoGE, int noGE)
		{
			Binding Lbinding = new Binding ("Data[D1_GE" + StrnoGE + "_KVAR]");
			Control uc = new Control ();
			uc.SetBinding (Control.DataContextProperty, Lbinding);
			uc.Template = (ControlTemplate)FindResource("Lorrotec2VALF");
			
			
			
			Control uc2 = new Control ();
			uc2.SetBinding (Control.DataContextProperty, Lbinding);
			uc2.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");
			
			
			Label uc1 =new Label ();
			MultiBinding mbinding = new MultiBinding();
			Binding binding1 = new Binding("Data[D1_GE" + StrnoGE + "_NOM_KVAR].Value");			
			Binding binding2 = new Binding("Data[D1_GE" + StrnoGE + "_KVAR].Value");
			mbinding.Bindings.Add(binding1);
			mbinding.Bindings.Add(binding2);
			mbinding.Converter = new LKVARFromNOMConverter();
			uc1.SetBinding (Label.ContentProperty, mbinding);
			
			Binding Lbinding1 = new Binding ("Data[D1_GE" + StrnoGE + "_NOM_KVAR]");
			Control uc3 = new Control ();
			uc3.SetBinding (Control.DataContextProperty, Lbinding1);
			uc3.Template = (ControlTemplate)FindResource("Lorrotec2UDSP");
			
			Grid.SetRow(uc, noGE);
			Grid.SetColumn(uc, 6);
			
			Grid.SetRow(uc2, noGE);
			Grid.SetColumn(uc2, 7);
			
			Grid.SetRow(uc1, noGE);
			Grid.SetColumn(uc1, 8);
			
			Grid.SetRow(uc3, noGE);
			Grid.SetColumn(uc3, 9);

			DynGrid.Children.Add(uc);
			DynGrid.Children.Add(uc2);
			DynGrid.Children.Add(uc1);
			DynGrid.Children.Add(uc3);
		}
		
		/// <summary>
		/// Column 10 repeats the nominal kW variable with the Lorrotec2VALF template; AddNomKVAR
		/// does the same for nominal kVAR in column 11.
		/// </summary>
		public void AddNomKW(Grid DynGrid, string StrnoGE, int noGE)
		{			
			Binding binding = new Binding ("Data[D1_GE" + StrnoGE + "_NOM_KW]");
			Control uc3 = new Control ();
			uc3.SetBinding (Control.DataContextProperty, binding);
			uc3.Template = (ControlTemplate)FindResource("Lorrotec2VALF");
		
			Grid.SetRow(uc3, noGE);
			Grid.SetColumn(uc3, 10);
			
			DynGrid.Children.Add(uc3);

		}
		
		public void AddNomKVAR(Grid DynGrid, string StrnoGE, int noGE)
		{
			Binding binding = new Binding ("Data[D1_GE" + StrnoGE + "_NOM_KVAR]");
			Control uc3 = new Control ();
			uc3.SetBinding (Control.DataContextProperty, binding);
			uc3.Template = (ControlTemplate)FindResource("Lorrotec2VALF");
			
			Grid.SetRow(uc3, noGE);
			Grid.SetColumn(uc3, 11);
			DynGrid.Children.Add(uc3);
		
		}
		
		/// <summary>
		/// Creates 12 columns, matching the highest column index 11 used by the Add methods, and 33
		/// rows: row 0 plus one for each generator from 1 to 32. Columns 0 and 1 get weight 2 and
		/// the rest weight 1, so with 14 stars in total each of the first two takes 2/14 of the
		/// width.
		/// </summary>
		public void CreateGridAndHeader(Grid DynGrid)
		{
			// Create the rows and columns for the grid.		
			for (int j = 0  ; j <= 11 ; j++)
			{
				int colWidth = 1;
				if ( j < 2)
					colWidth = 2;
				
				ColumnDefinition cd = new ColumnDefinition ();
				cd.Width = new GridLength(colWidth,GridUnitType.Star);
				DynGrid.ColumnDefinitions.Add(cd);			
				
			}
			
			for (int i=0; i<=32; i++)
			{
				RowDefinition rd = new RowDefinition();
				DynGrid.RowDefinitions.Add (rd);			
			}
		}
		
		/// <summary>
		/// Stops further downloads while the view is off screen; Loaded creates a fresh timer if
		/// the view is shown again.
		/// </summary>
		private void PowerPlantVW_Unloaded(object sender, RoutedEventArgs e)
		{
			if (tmrScadaUnit != null)
				tmrScadaUnit.Enabled = false;
		}
		
		private void InitScadaTimer()
		{
			tmrScadaUnit = new Timer();
			tmrScadaUnit.Elapsed += new ElapsedEventHandler(OnTimedEvent);
			// The interval comes from LConstantLorrotec2.SCADA_INTERVAL, read in milliseconds as
			// System.Timers.Timer expects.
			tmrScadaUnit.Interval = LConstantLorrotec2.SCADA_INTERVAL;	    
		    tmrScadaUnit.Enabled = true;
		}
		
		private void OnTimedEvent(object source, ElapsedEventArgs e)
		{
			if (dev != null)
		       UpdateScadaData(dev);
		}
		
		private void UpdateScadaData(LDeviceLorrotec2 dev)
		{
			// Skips the poll while the device's bloc_device flag is set; otherwise the SCADA_ONE
			// download covers the names in PageVars.
			if (dev == null || dev.bloc_device)
				return;
			dev.DownloadData(LCommType.SCADA_ONE, PageVars);
		}

		public static List<string> PageVars
		{
			get { return _pageVars; }
		}		
		
		public static DataTable GetPrintView(LDeviceLorrotec2 d)
		{
			// Returns null while the device reports IsSynchro, as well as for a null device.
			if (d == null || d.IsSynchro) return null;
			
			// Declare DataTable and DataColumn objects.
			DataTable table = new DataTable ();
			
			// Create new DataColumn, set DataType,
			table.Columns.Add("Name", System.Type.GetType("System.String"));
			table.Columns.Add("Display", System.Type.GetType("System.String"));
			table.Columns.Add("Value", System.Type.GetType("System.String"));
			table.Columns.Add("Unit", System.Type.GetType("System.String"));
			
			table.Rows.Add(new object[] {d.Lang["Power plant status"].Value, "h", "", "" });
			// Expects D1_MY_GEN_NUMBER to exist as an LVarParameter. The heading rows here carry
			// four cells to match the four columns.
			LVarParameter varP = d.Data["D1_MY_GEN_NUMBER"] as	LVarParameter;
			table.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
			table.Rows.Add(new object[] {d.Lang["Generators state"].Value, "", "", "" });
			// Reads the mode variable of each generator registered in _pageVars (every fifth entry
			// from index 1), giving one row per generator.
			for (int i=1; i<_pageVars.Count;i+=5)
			{
				varP = d.Data[_pageVars[i]] as LVarParameter;
			   	table.Rows.Add(new object[] { varP.Num, varP.Label, varP.ValueFormatted, varP.Unit.Label });
			}
			return table;			
			
		}
	}
}
