/*
 * Page for changing the three device password levels. Each level has a password box and a
 * confirmation box. Its save handler checks the pair with CheckPassword, then either uploads it to
 * the device through SavePassword or shows a localized failure status. The handler then empties
 * both boxes. The static PageVars and GetPrintView report on the timeout parameter held in the
 * device data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Text.RegularExpressions;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour PasswordVW.xaml
    /// </summary>
    public partial class PasswordVW : LViewLorrotec2
    {
        static List<string> _pageVars = new List<string>
        {
            "D1_PC_TIMEOUT_VALUE"
        };
        static List<string> _group1 = new List<string>
        {
            "D1_PC_TIMEOUT_VALUE"
        };

        public PasswordVW()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns null for a null device. Otherwise it returns the names in _pageVars that have an
        /// entry in the device data, which may be an empty list.
        /// </summary>
        public static List<string> PageVars(LDeviceLorrotec2 d)
        {
            List<string> vars = new List<string>();
            if (d == null) return null;
            foreach (string s in _pageVars)
                if (d.Data[s] != null) vars.Add(s);
            return vars;
        }

        private void CmdSaveLevel0_Click(object sender, RoutedEventArgs e)
        {
            // The device from DataContext is used here only to show the localized error status.
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (CheckPassword(PwdLevel0.Password, PwdLevel0Confirm.Password))
                SavePassword(PwdLevel0.Password, 0);
            else
                d.SetStatusErr(d.Lang["Password modification failed"].Value);

            // Both boxes are cleared after a success and after a failure alike, so every attempt
            // is typed again.
            PwdLevel0.Password = "";
            PwdLevel0Confirm.Password = "";
        }

        private void CmdSaveLevel1_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (CheckPassword(PwdLevel1.Password, PwdLevel1Confirm.Password))
                SavePassword(PwdLevel1.Password, 1);
            else
                d.SetStatusErr(d.Lang["Password modification failed"].Value);

            PwdLevel1.Password = "";
            PwdLevel1Confirm.Password = "";
        }

        private void CmdSaveLevel2_Click(object sender, RoutedEventArgs e)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;

            if (CheckPassword(PwdLevel2.Password, PwdLevel2Confirm.Password))
                SavePassword(PwdLevel2.Password, 2);
            else
                d.SetStatusErr(d.Lang["Password modification failed"].Value);

            PwdLevel2.Password = "";
            PwdLevel2Confirm.Password = "";

        }

        /// <summary>
        /// Accepts two empty strings, which is the only way the value can be cleared. Otherwise
        /// both strings must be 1 to 8 ASCII letters or digits and must be equal. For example,
        /// "abc123"/"abc123" passes, "abc 12" fails on the space, "abcdefghi" fails on length, and
        /// ""/"x" fails because "+" needs at least one character.
        /// </summary>
        bool CheckPassword(string Pwd, string PwdConfim)
        {
            if (Pwd != null && Pwd == "" && PwdConfim != null && PwdConfim == "")
            {
                if (Pwd == PwdConfim)
                    return true;
            }
            else if (Pwd != null && Pwd.Length <= 8 && Regex.IsMatch(Pwd, "^[a-zA-Z0-9]+$")
            && PwdConfim != null && PwdConfim.Length <= 8 && Regex.IsMatch(PwdConfim, "^[a-zA-Z0-9]+$"))
            {
                if (Pwd == PwdConfim)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a WRITEPASSWORD upload whose list holds the level tag and then the password. A
        /// level other than 0, 1 or 2 sends nothing.
        /// </summary>
        void SavePassword(string pass, int level)
        {
            LDeviceLorrotec2 d = DataContext as LDeviceLorrotec2;
            if (level == 0)
                d.UploadData(LCommType.WRITEPASSWORD, new List<String>
                {
                    "Level0",
                    pass
                });
            else if (level == 1)
                d.UploadData(LCommType.WRITEPASSWORD, new List<String>
                {
                    "Level1",
                    pass
                });
            else if (level == 2)
                d.UploadData(LCommType.WRITEPASSWORD, new List<String>
                {
                    "Level2",
                    pass
                });
        }

        /// <summary>
        /// Builds the printable table with four string columns. It adds a title row whose Display
        /// cell is "h", then a section row, then one row per parameter. Returns null for a null
        /// device.
        /// </summary>
        public static DataTable GetPrintView(LDeviceLorrotec2 d)
        {
            if (d == null) return null;
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Name", Type.GetType("System.String"));
            dataTable.Columns.Add("Display", Type.GetType("System.String"));
            dataTable.Columns.Add("Value", Type.GetType("System.String"));
            dataTable.Columns.Add("Unit", Type.GetType("System.String"));

            dataTable.Rows.Add(new object[] { d.Lang["Passwords management"].Value, "h", "", "" });
            dataTable.Rows.Add(new object[] { d.Lang["Password setting"].Value, "", "", "" });

            // Names whose data entry is missing or is not an LVarParameter add no row.
            foreach (string s in _group1)
            {
                LVarParameter p = d.Data[s] as LVarParameter;
                if (p != null)
                    dataTable.Rows.Add(new object[] { p.Num, p.Label, p.ValueFormatted, p.Unit.Label });
            }

            return dataTable;
        }
    }
}
