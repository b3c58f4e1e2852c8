using System.Collections.Generic;
using System.Linq;
using DravoVio.Device;
using DravoVio.Device.AMF;
using DravoVio.Device.AMF.Define;
using Xunit;

namespace DravoVio.Tests.AMF
{
    /// <summary>
    /// The AMF data rules the pages and the device call: which settings can be edited, which
    /// functions the input and output lists offer, functions chosen on the device, labels through
    /// a change of language.
    /// </summary>
    public class DataRuleTests
    {
        private readonly LDataGensysCompact _data = new LDataGensysCompact(LDeviceGensysCompact.PRODUCT_AMF);

        private bool Enabled(string name)
        {
            return ((LVarParameter)_data[name]).IsEnabled;
        }

        private bool ItemState(string option, int value)
        {
            return _data.Constant.Options[option].Items.Single(i => i.Value == value).IsEnabled;
        }

        // Engine type, test timer, static synchronisation, external start: each enables the
        // settings that only apply with it.
        [Fact]
        public void EnableRules_FollowTheirSetting()
        {
            _data["D1_ENGINE_TYPE"].Value = 0;
            _data["D1_ENABLE_TIMER_TEST"].Value = 0;
            _data["D1_SYNCHRO_DYN_STATIC"].Value = 0;
            _data["D1_EXTERNAL_START"].Value = 1;
            _data.MAJEngineType();
            _data.MAJTestModeTimer();
            _data.MAJCheckBeforeStart();
            _data.MAJTimerFailToStart();
            bool[] off = { Enabled("D1_TPS_IGNITION_ON"), Enabled("D1_TPS_GAS_ON"), Enabled("D1_TIMER_TEST_CONFIG"), Enabled("D1_EXCIT_SPEED"), Enabled("D1_EXCIT_VOLT") };

            _data["D1_ENGINE_TYPE"].Value = 1;
            _data["D1_ENABLE_TIMER_TEST"].Value = 1;
            _data["D1_SYNCHRO_DYN_STATIC"].Value = 1;
            _data.MAJEngineType();
            _data.MAJTestModeTimer();
            _data.MAJCheckBeforeStart();

            Assert.All(off, Assert.False);
            Assert.True(Enabled("D1_TPS_IGNITION_ON") && Enabled("D1_TPS_IGNITION_OFF") && Enabled("D1_TPS_GAS_ON"));
            Assert.True(Enabled("D1_TIMER_TEST_CONFIG") && Enabled("D1_EXCIT_SPEED") && Enabled("D1_EXCIT_VOLT"));
            Assert.True(Enabled("D1_TM_FAIL_TO_START"));
        }

        // The remote start timer can be edited once a digital, analog or CANopen input takes the
        // remote start function, or in test mode 2.
        [Fact]
        public void RemoteStartTimer_FollowsTheInputFunctions()
        {
            string function = ((LVarParameter)_data["D1_REMOTE_START_WITH_TIMER"]).Num;
            bool[] enabled = new bool[5];
            string[] selectors = { null, "D1_DIJ4_FUNCTION", "D1_FCT_MEAS2", "D1_FCT_CANOPEN_INPUT17" };

            for (int i = 0; i < selectors.Length; i++)
            {
                foreach (string s in selectors.Where(s => s != null))
                    _data[s].Value = 0;
                if (selectors[i] != null)
                    _data[selectors[i]].Value = function;
                _data.MAJRemoteStartTimer();
                enabled[i] = Enabled("D1_TMR_REMOTE_START");
            }
            _data["D1_FCT_CANOPEN_INPUT17"].Value = 0;
            _data["D1_TEST_MODE"].Value = 2;
            _data.MAJRemoteStartTimer();
            enabled[4] = Enabled("D1_TMR_REMOTE_START");

            Assert.Equal(new[] { false, true, true, true, true }, enabled);
        }

        // The function lists offer a function only while what drives it is set: the gas valve
        // for a gas engine without external start, the external mains threshold, the copies of
        // the digital inputs.
        [Fact]
        public void FunctionLists_OfferWhatIsSet()
        {
            _data["D1_ENGINE_TYPE"].Value = 1;
            _data["D1_EXTERNAL_START"].Value = 0;
            _data["D1_MAINS_EXT_LOW_TRESH"].Value = 0;
            _data["D1_ENABLE_DO_ON_DI3"].Value = 1;
            _data.MAJEngineGasOutputList();
            _data.MAJExternalMainsMeasureInputList();
            _data.MAJDigiInToDigiOutInputList();
            _data.MAJDigiInToDigiOutOutputList();
            bool gas = ItemState("AMFOutputFunctions", 4707);

            _data["D1_EXTERNAL_START"].Value = 1;
            _data.MAJEngineGasOutputList();

            Assert.True(gas);
            Assert.False(ItemState("AMFOutputFunctions", 4707));
            Assert.False(ItemState("AMFInputFunctions", 4613));
            Assert.False(ItemState("AMFAnalogInputFunctions", 4613));
            Assert.True(ItemState("AMFInputFunctions", 4616) && ItemState("AMFAnalogInputFunctions", 4624));
            Assert.False(ItemState("AMFInputFunctions", 4614));
            Assert.True(ItemState("AMFOutputFunctions", 4715));
            Assert.False(ItemState("AMFOutputFunctions", 4713));
        }

        // A function chosen on the device that the list lacks becomes a custom item with its
        // variable's label, also given to the input; a number of no variable resets the input.
        [Fact]
        public void DeviceFunctions_CustomItemOrReset()
        {
            LVarParameter function = (LVarParameter)_data["D1_GEN_V_NOM"];
            _data["D1_DIJ2_FUNCTION"].Value = int.Parse(function.Num);
            _data["D1_OUTPUT1_FUNCTION"].Value = 3999;

            _data.CheckIfIOFunctionsExist(GensysCompactConstantFile.AMFFUNCTIONSLIST);
            _data.CheckIfIOFunctionsExist(GensysCompactConstantFile.AMFFUNCTIONSLIST);

            LItem custom = _data.Constant.GetCustomItemOption("AMFInputFunctions").Single();
            Assert.Equal(int.Parse(function.Num), custom.Value);
            Assert.Equal("Custom: " + function.Label, custom.Label);
            Assert.Equal(function.Label, _data["D1_INPUT2"].Label);
            Assert.Equal(0, _data["D1_OUTPUT1_FUNCTION"].Value);
            Assert.Null(_data.Constant.GetCustomItemOption("AMFOutputFunctions"));
        }

        // Through a change of language, a label the user wrote stays, one that followed its
        // input's function follows it again; the mains power reads "Mains", not "Bus".
        [Fact]
        public void ChangeLang_KeepsUserLabels()
        {
            LVarParameter function = (LVarParameter)_data["D1_GEN_V_NOM"];
            _data["D1_DIJ2_FUNCTION"].Value = int.Parse(function.Num);
            _data["D1_INPUT2"].Label = "Fuel pump";
            _data["D1_DIJ3_FUNCTION"].Value = int.Parse(function.Num);
            _data["D1_INPUT3"].Label = function.Label;

            _data.SaveVarModif();
            _data.ChangeLang("en");
            string reloaded = _data["D1_INPUT3"].Label;
            _data.RestoreVarModif();
            _data.UpdateDisplayForProduct("fr");

            Assert.Equal("Fuel pump", _data["D1_INPUT2"].Label);
            Assert.Equal("INPUT3", reloaded);
            Assert.Equal(function.Label, _data["D1_INPUT3"].Label);
            Assert.Equal("Réseau kW", ((LVarParameter)_data["D1_BUS_KW"]).Display);
        }

        // A version with no embedded definition file: the load error is traced, not thrown.
        [Fact]
        public void UpdateVersioning_VersionWithoutFile()
        {
            Assert.Null(Record.Exception(() => _data.UpdateVersioning("v9.99")));
        }
    }
}

namespace DravoVio.Tests.AMF
{
    /// <summary>
    /// The protocol rules the Scada pages and the writes rest on.
    /// </summary>
    public class ProtocolRuleTests : AmfStandInTest
    {
        // A run of registers the device refuses leaves its variables as they were; the variables
        // read after it get their own registers.
        [Fact]
        public void Read_ARefusedRunKeepsItsValues()
        {
            int free = Enumerable.Range(1000, 1000).First(n => !Device.Places.ContainsKey((ushort)n) && Device.Places.ContainsKey((ushort)(n - 1)));
            LVarParameter last = (LVarParameter)Data.First(v => ((LVarParameter)v).Num == (free - 1).ToString());
            List<LVariableIF> vars = new List<LVariableIF>()
            {
                new LVarParameter() { Name = last.Name, Num = last.Num, Value = 7 },
                new LVarParameter() { Name = "UNKNOWN", Num = free.ToString(), Value = 8 },
                new LVarParameter() { Name = "D1_FREQ_P", Num = Device.Nums["D1_FREQ_P"].ToString(), Value = 9 }
            };
            Device["D1_FREQ_P"] = 125;
            Connect();

            List<LVariableIF> read = Protocol.DownloadFromDevice(LCommType.SCADA_ONE, vars) as List<LVariableIF>;

            Assert.Equal(new object[] { 7, 8, 125 }, read.Select(v => v.Value));
        }

        // Only parameters (2000-3999, 10000 up) are written; a measure is left to the device.
        [Fact]
        public void Write_OnlyParameters()
        {
            Device["D1_GEN_F_PCT"] = 3;
            Data["D1_GEN_F_PCT"].Value = 40;
            Data["D1_TMR_REMOTE_START"].Value = 15;
            Connect();

            sbyte status = Write("D1_GEN_F_PCT", "D1_TMR_REMOTE_START");

            Assert.Equal(0, status);
            Assert.Equal(3, Device["D1_GEN_F_PCT"]);
            Assert.Equal(15, Device["D1_TMR_REMOTE_START"]);
        }

        // A register the device refuses is a failed write, even when the label written with it
        // is taken.
        [Fact]
        public void Write_RefusedRegisterWithItsLabel()
        {
            ushort num = Device.Nums["D1_INPUT2"];
            Device.Places.Remove(num);
            Data["D1_INPUT2"].Label = "Fuel pump";
            Connect();

            sbyte status = Write("D1_INPUT2");

            Assert.Equal(1, status);
            Assert.Equal("Fuel pump", Device.Labels[num]);
        }
    }
}
