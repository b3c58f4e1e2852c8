using System;
using System.Collections.Generic;
using System.IO;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.AMF;
using DravoVio.Device.AMF.Define;

namespace DravoVio.Tests.AMF
{
    /// <summary>
    /// Each test gets an AMF COMPACT stand-in (Modbus TCP and HTTP on free ports of 127.0.0.1),
    /// built from the plug-in's own variable table, and the plug-in's data (product 5) and
    /// protocol set up as LDeviceGensysCompact sets them up, for the transfers that the device
    /// makes only after a login that asks the user.
    /// </summary>
    public abstract class AmfStandInTest : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly AmfDevice Device;
        protected readonly StandIn StandIn;
        protected readonly LDataGensysCompact Data;
        protected readonly LProtocolGensysCompact Protocol;
        protected readonly int ModbusPort;

        protected AmfStandInTest()
        {
            using (Stream stm = VariableTable())
            {
                Device = new AmfDevice(stm);
            }
            StandIn = new StandIn(Device);
            ModbusPort = StandIn.ServeModbus();
            Data = new LDataGensysCompact(LDeviceGensysCompact.PRODUCT_AMF);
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
            return typeof(LDataGensysCompact).Assembly.GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Variable_en_AMF.xml");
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
    }
}
