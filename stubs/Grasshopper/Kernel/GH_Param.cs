// Stand-in for the CAD host (Grasshopper), not the real one: parameters, their wires and their data.
using System;
using System.Collections;
using System.Collections.Generic;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>An input or output of a component, or a parameter standing alone in a document.</summary>
    public interface IGH_Param : IGH_DocumentObject
    {
        bool Optional { get; set; }
        GH_ParamAccess Access { get; set; }
        int VolatileDataCount { get; }
        IGH_Structure VolatileData { get; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }

        /// <summary>Wires the output of source into this parameter.</summary>
        void AddSource(IGH_Param source);

        /// <summary>Solves the sources if needed and gathers their data, or the persistent data when nothing is wired.</summary>
        void CollectData();
        void ClearData();
        void AddVolatileData(GH_Path path, object data);
        void AddVolatileDataList(GH_Path path, IEnumerable list);
    }

    /// <summary>Parameter holding goo of type T. Sources hand their goo over by reference.</summary>
    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param where T : class, IGH_Goo
    {
        private readonly GH_Structure<T> m_data = new GH_Structure<T>();

        protected GH_Param(IGH_InstanceDescription tag) : base(tag) { }

        public bool Optional { get; set; }
        public GH_ParamAccess Access { get; set; }
        public IList<IGH_Param> Sources { get; } = new List<IGH_Param>();
        public IList<IGH_Param> Recipients { get; } = new List<IGH_Param>();
        public GH_ParamWireDisplay WireDisplay => GH_ParamWireDisplay.@default;
        public GH_Structure<T> VolatileData => m_data;
        IGH_Structure IGH_Param.VolatileData => m_data;
        public int VolatileDataCount => m_data.DataCount;

        public void AddSource(IGH_Param source)
        {
            Sources.Add(source);
            source.Recipients.Add(this);
            ExpireSolution(false);
        }

        public void ClearData() => m_data.Clear();

        public void AddVolatileData(GH_Path path, object data) => m_data.Append(Cast(data), path);

        public void AddVolatileDataList(GH_Path path, IEnumerable list)
        {
            m_data.EnsurePath(path);
            foreach (var data in list) m_data.Append(Cast(data), path);
        }

        public void CollectData()
        {
            ClearData();
            ClearRuntimeMessages();
            foreach (var source in Sources)
            {
                var active = (GH_ActiveObject)source;
                (active.m_owner ?? active).ComputeData();
                var tree = source.VolatileData;
                foreach (var path in tree.Paths) AddVolatileDataList(path, tree.get_Branch(path));
            }
            if (Sources.Count == 0) CollectVolatileData_Custom();
        }

        /// <summary>Gathers data when no wire comes in; persistent parameters use their persistent data.</summary>
        internal virtual void CollectVolatileData_Custom() { }

        public override void ComputeData()
        {
            if (!m_expired) return;
            CollectData();
            m_expired = false;
        }

        internal override void Expire()
        {
            if (m_owner != null) { m_owner.Expire(); return; }
            if (m_expired) return;
            m_expired = true;
            foreach (var recipient in Recipients) ((GH_ActiveObject)recipient).Expire();
        }

        /// <summary>Turns data into goo of type T: goo of type T is kept as it is, anything else goes through CastFrom.</summary>
        internal virtual T Cast(object data)
        {
            if (data == null || data is T) return (T)data;
            var goo = Activator.CreateInstance<T>();
            if (goo.CastFrom(data)) return goo;
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {data.GetType().Name} to {typeof(T).Name}");
            return null;
        }
    }

    /// <summary>Parameter that keeps a value of its own, used when nothing is wired into it.</summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected GH_PersistentParam(IGH_InstanceDescription tag) : base(tag) { }

        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        /// <summary>Replaces the persistent data by the values, as one branch {0}, and expires the parameter.</summary>
        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var value in values) PersistentData.Append(Cast(value), new GH_Path(0));
            ExpireSolution(false);
        }

        internal override void CollectVolatileData_Custom()
        {
            foreach (var path in PersistentData.Paths) AddVolatileDataList(path, PersistentData[path]);
        }
    }
}
