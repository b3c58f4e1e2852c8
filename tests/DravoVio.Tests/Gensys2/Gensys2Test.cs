using System;
using DeviceStandIn;
using DravoVio.Device.Gensys2;

namespace DravoVio.Tests.Gensys2
{
    /// <summary>
    /// A GENSYS 2.0 stand-in on free ports of 127.0.0.1 and a device whose settings point at it.
    /// </summary>
    public abstract class Gensys2Test : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly Gensys2Device Controller = new Gensys2Device();
        protected readonly StandIn StandIn;
        protected readonly LDeviceGensys2 Dev = new LDeviceGensys2(1, "GENSYS 2.0 CORE - A53Z1");

        protected Gensys2Test()
        {
            StandIn = new StandIn(Controller);
            // The settings hold ports as text, so the number from ServeUdp is stored as a string.
            Dev.Config.Port = StandIn.ServeUdp().ToString();
            Dev.Config.HTTPPort = StandIn.ServeHttp().ToString();
            Protocol.Timeout = 3000;
        }

        protected LProtocolGensys2 Protocol
        {
            // The explicit cast fails if the device's protocol is not an LProtocolGensys2.
            get { return (LProtocolGensys2)Dev.Protocol; }
        }

        protected LDataGensys2 Data
        {
            get { return (LDataGensys2)Dev.Data; }
        }

        protected LVarParameter Var(string name)
        {
            // The cast fails when the named entry is another variable type.
            return (LVarParameter)Dev.Data[name];
        }

        public virtual void Dispose()
        {
            Dev.DisconnectDevice(Host);
            StandIn.Dispose();
        }
    }
}
