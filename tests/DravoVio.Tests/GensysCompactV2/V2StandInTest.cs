using System;
using System.Collections.Generic;
using System.IO;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV2;
using DravoVio.Device.GensysCompactV2.Define;

namespace DravoVio.Tests.GensysCompactV2
{
    /// <summary>
    /// Each test gets a GENSYS COMPACT V2 PRIME stand-in (Modbus TCP and HTTP on free ports of
    /// 127.0.0.1), built from the plug-in's own variable table, and the plug-in's data (product 0)
    /// and protocol set up as LDeviceGensysCompact sets them up, for the transfers that the device
    /// makes only after a login that asks the user (see DeviceTests).
    /// </summary>
    public abstract class V2StandInTest : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly CompactV2Device Device;
        protected readonly StandIn StandIn;
        protected readonly LDataGensysCompact Data;
        protected readonly LProtocolGensysCompact Protocol;
        protected readonly int ModbusPort;

        protected V2StandInTest()
        {
            using (Stream stm = VariableTable())
            {
                Device = new CompactV2Device(stm, "A56Z0");
            }
            StandIn = new StandIn(Device);
            ModbusPort = StandIn.ServeModbus();
            Data = new LDataGensysCompact(LDeviceGensysCompact.PRODUCT_PRIME);
            Protocol = new LProtocolGensysCompact(Data);
            Protocol._ether.Info.RemoteName = Host;
            Protocol._ether.Info.RemotePort = StandIn.ServeHttp();
        }

        public virtual void Dispose()
        {
            Protocol.CloseConnectToDevice();
            StandIn.Dispose();
        }

        protected static Stream VariableTable()
        {
            return typeof(LDataGensysCompact).Assembly.GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Variable_en_PRIME.xml");
        }

        protected void Connect()
        {
            if (!Protocol.OpenConnectToDevice(Host, (ushort)ModbusPort))
                throw new InvalidOperationException("no Modbus link to the stand-in");
        }

        /// <summary>
        /// A register write as the device makes it (WriteDataConfig): the data's own variables;
        /// the result is the protocol's status, 0 when every write was taken.
        /// </summary>
        protected sbyte Write(params string[] names)
        {
            List<LVariableIF> vars = new List<LVariableIF>();
            foreach (string name in names)
            {
                vars.Add(Data[name]);
            }
            object[] reply = (object[])Protocol.UploadToDevice(LCommType.WRITECONFIG, new object[] { vars });
            return reply == null ? (sbyte)-1 : (sbyte)reply[0];
        }

        /// <summary>
        /// A write of one value, as the pages make it: the value set in the data, then written.
        /// </summary>
        protected sbyte Write(string name, object value)
        {
            Data[name].Value = value;
            return Write(name);
        }
    }
}
