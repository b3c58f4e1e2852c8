using System;
using System.Collections.Generic;
using System.Xml;
using DeviceStandIn;
using DravoVio.Device;
using DravoVio.Device.Lorrotec2V1;
using Xunit;

namespace DravoVio.Tests.Lorrotec2V1
{
    /// <summary>
    /// The data and protocol of a LORROTEC 2.0 device (SYNCHRO), wired as LDeviceLorrotec2 wires
    /// them, against its own stand-in on free ports of 127.0.0.1 (the V2 tests add the device
    /// itself). They share the connected-hosts list of DravoVio.Comm, so they run one at a time.
    /// </summary>
    [Collection("Lorrotec2V1")]
    public abstract class Lorrotec2Test : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly Lorrotec2Device Device;
        protected readonly StandIn StandIn;
        protected readonly LDataLorrotec2 Data = new LDataLorrotec2(DravoVio.Device.Lorrotec2V1.Define.Lorrotec2.SYNCHRO);
        protected readonly LProtocolLorrotec2 Protocol;

        protected Lorrotec2Test()
        {
            XmlDocument variables = new XmlDocument();
            variables.Load(typeof(LDataLorrotec2).Assembly.GetManifestResourceStream("DravoVio.Device.Lorrotec2V1.Lorrotec2_Variable_en.xml"));
            Device = new Lorrotec2Device(variables);
            StandIn = new StandIn(Device);
            Protocol = new LProtocolLorrotec2(Data);
        }

        protected int Num(string name)
        {
            return Convert.ToInt32(((LVarParameter)Data[name]).Num);
        }

        // LDeviceLorrotec2.ConnectDevice: Modbus link, then the HTTP link on the same host.
        protected void Open()
        {
            Assert.True(Protocol.OpenConnectToDevice(Host, (ushort)StandIn.ServeModbus()));
            Protocol._ether.Info.RemoteName = Host;
            Protocol._ether.Info.RemotePort = StandIn.ServeHttp();
        }

        // The password post of LDeviceLorrotec2.SendPasswordToDevice; its reply gives the level.
        protected string Login(string password)
        {
            return Protocol.UploadToDevice(DravoVio.Device.Lorrotec2V1.Define.LCommType.PASSWORD, new object[] { "cre=" + password }) as string;
        }

        protected List<LVariableIF> Vars(params string[] names)
        {
            List<LVariableIF> l = new List<LVariableIF>();
            foreach (string n in names)
            {
                l.Add(Data[n]);
            }
            return l;
        }

        public virtual void Dispose()
        {
            Protocol.CloseConnectToDevice();
            StandIn.Dispose();
        }
    }
}
