using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Widget;
using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour SearchWindowVW.xaml
    /// </summary>
    public partial class SearchWindowVW : LViewLorrotec2
    {
        #region Private fields
        /// <summary>
        /// Re-read from DataContext in each handler, so it reflects the current binding at each
        /// call.
        /// </summary>
        private LDeviceLorrotec2 dev;
        private List<string> _vars = new List<string>();
        private LNumericUpDown _numeric;
        #endregion

        #region Constructor
        public SearchWindowVW()
        {
            InitializeComponent();

            // Hidden until a value change shows the variable to be a function I/O parameter.
            BtAddCustom.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Search button pressed.
        /// If the txtVarText is null no action
        /// If number doesn't exist, it returns
        /// Else bind the controls to displays value, label and NUD
        /// Set variable visibility (applicable for IHM), add vars to upload list and display NUD
        /// </summary>
        /// <param name="sender">CmdSearch</param>
        /// <param name="e">No sense for the event</param>
        private void CmdSearch_Click(object sender, RoutedEventArgs e)
        {
            // Shared with the Return key handler, so clicking and pressing Return search the same
            // way.
            SearchVar();
        }

        private void SearchVar()
        {
            // Empty text does nothing, and any previous result stays as it was.
            if (String.IsNullOrEmpty(TxtVarText.Text))
                return;

            dev = DataContext as LDeviceLorrotec2;

            // Clear list                
            _vars.Clear();

            // Filter the entry from 2000 to 3999 ; can be upload with this messagefor EU only
            int varNum;
            // Only whole numbers from 2000 to 3999 inclusive are searched. "1999", "4000" or "abc"
            // return silently. The list has already been cleared, but the grid is left unchanged.
            if (!int.TryParse(TxtVarText.Text, out varNum) ||
                varNum < 2000 ||
                varNum > 3999)
                return;

            // Find associated var (text : Name of variable, Name : Name to use to upload a var), number
            LVarParameter tmpVar = dev.GetVarByNum(TxtVarText.Text) as LVarParameter;

            // Check if not null
            if (tmpVar == null)
            {
                // An unknown number clears the upload list and hides the result grid, so Upload
                // sends nothing stale.
                _vars.Clear();
                varGrid.Visibility = Visibility.Hidden;
                return;
            }

            // Display number
            Binding number = new Binding("Data[" + tmpVar.Name + "].Num");
            txtVarNumber.SetBinding(TextBox.TextProperty, number);

            // Display label
            Binding label = new Binding("Data[" + tmpVar.Name + "].Label");
            txtLabel.SetBinding(TextBox.TextProperty, label);

            // A new editor is created on each successful search and placed at row 1, column 2 of
            // the grid, replacing the editor of the previous search.
            if (_numeric != null)
            {
                _numeric.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(NUD_ValueChanged);
                BindingOperations.ClearAllBindings(_numeric);
                varGrid.Children.Remove(_numeric);
                _numeric = null;
            }
            LNumericUpDown numeric = new LNumericUpDown();
            Binding binding = new Binding
            {
                Path = new PropertyPath("Data[" + tmpVar.Name + "].Value"),
                Mode = BindingMode.TwoWay,
                Converter = new LDoubleConverter()
            };
            Binding min = new Binding("Data[" + tmpVar.Name + "].Min");
            Binding max = new Binding("Data[" + tmpVar.Name + "].Max");
            Binding labelNum = new Binding("Data[" + tmpVar.Name + "].Num");
            numeric.SetBinding(LNumericUpDown.ValueProperty, binding);
            numeric.SetBinding(LNumericUpDown.MinimumProperty, min);
            numeric.SetBinding(LNumericUpDown.MaximumProperty, max);
            numeric.SetBinding(ToolTipProperty, labelNum);
            numeric.Name = "Nud_ValueParam";
            numeric.ValueChanged += new RoutedPropertyChangedEventHandler<double>(NUD_ValueChanged);
            Grid.SetRow(numeric, 1);
            Grid.SetColumn(numeric, 2);
            varGrid.Children.Add(numeric);
            _numeric = numeric;

            // Display values and labels
            varGrid.Visibility = Visibility.Visible;

            // Put in list to upload var
            _vars.Add(tmpVar.Name);
        }

        /// <summary>
        /// Write a parameter during the number contained in the txtVarNumber
        /// reset visibility of the Add_Custom button ; check if the var is a function
        /// if yes set Add_Custom button visible else hide
        /// </summary>
        /// <param name="sender">NUD_ValueParam</param>
        /// <param name="e">No sense for this event</param>
        private void NUD_ValueChanged(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;

            LNumericUpDown nud = sender as LNumericUpDown;

            if (nud == null)
                return;

            // The variable is looked up again from the displayed number, so the check always uses
            // the variable currently shown.
            LVarParameter tmpVar = dev.GetVarByNum(txtVarNumber.Text) as LVarParameter;

            // Check if not null
            if (tmpVar == null)
            {
                return;
            }

            // Set Add custom button
            if ((dev.Data as LDataLorrotec2).IsFunctionIOParameter(tmpVar.Name,
                false, dev.IsSynchro ? Lorrotec2ConstantFile.SYNCHROFUNCTIONSLIST :
                (dev.IsILS ? Lorrotec2ConstantFile.ILSFUNCTIONSLIST :
                (dev.IsPMS ? Lorrotec2ConstantFile.PMSFUNCTIONSLIST : null))))
            { BtAddCustom.Visibility = Visibility.Visible; }
            else
            { BtAddCustom.Visibility = Visibility.Collapsed; }
        }

        /// <summary>
        /// Upload button pressed
        /// Write group and list if not null
        /// Clear list
        /// </summary>
        /// <param name="sender">Upload</param>
        /// <param name="e">No sense</param>
        private void Upload_Click(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;

            // Check device and list
            if (dev == null || _vars == null)
                return;

            // Upload variable
            dev.UploadData(LCommType.WRITECONFIG, _vars);
        }

        /// <summary>
        /// Set a custom output function when user pressed the Add_Coustom button
        /// Check if the variable is a func
        /// </summary>
        /// <param name="sender">Add_Custom</param>
        /// <param name="e">No sense</param>
        private void Add_Custom_Click(object sender, RoutedEventArgs e)
        {
            dev = DataContext as LDeviceLorrotec2;

            if (dev == null || _vars == null)
                return;

            // Get var
            LVarParameter tmpVar = dev.GetVarByNum(txtVarNumber.Text) as LVarParameter;

            if (tmpVar == null)
                return;

            // Get function io data
            LDataLorrotec2 data = dev.Data as LDataLorrotec2;
            // Same call as the visibility check, but with true as the second argument and the same
            // mode-based list selection.
            data.IsFunctionIOParameter(tmpVar.Name, true, dev.IsSynchro ? Lorrotec2ConstantFile.SYNCHROFUNCTIONSLIST :
                (dev.IsILS ? Lorrotec2ConstantFile.ILSFUNCTIONSLIST :
                (dev.IsPMS ? Lorrotec2ConstantFile.PMSFUNCTIONSLIST : null)));
        }
        #endregion

        #region Events
        /// <summary>
        /// When user press key
        /// </summary>
        /// <param name="sender">Grid</param>
        /// <param name="e">CmdSearch</param>
        private void OnKeyDownHandlerSearch(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchVar();
            }
        }

        /// <summary>
        /// When user press key after upload var
        /// </summary>
        /// <param name="sender">Grid</param>
        /// <param name="e">Upload</param>
        private void OnKeyDownHandlerUpload(object sender, KeyEventArgs e)
        {
            // Return inside the result grid does what the Upload button does.
            if (e.Key == Key.Return)
            {
                dev = DataContext as LDeviceLorrotec2;

                // Check device and list
                if (dev == null || _vars == null)
                    return;

                // Upload variable
                dev.UploadData(LCommType.WRITECONFIG, _vars);
            }
        }

        /// <summary>
        /// Got focus; Hide result ; Consider that user search a new var
        /// </summary>
        /// <param name="sender">txtVarText</param>
        /// <param name="e">no sense</param>
        private void TxtVarText_GotFocus(object sender, RoutedEventArgs e)
        {
            // Hide examine results
            varGrid.Visibility = Visibility.Hidden;
        }
        #endregion
    }
}
