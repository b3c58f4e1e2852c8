// Stand-in for the controller devices: console entry. Serves one Device on 127.0.0.1.
//   DeviceStandIn [udp=PORT] [tcp=PORT] [http=PORT] [modbus=PORT]
// PORT 0 takes a free port; the ports in use are printed. Runs until stopped (Ctrl+C).
using System;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            StandIn standIn = new StandIn();
            foreach (string arg in args)
            {
                string[] kv = arg.Split('=');
                int port;
                if (kv.Length != 2 || !int.TryParse(kv[1], out port))
                {
                    Console.Error.WriteLine("usage: DeviceStandIn [udp=PORT] [tcp=PORT] [http=PORT] [modbus=PORT]");
                    return 2;
                }
                switch (kv[0])
                {
                    case "udp": port = standIn.ServeUdp(port); break;
                    case "tcp": port = standIn.ServeTcp(port); break;
                    case "http": port = standIn.ServeHttp(port); break;
                    case "modbus": port = standIn.ServeModbus(port); break;
                    default: Console.Error.WriteLine("unknown protocol " + kv[0]); return 2;
                }
                Console.WriteLine(kv[0] + " 127.0.0.1:" + port);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
