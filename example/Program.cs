// The start: does the Grasshopper host's part for the Emu plug-in, through the Grasshopper stand-in.
// It loads the plug-in assembly by reflection, runs its start-up, then creates, wires and solves components.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Example
{
    public static class Program
    {
        static Assembly _plugin;
        static readonly GH_Document Doc = new GH_Document();

        public static void Main()
        {
            // The plug-in must sit next to the executable; LoadFrom throws when it is absent.
            _plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Emu.Grasshopper.dll"));
            // First throws if the assembly holds no GH_AssemblyInfo subclass.
            var info = (GH_AssemblyInfo)Activator.CreateInstance(_plugin.GetTypes().First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            Console.WriteLine($"Loaded {info.AssemblyName} ({info.Id})");
            // Every GH_AssemblyPriority type runs PriorityLoad before any component is created, so
            // whatever the plug-in sets up there is in place first.
            foreach (var t in _plugin.GetTypes().Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
                ((GH_AssemblyPriority)Activator.CreateInstance(t)).PriorityLoad();

            var pluginInfo = Create("GH_PluginInfo");
            // NewSolution(false) computes every expired object in the document; Output then reads
            // what that pass produced, and Single throws unless exactly one item came out.
            Doc.NewSolution(false);
            Console.WriteLine(Output(pluginInfo, 0).Single());

            // A two-bar truss in the XZ plane: pinned feet, the apex held out of plane and loaded downwards.
            var bars = Create("GH_Bar");
            // Both bars end at (2, 0, 1.5), the same point the apex restraint and the load use
            // below.
            Set(bars, 0, new Line(0, 0, 0, 2, 0, 1.5), new Line(4, 0, 0, 2, 0, 1.5));
            var feet = Create("GH_Restraint");
            Set(feet, 0, new Point3d(0, 0, 0), new Point3d(4, 0, 0));
            var apex = Create("GH_Restraint");
            Set(apex, 0, new Point3d(2, 0, 1.5));
            Set(apex, 1, false);
            Set(apex, 3, false);
            var load = Create("GH_PointLoad");
            Set(load, 0, new Point3d(2, 0, 1.5));
            // By statics of this symmetric truss, each foot takes 5000 upwards and 5000 × 2 / 1.5
            // ≈ 6667 horizontally, and each bar of length 2.5 carries about 8333; the printed
            // reactions can be checked against these numbers.
            Set(load, 1, new Vector3d(0, 0, -10000));
            var model = Create("GH_Model");
            Wire(model, 0, bars);
            Wire(model, 3, load);
            // Input 4 takes two sources, feet and apex, and collects the data of both.
            Wire(model, 4, feet);
            Wire(model, 4, apex);
            Doc.NewSolution(false);
            Console.WriteLine(Output(model, 0).Single());
            Console.WriteLine($"Weight [kg]: {Output(model, 1).Single()}");

            // Dynamic relaxation with the default properties, then the reactions at the supports.
            var drProperties = Create("GH_DynamicRelaxationProperties");
            var relax = Create("GH_DrStatSolver");
            Wire(relax, 0, model);
            Wire(relax, 1, drProperties);
            Set(relax, 2, 2000);
            PrintReactions("Dynamic relaxation", relax);

            // The linear static solver on the same model.
            var linear = Create("GH_LinearStaticSolver");
            Wire(linear, 0, model);
            PrintReactions("Matrix stiffness", linear);
        }

        /// <summary>
        /// Each call adds a new reactions component to the shared document and solves the document
        /// again; the solver's errors print before those of the reactions component.
        /// </summary>
        static void PrintReactions(string title, GH_Component solver)
        {
            var reactions = Create("GH_ReactionForces");
            Wire(reactions, 0, solver);
            Doc.NewSolution(false);
            Console.WriteLine(title + " reactions:");
            foreach (var message in solver.RuntimeMessages(GH_RuntimeMessageLevel.Error).Concat(reactions.RuntimeMessages(GH_RuntimeMessageLevel.Error)))
                Console.WriteLine("  error: " + message);
            var points = Output(reactions, 0);
            var forces = Output(reactions, 1);
            // Points and forces are paired by index.
            for (int i = 0; i < points.Length; i++)
                Console.WriteLine($"  at {points[i]}: {forces[i]}");
        }

        /// <summary>
        /// An unknown name makes GetType return null, and CreateInstance then throws.
        /// </summary>
        static GH_Component Create(string name)
        {
            var component = (GH_Component)Activator.CreateInstance(_plugin.GetType("Emu.Grasshopper." + name));
            Doc.AddObject(component, false);
            return component;
        }

        /// <summary>
        /// Reflection reaches SetPersistentData on the concrete parameter type, and the whole
        /// values array goes in as its single argument.
        /// </summary>
        static void Set(GH_Component component, int input, params object[] values)
        {
            var param = component.Params.Input[input];
            param.GetType().GetMethod("SetPersistentData").Invoke(param, new object[] { values });
        }

        static void Wire(GH_Component to, int input, GH_Component from, int output = 0) => to.Params.Input[input].AddSource(from.Params.Output[output]);

        /// <summary>
        /// AllData(false) flattens all branches without skipping nulls.
        /// </summary>
        static object[] Output(GH_Component component, int output) => component.Params.Output[output].VolatileData.AllData(false).Select(goo => (object)goo).ToArray();
    }
}
