/*
 * Shows Windows Forms save and open file dialogs from a WPF window and returns the chosen path, or
 * null if the user cancels. Both static helpers take the title from contents[1] and the filter
 * from contents[2], and neither reads contents[0].
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Timers;  
using System.Windows.Threading;
using System.Windows.Forms;


namespace DravoVio.Device.GensysCompactV2.View
{
    /// <summary>
    /// FileDialogVW.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FileDialogVW : Window
    {
        public FileDialogVW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list needs at least three elements, or indexing throws ArgumentOutOfRangeException.
        /// </summary>
        public static string ShowSaveFileDialog(List<object> contents)
        {        
            var saveCmd_CommentFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveCmd_CommentFileDialog.Title = contents[1].ToString();
            saveCmd_CommentFileDialog.Filter = contents[2].ToString();
            // With the prompt off, choosing an existing file returns its path without asking to
            // confirm, so the caller must handle overwriting.
            saveCmd_CommentFileDialog.OverwritePrompt = false;

            System.Windows.Forms.DialogResult result = saveCmd_CommentFileDialog.ShowDialog();

            // Cancel or closing the dialog returns null, not an empty string.
            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            return saveCmd_CommentFileDialog.FileName;
        }

        public static string ShowOpenFileDialog(List<object> contents)
        {
            var openCmd_CommentFileDialog = new System.Windows.Forms.OpenFileDialog();
            openCmd_CommentFileDialog.Title = contents[1].ToString();
            openCmd_CommentFileDialog.Filter = contents[2].ToString();
            // The dialog rejects a missing folder or file before OK can be pressed.
            openCmd_CommentFileDialog.CheckPathExists = true;
            openCmd_CommentFileDialog.CheckFileExists = true;

            System.Windows.Forms.DialogResult result = openCmd_CommentFileDialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            return openCmd_CommentFileDialog.FileName;
        }
        
    }
}
