using System;
using System.Collections.Generic;
using System.Linq;
using DravoVio.Device.MasterCompact;
using DravoVio.Device.MasterCompact.Define;
using Xunit;

namespace DravoVio.Tests.MasterCompact
{
    /// <summary>
    /// Job 3: the MASTER COMPACT data rules the pages and the device call: labels per language,
    /// the settings a single generating set disables, the remote start timer, the functions the
    /// input and output lists of the three models offer, functions chosen on the device.
    /// </summary>
    public class DataRuleTests
    {
        private static readonly string[] Models = { "MASTER", "MASTER_1D", "BTB" };
        private readonly LDataGensysCompact _data = new LDataGensysCompact(LDeviceGensysCompact.PRODUCT_MASTER);

        private bool Enabled(string name)
        {
            return ((LVarParameter)_data[name]).IsEnabled;
        }

        // The item of a function list, in each model's list of that kind.
        private bool[] ItemState(string kind, int value)
        {
            return Models.Select(m => _data.Constant.Options[m + kind].Items.Single(i => i.Value == value).IsEnabled).ToArray();
        }

        // The breaker labels the pages show are set for the language after it is loaded; a null
        // variable (not in the model) is skipped.
        [Fact]
        public void UpdateDisplayVars_LabelsPerLanguage()
        {
            _data.UpdateDisplayVars("fr");
            string[] fr = { _data["D1_GEN_BREAKER_CTRL"].Label, ((LVarParameter)_data["D1_PULSE_LENGHT"]).Display };
            _data.UpdateDisplayVars("it");
            string it = ((LVarParameter)_data["D1_GEN_BREAKER_CTRL"]).Display;
            _data.UpdateDisplayVars("en");
            _data.ChangeLabelDisplay(null, "x", "y");

            Assert.Equal(new[] { "Ctrl Disj GE", "Longueur du pulse commande disj" }, fr);
            Assert.Equal("Controllo interruttore", it);
            Assert.Equal("GCB control", _data["D1_GEN_BREAKER_CTRL"].Label);
            Assert.Equal("CB control Pulse length", ((LVarParameter)_data["D1_PULSE_LENGHT"]).Display);
        }

        // One generating set: load sharing, ramps and synchronisation windows can't be edited, the
        // load/unload mode is put back to 0 and the ramp functions are greyed out; more sets enable
        // them again. Updating the current page only changes nothing.
        [Fact]
        public void NbGroup_OneSetDisablesLoadSharing()
        {
            _data["D1_NB_GROUP"].Value = 2;
            _data["D1_LOAD_UNLOAD_MODE"].Value = 3;
            _data.MAJNbGroup(false);
            bool[] many = { Enabled("D1_LOAD_RAMP"), Enabled("D1_PHASE_MATCH_WIN"), Enabled("D1_UNEVEN_KVAR_CTRL") };
            _data["D1_NB_GROUP"].Value = 1;
            _data.MAJNbGroup(true);
            bool pageOnly = Enabled("D1_LOAD_RAMP");
            _data.MAJNbGroup(false);

            Assert.All(many, Assert.True);
            Assert.True(pageOnly);
            Assert.False(Enabled("D1_LOAD_RAMP") || Enabled("D1_UNLOAD_RAMP") || Enabled("D1_PHASE_MATCH_WIN") || Enabled("D1_UNEVEN_KVAR_CTRL"));
            Assert.False(Enabled("D1_LOAD_UNLOAD_MODE"));
            Assert.Equal(0d, _data["D1_LOAD_UNLOAD_MODE"].Value);
            Assert.False(_data.Constant.Options["MASTERInputFunctions"].Items.Single(i => i.Value == 4528).IsEnabled);
            Assert.False(_data.Constant.Options["MASTEROutputFunctions"].Items.Single(i => i.Value == 4661).IsEnabled);
        }

        // The remote start timer can be edited once a digital, analog or CANopen input takes the
        // remote start function, or in test mode 2.
        [Fact]
        public void RemoteStartTimer_FollowsTheInputFunctions()
        {
            string function = ((LVarParameter)_data["D1_REMOTE_START_WITH_TIMER"]).Num;
            string[] selectors = { null, "D1_DIJ9_FUNCTION", "D1_FCT_MEAS3", "D1_FCT_CANOPEN_INPUT32" };
            List<bool> enabled = new List<bool>();

            foreach (string selector in selectors)
            {
                foreach (string s in selectors.Where(s => s != null))
                    _data[s].Value = 0;
                if (selector != null)
                    _data[selector].Value = function;
                _data.MAJRemoteStartTimer();
                enabled.Add(Enabled("D1_TMR_REMOTE_START"));
            }
            _data["D1_FCT_CANOPEN_INPUT32"].Value = 0;
            _data["D1_TEST_MODE"].Value = 2;
            _data.MAJRemoteStartTimer();
            enabled.Add(Enabled("D1_TMR_REMOTE_START"));

            Assert.Equal(new[] { false, true, true, true, true }, enabled);
        }

        // A protection's output function is offered in the three models' lists while either of its
        // two actions is set, the vector jump and df/dt while their one action is set.
        [Theory]
        [InlineData("MAJGeneratorFrequencyProtOutputList", "D1_GEN_CT_OVERSPEED", "D1_GEN_CT2_OVERSPEED", 4250)]
        [InlineData("MAJGeneratorVoltageProtOutputList", "D1_GEN_CT_UNDERVOLT", "D1_GEN_CT2_UNDERVOLT", 4253)]
        [InlineData("MAJGeneratorKvarProtOutputList", "D1_GEN_CT_MIN_KVAR", "D1_GEN_CT2_MIN_KVAR", 4257)]
        [InlineData("MAJMainsFrequencyProtOutputList", "D1_BUS_CT_UNDERSPEED", "D1_BUS_CT2_UNDERSPEED", 4301)]
        [InlineData("MAJMainsKwProtOutputList", "D1_BUS_CT_MAX_KW", "D1_BUS_CT2_MAX_KW", 4305)]
        [InlineData("MAJMainsReversePowerProtOutputList", "D1_BUS_CT_REVKVAR", "D1_BUS_CT2_REVKVAR", 4309)]
        [InlineData("MAJEngineBatteryProtOutputList", "D1_CT_MIN_VBATT", "D1_CT2_MIN_VBATT", 4202)]
        [InlineData("MAJMainsVectorJumpProtOutputList", "D1_CT_DF_DT", null, 4311)]
        public void ProtectionOutputs_OfferedWhileAnActionIsSet(string rule, string action, string action2, int item)
        {
            Action update = () => typeof(LDataGensysCompact).GetMethod(rule).Invoke(_data, null);
            _data[action].Value = 0;
            if (action2 != null)
                _data[action2].Value = 0;
            update();
            bool[] none = ItemState("OutputFunctions", item);
            _data[action2 ?? action].Value = 3;
            update();

            Assert.Equal(new[] { false, false, false }, none);
            Assert.Equal(new[] { true, true, true }, ItemState("OutputFunctions", item));
        }

        // A digital input copied to an output offers its functions while its switch is exactly 1;
        // an analog level output also only at 1.
        [Fact]
        public void InputCopies_OfferedAtSwitchOne()
        {
            _data["D1_ENABLE_DO_ON_DI5"].Value = 1;
            _data["D1_ENABLE_DO_ANALOG2"].Value = 2;
            _data.MAJDigiInToDigiOutInputList();
            _data.MAJDigiInToDigiOutOutputList();
            _data.MAJAnalogToDigitalInOutputList();
            _data.MAJDigiInToDigiOut();

            Assert.Equal(new[] { true, true, true }, ItemState("InputFunctions", 4618));
            Assert.Equal(new[] { true, true, true }, ItemState("AnalogInputFunctions", 4626));
            Assert.Equal(new[] { true, true, true }, ItemState("OutputFunctions", 4717));
            Assert.Equal(new[] { false, false, false }, ItemState("InputFunctions", 4617));
            Assert.Equal(new[] { false, false, false }, ItemState("OutputFunctions", 4711));
            Assert.True(Enabled("D1_TIMER_DO_ON_DI5") && Enabled("D1_MODE_DO_ON_DI5"));
            Assert.False(Enabled("D1_TIMER_DO_ON_DI4"));
        }

        // A function chosen on the device that the model's list lacks becomes a custom item with
        // its variable's label, also given to the input; a number of no variable resets the input.
        [Fact]
        public void DeviceFunctions_CustomItemOrReset()
        {
            LVarParameter function = (LVarParameter)_data["D1_GEN_V_NOM"];
            _data["D1_DIJ4_FUNCTION"].Value = int.Parse(function.Num);
            _data["D1_RELAY2_FUNCTION"].Value = 3999;

            _data.CheckIfIOFunctionsExist(GensysCompactConstantFile.BTBFUNCTIONSLIST);

            Assert.Equal("Custom: " + function.Label, _data.Constant.GetCustomItemOption("BTBInputFunctions").Single().Label);
            Assert.Null(_data.Constant.GetCustomItemOption("MASTERInputFunctions"));
            Assert.Equal(function.Label, _data["D1_INPUT4"].Label);
            Assert.Equal(0, _data["D1_RELAY2_FUNCTION"].Value);
        }
    }

    /// <summary>
    /// The device's own use of the rules: a change of language keeps the labels the user wrote
    /// and sets the breaker labels of the language.
    /// </summary>
    public class DeviceRuleTests : MasterCompactTest
    {
        [Fact]
        public void ChangeLang_KeepsUserLabels_SetsTheBreakerLabels()
        {
            LVarParameter function = Var("D1_GEN_V_NOM");
            Dev.Data["D1_DIJ2_FUNCTION"].Value = int.Parse(function.Num);
            Dev.Data["D1_INPUT2"].Label = "Fuel pump";

            Dev.ChangeLang("fr");
            string[] fr = { Dev.Data["D1_INPUT2"].Label, Dev.Data["D1_GEN_BREAKER_CTRL"].Label, Dev.Lang.Lang };
            Dev.ChangeLang("en");

            Assert.Equal(new[] { "Fuel pump", "Ctrl Disj GE", "fr" }, fr);
            Assert.Equal("GCB control", Dev.Data["D1_GEN_BREAKER_CTRL"].Label);
        }
    }
}
