using DravoVio.Device.Lorrotec2V1;
using Xunit;

namespace DravoVio.Tests.Lorrotec2V1
{
    /// <summary>
    /// The dependent-parameter rules the pages call on LDataLorrotec2.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// A new data set per call keeps the values set in one test or case out of another.
        /// </summary>
        private static LDataLorrotec2 NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2 product)
        {
            return new LDataLorrotec2(product);
        }

        private static bool Enabled(LDataLorrotec2 d, string name)
        {
            // This throws if the variable is missing or is not an LVarParameter, so a renamed
            // variable fails the test.
            return ((LVarParameter)d[name]).IsEnabled;
        }

        [Fact]
        public void NbGroup_OneGroupEnablesMainsSettingsAndResetsDynamicSynchro()
        {
            LDataLorrotec2 d = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS);
            d["D1_NB_GROUP"].Value = 1;
            // Dynamic synchro is set to 1 first so that its reset to 0 under a single group can be
            // seen.
            d["D1_SYNCHRO_DYN_STATIC"].Value = 1;
            d.MAJNbGroup();
            Assert.True(Enabled(d, "D1_MAINS_PARALLEL_MODE"));
            Assert.False(Enabled(d, "D1_LOAD_UNLOAD_MODE"));
            Assert.Equal(0, d.GetIntValue("D1_SYNCHRO_DYN_STATIC"));
            Assert.Equal(1, d.D1_NB_GROUP_Min);

            d["D1_NB_GROUP"].Value = 3;
            d.MAJNbGroup();
            Assert.False(Enabled(d, "D1_MAINS_KW_MEAS"));
            Assert.True(Enabled(d, "D1_LOAD_UNLOAD_MODE"));

            // ILS needs two groups at least.
            LDataLorrotec2 ils = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.ILS);
            // No group count is set here, and the ILS minimum is expected to be 2 where PMS gave
            // 1.
            ils.MAJNbGroup();
            Assert.Equal(2, ils.D1_NB_GROUP_Min);
        }

        [Fact]
        public void MainsParallelMode_RegulationOnlyWithOneGroupInMode2()
        {
            LDataLorrotec2 d = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO);
            // Regulation setpoint 1 is enabled only for one group in mode 2: (1, 2) enables it,
            // while (1, 1) and (2, 2) do not.
            d["D1_NB_GROUP"].Value = 1;
            d["D1_MAINS_PARALLEL_MODE"].Value = 2;
            d.MAJMainsParallelMode();
            Assert.True(Enabled(d, "D1_GEN_KW_SETPOINT1"));

            d["D1_MAINS_PARALLEL_MODE"].Value = 1;
            d.MAJMainsParallelMode();
            Assert.False(Enabled(d, "D1_GEN_KW_SETPOINT1"));

            d["D1_NB_GROUP"].Value = 2;
            d["D1_MAINS_PARALLEL_MODE"].Value = 2;
            d.MAJMainsParallelMode();
            Assert.False(Enabled(d, "D1_GEN_KW_SETPOINT1"));
        }

        [Fact]
        public void OneBreaker_ForcesMainsParallelModeAndBreakOnMainsFault()
        {
            LDataLorrotec2 d = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO);
            d["D1_NBR_OF_BREAKER"].Value = 1;
            // One breaker forces the mode to 2 and break-on-mains-fault to 1 and locks the mode;
            // two breakers unlock it.
            d.MAJNbrOfBreaker();
            Assert.Equal(2, d.GetIntValue("D1_MAINS_PARALLEL_MODE"));
            Assert.Equal(1, d.GetIntValue("D1_BREAK_MAINS_FAULT"));
            Assert.False(Enabled(d, "D1_MAINS_PARALLEL_MODE"));

            d["D1_NBR_OF_BREAKER"].Value = 2;
            d.MAJNbrOfBreaker();
            Assert.True(Enabled(d, "D1_MAINS_PARALLEL_MODE"));
        }

        [Fact]
        public void BreakerControlAndKwMeasure_SwitchOutputFunctionsAndBusSettings()
        {
            LDataLorrotec2 d = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.PMS);
            d["D1_CONTROL_BREAKER"].Value = 1;
            d.MAJBreakerControl();
            // Item "4677" of the PMS output-function list is disabled while the breaker is
            // controlled and enabled again when it is not; Find returns null if the item is
            // missing, and the assertion then throws.
            Assert.False(d.Constant.Options["PMSOutputFunctions"].Items.Find(i => i.Name == "4677").IsEnabled);
            d["D1_CONTROL_BREAKER"].Value = 0;
            d.MAJBreakerControl();
            Assert.True(d.Constant.Options["PMSOutputFunctions"].Items.Find(i => i.Name == "4677").IsEnabled);

            d["D1_MAINS_KW_MEAS"].Value = 0;
            // D1_BUS_LV_REVKVAR is enabled only while D1_MAINS_KW_MEAS is 0.
            d.MAJkWMesure();
            Assert.True(Enabled(d, "D1_BUS_LV_REVKVAR"));
            d["D1_MAINS_KW_MEAS"].Value = 1;
            d.MAJkWMesure();
            Assert.False(Enabled(d, "D1_BUS_LV_REVKVAR"));
        }

        [Fact]
        public void SynchroDynStatic_DynamicForcesBreakerControl()
        {
            LDataLorrotec2 d = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO);
            d["D1_SYNCHRO_DYN_STATIC"].Value = 1;
            // Dynamic synchro forces D1_CONTROL_BREAKER to 1, locks it and enables
            // D1_TPS_VOLT_STAB.
            d.MAJSynchroDynStatic();
            Assert.Equal(1, d.GetIntValue("D1_CONTROL_BREAKER"));
            Assert.False(Enabled(d, "D1_CONTROL_BREAKER"));
            Assert.True(Enabled(d, "D1_TPS_VOLT_STAB"));
        }

        [Fact]
        public void EngineProtect_AnalogInputUsedAsFunctionDisablesItsProtection()
        {
            LDataLorrotec2 d = NewData(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO);
            d["D1_FCT_MEAS2"].Value = 4601;
            // With D1_FCT_MEAS2 at 4601, input 2 gives an empty result and D1_LV_MEAS2 is
            // disabled, while input 4 is expected to give null.
            Assert.Empty(d.MAJAIEngineProtect(2));
            Assert.False(Enabled(d, "D1_LV_MEAS2"));
            Assert.Null(d.MAJAIEngineProtect(4));
        }
    }
}
