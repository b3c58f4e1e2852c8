/*
 * Checks the rules the GENSYS 2.0 jobs rest on. These cover frame header encoding, requests
 * refused by level or password, and lost links. They also cover log text spread over several
 * frames and value scaling by unit code. Further tests cover configuration file import and export,
 * and the CANopen limits and the recompute rules in `Data` that rewrite dependent variables. Most
 * tests work on `Data` directly, without connecting. Only the request, log and refusal tests go
 * through the Controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DravoVio.Device;
using DravoVio.Device.Gensys2;
using DravoVio.Device.Gensys2.Define;
using Xunit;

namespace DravoVio.Tests.Gensys2
{
    /// <summary>
    /// The rules, refusals and error paths the GENSYS 2.0 jobs rest on.
    /// </summary>
    public class Gensys2RuleTests : Gensys2Test
    {
        [Fact]
        public void FrameHeaderIsEightBytesWithALittleEndianCount()
        {
            LProtocolHeader h = new LProtocolHeader() { LCmd = LCommand.SET, LId = LIdentify.GEN, LType = LType.TEXT, LName = LName.PASSWORD, LNum = -1 };
            // The formatted frame is 11 bytes, the 8-byte header plus 3 more. `LNum` -1 appears as
            // the four bytes 0xFF.
            byte[] frame = LProtocolGensys2.FormatHeader(h, 3);

            Assert.Equal(new byte[] { 11, 0, 12, 3, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0 }, frame);
            LProtocolHeader back = LProtocolGensys2.DeformatHeader(frame);
            Assert.Equal(LName.PASSWORD, back.LName);
            Assert.Equal(-1, back.LNum);
            // An array shorter than the 8-byte header cannot be read back, so it gives null.
            Assert.Null(LProtocolGensys2.DeformatHeader(new byte[7]));
        }

        [Fact]
        public void RefusedAndUnansweredRequests()
        {
            Dev.ConnectDevice(Host, "0");
            Var("V1006").Value = 7.0;
            // At level 0 the write is refused, both through `UploadData` and through `Data.Upload`
            // directly, and register 1006 stays 0.
            Assert.False(Dev.UploadData(LCommType.CONFIG, new List<string> { "V1006" }, null));
            Assert.False(Data.Upload(Protocol, new List<string> { "V1006" }));
            Assert.Equal(0, Controller.Registers[1006]);
            // The HTTP pages answer the login page below level 1
            Assert.Null(Dev.DownloadHTTPFile("GensysFile"));

            Dev.ConnectDevice(Host, "1");
            Assert.False(Dev.UploadData(LCommType.PASSWORD, new List<string> { "L1611", "x" }, null));
            // At level 1 both password changes are refused: the one through `UploadData`, and a
            // 9-character one sent through `WritePassword`.
            Assert.False(Protocol.WritePassword(new List<string> { "L1611", "123456789" }));

            StandIn.Dispose();
            // With StandIn stopped, `SendPassword` returns -2. A connect attempt then leaves
            // `ConnState` false with status "Connect failed".
            Assert.Equal(-2, Protocol.SendPassword("1"));
            Assert.Null(Dev.DownloadHTTPFile("LogFile"));
            Dev.ConnectDevice(Host, "1");
            Assert.False(Dev.ConnState);
            Assert.Equal("Connect failed", Dev.Status);
        }

        [Fact]
        public void LongListsComeInSeveralFramesAndOnlyLogLinesAreKept()
        {
            // 60 entries give log text over 1000 characters long, which `ReadLogText` must gather
            // across several frames.
            for (int i = 0; i < 60; i++)
            {
                Controller.Raise("Log", "PARAMETER CHANGED", 1000 + i, (ushort)i);
            }
            lock (Controller.Log)
            {
                // A lower-case line that `Deformat` must skip, which leaves exactly the 60 raised
                // entries.
                Controller.Log.Add("01/02/26 10:00:00 lower case V1000=1");
            }
            Dev.ConnectDevice(Host, "1");

            string text = Protocol.ReadLogText(LName.LOG);
            Assert.True(text.Length > 1000);
            List<LLog> logs = LLoggingGensys2.Deformat(text);
            Assert.Equal(60, logs.Count);
            Assert.Equal("V1059", logs.Last().Variable);
            Assert.Equal("59", logs.Last().Value);
            // Empty text gives an empty list rather than null.
            Assert.Empty(LLoggingGensys2.Deformat(""));
        }

        [Fact]
        public void CellsAreScaledAndSignedAsTheVariableSays()
        {
            LVarParameter v = Var("V2048");
            // Per these asserts, the high bits set the accuracy and the low bits set the unit:
            // 0x8000 | 3 turns raw 12345 into 123.45 kW.
            Data.SetUnitCode(v, 0x8000 | 3);
            v.SetRaw(12345);
            Assert.Equal(123.45, v.Value);
            Assert.Equal("kW", v.Unit.Label);
            Assert.Equal(0x8000, v.AccuracyValue);
            Assert.Equal(12345, v.GetRaw());

            // A negative `Min` makes the raw value signed: 0xFFFF is -1, which reads as -0.01.
            // `GetRaw` still returns 0xFFFF.
            v.Min = -100;
            v.SetRaw(0xFFFF);
            Assert.Equal(-0.01, v.Value);
            Assert.Equal(0xFFFF, v.GetRaw());

            // An unknown unit code keeps the unit
            Data.SetUnitCode(v, 0x3FFF);
            Assert.Equal("kW", v.Unit.Label);
            // The unknown code leaves the unit alone but resets the accuracy to 0.
            Assert.Equal(0, v.AccuracyValue);
        }

        [Fact]
        public void ConfigurationFilesKeepOnlyVariableLines()
        {
            // Only V lines with a full four-digit number are kept: the header, W1006 and V12 are
            // dropped, and -12.5 parses with its sign.
            List<LVariableIF> vars = new LImportExportGensys2().Import("f", "{! PARAMETERS !}\r\nV0819 1\r\nV1006 -12.5\r\nW1006 1\r\nV12 3\r\n");
            Assert.Equal(new[] { "V0819", "V1006" }, vars.Select(v => v.Name));
            Assert.Equal(-12.5, vars[1].Value);

            string path = Path.GetTempFileName();
            try
            {
                Var("V1006").Value = 42.0;
                // `Export` returns 0 when it has written the file. Importing it again must give 42
                // back for V1006.
                Assert.Equal(0, new LImportExportGensys2().Export(Data, path));
                LVariableIF back = new LImportExportGensys2().Import(path, File.ReadAllText(path)).Single(v => v.Name == "V1006");
                Assert.Equal(42.0, back.Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CANopenCountsAndLimits()
        {
            Data["V4141"].Value = 30;
            Data["V4146"].Value = 9;
            Data["V4142"].Value = 16;
            Data["V4148"].Value = 2;
            // 30 + 9 = 39 input sets. The IO total is 30 + 9 + 16 + 2 = 57, and 16 in V4142
            // already counts as the digital-output maximum.
            Assert.Equal(39, Data.getCurrentNumberOfCANopenInputSet());
            Assert.False(Data.IsMaxCANOpenDIReached());
            Assert.True(Data.IsMaxCANOpenDOReached());
            Assert.False(Data.IsMaxCANOpenAIReached());
            Assert.Equal(57, Data.GetNbrCANopenIO());

            Data["V4161"].Value = 1;
            // Setting V4161 to 1 takes the digital inputs to their maximum.
            Assert.True(Data.IsMaxCANOpenDIReached());
        }

        [Fact]
        public void CANProtocolAndFaultFunctionFollowTheEngineAndModules()
        {
            Data["V4034"].Value = 11;
            Data["V4068"].Value = 3;
            // With V4034 at 11 and V4068 at 3, V1855 becomes 1 and the MTU MDEC fault function is
            // enabled. V4068 at 0 gives 2, and V4034 at 0 gives 0.
            Data.MAJCANopenJ1939Protocol();
            Assert.Equal(1, Data["V1855"].Value);
            Assert.True(Item("Functions", "MTUMDECFault").IsEnabled);

            Data["V4068"].Value = 0;
            Data.MAJCANopenJ1939Protocol();
            Assert.Equal(2, Data["V1855"].Value);
            Assert.False(Item("FunctionsMarine", "MTUMDECFault").IsEnabled);

            Data["V4034"].Value = 0;
            Data.MAJCANopenJ1939Protocol();
            Assert.Equal(0, Data["V1855"].Value);

            // The CANopen fault function stays disabled until V4143 is nonzero.
            Data.MAJCANopenFaultOutputFunction();
            Assert.False(Item("FunctionsLT", "CANopenFault").IsEnabled);
            Data["V4143"].Value = 1;
            Data.MAJCANopenFaultOutputFunction();
            Assert.True(Item("FunctionsLT", "CANopenFault").IsEnabled);
        }

        [Fact]
        public void RecomputeRulesRewriteTheDependentVariables()
        {
            Data["V4001"].Value = 50;
            Data["V4002"].Value = 40;
            Data["V4004"].Value = 70;
            Data.Unload_Threshold_1_5();
            // Per the assert, 50, 40, _, 70, _ becomes 50, 50, 50, 70, 70.
            Assert.Equal(new object[] { 50, 50, 50, 70, 70 }, new[] { "V4001", "V4002", "V4003", "V4004", "V4005" }.Select(n => Data[n].Value));

            Data["V4085"].Value = 3;
            Data["V4088"].Value = 3;
            Data["V4091"].Value = 4;
            Data.MAJFillingInputs(FillingInputsType.FUEL_FILLING_INPUT);
            // V4088 held the same input as V4085 (3) and is cleared, while V4091 (4) is kept.
            Assert.Equal(0, Data["V4088"].Value);
            Assert.Equal(4, Data["V4091"].Value);

            Data["V1914"].Value = 1;
            // `MAJLoadUnload` resets V1914 from 1 to 0, `MAJStartSequence` turns V2018 = 1 into
            // V4079 = 1, and `MAJ_kW_Measurements` clears V1464 when V1855 is 2.
            Data.MAJLoadUnload();
            Assert.Equal(0, Data["V1914"].Value);

            Data["V2018"].Value = 1;
            Data.MAJStartSequence();
            Assert.Equal(1, Data["V4079"].Value);

            Data["V1464"].Value = 2;
            Data["V1855"].Value = 2;
            Data.MAJ_kW_Measurements();
            Assert.Equal(0, Data["V1464"].Value);
        }

        [Fact]
        public void VariableNumbersTypedInThePagesAreChecked()
        {
            // The number must be a whole existing variable: 819.0 passes, while 8190, 819.5 and
            // null fail.
            Assert.True(Data.IsVarExist(819.0));
            Assert.False(Data.IsVarExist(8190));
            Assert.False(Data.IsVarExist(819.5));
            Assert.False(Data.IsVarExist(null));
            Assert.Equal(2048, Data.CheckVar(2048, "819"));
            // `CheckVar` keeps an existing number and otherwise falls back to the given default:
            // 9999 gives 819.
            Assert.Equal(819, Data.CheckVar(9999, "819"));
            Assert.Equal("V2048", Data.BitfieldConfigHelper(2048.0));
            // `BitfieldConfigHelper` turns 2048 into "V2048", and 0 into the empty string.
            Assert.Equal("", Data.BitfieldConfigHelper(0));
        }

        private LItem Item(string option, string name)
        {
            // Looks up one item by name in the named option list of `Data.Constant`. `Single`
            // fails the test unless exactly one item matches.
            return Data.Constant.GetOptions()[option].Items.Single(i => i.Name == name);
        }
    }
}
