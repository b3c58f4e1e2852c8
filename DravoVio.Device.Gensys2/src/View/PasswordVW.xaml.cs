/*
 * Code-behind for the password page. Each Save button builds a parameter name from the device's
 * BlocDevice[8] plus a level offset and passes it, with the typed password, to SavePassword.
 * SavePassword accepts up to eight characters, asks the user to confirm in a ConfirmPasswordVW
 * dialog, and on a match uploads the name and password through the PASSWORD channel. A mismatch
 * sets an error status instead. On load the page shows or hides the pass and pass3 sections by
 * device level, and only level 3 fills the shared PageVars list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Util;
namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for PasswordVW.xaml
    /// </summary>
    public partial class PasswordVW : LViewGensys2
    {
        /// <summary>
        /// Static and shared by every instance: it stays null until a page loads at level 3, and it
        /// then keeps its one-entry list even when later pages load at lower levels.
        /// </summary>
        private static List<string> vars;
        public PasswordVW()
        {
            InitializeComponent();
            // Visibility is set on Loaded, because that handler reads the DataContext.
            this.Loaded += PasswordVW_Loaded;
        }

        public static List<string> PageVars
        {
            get
            {
                return vars;
            }
        }

        private void CmdSaveLevel0_Click(object sender, RoutedEventArgs e)
        {
           LDeviceGensys2 device= this.DataContext as LDeviceGensys2;
           // Level 0 uses BlocDevice[8] itself, and D4 pads it to four digits: a value of 100
           // gives "L0100". Levels 1, 2, 3 and -1 add 1, 2, 3 and 5 to it.
           string name = String.Format("L{0:D4}", (device.BlocDevice[8]));

            SavePassword(name, PwbLevel0.Password);
            // The box is cleared whether or not the password was saved.
            PwbLevel0.Password = string.Empty;
        }

        private void CmdSaveLevel1_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 device = this.DataContext as LDeviceGensys2;
            string name = String.Format("L{0:D4}", device.BlocDevice[8] + 1);
            SavePassword(name, PwbLevel1.Password);
            PwbLevel1.Password = string.Empty;
        }

        private void CmdSaveLevel2_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 device = this.DataContext as LDeviceGensys2;
            string name = String.Format("L{0:D4}", device.BlocDevice[8] + 2);

            SavePassword(name, PwbLevel2.Password);
            PwbLevel2.Password = string.Empty;
        }

        private void CmdSaveLevel3_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 device = this.DataContext as LDeviceGensys2;
            string name = String.Format("L{0:D4}", device.BlocDevice[8] + 3);

            SavePassword(name, PwbLevel3.Password);
            PwbLevel3.Password = string.Empty;
        }

        private void CmdSaveLevelMinus1_Click(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 device = this.DataContext as LDeviceGensys2;
           // Level -1 uses offset 5, not 4, so no Save button on this page writes the offset-4
           // name.
           string name = String.Format("L{0:D4}", device.BlocDevice[8] + 5);

            SavePassword(name, PwbLevelMinus1.Password);
            PwbLevelMinus1.Password = string.Empty;
        }

        void PasswordVW_Loaded(object sender, RoutedEventArgs e)
        {
            LDeviceGensys2 device = this.DataContext as LDeviceGensys2;
           
            // Levels -1, 0 and 1 hide both sections, 2 shows pass only, and 3 shows both; any
            // other level leaves visibility unchanged.
            switch (device.Level)
            {
                case -1:
                    pass.Visibility = Visibility.Collapsed;
                    pass3.Visibility = Visibility.Collapsed;
                    break;
                case 0:
                    pass.Visibility = Visibility.Collapsed;
                    pass3.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    pass.Visibility = Visibility.Collapsed;
                    pass3.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    pass.Visibility = Visibility.Visible;
                    pass3.Visibility = Visibility.Collapsed;
                    break;

                case 3:
                    pass.Visibility = Visibility.Visible;
                    pass3.Visibility = Visibility.Visible;
                    // Each level-3 load builds a new list and replaces the static one.
                    vars = new List<string>();
                    vars.Add("V1610");
                    break;

                default:
                    break;
            }
        }

        private void SavePassword(string name, string passToSave)
        {
            
            // A null password, or one longer than eight characters, skips the dialog and writes
            // nothing, with no error shown.
            if (CheckPassword(passToSave))
            {
                LDeviceGensys2 device = this.DataContext as LDeviceGensys2;
                ConfirmPasswordVW viewPasswordConfirm = new ConfirmPasswordVW(device);
                viewPasswordConfirm.ShowDialog();
                // The confirmation is read after the modal dialog has closed.
                string pwdConfirmd = viewPasswordConfirm.GetConfirmPwd();
                if (passToSave == pwdConfirmd)
                {
                    // The upload list holds the parameter name first and the new password second.
                    List<string> newWrite = new List<string>() { name, passToSave };
                    if (device != null)
                    {
                        device.UploadData(LCommType.PASSWORD, newWrite, null);
                        return;
                    }
                }
                else
                    device.SetStatusErr(device.Lang["Password modification failed"].Value);
            }
            
            
        }
        /// <summary>
        /// An empty string passes, since only null or a length above 8 is rejected.
        /// </summary>
        private bool CheckPassword(string passToCheck)
        {
            //Check password length 0-8 characters, no restriction for characters
            if (passToCheck != null)
            {
                if (passToCheck.Length <= 8)
                    return true;    
            }
            return false;
        }
    }
}
