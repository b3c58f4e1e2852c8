using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using DravoVio.Util;

#if GENSYSCOMPACTV2
namespace DravoVio.Device.GensysCompactV2
#else
namespace DravoVio.Device.AMF
#endif
{
    /// <summary>
    /// The alarm archive of the controller, as last read. The list is bound to the alarm page
    /// while a transfer thread refills it, so the refill is passed to the thread the log was made
    /// on (the UI thread, with the device).
    /// </summary>
    public class LLoggingGensysCompact
    {
        private readonly SynchronizationContext _context;

        public ObservableCollection<LLog> Alarms { get; private set; }

        public LLoggingGensysCompact()
        {
            _context = SynchronizationContext.Current;
            Alarms = new ObservableCollection<LLog>();
        }

        /// <summary>
        /// Replaces the content of list by logs, on the log's own thread; returns when done.
        /// </summary>
        public void Load(ObservableCollection<LLog> list, List<LLog> logs)
        {
            SendOrPostCallback fill = state =>
            {
                list.Clear();
                foreach (LLog log in logs)
                {
                    list.Add(log);
                }
            };

            if (_context == null)
                fill(null);
            else
                _context.Send(fill, null);
        }
    }

    /// <summary>
    /// One entry of an archive: date, time, label of the variable, its number, and its state.
    /// </summary>
    public class LLog : LPropertyChanged
    {
        private string _date;
        public string Date
        {
            get { return _date; }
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

        /// <summary>
        /// Each field starts as a placeholder so unparsed fields still show text.
        /// </summary>
        public LLog()
        {
            Date = "__UNKNOWN__";
            Time = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Variable = "__UNKNOWN__";
            State = "__UNKNOWN__";
        }
    }
}
