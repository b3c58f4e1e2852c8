// Stand-in for the controller devices: console entry. Serves one device on 127.0.0.1.
//   DeviceStandIn [device=KIND] [plugin=PATH] [udp=PORT] [tcp=PORT] [http=PORT] [modbus=PORT]
// KIND: lorrotec, lorrotec2, gensys2, compact, amf, compactv2, master, master1b, btb (default: the
// plain Device). All but lorrotec and gensys2 build their registers from the variable table of the
// plug-in DLL at PATH (master, master1b, btb: the MASTER COMPACT plug-in's).
// PORT 0 takes a free port; the ports in use are printed. Runs until stopped (Ctrl+C).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace DeviceStandIn
{
    public static class Program
    {
        private const string Usage = "usage: DeviceStandIn [device=lorrotec|lorrotec2|gensys2|compact|amf|compactv2|master|master1b|btb] [plugin=PATH] [udp=PORT] [tcp=PORT] [http=PORT] [modbus=PORT]";

        public static int Main(string[] args)
        {
            string kind = null, plugin = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith("device=")) kind = arg.Substring(7);
                if (arg.StartsWith("plugin=")) plugin = arg.Substring(7);
            }

            Device device;
            try
            {
                device = Create(kind, plugin);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            StandIn standIn = new StandIn(device);
            foreach (string arg in args)
            {
                string[] kv = arg.Split('=');
                int port;
                if (kv[0] == "device" || kv[0] == "plugin")
                    continue;
                if (kv.Length != 2 || !int.TryParse(kv[1], out port))
                {
                    Console.Error.WriteLine(Usage);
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

        private static Device Create(string kind, string plugin)
        {
            switch (kind)
            {
                case null: return new Device();
                case "lorrotec": return new LorrotecDevice(2);
                case "gensys2": return new Gensys2Device();
            }

            if (plugin == null)
                throw new ArgumentException("device=" + kind + " needs plugin=PATH");

            // The variable table embedded in the plug-in: its resource named *_Variable_en*.xml.
            Assembly asm = Assembly.LoadFrom(Path.GetFullPath(plugin));
            string name = asm.GetManifestResourceNames().First(n => n.Contains("_Variable_en"));
            using (Stream stm = asm.GetManifestResourceStream(name))
            {
                switch (kind)
                {
                    case "lorrotec2":
                        XmlDocument doc = new XmlDocument();
                        doc.Load(stm);
                        return new Lorrotec2Device(doc);
                    case "compact": return new CompactDevice(stm);
                    case "amf": return new AmfDevice(stm);
                    case "compactv2": return new CompactV2Device(stm, "A56Z0");
                    case "master": return new MasterCompactDevice(stm, 6);
                    case "master1b": return new MasterCompactDevice(stm, 7);
                    case "btb": return new MasterCompactDevice(stm, 8);
                }
            }
            throw new ArgumentException("unknown device " + kind);
        }
    }
}
