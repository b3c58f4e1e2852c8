/*
 * Lets the user look up one parameter by number, binds the edit controls to it, and uploads it
 * back to the device. A search turns the typed text into a "V" name. Non-numbers, numbers 2000 to
 * 3999 and unknown names hide the result grid and set _vars to null. A valid name binds four
 * controls through the Data indexer and stores the names to upload in _vars. Upload, by button or
 * by Enter, sends _vars as configuration data and does nothing while _vars is null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for SearchWindow.xaml
    /// </summary>
    public partial class SearchWindowVW : LViewGensys2
    {
        #region Members
        #endregion

        #region Constructor
        public SearchWindowVW()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Null when no valid variable is found; otherwise it holds the names that an upload sends.
        /// </summary>
        private List<string> _vars;

        #region SearchVar
        private void CmdSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchVar();
        }

        private void SearchVar()
        {
            if (string.IsNullOrEmpty(TxtVarText.Text))
                return;

            // _vars is null before the first successful search, so the exception from Clear is
            // swallowed here.
            try
            {
                _vars.Clear();
            }
            catch { }

            int varNumber;
            if (!int.TryParse(TxtVarText.Text, out varNumber))
            {
                _vars = null;
                varGrid.Visibility = Visibility.Hidden;
                return;
            }

            // The parsed number only decides the range; the lookup below uses the raw text, so
            // "0997" and "997" name different variables.
            if ((varNumber >= 2000) && (varNumber < 4000))
            {
                _vars = null;
                varGrid.Visibility = Visibility.Hidden;
                return;
            }

            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            LVarParameter par = d.Data["V" + TxtVarText.Text] as LVarParameter;

            if (par == null)
            {
                _vars = null;
                varGrid.Visibility = Visibility.Hidden;
                return;
            }

            // Bindings are relative to the view's DataContext, so each path goes through the
            // device's Data indexer by the found name.
            Binding b = new Binding("Data[" + par.Name + "].Name");
            txtVarNumber.SetBinding(TextBox.TextProperty, b);

            b = new Binding("Data[" + par.Name + "].Label");
            txtLabel.SetBinding(TextBox.TextProperty, b);

            // txtValue receives the whole parameter as its DataContext rather than one property of
            // it.
            b = new Binding("Data[" + par.Name + "]");
            txtValue.SetBinding(Control.DataContextProperty, b);

            // The binding is two-way through LEquaModifConverter, so choosing 0 or 1 in the list
            // writes "N" or "Y" back to EquaModif.
            b = new Binding("Data[" + par.Name + "].EquaModif");
            b.Converter = new LEquaModifConverter();
            b.Mode = BindingMode.TwoWay;
            cbModif.SetBinding(Selector.SelectedValueProperty, b);

            _vars = new List<string>();
            _vars.Add(par.Name);
            // At level 2 or higher the upload also sends the W counterpart; Replace swaps every V,
            // so V1234 becomes W1234.
            if (d.Level >= 2)
                _vars.Add(par.Name.Replace("V", "W"));

            varGrid.Visibility = Visibility.Visible;
        }

        private void Upload_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
            if (d == null || _vars == null)
                return;
            d.UploadData(LCommType.CONFIG, _vars, null);
        }

        private void OnKeyDownHandlerSearch(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SearchVar();
            }
        }
        private void OnKeyDownHandlerUpload(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                LDeviceGensys2 d = this.DataContext as LDeviceGensys2;
                if (d == null || _vars == null)
                    return;
                d.UploadData(LCommType.CONFIG, _vars, null);
            }
        }
        #endregion
        #endregion

        #region Properties
        public static List<string> PageVars
        {
            get
            {
                // This page has no fixed parameter list.
                return null;
            }
        }
        #endregion

        private void TxtVarText_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the grid is hidden; _vars keeps the last result, so an upload still sends it.
            varGrid.Visibility = Visibility.Hidden;
        }
    }

    /// <summary>
    /// Maps EquaModif text to a list selection: "N" gives 0, "Y" gives 1, and null or any other
    /// text leaves the target unchanged.
    /// </summary>
    public class LEquaModifConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;
            string viewData = value.ToString();
            if (viewData.Equals("N"))
                return 0;

            else if (viewData.Equals("Y"))
                return 1;

            else
                return Binding.DoNothing;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double dataConverted;
            try
            {
                dataConverted = System.Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return Binding.DoNothing;
            }

            if (dataConverted == 0)
                return "N";
            else
                return "Y";
        }
    }
}
