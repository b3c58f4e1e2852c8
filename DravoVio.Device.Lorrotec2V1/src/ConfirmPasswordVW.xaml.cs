/*
 * Password-confirmation window: on load it shows the localized "Confirm password" label, and
 * clicking the button stores the entered password and closes the window.
 */
using System.Windows;

namespace DravoVio.Device.Lorrotec2V1.View
{
    public partial class ConfirmPasswordVW : Window
    {
        private LDeviceLorrotec2 _dev;
        private string _pwd;

        public ConfirmPasswordVW(LDeviceLorrotec2 dev)
        {
            InitializeComponent();
            this._dev = dev;
            this._pwd = null;
        }

        //~ PRIVATE
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.LabConfirmPwd.Content = this._dev.Lang["Confirm password"].Value;
        }

        private void CmdConfirmPwd_Click(object sender, RoutedEventArgs e)
        {
            this._pwd = this.PwdConfigPwd.Password;
            this.Close();
        }

        //~ PUBLIC
        public string GetConfirmPwd()
        {
            // Stays null unless the confirm button was clicked before the window closed.
            return this._pwd;
        }
    }
}
