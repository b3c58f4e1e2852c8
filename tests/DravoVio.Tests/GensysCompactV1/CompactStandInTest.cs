using System;
using System.Collections.Generic;
using System.IO;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.GensysCompactV1;

namespace DravoVio.Tests.GensysCompactV1
{
    /// <summary>
    /// Each test gets a GENSYS COMPACT stand-in (Modbus TCP and HTTP on free ports of 127.0.0.1),
    /// built from the plug-in's own variable table, and the plug-in's protocol connected to it
    /// as LDeviceGensysCompact.ConnectDevice sets it up. The device and data classes themselves
    /// need WPF (the device's interface names WPF types, the data's logging lists a Dispatcher),
    /// so the tests stop at the protocol and the variables.
    /// </summary>
    public abstract class CompactStandInTest : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly CompactDevice Device;
        protected readonly StandIn StandIn;
        protected readonly LProtocolGensysCompact Protocol;
        protected readonly int ModbusPort;

        protected CompactStandInTest()
        {
            using (Stream stm = VariableTable())
            {
                Device = new CompactDevice(stm);
            }
            StandIn = new StandIn(Device);
            ModbusPort = StandIn.ServeModbus();
            Protocol = new LProtocolGensysCompact(null);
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
            return typeof(LProtocolGensysCompact).Assembly.GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Variable_en.xml");
        }

        protected void Connect()
        {
            if (!Protocol.OpenConnectToDevice(Host, (ushort)ModbusPort))
                throw new InvalidOperationException("no Modbus link to the stand-in");
        }

        /// <summary>
        /// The detached copies (name and number) that the device hands to the protocol for a read.
        /// </summary>
        protected List<LVariableIF> Copies(params string[] names)
        {
            List<LVariableIF> list = new List<LVariableIF>();
            foreach (string name in names)
            {
                list.Add(new LVarParameter() { Name = name, Num = Device.Nums[name].ToString() });
            }
            return list;
        }
    }
}
