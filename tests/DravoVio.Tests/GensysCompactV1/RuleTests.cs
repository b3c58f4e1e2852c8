using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1;
using DravoVio.Device.GensysCompactV1.Define;
using Xunit;

namespace DravoVio.Tests.GensysCompactV1
{
    /// <summary>
    /// The rules the jobs rest on: reads grouped by register runs, refused and lost requests,
    /// label and text records, values scaled by decimals, the constant table.
    /// </summary>
    public class ProtocolRuleTests : CompactStandInTest
    {
        // Runs of consecutive registers, single registers between and after them, and a register
        // the device refuses: every other variable keeps its own value.
        [Fact]
        public void Read_RunsSinglesAndARefusedRegister()
        {
            Device["D1_NB_GROUP"] = 7;
            Device["D1_SYSTEM_INFO_BITFIELD"] = 0x10;
            int free = Enumerable.Range(4000, 1000).First(n => !Device.Places.ContainsKey((ushort)n));
            List<LVariableIF> vars = Copies("D1_GEN_LSB_KWH", "D1_GEN_MSB_KWH", "D1_NB_GROUP");
            vars.Insert(2, new LVarParameter() { Name = "UNKNOWN", Num = free.ToString() });
            vars.Add(Copies("D1_SYSTEM_INFO_BITFIELD")[0]);
            Device["D1_GEN_LSB_KWH"] = 1;
            Device["D1_GEN_MSB_KWH"] = 2;
            Connect();

            List<LVariableIF> read = Protocol.DownloadFromDevice(LCommType.SCADA_ONE, vars) as List<LVariableIF>;

            Assert.Equal(new object[] { 1, 2, null, 7, 0x10 }, read.Select(v => v.Value));
            Assert.True(Protocol.ConnectedStatus);
        }

        // A run of registers the device refuses leaves its variables as they were; the variable
        // read after it gets its own register.
        [Fact]
        public void Read_ARefusedRunKeepsItsValues()
        {
            int free = Enumerable.Range(1, 12000).First(n => !Device.Places.ContainsKey((ushort)n) && Device.Places.ContainsKey((ushort)(n - 1)));
            string last = Device.Nums.First(kv => kv.Value == free - 1).Key;
            List<LVariableIF> vars = new List<LVariableIF>()
            {
                new LVarParameter() { Name = last, Num = (free - 1).ToString(), Value = 7 },
                new LVarParameter() { Name = "UNKNOWN", Num = free.ToString(), Value = 8 },
                new LVarParameter() { Name = "D1_NB_GROUP", Num = Device.Nums["D1_NB_GROUP"].ToString(), Value = 9 }
            };
            Device["D1_NB_GROUP"] = 5;
            Connect();

            List<LVariableIF> read = Protocol.DownloadFromDevice(LCommType.SCADA_ONE, vars) as List<LVariableIF>;

            Assert.Equal(new object[] { 7, 8, 5 }, read.Select(v => v.Value));
        }

        // A lost link is retried twice, then the connection is closed.
        [Fact]
        public void LostLink_RetriedThenClosed()
        {
            Connect();
            StandIn.Dispose();

            Protocol.DownloadFromDevice(LCommType.SCADA_ONE, Copies("D1_NB_GROUP"));

            Assert.False(Protocol.ConnectedStatus);
            Assert.Null(Protocol.RemoteHost);
            Assert.Null(Protocol.DownloadFromDevice(LCommType.SCADA_ONE, Copies("D1_NB_GROUP")));
        }

        // Labels: 14 characters at most, characters outside the set sent as '?'; a register the
        // device refuses is a failed write.
        [Fact]
        public void Writes_LabelRulesAndRefusedRegister()
        {
            Connect();
            ushort input = Device.Nums["D1_INPUT2"];

            bool tooLong = Protocol.WriteFileRecordModbus(LCommType.LABEL, input, "A label too long");
            bool filtered = Protocol.WriteFileRecordModbus(LCommType.LABEL, input, "Niveau élevé");
            bool text = Protocol.WriteFileRecordModbus(LCommType.TEXT, 1, "GENSET 1");
            bool refused = Protocol.WriteModbus(5, new byte[] { 0, 1 });

            Assert.False(tooLong);
            Assert.True(filtered);
            Assert.Equal("Niveau ?lev?", Device.Labels[input]);
            Assert.True(text);
            Assert.Equal("GENSET 1".PadRight(21), Device.Texts[1]);
            Assert.False(refused);
        }

        // Password levels: none gives read only, the R&D one OK_3, a suspended update OK_99.
        [Fact]
        public void Password_Levels()
        {
            Connect();
            string none = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=" }) as string;
            string rd = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=rd" }) as string;
            Device.UpdateSuspended = true;
            string suspended = Protocol.UploadToDevice(LCommType.PASSWORD, new object[] { "cre=1" }) as string;

            Assert.Equal("OK_0", none);
            Assert.Equal("OK_3", rd);
            Assert.Equal("OK_99", suspended);
        }
    }

    public class VariableRuleTests
    {
        // A register is scaled down by the decimals, read as signed when the range goes below 0;
        // a file gives the value as text.
        [Fact]
        public void ChangeValue_ScalesSignAndText()
        {
            LVarParameter temp = new LVarParameter() { Accuracy = new LAccuracy() { Place = 1 }, Min = -40 };
            LVarParameter bits = new LVarParameter();

            temp.ChangeValue(0xFFF6);
            double negative = (double)temp.Value;
            bits.ChangeValue(0x8010);
            temp.ChangeValue("12.5");

            Assert.Equal(-1.0, negative);
            Assert.Equal(0x8010, bits.Value);
            Assert.Equal(12.5, temp.Value);
            Assert.Equal("12.5", temp.ValueFormatted);
        }

        // The range is kept in register units and follows a change of decimals.
        [Fact]
        public void ChangeAccuracy_RescalesRange()
        {
            LConstantGensysCompact constant = new LConstantGensysCompact();
            LVarParameter v = new LVarParameter() { Constant = constant, MinMax = constant.GetMinMax("-32768_TO_32767") };

            v.ChangeAccuracy(new LAccuracy() { Place = 2 });

            Assert.Same(constant.GetAccuracy("2"), v.Accuracy);
            Assert.Equal(-327.68, v.Min);
            Assert.Equal(327.67, v.Max);
        }

        // A function value that the option list lacks becomes a custom item that follows its
        // variable's label; disabled items stay in the list.
        [Fact]
        public void Constant_CustomAndDisabledItems()
        {
            LConstantGensysCompact constant = new LConstantGensysCompact();

            constant.AddCustomItemOption("PRIMEOutputFunctions", 2077, "Bus kW");
            constant.ChangeLangCustomItemOption("PRIMEOutputFunctions", 2077, "Puissance bus");
            constant.DisableItemOption("PRIMEOutputFunctions", "4200", false);

            Assert.True(constant.isExistItemOption("PRIMEOutputFunctions", 2077));
            Assert.Equal("Custom: Puissance bus", constant.GetCustomItemOption("PRIMEOutputFunctions").Single().Label);
            Assert.Null(constant.GetCustomItemOption("MAINSOutputFunctions"));
            Assert.False(constant.Options["PRIMEOutputFunctions"].Items.Single(i => i.Value == 4200).IsEnabled);
            Assert.Equal("kW", constant.GetUnitByValue(3).Name);
            Assert.Equal(65535, constant.GetMaxVarNum());
        }
    }
}
