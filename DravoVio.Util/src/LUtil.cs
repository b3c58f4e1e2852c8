/*
 * Shows modal message boxes owned by the application's main window, plus a helper that passes a
 * URL to Process.Start; each box helper returns the button the user pressed.
 */
using System.Diagnostics;
using System.Windows;

namespace DravoVio.Util
{
    /// <summary>
    /// Small helpers shared by the devices.
    /// </summary>
    public static class LUtil
    {
        /// <summary>
        /// Opens url in the system's web browser.
        /// </summary>
        public static void OpenBrowser(string url)
        {
            Process.Start(url);
        }

        /// <summary>
        /// Yes/No question box; callers compare the result with MessageBoxResult.Yes.
        /// </summary>
        public static MessageBoxResult ShowMsgQue(string caption, string text)
        {
            return MessageBox.Show(Application.Current.MainWindow, text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// OK/Cancel warning; closing the box without pressing a button also returns Cancel.
        /// </summary>
        public static MessageBoxResult ShowMsgWar(string caption, string text)
        {
            return MessageBox.Show(Application.Current.MainWindow, text, caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        public static MessageBoxResult ShowMsgOK(string caption, string text)
        {
            return MessageBox.Show(Application.Current.MainWindow, text, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
