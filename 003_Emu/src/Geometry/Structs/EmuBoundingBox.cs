using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Geometry.Structs
{
    /// <summary>
    /// Axis-aligned box held as six extents. It is a struct, so the mutating members change only
    /// the instance they are called on, not copies taken earlier.
    /// </summary>
    public struct EmuBoundingBox
    {
        #region members

        internal double m_max_x;
        internal double m_min_x;
        internal double m_max_y;
        internal double m_min_y;
        internal double m_max_z;
        internal double m_min_z;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the EmuBoundingBox class encompassing a collection of points.
        /// </summary>
        /// <param name="points">The points to include in the box.</param>
        public EmuBoundingBox(IEnumerable<EmuPoint> points)
        {
            // The extents start inverted, so the first point sets both min and max. An empty
            // sequence leaves min above max, and the box then reports IsValid as false.
            m_max_x = double.MinValue;
            m_min_x = double.MaxValue;
            m_max_y = double.MinValue;
            m_min_y = double.MaxValue;
            m_max_z = double.MinValue;
            m_min_z = double.MaxValue;
            foreach (EmuPoint pt in points)
            {
                if (pt.X > m_max_x)
                {
                    m_max_x = pt.X;
                }
                if (pt.X < m_min_x)
                {
                    m_min_x = pt.X;
                }
                if (pt.Y > m_max_y)
                {
                    m_max_y = pt.Y;
                }
                if (pt.Y < m_min_y)
                {
                    m_min_y = pt.Y;
                }
                if (pt.Z > m_max_z)
                {
                    m_max_z = pt.Z;
                }
                if (pt.Z < m_min_z)
                {
                    m_min_z = pt.Z;
                }
            }

        }

        public EmuBoundingBox(List<EmuVertex> points)
        {
            // Same inverted start as the point constructor. An empty list yields an invalid box.
            m_max_x = double.MinValue;
            m_min_x = double.MaxValue;
            m_max_y = double.MinValue;
            m_min_y = double.MaxValue;
            m_max_z = double.MinValue;
            m_min_z = double.MaxValue;
            for (int index = 0; index < points.Count; ++index)
            {
                EmuPoint p = points[index].Point;
                if (p.X > m_max_x)
                {
                    m_max_x = p.X;
                }
                if (p.X < m_min_x)
                {
                    m_min_x = p.X;
                }
                if (p.Y > m_max_y)
                {
                    m_max_y = p.Y;
                }
                if (p.Y < m_min_y)
                {
                    m_min_y = p.Y;
                }
                if (p.Z > m_max_z)
                {
                    m_max_z = p.Z;
                }
                if (p.Z < m_min_z)
                {
                    m_min_z = p.Z;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the EmuBoundingBox class.
        /// </summary>
        /// <param name="min">Minimum point. The coordinates of this point should be less than or equal
        /// to the ones of the max point for the bounding box to be valid.</param>
        /// <param name="max">Maximum point.</param>
        public EmuBoundingBox(EmuPoint min, EmuPoint max)
        {
            // Ordering each axis means the two points may be any opposite corners. For example,
            // (5,0,0) and (1,2,3) give min (1,0,0) and max (5,2,3).
            m_min_x = Math.Min(min.X, max.X);
            m_min_y = Math.Min(min.Y, max.Y);
            m_min_z = Math.Min(min.Z, max.Z);
            m_max_x = Math.Max(min.X, max.X);
            m_max_y = Math.Max(min.Y, max.Y);
            m_max_z = Math.Max(min.Z, max.Z);

        }

        /// <summary>
        /// Initializes a new instance of the EmuBoundingBox class with the specified extents in each axis.
        /// </summary>
        /// <param name="minX">Lowest value for minimum point on the X axis.</param>
        /// <param name="minY">Lowest value for minimum point on the Y axis.</param>
        /// <param name="minZ">Lowest value for minimum point on the Z axis.</param>
        /// <param name="maxX">Highest value for maximum point on the X axis.</param>
        /// <param name="maxY">Highest value for maximum point on the Y axis.</param>
        /// <param name="maxZ">Highest value for maximum point on the Z axis.</param>
        public EmuBoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
        {
            // Values are stored as given without reordering. A min above a max makes IsValid
            // false, and MakeValid can repair it.
            this.m_min_x = minX;
            this.m_min_y = minY;
            this.m_min_z = minZ;
            this.m_max_x = maxX;
            this.m_max_y = maxY;
            this.m_max_z = maxZ;
        }

        #endregion
        #region properties

        /// <summary>
        /// Gets the center point of this bounding box.
        /// </summary>
        public EmuPoint Center
        {
            get { return new EmuPoint((m_max_x + m_min_x) / 2.0, (m_max_y + m_min_y) / 2.0, (m_max_z + m_min_z) / 2.0); }
        }

        /// <summary>
        /// Gets the dimension vector of this bounding box.
        /// </summary>
        public EmuVector Diagonal
        {
            get
            {
                // The vector from Min to Max, holding the box size on each axis.
                return Max - Min;
            }
        }

        /// <summary>
        /// Gets the highest point of this bounding box.
        /// </summary>
        public EmuPoint Max
        {
            get { return new EmuPoint(m_max_x, m_max_y, m_max_z); }
            set
            {
                m_max_x = value.X;
                m_max_y = value.Y;
                m_max_z = value.Z;
            }
        }

        /// <summary>
        /// Gets the lowest point of this bounding box.
        /// </summary>
        public EmuPoint Min
        {
            get { return new EmuPoint(m_min_x, m_min_y, m_min_z); }
            set
            {
                m_min_x = value.X;
                m_min_y = value.Y;
                m_min_z = value.Z;
            }
        }

        /// <summary>
        /// Returns a constant invalid bounding box
        /// </summary>
        public static EmuBoundingBox Unset
        {
            // Both corners come from EmuPoint.Unset, so IsValid rejects this box.
            get { return new EmuBoundingBox(EmuPoint.Unset, EmuPoint.Unset); }
        }
        #endregion
        #region methods

        /// <summary>
        /// Returns true if the BoundingBox coordinate data is valid.
        ///
        /// Invalid coordinate data can result in unpredictable geometric behavior.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A flat or single-point box is still valid, because equal min and max pass the <=
                // tests.
                return Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
            }
        }

        /// <summary>
        /// Finds the closest point on or inside the box to a specified point.
        ///
        /// Same as calling ClosestPoint(point, true).
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <returns>A new point which describes the closest point on the box.</returns>
        public EmuPoint ClosestPoint(EmuPoint point)
        {
            return ClosestPoint(point, true);
        }
        /// <summary>
        /// Finds the closest point on the box to a specified point.
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <param name="includeInterior">
        /// Controls how the closest point to a point inside the box is calculated.
        /// If true, the point inside the box is returned.
        /// If false, the closest boundary point from the inside point is returned.
        /// For points outside the box, this parameter is ignored.</param>
        /// <returns>A new point which describes the closest point on the box.</returns>
        public EmuPoint ClosestPoint(EmuPoint point, bool includeInterior)
        {
            // The nearest corner is the reference for all three cases below. It supplies the
            // coordinates used when snapping to a face, edge or corner.
            EmuPoint closest_corner = ClosestCorner(point);

            //The test point is inside the box
            if (!includeInterior && Contains(point))
            {
                //calculate the side which is closest, and return the closest point on
                //that side.
                double[] sides = { Math.Abs(closest_corner.X - point.X),
                                 Math.Abs(closest_corner.Y - point.Y),
                                 Math.Abs(closest_corner.Z - point.Z) };
                int[] indices = { 0, 1, 2 };

                //inline bubble sort, longest to shortest
                bool swapped = true;
                int temp_index = 0;
                for (int i = 1; i <= sides.Length - 1 && swapped; i++)
                {
                    swapped = false;
                    for (int j = 0; j < sides.Length - 1; j++)
                    {
                        if (sides[j + 1] > sides[j])
                        {
                            temp_index = indices[j];
                            double temp_double = sides[j];
                            sides[j] = sides[j + 1];
                            indices[j] = indices[j + 1];
                            sides[j + 1] = temp_double;
                            indices[j + 1] = temp_index;
                            swapped = true;
                        }
                    }
                }

                double[] pointvals = { point.X, point.Y, point.Z };
                double[] cornerals = { closest_corner.X, closest_corner.Y, closest_corner.Z };
                pointvals[indices[2]] = cornerals[indices[2]];

                return new EmuPoint(pointvals);
            }

            //The test point is inside the box
            if (includeInterior && Contains(point))
            {
                return point;
            }

            //The test point is outside. Figure out which point on the box is clostest.

            if (point.X < m_max_x && point.X > m_min_x)
            {
                if (point.Y < m_max_y && point.Y > m_min_y)
                {
                    return new EmuPoint(point.X, point.Y, closest_corner.Z);
                }
                else if (point.Z < m_max_z && point.Z > m_min_z)
                {
                    return new EmuPoint(point.X, closest_corner.Y, point.Z);
                }
                else
                {
                    return new EmuPoint(point.X, closest_corner.Y, closest_corner.Z);
                }
            }
            else if (point.Y < m_max_y && point.Y > m_min_y)
            {
                if (point.Z < m_max_z && point.Z > m_min_z)
                {
                    return new EmuPoint(closest_corner.X, point.Y, point.Z);
                }
                else
                {
                    return new EmuPoint(closest_corner.X, point.Y, closest_corner.Z);
                }
            }
            else if (point.Z < m_max_z && point.Z > m_min_z)
            {
                return new EmuPoint(closest_corner.X, closest_corner.Y, point.Z);
            }

            // The point lies outside the open slab on every axis, so the nearest corner is the
            // closest point.
            return closest_corner;

        }

        /// <summary>
        /// Finds the closest corner to the specified point.
        /// </summary>
        /// <param name="point">The point to check.</param>
        /// <returns>The coordinates for the closest corner.</returns>
        public EmuPoint ClosestCorner(EmuPoint point)
        {
            // The strict comparison means a tie keeps the corner that comes first in GetCorners
            // order.
            double distance = 0, closest_distance = double.MaxValue;
            EmuPoint output = new EmuPoint();
            foreach (EmuPoint corner in GetCorners())
            {
                distance = point.DistanceTo(corner);
                if (distance < closest_distance)
                {
                    output = corner;
                    closest_distance = distance;
                }
            }
            return output;
        }

        /// <summary>
        /// Determines wether the current instance encloses another bounding box.
        /// </summary>
        /// <param name="box">The bounding box to test.</param>
        public bool Contains(EmuBoundingBox box)
        {
            // The bounds are inclusive, so a box sharing a face with this one still counts as
            // contained.
            if (box.m_max_x > m_max_x) return false;
            if (box.m_min_x < m_min_x) return false;
            if (box.m_max_y > m_max_y) return false;
            if (box.m_min_y < m_min_y) return false;
            if (box.m_max_z > m_max_z) return false;
            if (box.m_min_z < m_min_z) return false;
            return true;
        }

        /// <summary>
        /// Determines whether the current instance encloses a point.
        /// </summary>
        /// <param name="point">The point to test.</param>
        public bool Contains(EmuPoint point)
        {
            // Inclusive bounds, so points on the boundary are contained.
            if (point.X > m_max_x) return false;
            if (point.X < m_min_x) return false;
            if (point.Y > m_max_y) return false;
            if (point.Y < m_min_y) return false;
            if (point.Z > m_max_z) return false;
            if (point.Z < m_min_z) return false;
            return true;
        }

        /// <summary>
        /// Determines whether the current instance encloses another bounding box.
        /// </summary>
        /// <param name="box">The box to test.</param>
        /// <param name="strict">If true, the box must lie strictly inside, otherwise touching the boundary is enough.</param>
        public bool Contains(EmuBoundingBox box, bool strict)
        {
            if (strict)
            {
                // Touching any face fails the strict test, so an identical box is not strictly
                // contained.
                if (box.m_max_x >= m_max_x) return false;
                if (box.m_min_x <= m_min_x) return false;
                if (box.m_max_y >= m_max_y) return false;
                if (box.m_min_y <= m_min_y) return false;
                if (box.m_max_z >= m_max_z) return false;
                if (box.m_min_z <= m_min_z) return false;
                return true;
            }
            return this.Contains(box);
        }

        /// <summary>
        /// Determines whether the current instance encloses a point.
        /// </summary>
        /// <param name="point">The point to test.</param>
        /// <param name="strict">If true, the point must lie strictly inside,
        /// otherwise lying on the boundary is enough.</param>
        public bool Contains(EmuPoint point, bool strict)
        {
            if (strict)
            {
                // Strict test: a point on any face, edge or corner is rejected.
                if (point.X >= m_max_x) return false;
                if (point.X <= m_min_x) return false;
                if (point.Y >= m_max_y) return false;
                if (point.Y <= m_min_y) return false;
                if (point.Z >= m_max_z) return false;
                if (point.Z <= m_min_z) return false;
                return true;
            }
            return this.Contains(point);
        }

        /// <summary>
        /// Returns a point on the bounding in a given corner.
        /// </summary>
        /// <param name="minX">If true, the x coordinate would be from the minimum point. If false it would be from the maximum point.</param>
        /// <param name="minY">If true, the y coordinate would be from the minimum point. If false it would be from the maximum point.</param>
        /// <param name="minZ">If true, the z coordinate would be from the minimum point. If false it would be from the maximum point.</param>
        public EmuPoint Corner(bool minX, bool minY, bool minZ)
        {
            // Each flag picks min when true and max when false. Corner(true, true, true) is Min.
            double x = minX ? m_min_x : m_max_x;
            double y = minY ? m_min_y : m_max_y;
            double z = minZ ? m_min_z : m_max_z;
            return new EmuPoint(x, y, z);
        }

        /// <summary>
        /// Finds the furthest point to the input point
        /// </summary>
        /// <param name="point"> The point to test</param>
        /// <returns>A new point which describes the furthest point from the input point</returns>
        public EmuPoint FurthestPoint(EmuPoint point)
        {
            // Starts from zero distance, and the strict comparison keeps the first corner on ties.
            var distance = 0.0;
            var result = new EmuPoint();
            foreach (EmuPoint corner in this.GetCorners())
            {
                double dd = point.DistanceTo(corner);
                if (dd > distance)
                {
                    distance = dd;
                    result = corner;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a list of all the corner points of the bounding box.
        ///
        /// The order of these points is lowest to highest, grouped by bottom and top plane.
        ///
        /// Bottom: (min.x min.y min.z) (max.x min.y min.z) (max.x max.y min.z) (min.x max.y min.z)
        ///
        /// Top: (min.x min.y max.z) (max.x min.y max.z) (max.x max.y max.z) (min.x max.y max.z)
        ///
        /// </summary>

        public EmuPoint[] GetCorners()
        {
            // This order fixes the corner numbering used by GetEdges and relied on by
            // ClosestCorner's tie-breaking.
            return new EmuPoint[]
            {
                new EmuPoint(m_min_x, m_min_y, m_min_z),
                new EmuPoint(m_max_x, m_min_y, m_min_z),
                new EmuPoint(m_max_x, m_max_y, m_min_z),
                new EmuPoint(m_min_x, m_max_y, m_min_z),
                new EmuPoint(m_min_x, m_min_y, m_max_z),
                new EmuPoint(m_max_x, m_min_y, m_max_z),
                new EmuPoint(m_max_x, m_max_y, m_max_z),
                new EmuPoint(m_min_x, m_max_y, m_max_z)
            };
        }

        public void Inflate(double amount)
        {
            // Applies the same scale factor on all three axes.
            Inflate(amount, amount, amount);
        }

        /// <summary>
        /// Scales a bounding box about its center.
        /// </summary>
        /// <param name="xAmount">x scale factor</param>
        /// <param name="yAmount">y scale factor</param>
        /// <param name="zAmount">z scale factor</param>
        public void Inflate(double xAmount, double yAmount, double zAmount)
        {
            // An invalid box, or any factor that is not a valid positive number, leaves the box
            // unchanged without signalling.
            if (this.IsValid == false ||
                 !Emu.Data.DataUtilities.IsValidDouble(xAmount) ||
                 !Emu.Data.DataUtilities.IsValidDouble(yAmount) ||
                 !Emu.Data.DataUtilities.IsValidDouble(zAmount) ||
                 xAmount <= 0 || yAmount <= 0 || zAmount <= 0)
            {
                return;
            }

            // Half-extents are scaled about the center, so the factor multiplies the size rather
            // than adding padding. For example, x in 0..10 with factor 2 becomes -5..15.
            double[] lengths = new double[]
            {
                (m_max_x - m_min_x) / 2,
                (m_max_y - m_min_y) / 2,
                (m_max_z - m_min_z) / 2
            };
            double[] amounts = new double[] { xAmount, yAmount, zAmount };

            double x = this.Center.X;
            double y = this.Center.Y;
            double z = this.Center.Z;
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] *= amounts[i];
            }

            m_min_x = x - lengths[0];
            m_max_x = x + lengths[0];
            m_min_y = y - lengths[1];
            m_max_y = y + lengths[1];
            m_min_z = z - lengths[2];
            m_max_z = z + lengths[2];
        }

        /// <summary>
        /// Gets the sides of this bounding box.
        /// </summary>
        public EmuLine[] GetEdges()
        {
            // An invalid box returns null instead of an array.
            if (!IsValid)
                return null;

            EmuLine[] list = new EmuLine[12];

            //Assumes the following convex orientation.
            //7--------6
            //3--------2
            //4--------5
            //0--------1

            EmuPoint min = Min;
            EmuPoint max = Max;

            // Edges 0..3 trace the bottom loop in corner order 0-1-2-3 and back to 0.
            list[0].From = min;
            list[0].To = new EmuPoint(max.X, min.Y, min.Z);

            list[1].From = list[0].To;
            list[1].To = new EmuPoint(max.X, max.Y, min.Z);

            list[2].From = list[1].To;
            list[2].To = new EmuPoint(min.X, max.Y, min.Z);

            list[3].From = list[2].To;
            list[3].To = min;

            for (int i = 0; i < 4; i++)
            {
                //top
                list[i + 4] = list[i];
                list[i + 4].FromZ = max.Z;
                list[i + 4].ToZ = max.Z;

                //sides
                list[i + 8].From = list[i].From;
                list[i + 8].To = list[i + 8].From;
                list[i + 8].ToZ = max.Z;
            }

            return list;
        }


        /// <summary>
        /// Transform the bounding box corners, calculate a new bounding box and store it in this instance.
        /// </summary>
        /// <param name="xform">The Transformation to apply.</param>
        /// <returns>True on success.</returns>
        public bool Transform(Transform xform)
        {
            if (!IsValid)
                return false;

            // All eight corners are transformed and boxed again. The result stays axis-aligned, so
            // after a rotation it can be larger than the transformed box itself.
            EmuPoint[] points = GetCorners();
            points = xform.TransformList(points);
            // Assigning to this replaces the whole struct with the new extents.
            this = new EmuBoundingBox(points);
            return true;
        }

        /// <summary>
        /// Gets the intersection of this bounding box a second.
        /// </summary>
        /// <param name="a">The first bounding box.</param>
        /// <param name="b">The second bounding box.</param>
        /// <returns>The intersection of these boxes.</returns>
        public static EmuBoundingBox Intersection(EmuBoundingBox a, EmuBoundingBox b)
        {
            // Uses the inclusive variant, so touching boundaries count as inside.
            return EmuBoundingBox.Intersection(a, b, false);
        }

        /// <summary>
        /// Gets the intersection of this bounding box a second.
        /// </summary>
        /// <param name="a">The first bounding box.</param>
        /// <param name="b">The second bounding box.</param>
        /// <param name="strict">Specifies if the traversed points are strictly included within the
        /// box or lying on the boundary is enough.</param>
        public static EmuBoundingBox Intersection(EmuBoundingBox a, EmuBoundingBox b, bool strict)
        {

            // a----------------+   d----------------+
            // |                |   |                |
            // |    c-----------|-- f                |
            // |    |           |   |                |
            // | g--|-----a     |   |    b           e
            // |    |     |     |   |    |           |
            // +----|-----|-----e   +----|-----------+
            //      |     |              |
            //      +-----b              h

            var result = new EmuBoundingBox(0, 0, 0, 0, 0, 0);
            // Collects the corners of a that lie in b; any such corner means the boxes overlap.
            var a_cor = a.GetCorners();
            var list = new List<EmuPoint>();
            for (int i = 0; i < a_cor.Length; i++)
            {
                if (b.Contains(a_cor[i], strict))
                {
                    list.Add(a_cor[i]);
                }
            }

            // With no corner of a in b, b may still lie inside a or cross it; only boxes apart on
            // some axis (touching counts as apart when strict) return the zero box at the origin.
            Func<double, double, double, double, bool> apart = (aMin, aMax, bMin, bMax) =>
                strict ? aMax <= bMin || bMax <= aMin : aMax < bMin || bMax < aMin;
            if (list.Count == 0 && (apart(a.m_min_x, a.m_max_x, b.m_min_x, b.m_max_x)
                || apart(a.m_min_y, a.m_max_y, b.m_min_y, b.m_max_y) || apart(a.m_min_z, a.m_max_z, b.m_min_z, b.m_max_z)))
            {
                return result;
            }

            // Each axis keeps the overlapping range by taking the lower max and the higher min.
            // For example, x in a 0..10 and b 5..15 gives 5..10.
            if (a.m_max_x > b.m_max_x)
            {
                if (b.Min < a.Min)
                {
                    result.m_max_x = b.m_max_x;
                    result.m_min_x = a.m_min_x;
                }
                else
                {
                    result.m_max_x = b.m_max_x;
                    result.m_min_x = b.m_min_x;
                }
            }
            else
            {
                if (a.m_min_x < b.m_min_x)
                {
                    result.m_max_x = a.m_max_x;
                    result.m_min_x = b.m_min_x;
                }
                else
                {
                    result.m_max_x = a.m_max_x;
                    result.m_min_x = a.m_min_x;
                }
            }

            if (a.m_max_y > b.m_max_y)
            {
                if (b.m_min_y < a.m_min_y)
                {
                    result.m_max_y = b.m_max_y;
                    result.m_min_y = a.m_min_y;
                }
                else
                {
                    result.m_max_y = b.m_max_y;
                    result.m_min_y = b.m_min_y;
                }
            }
            else
            {
                if (a.m_min_y < b.m_min_y)
                {
                    result.m_max_y = a.m_max_y;
                    result.m_min_y = b.m_min_y;
                }
                else
                {
                    result.m_max_y = a.m_max_y;
                    result.m_min_y = a.m_min_y;
                }
            }

            if (a.m_max_z > b.m_max_z)
            {
                if (b.m_min_z < a.m_min_z)
                {
                    result.m_max_z = b.m_max_z;
                    result.m_min_z = a.m_min_z;
                }
                else
                {
                    result.m_max_z = b.m_max_z;
                    result.m_min_z = b.m_min_z;
                }
            }
            else
            {
                if (a.m_min_z < b.m_min_z)
                {
                    result.m_max_z = a.m_max_z;
                    result.m_min_z = b.m_min_z;
                }
                else
                {
                    result.m_max_z = a.m_max_z;
                    result.m_min_z = a.m_min_z;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating how degenerate this bounding box is.
        /// </summary>
        /// <returns>
        /// 0 = Normal. Not flat or degenerate.
        ///
        /// 1 = One side of the box is zero. The box is planar and 2 dimensional.
        ///
        /// 2 = Two sides of the box are zero. The box is linear along one of the primary axes.
        ///
        /// 3 = Three sides of the box are zero, the box is punctual.
        ///
        /// 4 = Box is invalid.
        /// </returns>
        public int IsDegenerate(double tolerance)
        {
            // Counts the axes whose extent is within tolerance. The value 4 is kept apart for
            // invalid boxes, so it is checked first.
            int rc = 0;
            if (!IsValid)
            {
                return 4;
            }
            if (Math.Abs(m_max_x - m_min_x) <= tolerance)
            {
                rc++;
            }
            if (Math.Abs(m_max_y - m_min_y) <= tolerance)
            {
                rc++;
            }
            if (Math.Abs(m_max_z - m_min_z) <= tolerance)
            {
                rc++;
            }
            return rc;
        }

        /// <summary>
        /// Reorders the minimum and maximum coordinates so that the box becomes valid.
        /// </summary>
        public bool MakeValid()
        {
            // Unset corners cannot be reordered into a valid box, so the method fails without
            // changing anything.
            if (!Min.IsValid || !Max.IsValid)
            {
                return false;
            }

            EmuPoint min = Min;
            EmuPoint max = Max;

            double min_x = Math.Min(min.X, max.X);
            double min_y = Math.Min(min.Y, max.Y);
            double min_z = Math.Min(min.Z, max.Z);
            double max_x = Math.Max(min.X, max.X);
            double max_y = Math.Max(min.Y, max.Y);
            double max_z = Math.Max(min.Z, max.Z);

            // Min and Max are built from locals taken first, so setting Min cannot disturb the
            // values used for Max.
            Min = new EmuPoint(min_x, min_y, min_z);
            Max = new EmuPoint(max_x, max_y, max_z);

            return true;
        }

        /// <summary>
        /// Returns a 3d point on the given normalized coordinates of the box (ie. 0.3, 0.6, 1.0).
        /// </summary>
        /// <param name="tx">The x normalized coordinate.</param>
        /// <param name="ty">The y normalized coordinate.</param>
        /// <param name="tz">The z normalized coordinate.</param>
        public EmuPoint PointAt(double tx, double ty, double tz)
        {
            // Linear interpolation per axis: 0 gives min, 1 gives max, and values outside 0..1
            // extrapolate past the box. For example, x in 0..10 with tx 0.3 gives 3.
            var xs = m_max_x * tx + m_min_x * (1 - tx);
            var ys = m_max_y * ty + m_min_y * (1 - ty);
            var zs = m_max_z * tz + m_min_z * (1 - tz);
            return new EmuPoint(xs, ys, zs);
        }

        /// <summary>
        /// Returns a textual representation of this bounding box.
        /// </summary>
        public override string ToString()
        {
            // The max corner is printed first, then the min corner.
            return string.Format("({0}, {1}, {2})-({3}, {4}, {5})", m_max_x, m_max_y, m_max_z, m_min_x, m_min_y, m_min_z);
        }

        /// <summary>
        /// Forms the union of this bounding box with a second.
        /// </summary>
        /// <param name="other"> The bounding box to union with.</param>
        public void Union(EmuBoundingBox other)
        {
            // Replaces this instance with the union, which is why this is assigned.
            this = EmuBoundingBox.Union(this, other);
        }

        /// <summary>
        /// Forms the union of this bounding box with a point.
        /// </summary>
        /// <param name="point"> The point to union with.</param>
        public void Union(EmuPoint point)
        {
            this = EmuBoundingBox.Union(this, point);
        }

        /// <summary>
        /// Returns the union of the input boxes as a new bounding box.
        /// </summary>
        /// <param name="a">The first box.</param>
        /// <param name="b">The second box.</param>
        /// <returns>The union of the input boxes.</returns>
        public static EmuBoundingBox Union(EmuBoundingBox a, EmuBoundingBox b)
        {
            // Takes the extremes of both inputs without checking validity. An inverted input's
            // extents still take part.
            var max_x = Math.Max(a.m_max_x, b.m_max_x);
            var max_y = Math.Max(a.m_max_y, b.m_max_y);
            var max_z = Math.Max(a.m_max_z, b.m_max_z);

            var min_x = Math.Min(a.m_min_x, b.m_min_x);
            var min_y = Math.Min(a.m_min_y, b.m_min_y);
            var min_z = Math.Min(a.m_min_z, b.m_min_z);

            return new EmuBoundingBox(min_x, min_y, min_z, max_x, max_y, max_z);
        }

        /// <summary>
        /// Returns the union of a box and a point.
        /// </summary>
        /// <param name="box">The bounding box.</param>
        /// <param name="point">The point to combine with the box.</param>
        /// <returns>The union of the box and the point</returns>
        public static EmuBoundingBox Union(EmuBoundingBox box, EmuPoint point)
        {
            // Grows the box just enough to include the point on every axis.
            var max_x = Math.Max(box.m_max_x, point.X);
            var max_y = Math.Max(box.m_max_y, point.Y);
            var max_z = Math.Max(box.m_max_z, point.Z);

            var min_x = Math.Min(box.m_min_x, point.X);
            var min_y = Math.Min(box.m_min_y, point.Y);
            var min_z = Math.Min(box.m_min_z, point.Z);

            return new EmuBoundingBox(min_x, min_y, min_z, max_x, max_y, max_z);
        }

        /// <summary>
        /// Returns the union of a list of boxes
        /// </summary>
        /// <param name="boxes">An enumerable input.</param>
        /// <returns>Union of the bounding boxes.</returns>
        public static EmuBoundingBox Union(IEnumerable<EmuBoundingBox> boxes)
        {
            // An empty sequence gives Unset. Count() and foreach each enumerate the input, so a
            // lazy sequence is evaluated twice.
            if (boxes.Count() < 1)
            {
                return EmuBoundingBox.Unset;
            }
            // Starts from inverted extents, so the first box sets every bound.
            var max_x = double.MinValue;
            var max_y = double.MinValue;
            var max_z = double.MinValue;
            var min_x = double.MaxValue;
            var min_y = double.MaxValue;
            var min_z = double.MaxValue;
            foreach (EmuBoundingBox box in boxes)
            {
                max_x = Math.Max(box.m_max_x, max_x);
                max_y = Math.Max(box.m_max_y, max_y);
                max_z = Math.Max(box.m_max_z, max_z);
                min_x = Math.Min(box.m_min_x, min_x);
                min_y = Math.Min(box.m_min_y, min_y);
                min_z = Math.Min(box.m_min_z, min_z);
            }
            return new EmuBoundingBox(min_x, min_y, min_z, max_x, max_y, max_z);
        }

        #endregion

    }

}
