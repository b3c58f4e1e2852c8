using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DeviceStandIn;
using DravoVio.Device.MasterCompact;
using DravoVio.Util;

namespace DravoVio.Tests.MasterCompact
{
    /// <summary>
    /// Each test gets a MASTER COMPACT stand-in (Modbus TCP and HTTP on free ports of 127.0.0.1),
    /// built from the plug-in's own variable table, and the device as the program finds and
    /// creates it (by the plug-in's name, with the model's product index), pointed at the
    /// stand-in. Dispose closes the device, which frees its host for the next test.
    /// </summary>
    public abstract class MasterCompactTest : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly MasterCompactDevice StandInDevice;
        protected readonly StandIn Server;
        protected readonly LDeviceGensysCompact Dev;

        protected MasterCompactTest() : this(LDeviceGensysCompact.PRODUCT_MASTER)
        {
        }

        protected MasterCompactTest(int model)
        {
            using (Stream stm = VariableTableOf(model))
            {
                StandInDevice = new MasterCompactDevice(stm, model);
            }
            Server = new StandIn(StandInDevice);

            LAddonMng addons = new LAddonMng("./", "DravoVio.Device.*.dll", "DravoVio.Device.LDeviceIF");
            addons.Find();
            Dev = (LDeviceGensysCompact)addons.CreateInstance("MASTER COMPACT", "MASTER COMPACT - A56-MAST", model);
            Dev.Config.Name = Host;
            Dev.Config.Port = Server.ServeModbus().ToString();
            Dev.Config.HTTPPort = Server.ServeHttp().ToString();
        }

        public virtual void Dispose()
        {
            // A transfer thread still running would be aborted, which .NET 10 refuses.
            WaitFor(() => !Dev.bloc_device);
            Thread.Sleep(300);
            Dev.CloseDevice();
            Server.Dispose();
        }

        /// <summary>
        /// The variable table the data of a model loads (its own manifest name).
        /// </summary>
        internal static Stream VariableTableOf(int model)
        {
            string variant = model == LDeviceGensysCompact.PRODUCT_BTB ? "BTB" : model == LDeviceGensysCompact.PRODUCT_MASTER_1B ? "MASTER_1D" : "MASTER";
            return typeof(LDeviceGensysCompact).Assembly.GetManifestResourceStream(LDeviceGensysCompact.NAMESPACE + ".GensysCompact_Variable_en_" + variant + ".xml");
        }

        protected static bool WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(10);
            }
            return done();
        }

        /// <summary>
        /// The Connection command of the menu, with the read-only password: with the right to
        /// edit, the device asks the user (a WPF message box) before it goes on.
        /// </summary>
        protected void Connect()
        {
            Dev.Config.Password = "";
            Dev.HandleCommand("Connection");
            if (!Dev.ConnState)
                throw new InvalidOperationException("not connected: " + Dev.Status);
        }

        protected LVarParameter Var(string name)
        {
            return (LVarParameter)Dev.Data[name];
        }
    }
}
