// Stand-in for the CAD host (Rhino), not the real RhinoCommon: only the members the Emu plug-in
// uses, written from its call sites. Polygon mesh of vertex and face lists.
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class Mesh : GeometryBase
    {
        public Mesh() { Normals = new MeshVertexNormalList(this); }

        public MeshVertexList Vertices { get; } = new MeshVertexList();
        public MeshFaceList Faces { get; } = new MeshFaceList();
        public MeshVertexNormalList Normals { get; }

        /// <summary>
        /// Drops faces with repeated or missing corners, then vertices no face uses. Kept vertices and
        /// faces stay in their order; the face corners are renumbered.
        /// </summary>
        public bool Compact()
        {
            int count = Vertices.Count;
            var faces = Faces.List.Where(f => f.Corners.Distinct().Count() == f.Corners.Length && f.Corners.All(i => i >= 0 && i < count)).ToList();
            var used = new HashSet<int>(faces.SelectMany(f => f.Corners));
            var kept = Enumerable.Range(0, count).Where(used.Contains).ToList();
            var newIndex = new int[count];
            for (int k = 0; k < kept.Count; k++) newIndex[kept[k]] = k;
            if (Normals.List.Count == count) Normals.List = kept.Select(i => Normals.List[i]).ToList();
            Vertices.List = kept.Select(i => Vertices.List[i]).ToList();
            Faces.List = faces.Select(f => new MeshFace(newIndex[f.A], newIndex[f.B], newIndex[f.C], newIndex[f.D])).ToList();
            return true;
        }

        /// <summary>
        /// Flips faces so that faces sharing an edge run it in opposite directions, spreading from the
        /// first face of each connected part. Returns the number of faces flipped.
        /// </summary>
        public int UnifyNormals()
        {
            var faces = Faces.List;
            IEnumerable<(int, int)> Sides(MeshFace face) { var c = face.Corners; return c.Select((v, i) => (v, c[(i + 1) % c.Length])); }
            var bySide = new Dictionary<(int, int), List<int>>();
            for (int f = 0; f < faces.Count; f++)
                foreach (var (a, b) in Sides(faces[f]))
                {
                    var key = (System.Math.Min(a, b), System.Math.Max(a, b));
                    if (!bySide.TryGetValue(key, out var list)) bySide[key] = list = new List<int>();
                    list.Add(f);
                }
            var done = new bool[faces.Count];
            int flipped = 0;
            for (int start = 0; start < faces.Count; start++)
            {
                if (done[start]) continue;
                done[start] = true;
                var queue = new Queue<int>(new[] { start });
                while (queue.Count > 0)
                    foreach (var (a, b) in Sides(faces[queue.Dequeue()]))
                        foreach (int g in bySide[(System.Math.Min(a, b), System.Math.Max(a, b))])
                        {
                            if (done[g]) continue;
                            done[g] = true;
                            if (Sides(faces[g]).Contains((a, b))) { faces[g] = faces[g].Flip(); flipped++; }
                            queue.Enqueue(g);
                        }
            }
            if (flipped > 0 && Normals.List.Count > 0) Normals.ComputeNormals();
            return flipped;
        }

        /// <summary>A copy with the same faces whose vertices are moved by distance along the vertex normals.</summary>
        public Mesh Offset(double distance)
        {
            var normals = VertexNormals();
            var offset = new Mesh();
            for (int i = 0; i < Vertices.Count; i++) offset.Vertices.Add((Point3d)Vertices[i] + normals[i] * distance);
            offset.Faces.List.AddRange(Faces.List);
            offset.Normals.ComputeNormals();
            return offset;
        }

        /// <summary>Per vertex, the unitized sum of the unit normals of the faces around it.</summary>
        internal List<Vector3d> VertexNormals()
        {
            var sums = new Vector3d[Vertices.Count];
            foreach (var face in Faces.List)
            {
                Point3d a = Vertices[face.A], b = Vertices[face.B], c = Vertices[face.C], d = Vertices[face.D];
                var normal = Plane.Unit(face.IsQuad ? Vector3d.Cross(c - a, d - b) : Vector3d.Cross(b - a, c - a));
                foreach (int i in face.Corners) sums[i] += normal;
            }
            return sums.Select(Plane.Unit).ToList();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        internal List<Point3f> List = new List<Point3f>();

        internal MeshVertexList() { }

        public int Count => List.Count;
        public Point3f this[int index] { get => List[index]; set => List[index] = value; }

        public int Add(Point3d vertex)
        {
            List.Add(new Point3f((float)vertex.X, (float)vertex.Y, (float)vertex.Z));
            return List.Count - 1;
        }
    }

    public class MeshFaceList
    {
        internal List<MeshFace> List = new List<MeshFace>();

        internal MeshFaceList() { }

        public int Count => List.Count;
        public MeshFace this[int index] => List[index];

        public int AddFace(int a, int b, int c) => AddFace(a, b, c, c);

        public int AddFace(int a, int b, int c, int d)
        {
            List.Add(new MeshFace(a, b, c, d));
            return List.Count - 1;
        }
    }

    public class MeshVertexNormalList
    {
        private readonly Mesh mesh;
        internal List<Vector3d> List = new List<Vector3d>();

        internal MeshVertexNormalList(Mesh mesh) { this.mesh = mesh; }

        public bool ComputeNormals()
        {
            List = mesh.VertexNormals();
            return true;
        }
    }
}
