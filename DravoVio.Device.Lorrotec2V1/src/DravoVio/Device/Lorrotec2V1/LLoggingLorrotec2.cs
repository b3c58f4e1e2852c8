/*
 * Holds the device's alarm, fault and event entries as three observable lists, each created empty
 * by the constructor and never reassigned afterwards, since their setters are private. Each LLog
 * is one entry with five text fields. Every setter raises PropertyChanged through
 * LPropertyChanged, so views bound to an entry or to a list follow both edits and additions.
 */
using System.Collections.ObjectModel;

using DravoVio.Util;

namespace DravoVio.Device.Lorrotec2V1
{
    /// <summary>
    /// Contains logs for Lorrotec 2.0: the alarm, fault and event lists read from the device.
    /// </summary>
    public class LLoggingLorrotec2
    {
        /// <summary>
        /// Because the setter is private, the list object stays the same after construction, so a
        /// binding made to it keeps seeing later adds and removals.
        /// </summary>
        public ObservableCollection<LLog> Alarms { get; private set; }
        public ObservableCollection<LLog> Faults { get; private set; }
        public ObservableCollection<LLog> Logs { get; private set; }

        public LLoggingLorrotec2()
        {
            Alarms = new ObservableCollection<LLog>();
            Faults = new ObservableCollection<LLog>();
            Logs = new ObservableCollection<LLog>();
        }
    }

    /// <summary>
    /// Represents a log of lorrotec 2.0
    /// </summary>
    public class LLog : LPropertyChanged
    {
        private string _date;
        public string Date
        {
            get { return _date; }
            // Notifies on every assignment, even when the value does not change.
            set
            {
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set
            {
                _time = value;
                OnPropertyChanged("Time");
            }
        }

        private string _label;
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        private string _variable;
        public string Variable
        {
            get { return _variable; }
            set
            {
                _variable = value;
                OnPropertyChanged("Variable");
            }
        }

        private string _state;
        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        public LLog()
        {
            // Every field starts as "__UNKNOWN__", so an entry whose fields are never set shows
            // that text rather than null.
            Date = "__UNKNOWN__";
            Time = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Variable = "__UNKNOWN__";
            State = "__UNKNOWN__";
        }
    }
}
