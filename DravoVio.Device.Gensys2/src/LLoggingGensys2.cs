/*
 * Parses device log text into LLog events and holds three observable LLog lists named Alarms,
 * Faults and Logs.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuantumBitDesigns.Core;
using System.Windows.Threading;

namespace DravoVio.Device.Gensys2
{
    public class LLoggingGensys2
    {
        /// <summary>
        /// Groups: date, time, a label of uppercase letters, digits, spaces and some punctuation,
        /// the variable, and the value; lowercase text never matches, and the value stops at the
        /// first character outside A-Z and 0-9.
        /// </summary>
        public const string LOG_PATTERN = @"(\d+/\d+/\d+) (\d+:\d+:\d+) ([A-Z0-9-.:;%&,!<>@`^ ]*) ([A-Z0-9]*)=([A-Z0-9]*)";

        public ObservableList<LLog> Alarms { get; private set; }
        public ObservableList<LLog> Faults { get; private set; }
        public ObservableList<LLog> Logs { get; private set; }

        public LLoggingGensys2()
        {
            // Each list gets the dispatcher of the thread running this constructor.
            Alarms = new ObservableList<LLog>(Dispatcher.CurrentDispatcher);
            Faults = new ObservableList<LLog>(Dispatcher.CurrentDispatcher);
            Logs = new ObservableList<LLog>(Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// One LLog per line matching LOG_PATTERN ("dd/mm/yy hh:mm:ss LABEL Vnnnn=value").
        /// </summary>
        public static List<LLog> Deformat(string text)
        {
            List<LLog> logs = new List<LLog>();
            // Matches are found anywhere in the text, so non-matching lines are skipped and empty
            // text gives an empty list; Label is trimmed because its group can absorb extra
            // spaces.
            foreach (Match m in Regex.Matches(text, LOG_PATTERN))
            {
                logs.Add(new LLog()
                {
                    Date = m.Groups[1].Value,
                    Time = m.Groups[2].Value,
                    Label = m.Groups[3].Value.Trim(),
                    Variable = m.Groups[4].Value,
                    Value = m.Groups[5].Value
                });
            }
            return logs;
        }
    }
}
