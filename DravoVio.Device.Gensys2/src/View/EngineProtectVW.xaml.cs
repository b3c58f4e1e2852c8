/*
 * Holds the engine protection page for the spare analog inputs. PageVars lists the names
 * downloaded for this page. GetPrintView lays out a printable string table with a heading block
 * and two groups of four values: V1180 to V1183, then V1184 to V1187. A lost-focus handler limits
 * label text to a fixed character set.
 */
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;

namespace DravoVio.Device.Gensys2.View
{
	public partial class EngineProtectVW : LViewGensys2
	{
		/// <summary>
		/// Each get builds a new list, so callers may change the result without affecting anyone
		/// else.
		/// </summary>
		public static List<string> PageVars
		{
			get
			{
                return new List<string>()
                {
                    "L2556", "V1180", "V1181", "V1182", "V1183", "L2560", "V1184", "V1185", "V1186", "V1187"
                };
			}
		}

        private static List<string> _page1
        {
            get
            {
                return new List<string>()
                {
                    "V1180", "V1181", "V1182", "V1183"
                };
            }
        }
        private static List<string> _page2
        {
            get
            {
                return new List<string>()
                {
                    "V1184", "V1185", "V1186", "V1187"
                };
            }
        }

		public static DataTable GetPrintView(LDeviceGensys2 d)
		{
			if (d == null) { return null; }

			DataTable dt = new DataTable();
			dt.Columns.Add("Name", System.Type.GetType("System.String"));
			dt.Columns.Add("Display", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
			dt.Columns.Add("Unit", System.Type.GetType("System.String"));

            // Pads the table with two blank rows ahead of the heading.
            for (int i = 0; i < 2; i++)
            {
                dt.Rows.Add(new object[] { "", "", "", "" });
            }

			// Heading rows fill only Name, Display and Value; the Unit column is left unset.
			dt.Rows.Add(new object[] { d.Lang["Spare analog 1/spare analog 2"].Value, "h", "" });
            dt.Rows.Add(new object[] { d.Lang["Spare analog 1"].Value, "", "" });

			foreach (string item in EngineProtectVW._page1)
			{
				LVarParameter p = d.Data[item] as LVarParameter;
				dt.Rows.Add(new object[] { p.Name, p.Label, p.ValueFormatted, p.Unit.Label });
			}

			dt.Rows.Add(new object[] { d.Lang["Spare analog 2"].Value, "", "" });
			foreach (string item in EngineProtectVW._page2)
			{
				LVarParameter p = d.Data[item] as LVarParameter;
				dt.Rows.Add(new object[] { p.Name, p.Label, p.ValueFormatted, p.Unit.Label });
			}
			return dt;
		}

		public EngineProtectVW()
		{
			this.InitializeComponent();
		}

		private void CtrlLbl_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox t = sender as TextBox;
			if (t == null) { return; }

			if (t.Text.Length > 0)
			{
				// Every character outside ASCII letters, digits, space and the listed punctuation
				// becomes '?', one for one, so the length is unchanged; for example "Oil é"
				// becomes "Oil ?".
				t.Text = Regex.Replace(t.Text, @"[^a-zA-Z0-9.!?#$()*+\-/:;=\[\]\^_\x20]", "?");
			}
		}
	}
}
