/*
 * Base entry for all constant tables: a Name key, an integer Value code and a display Label, plus
 * an enable flag and text styling meant for binding. Every setter that goes through a property
 * raises PropertyChanged with that property's name, so views update when LConstantGensys2 relabels
 * or toggles an item. Most members map to XML attributes, and the constructors supply defaults for
 * any attribute left out.
 */
namespace DravoVio.Device.Gensys2
{
    using DravoVio.Util;

    /// <summary>
    /// Lets XmlSerializer recognise these derived types wherever an LItem is expected, such as in
    /// an option's Items list.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(LUnit))]
    [System.Xml.Serialization.XmlInclude(typeof(LOption))]
    [System.Xml.Serialization.XmlInclude(typeof(LItem))]
    [System.Xml.Serialization.XmlInclude(typeof(LAccuracy))]
    [System.Xml.Serialization.XmlInclude(typeof(LMinMax))]
    [System.Xml.Serialization.XmlInclude(typeof(LUserLevel))]

    public class LItem : LPropertyChanged
    {
        #region Data member

        protected string _label;
        protected bool _isEnabled;

        protected string _Foreground;
        protected string _Background;
        protected string _FontStyle;
        protected string _FontWeight;
        protected string _FontSize;
        protected string _FontFamily;
        protected string _HorizontalAlignment;
        protected int _TextOffset;

        #endregion


        /// <summary>
        /// This is the key used by the LConstantGensys2 dictionaries and by its label and enable
        /// lookups; setting it raises no change notification.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string Name
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute]
        public int Value
        {
            get;
            set;
        }
        [System.Xml.Serialization.XmlAttribute]
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }
        // Affiche la valeur de manière grisée
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string Foreground
        {
            get { return _Foreground; }
            set { _Foreground = value; OnPropertyChanged("Foreground"); }
        }
        [System.Xml.Serialization.XmlAttribute]
        public string Background
        {
            get { return _Background; }
            set { _Background = value; OnPropertyChanged("Background"); }
        }
        [System.Xml.Serialization.XmlAttribute]
        public string FontStyle
        {
            get { return _FontStyle; }
            set { _FontStyle = value; OnPropertyChanged("FontStyle"); }
        }
        [System.Xml.Serialization.XmlAttribute]
        public string FontWeight
        {
            get { return _FontWeight; }
            set { _FontWeight = value; OnPropertyChanged("FontWeight"); }
        }
        [System.Xml.Serialization.XmlAttribute]
        public string FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; OnPropertyChanged("FontSize"); }
        }
        /// <summary>
        /// Without XmlAttribute this property is read as a child element, and neither constructor
        /// gives it a value, so it stays null unless set.
        /// </summary>
        public string FontFamily
        {
            get { return _FontFamily; }
            set { _FontFamily = value; OnPropertyChanged("FontFamily"); }
        }
        [System.Xml.Serialization.XmlAttribute]
        public string HorizontalAlignment
        {
            get { return _HorizontalAlignment; }
            set { _HorizontalAlignment = value; OnPropertyChanged("HorizontalAlignment"); }
        }
        /// <summary>
        /// Setting 3 or 5 prepends that many spaces to the current Label, so Label must already
        /// hold its text; any other offset leaves the label alone. The padding adds up, so setting
        /// 3 twice on "Run" puts six spaces before it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int TextOffset
        {
            get
            {
                return _TextOffset;
            }
            set
            {
                _TextOffset = value;

                if (_TextOffset == 3) Label = "   " + Label;
                else if (_TextOffset == 5) Label = "     " + Label;

                OnPropertyChanged("TextOffset");
            }
        }

                
        /// <summary>
        /// Fields are set directly here, so no change events fire; these defaults remain wherever
        /// the XML leaves an attribute out.
        /// </summary>
        public LItem()
        {
            // Initialisation en cas d'erreur le lag dans l'item se mettera a :
            Name = "__UNKNOWN__";
            Value = -1; 
            _label= "__UNKNOWN__";
            _isEnabled = true;
            
            _Foreground = "black";
            _Background = "white";
            _FontStyle = "normal";
            _FontWeight = "normal";
            _FontSize = "12";
            _HorizontalAlignment = "left";
            _TextOffset = 0;

        }

        /// <summary>
        /// Unlike the parameterless constructor, Label goes through its setter and raises
        /// PropertyChanged.
        /// </summary>
        public LItem(string _name, int _value, string _label)
        {
            Name = _name;
            Value = _value;
            Label = _label;
            _isEnabled = true;

            _Foreground = "black";
            _Background = "white";
            _FontStyle = "normal";
            _FontWeight = "normal";
            _FontSize = "12";
            _HorizontalAlignment = "left";
            _TextOffset = 0;
        }
    }
}
