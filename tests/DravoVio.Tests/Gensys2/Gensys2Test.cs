using System;
using DeviceStandIn;
using DravoVio.Device.Gensys2;

namespace DravoVio.Tests.Gensys2
{
    /// <summary>
    /// A GENSYS 2.0 stand-in on free ports of 127.0.0.1, and the classes LDeviceGensys2 wires (its
    /// protocol, data table and configuration) pointed at it. LDeviceGensys2 itself implements
    /// LDeviceIF, whose GetResource names a WPF type, so it does not load on .NET 10.
    /// </summary>
    public abstract class Gensys2Test : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly Gensys2Device Controller = new Gensys2Device();
        protected readonly StandIn StandIn;
        protected readonly LConfigGensys2 Config = new LConfigGensys2("GENSYS 2.0 CORE - A53Z1");
        protected readonly LProtocolGensys2 Protocol = new LProtocolGensys2() { Timeout = 3000 };
        protected readonly LDataGensys2 Data = new LDataGensys2();

        protected Gensys2Test()
        {
            StandIn = new StandIn(Controller);
            Config.Port = StandIn.ServeUdp().ToString();
            Config.HTTPPort = StandIn.ServeHttp().ToString();
        }

        // As LDeviceGensys2.ConnectDevice: open the 7024 link, then log in; the level answered.
        protected int Connect(string password)
        {
            Config.Password = password;
            Protocol.OpenConnectToDevice(Host, ushort.Parse(Config.Port), ushort.Parse(Config.HTTPPort));
            return Protocol.SendPassword(password);
        }

        protected LVarParameter Var(string name)
        {
            return (LVarParameter)Data[name];
        }

        public virtual void Dispose()
        {
            Protocol.CloseConnectToDevice();
            StandIn.Dispose();
        }
    }
}
