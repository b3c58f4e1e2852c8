/*
 * Dialog that shows LogoMenu.bmp from the configuration folder and asks, in the device's language,
 * whether to send it. OK and Cancel only set DialogResult, which the caller gets back from
 * ShowDialog; nothing here sends the picture.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using DravoVio.Device.Gensys2.Define;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Логика взаимодействия для LogoVW.xaml
    /// </summary>
    public partial class LogoVW : Window
    {
        LDeviceGensys2 _dev = null;
        public LogoVW(LDeviceGensys2 dev)
        {
            InitializeComponent();
            _dev = dev;

            this.TxtQuestion.Text = _dev.Lang["Do you want to send this picture ?"].Value;
            this.CmdOK.Content = "OK";
            this.CmdCancel.Content = "Cancel";
            
            var path33 = System.IO.Path.Combine(Strings.MyDocumentsCREConfigPath, "LogoMenu.bmp");

            var src = new BitmapImage();
            src.BeginInit();
            src.StreamSource = new FileStream(path33, FileMode.Open, FileAccess.Read);
            // OnLoad makes EndInit read the whole file, which lets the stream be disposed right
            // afterwards. A missing file makes the FileStream constructor throw.
            src.CacheOption = BitmapCacheOption.OnLoad;
            src.EndInit();
            // Free resources held by the BitmapImage.
            src.StreamSource.Dispose();

            ImageSrc.Source = src;
        }
        private void CmdOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        private void CmdCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
