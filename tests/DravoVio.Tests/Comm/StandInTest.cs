using System;
using System.Diagnostics;
using System.Threading;
using DeviceStandIn;

namespace DravoVio.Tests.Comm
{
    /// <summary>
    /// Each test gets its own device stand-in, listening on free ports of 127.0.0.1.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        protected const string Host = "127.0.0.1";
        protected readonly StandIn StandIn = new StandIn();

        protected DeviceStandIn.Device Device
        {
            get { return StandIn.Device; }
        }

        public virtual void Dispose()
        {
            StandIn.Dispose();
        }

        // For the transports that complete on their own thread: polls until done (10 s at most).
        protected static bool WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(10);
            }
            return done();
        }
    }
}
