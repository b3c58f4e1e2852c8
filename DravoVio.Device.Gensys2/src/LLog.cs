/*
 * Holds one log event as five strings, each setter raising a change notification named after its
 * property so bound views refresh.
 */
using DravoVio.Util;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Log event
    /// </summary>
    public class LLog : LPropertyChanged
    {
        /// <summary>
        /// Backing fields, written only through the notifying setters.
        /// </summary>
        private string _date;
        private string _time;
        private string _label;
        private string _variable;
        private string _value;

        /// <summary>
        /// Date
        /// </summary>
        public string Date
        {
            get { return _date; }
            // Notifies on every assignment, even when the value is unchanged; the four other
            // setters behave the same.
            set { _date = value;
                OnPropertyChanged("Date");
            }
        }

        /// <summary>
        /// Time
        /// </summary>
        public string Time
        {
            get { return _time; }
            set { _time = value;
                OnPropertyChanged("Time");
            }
        }

        /// <summary>
        /// Label
        /// </summary>
        public string Label
        {
            get { return _label; }
            set { _label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Variable
        /// </summary>
        public string Variable
        {
            get { return _variable; }
            set { _variable = value;
                OnPropertyChanged("Variable");
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Every field starts as the __UNKNOWN__ marker, so an event built without an initializer
        /// shows it; Deformat overwrites all five.
        /// </summary>
        public LLog()
        {
            Date = "__UNKNOWN__";
            Time = "__UNKNOWN__";
            Label = "__UNKNOWN__";
            Variable = "__UNKNOWN__";
            Value = "__UNKNOWN__";
        }
    }
}
