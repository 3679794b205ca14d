// Stand-in for the CAD host (Grasshopper), not the real one: branch paths and data trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>Address of a branch, such as {0;2}. Paths compare by their indices, left to right.</summary>
    public class GH_Path : IComparable<GH_Path>
    {
        private readonly int[] m_indices;

        public GH_Path(params int[] indices) { m_indices = (int[])indices.Clone(); }

        public int Length => m_indices.Length;
        public int this[int index] => m_indices[index];

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(Length, other.Length); i++)
                if (m_indices[i] != other.m_indices[i]) return m_indices[i].CompareTo(other.m_indices[i]);
            return Length.CompareTo(other.Length);
        }

        public override bool Equals(object obj) => obj is GH_Path other && CompareTo(other) == 0;
        public override int GetHashCode() => m_indices.Aggregate(17, (hash, index) => hash * 31 + index);
        public override string ToString() => "{" + string.Join(";", m_indices) + "}";
    }

    /// <summary>Tree of raw values, as set on an output by SetDataTree.</summary>
    public interface IGH_DataTree
    {
        IList<GH_Path> Paths { get; }
        IList get_Branch(GH_Path path);
    }

    /// <summary>Tree of goo, the data a parameter holds.</summary>
    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        int PathCount { get; }
        int DataCount { get; }
        IList get_Branch(GH_Path path);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
    }

    /// <summary>Tree of goo: sorted branches, each a list that may hold null items.</summary>
    public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
    {
        private readonly SortedDictionary<GH_Path, List<T>> m_branches = new SortedDictionary<GH_Path, List<T>>();

        public IList<GH_Path> Paths => m_branches.Keys.ToList();
        public IList<List<T>> Branches => m_branches.Values.ToList();
        public List<T> this[GH_Path path] => m_branches[path];
        public int PathCount => m_branches.Count;
        public int DataCount => m_branches.Values.Sum(branch => branch.Count);
        public bool IsEmpty => DataCount == 0;

        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);
        public void Clear() => m_branches.Clear();

        public List<T> EnsurePath(GH_Path path)
        {
            if (!m_branches.TryGetValue(path, out var branch)) m_branches[path] = branch = new List<T>();
            return branch;
        }

        public IEnumerable<IGH_Goo> AllData(bool skipNulls) =>
            m_branches.Values.SelectMany(branch => branch).Where(item => !skipNulls || item != null).Cast<IGH_Goo>();

        IList IGH_Structure.get_Branch(GH_Path path) => m_branches[path];
    }
}

namespace Grasshopper
{
    /// <summary>Tree of raw values built by a component and handed to SetDataTree.</summary>
    public class DataTree<T> : IGH_DataTree
    {
        private readonly SortedDictionary<GH_Path, List<T>> m_branches = new SortedDictionary<GH_Path, List<T>>();

        public IList<GH_Path> Paths => m_branches.Keys.ToList();
        public List<T> Branch(GH_Path path) => m_branches[path];
        public List<T> AllData() => m_branches.Values.SelectMany(branch => branch).ToList();

        public void Add(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AddRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);

        public List<T> EnsurePath(GH_Path path)
        {
            if (!m_branches.TryGetValue(path, out var branch)) m_branches[path] = branch = new List<T>();
            return branch;
        }

        IList IGH_DataTree.get_Branch(GH_Path path) => m_branches[path];
    }
}
