using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DravoVio.Util
{
    /// <summary>
    /// A plug-in type found by LAddonMng. Name and Description come from its assembly's
    /// AssemblyTitle and AssemblyDescription.
    /// </summary>
    public class LAddon
    {
        public Type Type { get; private set; }

        public string Name { get; private set; }

        public string Description { get; set; }

        public LAddon(Type t)
        {
            Type = t;
            AssemblyTitleAttribute title = t.Assembly.GetCustomAttribute<AssemblyTitleAttribute>();
            AssemblyDescriptionAttribute desc = t.Assembly.GetCustomAttribute<AssemblyDescriptionAttribute>();
            Name = title != null ? title.Title : t.Assembly.GetName().Name;
            Description = desc != null ? desc.Description : string.Empty;
        }
    }

    /// <summary>
    /// Finds the plug-ins: public, non-abstract types implementing one interface, in the
    /// assemblies of a folder whose file names match a pattern.
    /// </summary>
    public class LAddonMng
    {
        private readonly string _path;
        private readonly string _pattern;
        private readonly string _interfaceName;
        private List<LAddon> _addons = new List<LAddon>();

        /// <summary>
        /// A relative path is taken from the application's folder, not the working directory.
        /// </summary>
        public LAddonMng(string path, string pattern, string interfaceName)
        {
            _path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            _pattern = pattern;
            _interfaceName = interfaceName;
        }

        /// <summary>
        /// Scans the folder again; an assembly that can't be loaded is skipped.
        /// </summary>
        public List<LAddon> Find()
        {
            List<LAddon> addons = new List<LAddon>();

            if (Directory.Exists(_path))
            {
                string[] files = Directory.GetFiles(_path, _pattern);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    Type[] types;
                    try
                    {
                        types = Assembly.LoadFrom(file).GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        // Types that can't be loaded here are skipped, the others still count.
                        types = e.Types;
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    foreach (Type t in types)
                    {
                        if (t != null && t.IsPublic && t.IsClass && !t.IsAbstract && t.GetInterface(_interfaceName) != null)
                        {
                            addons.Add(new LAddon(t));
                        }
                    }
                }
            }

            _addons = addons;
            return addons;
        }

        /// <summary>
        /// Creates the plug-in at index in the last Find's list with its default constructor; null
        /// when the index is out of range.
        /// </summary>
        public object CreateInstance(int index)
        {
            if (index < 0 || index >= _addons.Count)
                return null;

            return Activator.CreateInstance(_addons[index].Type);
        }

        /// <summary>
        /// Creates the plug-in named name through its (int productType, string displayName)
        /// constructor; null when no plug-in has that name.
        /// </summary>
        public object CreateInstance(string name, string parameter, int productIndex)
        {
            foreach (LAddon addon in _addons)
            {
                if (addon.Name == name)
                {
                    return Activator.CreateInstance(addon.Type, productIndex, parameter);
                }
            }

            return null;
        }
    }
}
