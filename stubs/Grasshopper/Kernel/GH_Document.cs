// Stand-in for the CAD host (Grasshopper), not the real one: the document that holds and solves objects, and plug-in loading.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Holds components and free-standing parameters. NewSolution solves every expired object in the order the
    /// objects were added, solving the upstream objects of each wire first.
    /// </summary>
    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> m_objects = new List<IGH_DocumentObject>();

        public IList<IGH_DocumentObject> Objects => m_objects.AsReadOnly();

        /// <summary>Adds the object. The headless host draws nothing, so update is not used.</summary>
        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            m_objects.Add(obj);
            if (obj is GH_DocumentObject documentObject) documentObject.m_document = this;
            obj.AddedToDocument(this);
            return true;
        }

        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!m_objects.Remove(obj)) return false;
            obj.RemovedFromDocument(this);
            if (obj is GH_DocumentObject documentObject) documentObject.m_document = null;
            return true;
        }

        public void NewSolution(bool expireAllObjects)
        {
            if (expireAllObjects)
                foreach (var obj in m_objects) (obj as GH_ActiveObject)?.Expire();
            foreach (var obj in m_objects.ToArray()) (obj as GH_ActiveObject)?.ComputeData();
        }
    }

    /// <summary>Keeps the category icons and names that plug-ins register while loading.</summary>
    public class GH_ComponentServer
    {
        private readonly Dictionary<string, Bitmap> m_icons = new Dictionary<string, Bitmap>();
        private readonly Dictionary<string, string> m_shortNames = new Dictionary<string, string>();
        private readonly Dictionary<string, char> m_symbolNames = new Dictionary<string, char>();

        public void AddCategoryIcon(string category, Bitmap icon) => m_icons[category] = icon;
        public void AddCategoryShortName(string category, string shortName) => m_shortNames[category] = shortName;
        public void AddCategorySymbolName(string category, char symbol) => m_symbolNames[category] = symbol;

        public Bitmap GetCategoryIcon(string category) => m_icons.TryGetValue(category, out var icon) ? icon : null;
        public string GetCategoryShortName(string category) => m_shortNames.TryGetValue(category, out var name) ? name : null;
        public char GetCategorySymbolName(string category) => m_symbolNames.TryGetValue(category, out var symbol) ? symbol : '\0';
    }

    /// <summary>Describes a plug-in library.</summary>
    public abstract class GH_AssemblyInfo
    {
        public abstract string AssemblyName { get; }
        public abstract Bitmap Icon { get; }
        public abstract string AuthorName { get; }
        public abstract string AuthorContact { get; }
        public abstract string AssemblyDescription { get; }
        public abstract GH_LibraryLicense License { get; }
        public abstract Guid Id { get; }
    }

    /// <summary>Code a plug-in runs while it is loaded, before its components.</summary>
    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}

namespace Grasshopper
{
    using Grasshopper.Kernel;

    /// <summary>The host's shared servers.</summary>
    public static class Instances
    {
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
    }
}
