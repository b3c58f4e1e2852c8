using DravoVio.Util;
using DravoVio.Widget;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DravoVio.Device.GensysCompactV2.View
{
    public partial class ScreenSaverVW : LViewGensysCompact
    {
        public ScreenSaverVW()
        {
            InitializeComponent();
        }
        #region Overrides

        /// <summary>
        /// Returns a new list on every call. The order here sets the order of the printed rows.
        /// </summary>
        public static List<string> PageVars
        {
            get
            {
                return new List<string>()
                {
                    "D1_TM_ECR_VEILLE",
                    "D1_TM_RETRO_ECL",
                    "D1_LCD_BACKLIGHT_SETUP",
                    "D1_LCD_CONTRAST_SETUP",
                    "T0000",                        //T0
                    "T0001",                        //T1
                    "T0005",                        //T5
                    "T0006",                        //T6
                };
            }
        }
        #endregion
        public static DataTable GetPrintView(LDeviceGensysCompact d)
        {
            // There is no table without a device.
            if (d == null) return null;
            DataTable result = new DataTable();

            // All four columns hold strings, so values are stored as already formatted text.
            result.Columns.Add("Name", Type.GetType("System.String"));
            result.Columns.Add("Display", Type.GetType("System.String"));
            result.Columns.Add("Value", Type.GetType("System.String"));
            result.Columns.Add("Unit", Type.GetType("System.String"));

            // A section heading row, placed ahead of the parameter rows.
            result.Rows.Add(new object[] { d.Lang["Display properties"].Value, "h", "" });

            LVarParameter v;
            foreach (var v_name in PageVars)
            {
                // Each name must resolve to an LVarParameter, because its members are read on the
                // next line.
                v = d.Data[v_name] as LVarParameter;
                result.Rows.Add(new object[] { v.Num, v.Label, v.ValueFormatted, v.Unit.Label });
            }
            return result;
        }
        #region Methods

        private void ScreenSaverTexts_LostFocus(object sender, RoutedEventArgs e)
        {
            var textControl = sender as TextBox;
            if (textControl == null) return;
            // Each character outside the allowed set, which is letters, digits, space and a few
            // symbols, becomes '?'. This keeps the text length the same.
            textControl.Text = Regex.Replace(textControl.Text, "[^a-zA-Z0-9.!?#$()*+\\-/:;=\\[\\]\\^_\\x20]", "?");
        }
        
        private void CenterText_Click(object sender, RoutedEventArgs e)
        {
            // The button name must have the form "bt_<id>", and the matching TextBox must be named
            // "txt<id>". For example, "bt_T1" maps to "txtT1".
            string[] button_name = ((Button)sender).Name.Split('_');
            string textboxname = "txt" + button_name[1];

            var textbox = FindChild<TextBox>(ScreenSaver_Grid, textboxname);

            string currentText = textbox.Text;
            int max = textbox.MaxLength;
            // An odd gap goes to the right. With MaxLength 10 and "abc", padding runs n = 3, 5, 7
            // and adds a space on both sides each time, giving 9 characters. At n = 9 one space is
            // appended, so the result is "   abc    " (3 left, 4 right).
            if(currentText.Length == max - 1)
            {
                currentText += " ";
            }
            else
            {
                // n steps by 2 because each pass adds two characters. Text already at or over
                // MaxLength is left unchanged.
                for(int n = currentText.Length; n < max; n += 2)
                {
                    if(n == max - 1)
                    {
                        currentText += " ";
                    }
                    else
                    {
                        currentText = " " + currentText + " ";
                    }
                }
            }
            textbox.Text = currentText;
        }
        
        /// <summary>
        /// Recursively search for a child element of a specified type and name.
        /// </summary>
        /// <typeparam name="T">The type of the child element.</typeparam>
        /// <param name="parent">The parent element.</param>
        /// <param name="childName">The name of the child element. Null is a wildcard.</param>
        /// <returns>The child element if it is found; otherwise, null.</returns>
        public static T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent is valid. 
            if (parent == null) return null;

            T foundChild = null;

            // The search is depth-first and returns the first match, so it stops at the earliest
            // element in tree order.
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            // Visit all children of the parent
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If found at this level skip, otherwise keep going throug the children
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // An element of the right type but with another name is still searched below,
                    // so a nested match can be found.
                    var frameworkElement = child as FrameworkElement;

                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // recursively drill down the tree
                        foundChild = FindChild<T>(child, childName);

                        // If found at this level skip, otherwise keep going throug the children
                        if (foundChild != null) break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }
        #endregion
    }
}
