/*
 * Runs one device transfer or timed wait inside a WPF window and reports its progress and outcome.
 * On first activation, the progress string given to the constructor selects an upload poll, a
 * download poll, a 90-second timer, or a message display; the polls read the Ethernet link's
 * progress variable until its HTTP state is NotConnect, pushing each value into the bar through
 * the dispatcher. Replies are re-decoded, cut to their message markup, parsed as XML and shown as
 * coloured TextBlocks in StackPanelGensysReturn. Buttons abort the transaction, close, or set the
 * device's retry flag, and a Closing guard can hold the window open.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DravoVio.Comm;
using System.Xml;
using System.Diagnostics;

namespace DravoVio.Device.Gensys2.View
{
    /// <summary>
    /// Interaction logic for ProgressBarVW.xaml
    /// </summary>
    public partial class ProgressBarVW : Window
    {
        /// <summary>
        /// Delegate definintion for updating the progressbar
        /// </summary>
        /// <param name="dp">Progressbar property</param>
        /// <param name="value">Progress value</param>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        /// <summary>
        /// Device whose language table, protocol link and retry flag the window uses; _progress is
        /// both the mode selector and, for transfers, the variable name polled on the link.
        /// </summary>
        LDeviceGensys2 _dev;
        string _progress;

        /// <summary>
        /// Set on first activation so Process runs once, even though Activated fires every time the
        /// window regains focus.
        /// </summary>
        private bool _activedProcess;

        /// <summary>
        /// Static, so failed upload attempts are counted across all instances of the window; NoTry
        /// exposes it through an instance property.
        /// </summary>
        private static int _notry;

        /// <summary>
        /// While true, ProgressBar_Closing cancels every close request, including the window's own
        /// Close calls.
        /// </summary>
        private bool IsCancelClosing = false;

        private void ProgressBar_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = IsCancelClosing;
        }

        private void CancelClosing(bool flag)
        {
            IsCancelClosing = flag;
        }

        public int NoTry
        {
            get { return _notry; }
            set { _notry = value; }
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="dev">Device</param>
        /// <param name="progress">Status display of LUpLoad</param>
        public ProgressBarVW(LDeviceGensys2 dev, string progress)
        {
            InitializeComponent();

            _dev = dev;
            _progress = progress;
            // Clears the retry flag so that it is only true afterwards when CmdRetry_Click closed
            // this window.
            _dev.IsRetry = false;
            CmdCancel.Content = _dev.Lang["Close"].Value;
            CmdCancel.Visibility = Visibility.Visible;

            CmdRetry.Content = _dev.Lang["Retry"].Value;
            CmdRetry.Visibility = Visibility.Collapsed;

            // Hooks the guard that lets CancelClosing block closing.
            Closing += new CancelEventHandler(ProgressBar_Closing);
        }


        private bool _enableProcess = true;

        /// <summary>
        /// Starts the process matching the progress type
        /// </summary>
        private void Process()
        {
            // Closing is allowed by default; only the file-saving download mode turns the guard on
            // before starting. Any string other than the four known modes is treated as message
            // markup to display.
            CancelClosing(false);
            if (_progress == "SendProgress")
                UploadProcess();
            else if (_progress == "RecvProgress")
                DownloadProcess();
            else if (_progress == "RecvProgressWithFileSaving")
            {
                // Rewritten because DownloadProcess passes _progress to GetVariable as the polled
                // variable name, and this mode polls the same variable as plain RecvProgress.
                _progress = "RecvProgress";
                CancelClosing(true);
                DownloadProcess();
            }
            else if (_progress == "Timer")
                TimerProcess();
            else
                DisplayMsgOnly(_progress);
        }

        /// <summary>
        /// Polls the upload progress until the link's HTTP state reaches NotConnect, then either
        /// offers a retry when no response arrived or parses the compilation report in the format
        /// matching the device version.
        /// </summary>
        private void UploadProcess()
        {
            LabStatus.Content = _dev.Lang["Uploading"].Value + "...";
            double progressValue = 0;

            // SetValue is bound to the progress bar and called through the dispatcher at
            // Background priority for each polled value.
            UpdateProgressBarDelegate updatePbDelegate = PgbStatus.SetValue;
            LCommEthernet comm = _dev.Protocol.Comm as LCommEthernet;
            do
            {
                progressValue = (byte)comm.GetVariable(_progress);

                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, progressValue });

                // Once the bar reaches 100, the label switches to waiting for a response while the
                // loop keeps polling until the link disconnects.
                if (progressValue == 100)
                    LabStatus.Content = _dev.Lang["Waiting for response"].Value + "...";

            } while (comm.Http.State != LCommEthernet.ConnState.NotConnect);

            // A null response counts as a failed attempt: Retry and Close are shown and the shared
            // counter grows by one. When two failures are already counted, the window closes
            // instead, e.g. on the third failure counted since _notry was last set.
            if (comm.Http.HttpRespond == null)
            {
                if (_notry == 2)
                    Close();

                LabStatus.Content = _dev.Lang["Upload failed"].Value;
                CmdRetry.Visibility = Visibility.Visible;
                CmdRetry.Content = _dev.Lang["Retry"].Value;
                CmdCancel.Visibility = Visibility.Visible;
                CmdCancel.Content = _dev.Lang["Close"].Value;
                _notry++;
                return;
            }

            LabStatus.Content = _dev.Lang["Compilation result"].Value + ":";
            String RespondHttp = comm.Http.HttpRespond;
            // Devices for which IsFromVersion("v5.01") is true get the markup-based parser; others
            // get the line-based one.
            if(_dev.IsFromVersion("v5.01"))
                DeformatNewUploadResponse(RespondHttp);
            else
                DeformatOldUploadResponse(RespondHttp);

            // Pour pouvoir afficher le journal des upload
            CmdCancel.Visibility = Visibility.Visible;
            CmdCancel.Content = _dev.Lang["Close"].Value;
        }

        /// <summary>
        /// Waits briefly for the link to start receiving, then mirrors the download progress; the
        /// response text then decides between access denied, success with notifications, or closing
        /// without a message.
        /// </summary>
        private void DownloadProcess()
        {
            double progressValue = 0;
            bool b = false;

            UpdateProgressBarDelegate updatePbDelegate = PgbStatus.SetValue;
            LCommEthernet comm = _dev.Protocol.Comm as LCommEthernet;
            // Up to 51 passes of 10 ms, about half a second, waiting for the Receiving state; the
            // method moves on whether or not that state was reached.
            int i = 0;
            do
            {
                Thread.Sleep(10);
                i++;
                progressValue = (byte)comm.GetVariable(_progress);
            }
            while (i <= 50 && comm.Http.State != LCommEthernet.ConnState.Receiving);

            LabStatus.Content = _dev.Lang["Downloading"].Value + "...";
            do
            {
                progressValue = (byte)comm.GetVariable(_progress);
                // b records that progress has been seen above zero; a later reading of 0 is taken
                // as the transfer ending, and the window closes at once.
                if (progressValue > 0)
                    b = true;

                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, progressValue });

                if ((b == true) && (progressValue == 0))
                {

                    Trace.WriteLine("TransfertStarted && (ProgressValue == 0)");

                    // The guard is lifted first, otherwise Close would be cancelled in file-saving
                    // mode.
                    CancelClosing(false);
                    Close();
                    break;
                }

            } while (comm.Http.State != LCommEthernet.ConnState.NotConnect);

            

            // No response at all closes the window without showing anything.
            if (comm.Http.HttpRespond == null)
            {
                CancelClosing(false);
                Close();
                return;
            }

            // A response containing "password name" is shown as access denied; one with the
            // notifications marker is reported as success with its notification text; anything
            // else closes the window.
            if (comm.Http.HttpRespond.Contains("password name"))
            {
                LabStatus.Content = _dev.Lang["Access denied"].Value;
                CmdCancel.Visibility = Visibility.Visible;
                CmdCancel.Content = _dev.Lang["Close"].Value;
                CancelClosing(false);
            }
            else if (comm.Http.HttpRespond.Contains("{! NOTIFICATIONS !}"))
            {
                LabStatus.Content = _dev.Lang["Download succeeded"].Value;
                DeformatDownloadResponse(comm.Http.HttpRespond);
                CmdCancel.Visibility = Visibility.Visible;
                CmdCancel.Content = _dev.Lang["Close"].Value;
                CancelClosing(false);
            }
            else
            {
                CancelClosing(false);
                Close();
            }
        }

        /// <summary>
        /// Fixed 90-second wait in one-second steps; progress is an integer percent, e.g. step 45
        /// gives 4500 / 90 = 50 and step 89 gives 98, reaching 100 at step 90 just before the
        /// window closes.
        /// </summary>
        private void TimerProcess()
        {
            LabStatus.Content = _dev.Lang["Reset factory settings"].Value + "...";
            double progressValue = 0;

            UpdateProgressBarDelegate updatePbDelegate = PgbStatus.SetValue;
            int i = 0;
            while (i < 90)
            {
                Thread.Sleep(1000);
                i++;
                progressValue = (i * 100) / 90;

                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background, new object[] { ProgressBar.ValueProperty, progressValue });
            }
            Close();
        }

        private void DeformatNewUploadResponse(string Respond)
        {
            string DecodedRespond;
            // Attention, iTranslate nous retourne des réponses encodées en Ansi (1252), il faut les décoder en Arabe (1256)
            byte[] Ansi1252_String = Encoding.Default.GetBytes(Respond);
            Encoding Ansi1256 = Encoding.GetEncoding(1256);
            DecodedRespond = Ansi1256.GetString(Ansi1252_String);

            // The re-decoded text must still contain the CompRes and EndCompRes div markers, or
            // DeformatAndDisplayCompRes shows nothing.
            DeformatAndDisplayCompRes(DecodedRespond);
        }

        /// <summary>
        /// Handles the line-based reply: keeps only text before the first "&lt;b&gt;", drops its
        /// first line and shows the remaining lines in one TextBlock, e.g. "head\r\nline
        /// A\r\n\r\nline B&lt;b&gt;..." shows "line A\r\nline B".
        /// </summary>
        private void DeformatOldUploadResponse(string Respond)
        {
            string sRespond = null;

            // La première balise "<b>" inutile "as\" Untitled-1.lua as\"Untitled-1.lua\" ok [7.8]"
            int d = Respond.IndexOf("<b>");
            if (d < 0) // Pas de compil Lua -> pas de balise "<b>" -> message ci-dessous
                sRespond = _dev.Lang["An error has been occured during compilation. Please try again."].Value;

            else
            {
                Respond = Respond.Remove(d, Respond.Length - d);

                String[] Separator = {"\r\n"};
                String[] ret = Respond.Split(Separator, StringSplitOptions.RemoveEmptyEntries);

                sRespond = null;
                // With fewer than two non-empty lines, sRespond stays null and an empty TextBlock
                // is added.
                if (ret != null && ret.Length >= 2)
                {
                    for (int i = 1; i < ret.Length; i++)
                    {
                        sRespond += ret[i];
                        if (i != ret.Length - 1)
                            sRespond += "\r\n";
                    }

                    // The localized access-denied text replaces the whole result when the kept
                    // lines contain "password name".
                    if (sRespond.Contains("password name"))
                    {
                        sRespond = _dev.Lang["Access denied"].Value;
                    }
                }
            }

            TextBlock TB = new TextBlock();
            TB.Text = sRespond;
            StackPanelGensysReturn.Children.Add(TB);
        }

        /// <summary>
        /// Extracts the notification text: after the 19-character "{! NOTIFICATIONS !}" marker, up
        /// to the next "{", then from a fixed 16 characters past the start of the underline marker.
        /// The result is shown in one orange, wrapped TextBlock.
        /// </summary>
        private void DeformatDownloadResponse(string Respond)
        {
            string sRespond;
            // Attention, iTranslate nous retourne des réponses encodées en Ansi (1252), il faut les décoder en Arabe (1256)
            byte[] Ansi1252_String = Encoding.Default.GetBytes(Respond);
            Encoding Ansi1256 = Encoding.GetEncoding(1256);
            sRespond = Ansi1256.GetString(Ansi1252_String);

            // On retire les textes qui précèdent les erreurs de syntaxe
            int d;
            int f;
            int g;
            try
            {
                d = sRespond.IndexOf("{! NOTIFICATIONS !}", System.StringComparison.InvariantCulture);
                sRespond = sRespond.Substring(d+19, sRespond.Length - d - 19);
                f = sRespond.IndexOf("{", System.StringComparison.InvariantCulture);
                sRespond = sRespond.Substring(0, f);
                g = sRespond.IndexOf("((___________)", System.StringComparison.InvariantCulture);
                sRespond = sRespond.Substring(g+16, sRespond.Length - g - 16);
            }
            catch
            {
                // Without a "{" after the marker, Substring gets length -1 and throws, and the
                // method returns without adding anything.
                Trace.WriteLine("CATCH DeformatDownloadResponse");
                return;
            }

            TextBlock TB = new TextBlock();
            TB.Width = 400;
            TB.TextWrapping = TextWrapping.Wrap;
            TB.Background = Brushes.Orange;
            TB.Text = sRespond;
            StackPanelGensysReturn.Children.Add(TB);
        }

        // Si il n'est pas possible de se connecter, cette fonction affiche le MsgToDisplay 
        private void DisplayMsgOnly(string MsgsToDisplay)
        {
            // Hides the bar and wraps the given text in the same CompRes and EndCompRes markers a
            // device reply carries, so the shared parser can extract it. Only child div elements
            // with class MsgErr, MsgWarn or MsgOK are displayed, so plain text inside the wrapper
            // produces no TextBlock.
            PgbStatus.Visibility = Visibility.Collapsed;
            LabStatus.Content = _dev.Lang["Open succeeded"].Value + ":";
            CmdCancel.Visibility = Visibility.Visible;
            CmdCancel.Content = _dev.Lang["Close"].Value;

            // On simule le code js qu'Unilink nous envoie en messages de retours en construisant la balise comprise entre les div
            string CompResStr = "<div class=\"CompRes\">";
            CompResStr += MsgsToDisplay;
            CompResStr += "</div>"
                                + "<div class=\"EndCompRes\" style=\"display:none\">";

            DeformatAndDisplayCompRes(CompResStr);
        }

        /// <summary>
        /// Cuts the text from the CompRes opening tag up to, but not including, the EndCompRes tag,
        /// parses that as XML and renders messages: direct child divs of the root div in normal
        /// weight, divs nested inside b elements in bold.
        /// </summary>
        private void DeformatAndDisplayCompRes(string CompResPart)
        {
            int iBeginCompRes;
            // On retire les textes qui précèdent les erreurs de syntaxe
            try
            {
                // A missing marker gives an index of -1, which makes Substring throw; the catch
                // then drops the whole reply.
                iBeginCompRes = CompResPart.IndexOf("<div class=\"CompRes\">", System.StringComparison.InvariantCulture);
                int iEndCompRes = CompResPart.IndexOf("<div class=\"EndCompRes\" style=\"display:none\">", System.StringComparison.InvariantCulture);
                CompResPart = CompResPart.Substring(iBeginCompRes, iEndCompRes - iBeginCompRes);
            }
            catch
            {
                return;
            }

            // Mise en forme des messages issus de la compil
            MemoryStream Memoire = new MemoryStream();
            // The StreamWriter encodes with UTF-8 by default and must be flushed and rewound
            // before Load reads the stream.
            StreamWriter W = new StreamWriter(Memoire);
            W.Write(CompResPart);
            W.Flush();
            Memoire.Position = 0;
            XmlDocument XmlD = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities referenced
            // in the markup.
            XmlD.XmlResolver = null;
            // Malformed markup makes Load throw, and then nothing is displayed.
            try
            {
                XmlD.Load(Memoire);
            }
            catch (XmlException)
            {
                return;
            }
            // On the document, SelectNodes("div") matches the root element only when it is a div,
            // which the CompRes cut above provides.
            XmlNodeList LdivGParent = XmlD.SelectNodes("div");   // Noeud racine, div ajouté en plus de ceux envoyés par le LP
            foreach (XmlElement DivGParent in LdivGParent)
            {
                XmlNodeList LDivChild = DivGParent.SelectNodes("div");   // Noeuds après premire balise div, sans <br> balise, pas de contournement findpathtolua
                foreach (XmlElement DivChild in LDivChild)
                {
                    DisplayMsg(DivChild, false);
                }
                XmlNodeList LBChild = DivGParent.SelectNodes("b");     // Noeud avec balise b, <br> balise donc
                foreach (XmlElement BChild in LBChild)
                {
                    XmlNodeList LDivChild2 = BChild.SelectNodes("div");
                    foreach (XmlElement DivChild2 in LDivChild2)
                    {
                        DisplayMsg(DivChild2, true);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the class attribute to a background colour: MsgErr red, MsgWarn orange, MsgOK light
        /// green; any other class, or none, adds nothing. The three branches differ only in colour.
        /// </summary>
        private void DisplayMsg(XmlElement E, bool IsBold)
        {
            if (E.GetAttribute("class").Equals("MsgErr"))
            {    // Couleurs de la balise style
                TextBlock TB = new TextBlock();
                TB.Width = 400;
                TB.TextWrapping = TextWrapping.Wrap;
                TB.Background = Brushes.Red;
                if (IsBold)
                    TB.FontWeight = FontWeights.Bold;
                if (E.InnerText == "[.../...]")     // Si il y a des messages trop nombreux pour le contrôleur il insère une chaîne de caractères spécifique.
                {
                    // The placeholder is replaced by the localized limit message, forced bold at
                    // size 14 whatever IsBold says.
                    TB.Text = _dev.Lang["Maximum number of messages reached !"].Value;
                    TB.FontWeight = FontWeights.Bold;
                    TB.FontSize = 14;
                }
                else
                    TB.Text = E.InnerText;
                StackPanelGensysReturn.Children.Add(TB);
            }
            if (E.GetAttribute("class").Equals("MsgWarn"))
            {    // Couleurs de la balise style
                TextBlock TB = new TextBlock();
                TB.Width = 400;
                TB.TextWrapping = TextWrapping.Wrap;
                TB.Background = Brushes.Orange;
                if (IsBold)
                    TB.FontWeight = FontWeights.Bold;
                if (E.InnerText == "[.../...]")     // Si il y a des messages trop nombreux pour le contrôleur il insère une chaîne de caractères spécifique.
                {
                    TB.Text = _dev.Lang["Maximum number of messages reached !"].Value;
                    TB.FontWeight = FontWeights.Bold;
                    TB.FontSize = 14;
                }
                else
                    TB.Text = E.InnerText;
                StackPanelGensysReturn.Children.Add(TB);
            }
            if (E.GetAttribute("class").Equals("MsgOK"))
            {    // Couleurs de la balise style
                TextBlock TB = new TextBlock();
                TB.Width = 400;
                TB.TextWrapping = TextWrapping.Wrap;
                TB.Background = Brushes.LightGreen;
                if (IsBold)
                    TB.FontWeight = FontWeights.Bold;
                if (E.InnerText == "[.../...]")     // Si il y a des messages trop nombreux pour le contrôleur il insère une chaîne de caractères spécifique.
                {
                    TB.Text = _dev.Lang["Maximum number of messages reached !"].Value;
                    TB.FontWeight = FontWeights.Bold;
                    TB.FontSize = 14;
                }
                else
                    TB.Text = E.InnerText;
                StackPanelGensysReturn.Children.Add(TB);
            }
        }

        /// <summary>
        /// Event CmdCancel clicked
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void CmdCancel_Click(object sender, RoutedEventArgs e)
        {
            _enableProcess = false;
            // The button's role is read from its current localized text: Cancel aborts the link
            // transaction and turns the button into Close, while Close resets the text to Cancel
            // and closes the window.
            if (CmdCancel.Content.ToString() == _dev.Lang["Cancel"].Value)
            {
                LabStatus.Content = _dev.Lang["Cancel"].Value + "...";
                // Refresh forces the new label to render before the abort call runs on this UI
                // thread.
                LabStatus.Refresh();

                ((LCommEthernet)_dev.Protocol.Comm).SetTransactionAbort(true);

                CmdCancel.Content = _dev.Lang["Close"].Value;
            }
            else if (CmdCancel.Content.ToString() == _dev.Lang["Close"].Value)
            {
                CmdCancel.Content = _dev.Lang["Cancel"].Value;
                Close();
            }
        }

        /// <summary>
        /// Event CmdRetry clicked
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void CmdRetry_Click(object sender, RoutedEventArgs e)
        {
            _enableProcess = false;
            // The flag stays true after the window closes; only constructing a new window clears
            // it.
            _dev.IsRetry = true;
            CmdRetry.Content = _dev.Lang["Retry"].Value;
            Close();
        }


        /// <summary>
        /// Activated event 
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        void Window_Activated(object sender, EventArgs e)
        {
            if (_activedProcess == false)
            {
                _activedProcess = true;
                Process();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CmdCancel.Content = _dev.Lang["Close"].Value;
        }        
    }
}
