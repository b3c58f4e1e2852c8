/*
 * Looks up one device variable by number and writes it back. Search parses the typed number, then
 * rebinds the name, label and value controls to that variable's entry in the device Data. When the
 * user's level is above 1 and IsVarModbus accepts the number, Search also binds and shows a
 * ChangedByModbus selector and requests its state with GET_MODBUS. Save sends MODIF_VAR for the
 * name now shown, with a flag of 1 under that same check, else 0, so Save depends on a prior
 * Search having filled varName.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DravoVio.Device.Lorrotec.View
{
    public partial class ModifVarNumVW : LViewLorrotec
    {
        public ModifVarNumVW()
        {
            InitializeComponent();
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            // Kiem tra so bien nhap vao
            int varNum;
            // Non-numeric text makes ToInt32 throw, and a number that IsVarModif rejects is
            // handled the same way: both fall back to variable 1006 instead of showing nothing.
            try
            {
                varNum = System.Convert.ToInt32(searchVar.Text.Trim());
                if (!LConstantLorrotec.IsVarModif(varNum))
                {
                    varNum = 1006;
                }
            }
            catch (System.Exception)
            {
                varNum = 1006;
            }

            // Lay ten bien can doi
            string searchName = LVarLorrotec.GetVarName(varNum);

            // Gan thuoc tinh xuat bien
            Binding binding;
            // Each binding path indexes the DataContext's Data by the variable name, e.g. "Data["
            // + name + "].Name".
            binding = new Binding("Data[" + searchName + "].Name");
            varName.SetBinding(TextBox.TextProperty, binding);
            binding = new Binding("Data[" + searchName + "].Label");
            varLabel.SetBinding(TextBox.TextProperty, binding);
            binding = new Binding("Data[" + searchName + "]");
            // The value control gets the whole variable entry as its DataContext, so its own
            // bindings resolve against that variable.
            varValue.SetBinding(Control.DataContextProperty, binding);

            if (dev.PwLevel > 1 && LConstantLorrotec.IsVarModbus(varNum))
            {
                // Gan thuoc tinh bien doi
                binding = new Binding("Data[" + searchName + "].ChangedByModbus");
                // TwoWay, so choosing an entry in the combo box writes ChangedByModbus back to the
                // variable.
                binding.Mode = BindingMode.TwoWay;
                varChanged.SetBinding(ComboBox.SelectedValueProperty, binding);
                dev.SendCommand(LDeviceLorrotec.DeviceCommand.GET_MODBUS, new object[] { searchName });
                varChanged.Visibility = Visibility.Visible;
                lblChanged.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed keeps the layout space reserved.
                varChanged.Visibility = Visibility.Hidden;
                lblChanged.Visibility = Visibility.Hidden;
            }

            searchResult.Visibility = Visibility.Visible;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Lay bien DataContext
            LDeviceLorrotec dev = this.DataContext as LDeviceLorrotec;

            // Gui lenh ghi
            int changedByModbus = 0;
            // Turns the displayed name back into a number with GetVarIndex to repeat the level and
            // Modbus check from Search.
            if (dev.PwLevel > 1 && LConstantLorrotec.IsVarModbus(LVarLorrotec.GetVarIndex(varName.Text)))
            {
                changedByModbus = 1;
            }
            dev.SendCommand(LDeviceLorrotec.DeviceCommand.MODIF_VAR, new object[] { varName.Text, changedByModbus });
        }
    }
}
