using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace DravoVio.Device.Gensys2
{
    /// <summary>
    /// Variable table of the controller, keyed "Vnnnn". Built from the embedded variable XML
    /// (Gensys2_Variables.xml); units and accuracies come from the constants.
    /// </summary>
    public class LDataGensys2 : LDataIF
    {
        private const string SOURCE = LDeviceGensys2.NAMESPACE + ".Gensys2_Variables.xml";

        private readonly Dictionary<string, LVariableIF> _vars;
        private LLoggingGensys2 _logging;

        /// <summary>
        /// Function variables of the logic outputs 1 to 5 and of the two relays.
        /// </summary>
        public static List<string> ListOutputsFunctions = new List<string>()
        {
            "V1260", "V1261", "V1262", "V1263", "V1264", "V1989", "V1916"
        };

        public LConstantGensys2 Constant { get; set; }

        /// <summary>
        /// Alarm, fault and event lists. Made on first use, which must be on the thread that shows
        /// them.
        /// </summary>
        public LLoggingGensys2 Logging
        {
            get
            {
                if (_logging == null)
                    _logging = new LLoggingGensys2();
                return _logging;
            }
        }

        public LDataGensys2()
        {
            _vars = new Dictionary<string, LVariableIF>();
            Constant = new LConstantGensys2();
            FetchAll();
        }

        public LVariableIF this[string name]
        {
            get
            {
                LVariableIF v;
                _vars.TryGetValue(name, out v);
                return v;
            }
            set
            {
                _vars[name] = value;
            }
        }

        public IEnumerator<LVariableIF> GetEnumerator()
        {
            return _vars.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Reads every Var element: Name, and optionally Label, Unit, Acc (place), Min, Max, Value.
        /// </summary>
        private void FetchAll()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            XmlDocument doc = new XmlDocument();
            using (Stream stream = asm.GetManifestResourceStream(SOURCE))
            {
                doc.Load(stream);
            }

            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Var"))
            {
                LVarParameter v = new LVarParameter();
                v.Name = e.GetAttribute("Name");
                v.Label = e.HasAttribute("Label") ? e.GetAttribute("Label") : v.Name;
                if (e.HasAttribute("Min"))
                    v.Min = double.Parse(e.GetAttribute("Min"), CultureInfo.InvariantCulture);
                if (e.HasAttribute("Max"))
                    v.Max = double.Parse(e.GetAttribute("Max"), CultureInfo.InvariantCulture);
                if (e.HasAttribute("Unit"))
                {
                    LUnit unit = Constant.GetUnit(e.GetAttribute("Unit"));
                    if (unit != null)
                        v.Unit = unit;
                }
                if (e.HasAttribute("Acc"))
                    v.Accuracy = new LAccuracy(Convert.ToInt32(e.GetAttribute("Acc")));
                if (e.HasAttribute("Value"))
                    v.Value = double.Parse(e.GetAttribute("Value"), CultureInfo.InvariantCulture);
                _vars[v.Name] = v;
            }
        }

        /// <summary>
        /// Sets unit and accuracy from the code read from the device: accuracy in the two top bits,
        /// unit value in the others.
        /// </summary>
        public void SetUnitCode(LVarParameter v, ushort code)
        {
            int acc = code & 0xC000;
            LAccuracy a = Constant.GetAccuracyByValue(acc);
            v.Accuracy = a != null ? a : new LAccuracy(acc / 0x4000);
            LUnit u = Constant.GetUnitByValue(code & 0x3FFF);
            if (u != null)
                v.Unit = u;
        }

        public void ChangeLang(string lang)
        {
            Constant.ChangeLang(lang);
        }
    }
}
