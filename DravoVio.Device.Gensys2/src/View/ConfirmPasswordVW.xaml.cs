/*
 * Window that shows a localized prompt, stores the entered password when the confirm button is
 * clicked, then closes. Callers read it afterwards through GetConfirmPwd, which returns null if
 * the window was closed without that click.
 */
using System.Windows;

namespace DravoVio.Device.Gensys2.View {

    /// <summary>
    /// Logique d'interaction pour ConfirmPasswordVW.xaml
    /// </summary>
    public partial class ConfirmPasswordVW : Window {
        private LDeviceGensys2 _dev;
        private string _pwd;

        public ConfirmPasswordVW(LDeviceGensys2 dev) {
            InitializeComponent();

            _dev = dev;
            _pwd = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            LabConfirmPwd.Content = _dev.Lang["Confirm password"].Value;
        }

        private void CmdConfirmPwd_Click(object sender, RoutedEventArgs e) {
            _pwd = PwdConfigPwd.Password;
            this.Close();
        }

        public string GetConfirmPwd() {
            return _pwd;
        }
    }
} 
