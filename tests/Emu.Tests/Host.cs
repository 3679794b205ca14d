// Test helper: does the host's part (add, set, wire, solve, read) through the Grasshopper stand-in.
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Emu.Tests
{
    internal static class Host
    {
        internal static T Add<T>(this GH_Document doc) where T : GH_Component, new()
        {
            var component = new T();
            doc.AddObject(component, false);
            return component;
        }

        internal static void Set(this GH_Component component, int input, params object[] values)
        {
            ((dynamic)component.Params.Input[input]).SetPersistentData(values);
        }

        internal static void Wire(this GH_Component to, int input, GH_Component from, int output = 0)
        {
            to.Params.Input[input].AddSource(from.Params.Output[output]);
        }

        /// <summary>The output's items as plain values: goo of Emu itself, else the value the goo holds.</summary>
        internal static List<T> Out<T>(this GH_Component component, int output)
        {
            return component.Params.Output[output].VolatileData.AllData(false)
                .Select(goo => goo is T same ? same : (T)goo?.ScriptVariable()).ToList();
        }

        internal static T First<T>(this GH_Component component, int output) => component.Out<T>(output).First();

        internal static IList<string> Errors(this GH_Component component) => component.RuntimeMessages(GH_RuntimeMessageLevel.Error);
    }
}
