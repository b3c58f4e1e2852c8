using System.Collections.Generic;
using DravoVio.Device.Lorrotec2V1;
using DravoVio.Device.Lorrotec2V1.Define;
using DravoVio.Device.Lorrotec2V2;
using DravoVio.Tests.Lorrotec2V1;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.Lorrotec2V2
{
    /// <summary>
    /// The jobs of the LORROTEC 2.0 V2 plug-in ("COMPACT - A56-SYNCHRO-ILS-PMS"): its device, made
    /// as the program makes it, on the LORROTEC 2.0 stand-in of the V1 tests.
    /// </summary>
    public class JobTests : Lorrotec2Test
    {
        /// <summary>
        /// Index 2 with this display name is the SYNCHRO device, as the creation test below checks
        /// through IsSynchro and type A51V0.
        /// </summary>
        private readonly DravoVio.Device.Lorrotec2V2.LDeviceLorrotec2 Dev = new DravoVio.Device.Lorrotec2V2.LDeviceLorrotec2(2, "SYNCHRO COMPACT - A56-SYNCHRO");

        private LDataLorrotec2 DevData
        {
            get { return (LDataLorrotec2)Dev.Data; }
        }

        private bool Enabled(string name)
        {
            return ((LVarParameter)DevData[name]).IsEnabled;
        }

        [Fact]
        public void CreatedByNameForIndex2WithTheSynchroVariables()
        {
            // LDeviceMng.CreateDevice(lib.Name, displayName, 2), up to the resources it merges.
            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.*.dll", "DravoVio.Device.LDeviceIF");
            // Find scans the working directory for DravoVio.Device.*.dll assemblies that implement
            // LDeviceIF, and CreateInstance then resolves "LORROTEC 2.0 V2" by name.
            addons.Find();
            DravoVio.Device.Lorrotec2V2.LDeviceLorrotec2 dev = addons.CreateInstance("LORROTEC 2.0 V2", "SYNCHRO COMPACT - A56-SYNCHRO", 2) as DravoVio.Device.Lorrotec2V2.LDeviceLorrotec2;

            Assert.NotNull(dev);
            Assert.Equal("DravoVio.Device.Lorrotec2V2", dev.Namespace);
            Assert.True(dev.IsSynchro);
            Assert.Equal("A51V0", dev.TypeProduct);
            // The SYNCHRO set lacks the activation-config variable and starts with one group, and
            // the merged spec data must hold the InMessConfig navigation entry.
            Assert.Null(dev.Data["D1_LORROTEC_ACTIVATION_CONFIG"]);
            Assert.Equal(1, ((LDataLorrotec2)dev.Data).GetIntValue("D1_NB_GROUP"));
            Assert.NotNull(dev.GetSpecData().SelectSingleNode("//Nav[@Tag='InMessConfig']"));
        }

        [Fact]
        public void ConnectsReadsLiveValuesAndWritesThroughTheSharedProtocol()
        {
            Device.Registers[Num("D1_SERIAL_NUMBER1")] = 12;
            Device.Registers[Num("D1_SERIAL_NUMBER2")] = 'A';
            // The three registers make the serial "12A0007": the number, the letter, then the
            // third part padded to four digits.
            Device.Registers[Num("D1_SERIAL_NUMBER3")] = 7;
            Device.Registers[Num("D1_NB_GROUP")] = 3;
            Dev.Config.Name = Host;
            Dev.Config.Port = StandIn.ServeModbus().ToString();
            Dev.Config.HTTPPort = StandIn.ServeHttp().ToString();
            Dev.Config.Password = Device.Passwords[0];

            // With Passwords[0] the link comes up at level 0.
            Dev.HandleCommand("Connection");
            Assert.True(Dev.ConnState);
            Assert.Equal(0, Dev.Level);
            Assert.Equal("12A0007", Dev.SerialNumber);

            Dev.DownloadDataCurrentValues("D1_NB_GROUP");
            Assert.Equal(3, DevData.GetIntValue("D1_NB_GROUP"));

            // Level 0 reads only; at level 1 the device's protocol writes the page's variables.
            Assert.False(Dev.UploadData(LCommType.WRITECONFIG, new List<string> { "D1_MY_GEN_NUMBER" }));
            // Dev.Protocol is the V1 LProtocolLorrotec2, so the password post and the write go
            // straight through it.
            LProtocolLorrotec2 protocol = (LProtocolLorrotec2)Dev.Protocol;
            Assert.Equal("OK_1", protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=" + Device.Passwords[1] }));
            DevData["D1_MY_GEN_NUMBER"].Value = 2;
            Assert.Equal((sbyte)0, protocol.UploadToDevice(LCommType.WRITECONFIG, new object[] { new List<DravoVio.Device.LVariableIF> { DevData["D1_MY_GEN_NUMBER"] } }));
            Assert.Equal(2, Device.Registers[Num("D1_MY_GEN_NUMBER")]);

            // The same command disconnects an open link.
            Dev.HandleCommand("Connection");
            Assert.False(Dev.ConnState);
        }

        // PowerPlantOverviewVW: the GE / GE and GE / Mains buttons, parallel mode, synchronizer.
        [Fact]
        public void PowerPlantOverviewRules()
        {
            DevData["D1_NB_GROUP"].Value = 2;
            // The minimum is set along with the value before DeviceMAJNbGroup recomputes, and with
            // two groups the PF setpoint is locked while synchro mode stays open.
            DevData.D1_NB_GROUP_Min = 2;
            Dev.DeviceMAJNbGroup(true);
            Assert.False(Enabled("D1_PF_SETPOINT"));
            Assert.True(Enabled("D1_SYNCHRO_DYN_STATIC"));
            DevData["D1_SYNCHRO_DYN_STATIC"].Value = 1;
            DevData.MAJSynchroDynStatic();
            Assert.Equal(1, DevData.GetIntValue("D1_CONTROL_BREAKER"));
            Assert.False(Enabled("D1_CONTROL_BREAKER"));

            // The generator number goes to 1 before the group count drops to 1; afterwards the PF
            // setpoint opens, synchro mode resets to 0, and mode 2 enables regulation setpoint 1.
            DevData["D1_MY_GEN_NUMBER"].Value = 1;
            DevData["D1_NB_GROUP"].Value = 1;
            Dev.DeviceMAJNbGroup(true);
            Assert.True(Enabled("D1_PF_SETPOINT"));
            Assert.Equal(0, DevData.GetIntValue("D1_SYNCHRO_DYN_STATIC"));
            DevData["D1_MAINS_PARALLEL_MODE"].Value = 2;
            DevData.MAJMainsParallelMode();
            Assert.True(Enabled("D1_GEN_KW_SETPOINT1"));
        }

        // InMessConfigVW: its rows follow the CANopen configuration; a label typed by the user is
        // kept, one left to its function follows the function's variable.
        [Fact]
        public void CANopenInputRowsAndLabels()
        {
            DevData["D1_CANOPEN_CONFIG_TYPE"].Value = 2;
            Assert.Equal(16, Dev.getCurrentNumberOfCANopenInputSet());

            LVarParameter function = (LVarParameter)DevData["D1_NB_GROUP"];
            // Both inputs take D1_NB_GROUP's register number as their function, with a typed label
            // on DI3 and the function's own label on DI4.
            DevData["D1_FCT_CANOPEN_INPUT03"].Value = Num("D1_NB_GROUP");
            DevData["D1_FCT_CANOPEN_INPUT04"].Value = Num("D1_NB_GROUP");
            DevData["D1_CANOPEN_DI3"].Label = "Pump";
            DevData["D1_CANOPEN_DI4"].Label = function.Label;
            Assert.Same(function, Dev.GetVarByNum(function.Num));

            Dev.ChangeLang("en");
            Assert.Equal("Pump", DevData["D1_CANOPEN_DI3"].Label);
            // function.Label is read after the language change, so DI4 must match the function's
            // label in the new language.
            Assert.Equal(function.Label, DevData["D1_CANOPEN_DI4"].Label);
        }

        public override void Dispose()
        {
            // HandleCommand also opens a link, so it is sent only while connected.
            if (Dev.ConnState)
            {
                Dev.HandleCommand("Connection");
            }
            base.Dispose();
        }
    }
}
