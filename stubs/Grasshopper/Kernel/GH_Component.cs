// Stand-in for the CAD host (Grasshopper), not the real one: components, their parameter managers and the solve loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    /// <summary>Data handed to one SolveInstance call.</summary>
    public interface IGH_DataAccess
    {
        /// <summary>How many SolveInstance calls came before this one in the current solution.</summary>
        int Iteration { get; }
        /// <summary>
        /// This interface has no GetDataTree, unlike Grasshopper's IGH_DataAccess, so a component
        /// here cannot read an input as a whole tree.
        /// </summary>
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataTree(int index, IGH_DataTree tree);
        bool SetDataTree(int index, IGH_Structure tree);
    }

    /// <summary>The input and output parameters of a component.</summary>
    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }

    /// <summary>
    /// A component. Its parameters are registered in the constructor. Solving collects the inputs, clears the outputs
    /// and messages, then calls SolveInstance once per item (longest list, branch by branch) unless a required input
    /// is empty, and finally AfterSolveInstance.
    /// </summary>
    public abstract class GH_Component : GH_ActiveObject
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(new GH_InstanceDescription(name, nickname, description, category, subCategory))
        {
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void AfterSolveInstance() { }

        /// <summary>
        /// Expiring here only marks this component and everything downstream; unlike Grasshopper's
        /// ExpireSolution(true), it never schedules a new solution, so NewSolution must be called
        /// to recompute.
        /// </summary>
        internal override void Expire()
        {
            if (m_expired) return;
            m_expired = true;
            foreach (var output in Params.Output)
                foreach (var recipient in output.Recipients) ((GH_ActiveObject)recipient).Expire();
        }

        public override void ComputeData()
        {
            if (!m_expired) return;
            foreach (var input in Params.Input) input.CollectData();
            foreach (var output in Params.Output) output.ClearData();
            ClearRuntimeMessages();
            var missing = Params.Input.Where(input => !input.Optional && input.VolatileDataCount == 0).ToList();
            foreach (var input in missing)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {input.NickName} failed to collect data");
            if (missing.Count == 0) SolveAllIterations();
            AfterSolveInstance();
            m_expired = false;
        }

        private void SolveAllIterations()
        {
            var trees = Params.Input.Select(input => input.VolatileData).ToList();
            var master = trees.OrderByDescending(tree => tree.PathCount).FirstOrDefault();
            int branchCount = Math.Max(1, master?.PathCount ?? 0), iteration = 0;
            for (int branch = 0; branch < branchCount; branch++)
            {
                var lists = trees.Select(tree => tree.PathCount == 0 ? new List<IGH_Goo>() : tree.get_Branch(tree.Paths[Math.Min(branch, tree.PathCount - 1)])).ToList();
                var path = master != null && master.PathCount > 0 ? master.Paths[branch] : new GH_Path(0);
                int itemCount = 1;
                for (int i = 0; i < lists.Count; i++)
                    if (Params.Input[i].Access == GH_ParamAccess.item) itemCount = Math.Max(itemCount, lists[i].Count);
                for (int item = 0; item < itemCount; item++)
                {
                    try { SolveInstance(new DataAccess(this, lists, item, path, iteration++)); }
                    catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
                }
            }
        }

        /// <summary>One iteration: the current branch of each input, the current item index and the output path.</summary>
        private sealed class DataAccess : IGH_DataAccess
        {
            private readonly GH_Component m_component;
            private readonly List<IList> m_inputs;
            private readonly int m_item;
            private readonly GH_Path m_path;

            public DataAccess(GH_Component component, List<IList> inputs, int item, GH_Path path, int iteration)
            {
                m_component = component; m_inputs = inputs; m_item = item; m_path = path; Iteration = iteration;
            }

            public int Iteration { get; }

            /// <summary>The items an input offers this iteration: the current item for item access, else the whole branch.</summary>
            private IList<IGH_Goo> Items(int index)
            {
                var branch = m_inputs[index].Cast<IGH_Goo>().ToList();
                // Tree access is served like list access, with only the current branch, whereas
                // Grasshopper hands a tree-access input its whole tree.
                if (m_component.Params.Input[index].Access != GH_ParamAccess.item || branch.Count == 0) return branch;
                return new List<IGH_Goo> { branch[Math.Min(m_item, branch.Count - 1)] };
            }

            private bool TryCast<T>(IGH_Goo goo, out T result)
            {
                result = default(T);
                if (goo is T same) { result = same; return true; }
                if (goo.CastTo(out result)) return true;
                m_component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid cast: {goo.TypeName} » {typeof(T).Name}");
                return false;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                var goo = Items(index).FirstOrDefault();
                if (goo == null || !TryCast(goo, out T result)) return false;
                destination = result;
                return true;
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                var items = Items(index);
                foreach (var goo in items)
                {
                    if (goo == null) list.Add(default(T));
                    else if (TryCast(goo, out T result)) list.Add(result);
                }
                return items.Count > 0;
            }

            public bool SetData(int index, object data)
            {
                m_component.Params.Output[index].AddVolatileData(m_path, data);
                return true;
            }

            public bool SetDataList(int index, IEnumerable data)
            {
                if (data == null) return false;
                m_component.Params.Output[index].AddVolatileDataList(m_path, data);
                return true;
            }

            public bool SetDataTree(int index, IGH_DataTree tree)
            {
                foreach (var path in tree.Paths) m_component.Params.Output[index].AddVolatileDataList(path, tree.get_Branch(path));
                return true;
            }

            public bool SetDataTree(int index, IGH_Structure tree)
            {
                foreach (var path in tree.Paths) m_component.Params.Output[index].AddVolatileDataList(path, tree.get_Branch(path));
                return true;
            }
        }

        /// <summary>Creates parameters, names them and appends them to the component's inputs or outputs.</summary>
        public abstract class GH_ParamManager
        {
            private readonly GH_Component m_owner;
            private readonly List<IGH_Param> m_params;

            internal GH_ParamManager(GH_Component owner, List<IGH_Param> parameters)
            {
                m_owner = owner; m_params = parameters;
            }

            public IGH_Param this[int index] => m_params[index];

            /// <summary>Registers the parameter and returns its index.</summary>
            internal int Add(GH_ActiveObject parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                parameter.Name = name; parameter.NickName = nickname; parameter.Description = description; parameter.m_owner = m_owner;
                ((IGH_Param)parameter).Access = access;
                m_params.Add((IGH_Param)parameter);
                return m_params.Count - 1;
            }

            /// <summary>Registers the parameter with a default value, which it uses while nothing is wired into it.</summary>
            internal int Add<T>(GH_PersistentParam<T> parameter, string name, string nickname, string description, GH_ParamAccess access, object value)
                where T : class, IGH_Goo
            {
                int index = Add(parameter, name, nickname, description, access);
                parameter.SetPersistentData(value);
                return index;
            }

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_GenericObject(), name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Integer(), name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Number(), name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Boolean(), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_String(), name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Point(), name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Vector(), name, nickname, description, access);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Line(), name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Mesh(), name, nickname, description, access);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Surface(), name, nickname, description, access);
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Interval(), name, nickname, description, access);
        }

        /// <summary>Registers the inputs of a component.</summary>
        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner, owner.Params.Input) { }

            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add(new Param_Integer(), name, nickname, description, access, @default);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(new Param_Number(), name, nickname, description, access, @default);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(new Param_Boolean(), name, nickname, description, access, @default);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add(new Param_String(), name, nickname, description, access, @default);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default) => Add(new Param_Vector(), name, nickname, description, access, @default);
        }

        /// <summary>Registers the outputs of a component.</summary>
        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner, owner.Params.Output) { }

            public void Register_GenericParam(string name, string nickname, string description) => AddGenericParameter(name, nickname, description, GH_ParamAccess.item);
            public void Register_GenericParam(string name, string nickname, string description, GH_ParamAccess access) => AddGenericParameter(name, nickname, description, access);
            public void Register_VectorParam(string name, string nickname, string description, GH_ParamAccess access) => AddVectorParameter(name, nickname, description, access);
            public void Register_PointParam(string name, string nickname, string description, GH_ParamAccess access) => AddPointParameter(name, nickname, description, access);
            public void Register_DoubleParam(string name, string nickname, string description, GH_ParamAccess access) => AddNumberParameter(name, nickname, description, access);
            public void Register_MeshParam(string name, string nickname, string description, GH_ParamAccess access) => AddMeshParameter(name, nickname, description, access);
        }
    }
}
