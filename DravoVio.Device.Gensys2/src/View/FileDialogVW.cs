/*
 * Provides a window plus two static helpers that show the Windows Forms save and open dialogs.
 * Each helper takes the title from contents[1] and the filter from contents[2], so the list needs
 * at least three items. Each returns the chosen path, or null when the user does not confirm with
 * OK.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for FileDialogVW.xaml
    /// </summary>
    public partial class FileDialogVW : Window
    {
        public FileDialogVW()
        {
            InitializeComponent();
        }

        public static string ShowSaveFileDialog(List<object> contents)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = contents[1].ToString();
            dialog.Filter = contents[2].ToString();
            // No overwrite confirmation is shown when an existing file is chosen.
            dialog.OverwritePrompt = false;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            return dialog.FileName;
        }

        public static string ShowOpenFileDialog(List<object> contents)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = contents[1].ToString();
            dialog.Filter = contents[2].ToString();
            // The open dialog only accepts a path and a file that already exist.
            dialog.CheckPathExists = true;
            dialog.CheckFileExists = true;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            return dialog.FileName;
        }
    }
}
