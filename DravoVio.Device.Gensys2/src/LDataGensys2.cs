using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using DravoVio.Device.Gensys2.Define;
using DravoVio.Device.Gensys2.Define_Firmware;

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

        /// <summary>
        /// Limits of the CANopen modules: digital inputs and outputs as the configuration pages
        /// hold them, analog inputs and outputs per controller.
        /// </summary>
        public const int MAX_CANOPEN_DI = 40;
        public const int MAX_CANOPEN_DO = 16;
        public const int MAX_CANOPEN_AI = 20;
        public const int MAX_CANOPEN_AO = 8;

        /// <summary>
        /// First CANopen module variable (node number); each module has five: node, DI, DO, AI, AO.
        /// </summary>
        private const int CANOPEN_FIRST_VAR = 4140;
        private const int CANOPEN_MODULES = 5;

        /// <summary>
        /// Reads the values (SCADA_ONE) or units and accuracies (SCADA_UNIT) of the listed
        /// variables; names not in the table are skipped. False when not answered.
        /// </summary>
        public bool Download(LProtocolGensys2 protocol, LCommType type, List<string> list)
        {
            List<LVarParameter> vars = new List<LVarParameter>();
            List<int> nums = new List<int>();
            foreach (string name in list)
            {
                LVarParameter v = this[name] as LVarParameter;
                if (v != null)
                {
                    vars.Add(v);
                    nums.Add(v.Num);
                }
            }
            if (nums.Count == 0)
                return true;

            Dictionary<int, ushort> cells = protocol.ReadCells(type == LCommType.SCADA_UNIT ? LType.TYPEDEF : LType.PARAM, nums);
            if (cells == null)
                return false;

            foreach (LVarParameter v in vars)
            {
                ushort cell;
                if (!cells.TryGetValue(v.Num, out cell))
                    continue;
                if (type == LCommType.SCADA_UNIT)
                    SetUnitCode(v, cell);
                else
                    v.SetRaw(cell);
            }
            return true;
        }

        /// <summary>
        /// Writes the listed variables: Vnnnn its value, Wnnnn the equation right of Vnnnn.
        /// False when refused or not answered.
        /// </summary>
        public bool Upload(LProtocolGensys2 protocol, List<string> names)
        {
            if (names == null)
                return false;
            List<KeyValuePair<int, ushort>> values = new List<KeyValuePair<int, ushort>>();
            List<KeyValuePair<int, ushort>> rights = new List<KeyValuePair<int, ushort>>();
            foreach (string name in names)
            {
                LVarParameter v = this["V" + name.Substring(1)] as LVarParameter;
                if (v == null)
                    continue;
                if (name.StartsWith("W"))
                    rights.Add(new KeyValuePair<int, ushort>(v.Num, (ushort)(v.EquaModif == "Y" ? 1 : 0)));
                else if (name.StartsWith("V"))
                    values.Add(new KeyValuePair<int, ushort>(v.Num, v.GetRaw()));
            }
            if (values.Count > 0 && !protocol.WriteCells(LName.REG1_BLOCK0, values))
                return false;
            if (rights.Count > 0 && !protocol.WriteCells(LName.REG2_BLOCK0, rights))
                return false;
            return true;
        }

        #region Variables

        /// <summary>
        /// The variable number typed in a display slot if the variable exists, else the slot's
        /// previous number.
        /// </summary>
        public int CheckVar(int varNo, string oldText)
        {
            if (IsVarExist(varNo))
                return varNo;
            return Convert.ToInt32(oldText);
        }

        /// <summary>
        /// True when value is the number of a variable of the table.
        /// </summary>
        public bool IsVarExist(object value)
        {
            double d;
            if (value == null || !double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                return false;
            if (d < 0 || d > 9999 || d != Math.Floor(d))
                return false;
            return this[string.Format("V{0:D4}", (int)d)] != null;
        }

        /// <summary>
        /// Label of the variable numbered value, empty for 0 or an unknown number.
        /// </summary>
        public string BitfieldConfigHelper(object value)
        {
            if (!IsVarExist(value) || Convert.ToDouble(value, CultureInfo.InvariantCulture) == 0)
                return "";
            return this[string.Format("V{0:D4}", Convert.ToInt32(value, CultureInfo.InvariantCulture))].Label;
        }

        private int GetInt(int num)
        {
            LVariableIF v = this[string.Format("V{0:D4}", num)];
            return v == null ? 0 : Convert.ToInt32(v.Value, CultureInfo.InvariantCulture);
        }

        private void SetInt(int num, int value)
        {
            LVariableIF v = this[string.Format("V{0:D4}", num)];
            if (v != null)
                v.Value = value;
        }

        #endregion

        #region CANopen

        /// <summary>
        /// Sum over the five modules of the count at offset (1 DI, 2 DO, 3 AI, 4 AO).
        /// </summary>
        private int CANopenCount(int offset)
        {
            int n = 0;
            for (int m = 0; m < CANOPEN_MODULES; m++)
                n += GetInt(CANOPEN_FIRST_VAR + 5 * m + offset);
            return n;
        }

        public int getCurrentNumberOfCANopenInputSet()
        {
            return CANopenCount(1);
        }

        public int getCurrentNumberOfCANopenOutputSet()
        {
            return CANopenCount(2);
        }

        /// <summary>
        /// All CANopen inputs and outputs, digital and analog.
        /// </summary>
        public int GetNbrCANopenIO()
        {
            return CANopenCount(1) + CANopenCount(2) + CANopenCount(3) + CANopenCount(4);
        }

        public bool IsMaxCANOpenDIReached()
        {
            return CANopenCount(1) >= MAX_CANOPEN_DI;
        }

        public bool IsMaxCANOpenDOReached()
        {
            return CANopenCount(2) >= MAX_CANOPEN_DO;
        }

        public bool IsMaxCANOpenAIReached()
        {
            return CANopenCount(3) >= MAX_CANOPEN_AI;
        }

        public bool IsMaxCANOpenAOReached()
        {
            return CANopenCount(4) >= MAX_CANOPEN_AO;
        }

        #endregion

        #region Recompute rules

        /// <summary>
        /// CAN protocol (V1855) from the engine settings: an MTU engine (V4034) with an MDEC ECU
        /// (V4068) uses MTU MDEC, another J1939 engine J1939, no engine CANopen.
        /// </summary>
        public void MAJCANopenJ1939Protocol()
        {
            int engine = GetInt(Variable.D1_J1939_ENGINE_MODEL);
            int protocol;
            if (engine == Constante.J1939_MTU && GetInt(Variable.D1_J1939_ECU_MODEL) == Constante.ECU_MTU_MDEC)
                protocol = Constante.CAN_PROTOCOL_MTU_MDEC;
            else if (engine != Constante.J1939_NONE)
                protocol = Constante.CAN_PROTOCOL_J1939;
            else
                protocol = Constante.CAN_PROTOCOL_CANOPEN;
            SetInt(Variable.D1_OPT4_PROTOCOL, protocol);
            MAJJ1939MTUMDECLabels();
        }

        /// <summary>
        /// The CANopen fault output function is offered only while CANopen modules are set.
        /// </summary>
        public void MAJCANopenFaultOutputFunction()
        {
            EnableFunction("CANopenFault", GetNbrCANopenIO() > 0);
        }

        /// <summary>
        /// Labels of the MDEC protections are shown only for an MTU MDEC protocol.
        /// </summary>
        public void MAJJ1939MTUMDECLabels()
        {
            EnableFunction("MTUMDECFault", GetInt(Variable.D1_OPT4_PROTOCOL) == Constante.CAN_PROTOCOL_MTU_MDEC);
        }

        /// <summary>
        /// Earth fault protection uses the mains measurement: off (V1464 = 0) disables it.
        /// </summary>
        public void MAJEarthFaultProtection()
        {
            EnableFunction("EarthFault", GetInt(1464) != 0);
        }

        /// <summary>
        /// The marine mains electrical fault output exists only on marine hardware.
        /// </summary>
        public void MAJMainsElectFaultMarine(bool marine)
        {
            EnableFunction("MainsElectFault", marine && GetInt(1846) != 0);
        }

        /// <summary>
        /// kW measured through the CAN bus (V1464 = 2) needs the CANopen protocol.
        /// </summary>
        public void MAJ_kW_Measurements()
        {
            if (GetInt(1464) == 2 && GetInt(Variable.D1_OPT4_PROTOCOL) != Constante.CAN_PROTOCOL_CANOPEN)
                SetInt(1464, 0);
        }

        /// <summary>
        /// Protection outputs: the output functions of the protections follow the CANopen outputs
        /// set.
        /// </summary>
        public void MAJProtectionsOutputsFunctions()
        {
            EnableFunction("CANopenOutput", getCurrentNumberOfCANopenOutputSet() > 0);
        }

        /// <summary>
        /// One input serves one filling only: the input (V4085 fuel, V4088 coolant, V4091 oil) just
        /// chosen is taken from the other fillings.
        /// </summary>
        public void MAJFillingInputs(FillingInputsType type)
        {
            int[] inputs = { 4085, 4091, 4088 };
            if (type == FillingInputsType.ALL_FILLING_INPUTS)
            {
                for (int i = 0; i < inputs.Length; i++)
                    ClearOtherFillings(inputs, i);
                return;
            }
            ClearOtherFillings(inputs, (int)type);
        }

        private void ClearOtherFillings(int[] inputs, int chosen)
        {
            int input = GetInt(inputs[chosen]);
            if (input == 0)
                return;
            for (int i = 0; i < inputs.Length; i++)
                if (i != chosen && GetInt(inputs[i]) == input)
                    SetInt(inputs[i], 0);
        }

        /// <summary>
        /// Automatic load/unload off (V1258 = 0) clears its start and stop choices (V1914, V1915).
        /// </summary>
        public void MAJLoadUnload()
        {
            if (GetInt(1258) == 0)
            {
                SetInt(1914, 0);
                SetInt(1915, 0);
            }
        }

        /// <summary>
        /// Crank time (V4079) is at least 1 s while a crank output is set (V2018).
        /// </summary>
        public void MAJStartSequence()
        {
            if (GetInt(Variable.D1_CRANK_ACTIF) != 0 && GetInt(Variable.D1_TM_CRANK) < 1)
                SetInt(Variable.D1_TM_CRANK, 1);
        }

        /// <summary>
        /// Unload thresholds 1 to 5 (V4001-V4005) never decrease from one to the next.
        /// </summary>
        public void Unload_Threshold_1_5()
        {
            for (int n = 4002; n <= 4005; n++)
                if (GetInt(n) < GetInt(n - 1))
                    SetInt(n, GetInt(n - 1));
        }

        /// <summary>
        /// Enables or greys out the function item in the output function lists.
        /// </summary>
        private void EnableFunction(string item, bool enable)
        {
            foreach (string option in new[] { "Functions", "FunctionsLT", "FunctionsMaster", "FunctionsMarine" })
                Constant.IsFunctionEnable(option, item, enable);
        }

        #endregion
    }
}
