using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using DeviceStandIn;
using DravoVio.Device.Lorrotec;
using DravoVio.Util;
using Xunit;

namespace DravoVio.Tests.Lorrotec
{
    /// <summary>
    /// Each test gets a LORROTEC stand-in (UDP frames and web pages on free ports of 127.0.0.1)
    /// and a device whose Config points at it.
    /// </summary>
    public abstract class LorrotecTest : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected const string Password = "1234";

        protected readonly LorrotecDevice Remote = new LorrotecDevice(2);
        protected readonly StandIn StandIn;
        protected readonly LDeviceLorrotec Dev;
        protected readonly string Dir = Directory.CreateTempSubdirectory().FullName;

        protected LorrotecTest()
        {
            Remote.Passwords[Password] = 2;
            StandIn = new StandIn(Remote);
            Dev = NewDevice("LORROTEC - A51Z2");
            Dev.Config.Port = StandIn.ServeUdp().ToString();
            Dev.Config.HTTPPort = StandIn.ServeHttp().ToString();
        }

        // LDeviceLorrotec's constructor can't run on .NET 10: the host list of LSettingLorrotec is
        // a dispatcher-aware collection (WindowsBase's Dispatcher). So the device is made without
        // it and given the other parts its constructor makes; then the language as
        // LDeviceMng.AddDevice sets it and the hardware type as DeviceVM's constructor does.
        internal static LDeviceLorrotec NewDevice(string name)
        {
            LDeviceLorrotec dev = (LDeviceLorrotec)RuntimeHelpers.GetUninitializedObject(typeof(LDeviceLorrotec));
            typeof(LDeviceLorrotec).GetField("_confPageList").SetValue(dev, new List<string>());
            typeof(LDeviceLorrotec).GetField("_printPageList").SetValue(dev, new List<string>());
            dev._data = new LDataLorrotec();
            dev._config = new LConfigLorrotec(name);
            dev._protocol = new LProtocolLorrotec();
            dev._importexport = new LImportExportLorrotec(dev);
            dev._appearance = new LAppearanceLorrotec(dev);
            dev._lang = new LLang();
            dev.ChangeLang("en");
            dev.ChangeHwTypeFromName(dev.Config.HwTypeInRange);
            return dev;
        }

        public void Dispose()
        {
            // Also ends a polling thread: StopScada's Thread.Abort does nothing on .NET 10.
            Dev.CloseDevice();
            StandIn.Dispose();
            Directory.Delete(Dir, true);
        }

        internal LImportExportLorrotec ImportExport
        {
            get { return (LImportExportLorrotec)Dev.ImportExport; }
        }

        internal LVarLorrotec Var(string name)
        {
            return (LVarLorrotec)Dev.Data[name];
        }

        protected void Connect()
        {
            Assert.Equal(0, Dev.Connect(Host, Password));
        }

        // SendCommand works on a pool thread and tells its result through Status.
        protected void WaitStatus(string done, string failed)
        {
            Assert.True(WaitFor(() => Dev.Status.EndsWith(done) || Dev.Status.EndsWith(failed)), Dev.Status);
            Assert.EndsWith(done, Dev.Status);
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

        // A private step of a job whose public entry goes through a dialog.
        protected static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            BindingFlags flags = BindingFlags.NonPublic | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
            return type.GetMethod(method, flags).Invoke(target is Type ? null : target, args);
        }
    }
}
