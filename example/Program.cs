// The start: does the Grasshopper host's part for the Emu plug-in, through the Grasshopper stand-in.
// It loads the plug-in assembly by reflection, runs its start-up, then creates and solves components.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;

namespace Example
{
    public static class Program
    {
        static Assembly _plugin;

        public static void Main()
        {
            _plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Emu.Grasshopper.dll"));
            var info = (GH_AssemblyInfo)Activator.CreateInstance(_plugin.GetTypes().First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            Console.WriteLine($"Loaded {info.AssemblyName} ({info.Id})");
            foreach (var t in _plugin.GetTypes().Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
                ((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad();

            var doc = new GH_Document();
            var pluginInfo = Create("GH_PluginInfo", doc);
            doc.NewSolution(false);
            Console.WriteLine(pluginInfo.Params.Output[0].VolatileData.AllData(true).First());
        }

        static GH_Component Create(string name, GH_Document doc)
        {
            var component = (GH_Component)Activator.CreateInstance(_plugin.GetType("Emu.Grasshopper." + name));
            doc.AddObject(component, false);
            return component;
        }
    }
}
