// Stand-in for the CAD host (Grasshopper), not the real one: base classes of components and parameters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Grasshopper.Kernel
{
    /// <summary>Names and toolbar place of an object.</summary>
    public interface IGH_InstanceDescription
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
    }

    /// <summary>Plain holder of an object's names.</summary>
    public class GH_InstanceDescription : IGH_InstanceDescription
    {
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
    }

    /// <summary>Anything that can sit in a document.</summary>
    public interface IGH_DocumentObject : IGH_InstanceDescription
    {
        Guid ComponentGuid { get; }
        Guid InstanceGuid { get; }
        GH_Exposure Exposure { get; }
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
        void DocumentContextChanged(GH_Document document, GH_DocumentContext context);
        void ExpireSolution(bool recompute);
        GH_Document OnPingDocument();
    }

    /// <summary>Canvas layout and drawing of an object. A headless host never creates any.</summary>
    public interface IGH_Attributes { }

    /// <summary>An object whose geometry can be shown in the viewport.</summary>
    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
    }

    /// <summary>Base of every document object.</summary>
    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;
        internal GH_Document m_document;
        internal GH_Component m_owner;

        protected GH_DocumentObject(IGH_InstanceDescription tag)
        {
            Name = tag.Name; NickName = tag.NickName; Description = tag.Description; Category = tag.Category; SubCategory = tag.SubCategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public Guid InstanceGuid { get; } = Guid.NewGuid();
        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;

        public virtual void CreateAttributes() { }
        public virtual bool AppendMenuItems(ToolStripDropDown menu) => true;
        public virtual void DocumentContextChanged(GH_Document document, GH_DocumentContext context) { }
        public virtual void AddedToDocument(GH_Document document) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
        public virtual void ExpireSolution(bool recompute) { }

        /// <summary>The document this object, or the component owning this parameter, was added to.</summary>
        public GH_Document OnPingDocument() => m_owner != null ? m_owner.OnPingDocument() : m_document;
    }

    /// <summary>Base of objects that compute: they carry runtime messages and an expired flag.</summary>
    public abstract class GH_ActiveObject : GH_DocumentObject
    {
        private readonly Dictionary<GH_RuntimeMessageLevel, List<string>> m_messages = new Dictionary<GH_RuntimeMessageLevel, List<string>>();
        internal bool m_expired = true;

        protected GH_ActiveObject(IGH_InstanceDescription tag) : base(tag) { }

        public bool Locked { get; set; }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            if (!m_messages.TryGetValue(level, out var list)) m_messages[level] = list = new List<string>();
            list.Add(text);
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            m_messages.TryGetValue(level, out var list) ? list.AsReadOnly() : new List<string>().AsReadOnly();

        /// <summary>The most severe level among the messages present, Blank when there are none.</summary>
        public GH_RuntimeMessageLevel RuntimeMessageLevel => m_messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : m_messages.Keys.Max();

        public void ClearRuntimeMessages() => m_messages.Clear();

        /// <summary>Expires this object and everything downstream; with recompute the document solves the expired objects.</summary>
        public override void ExpireSolution(bool recompute)
        {
            Expire();
            if (recompute) OnPingDocument()?.NewSolution(false);
        }

        /// <summary>Marks this object and its downstream objects as needing a new solution.</summary>
        internal abstract void Expire();

        /// <summary>Solves this object if it is expired, solving expired upstream objects first.</summary>
        public abstract void ComputeData();
    }
}
