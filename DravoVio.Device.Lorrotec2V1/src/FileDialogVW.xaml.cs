/*
 * Shows the standard Windows Forms save and open dialogs and returns the chosen path, or null when
 * the dialog is not closed with OK. Both helpers read the title from contents[1] and the filter
 * string from contents[2], so the list needs at least three entries. The first entry is never
 * read.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using DravoVio.Device.Lorrotec2V1.Define;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace DravoVio.Device.Lorrotec2V1.View
{
    /// <summary>
    /// Logique d'interaction pour FileDialogVW.xaml
    /// </summary>
    public partial class FileDialogVW : Window
    {
        public FileDialogVW()
        {
            InitializeComponent();
        }

        public static string ShowSaveFileDialog(List<object> contents)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = contents[1].ToString();
            dlg.Filter = contents[2].ToString();
            // With the overwrite prompt turned off, picking an existing file returns its path
            // without asking. Whether to overwrite that file is left to the caller.
            dlg.OverwritePrompt = false;

            DialogResult result = dlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK) return null;

            return dlg.FileName;
        }

        public static string ShowOpenFileDialog(List<object> contents)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = contents[1].ToString();
            dlg.Filter = contents[2].ToString();
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = true;

            // The start folder is set only when the title is exactly this string. The folder is
            // "Config_files" next to the running executable.
            if (dlg.Title == "Open CRE files")
            {
                dlg.InitialDirectory = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + System.IO.Path.DirectorySeparatorChar + "Config_files";
            }
            DialogResult result = dlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK) return null;

            return dlg.FileName;
        }
    }
}
