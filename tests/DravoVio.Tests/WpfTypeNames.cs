using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace DravoVio.Tests
{
    /// <summary>
    /// Test helper, not WPF: a device class implements LDeviceIF, whose GetResource returns a WPF
    /// ResourceDictionary, and the runtime resolves that name to match the two signatures before
    /// it loads the class. WPF isn't on this machine, so an assembly that holds only the names
    /// below (empty types) stands in for it. No WPF code runs: a test path that calls into WPF
    /// still fails.
    /// </summary>
    static class WpfTypeNames
    {
        static readonly Dictionary<string, string[]> Names = new Dictionary<string, string[]>
        {
            { "PresentationFramework", new[] { "System.Windows.ResourceDictionary" } },
            // A static field of LDeviceGensysCompact (value types are loaded with their class).
            { "PresentationCore", new[] { "struct System.Windows.Media.Color" } },
        };

        static readonly Dictionary<string, Assembly> Loaded = new Dictionary<string, Assembly>();

        [ModuleInitializer]
        internal static void Register()
        {
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string[] types;
                if (!Names.TryGetValue(name.Name, out types))
                {
                    return null;
                }
                lock (Loaded)
                {
                    Assembly loaded;
                    if (!Loaded.TryGetValue(name.Name, out loaded))
                    {
                        Loaded[name.Name] = loaded = Build(context, name, types);
                    }
                    return loaded;
                }
            };
        }

        static Assembly Build(AssemblyLoadContext context, AssemblyName name, string[] types)
        {
            PersistedAssemblyBuilder assembly = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
            ModuleBuilder module = assembly.DefineDynamicModule(name.Name);
            foreach (string type in types)
            {
                if (type.StartsWith("struct "))
                {
                    module.DefineType(type.Substring(7), TypeAttributes.Public | TypeAttributes.Sealed, typeof(System.ValueType)).CreateType();
                }
                else
                {
                    module.DefineType(type, TypeAttributes.Public).CreateType();
                }
            }
            MemoryStream image = new MemoryStream();
            assembly.Save(image);
            image.Position = 0;
            return context.LoadFromStream(image);
        }
    }
}
