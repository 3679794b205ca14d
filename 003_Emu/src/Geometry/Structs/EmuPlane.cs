using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Emu.Data;
using Emu.Mathematics;

namespace Emu.Geometry.Structs {
   /// <summary>
   /// A structure for working with right hand plane definitions.
   /// </summary>
   public partial struct EmuPlane : IEquatable<EmuPlane> {
      /// <summary>
      /// Constructors leave the axes unit, mutually perpendicular and right-handed, with Z = X × Y.
      /// The field and property setters do not enforce this.
      /// </summary>
      internal EmuPoint m_origin;
      internal EmuVector m_xaxis;
      internal EmuVector m_yaxis;
      internal EmuVector m_zaxis;
      /// <summary>
      /// Constructor for deep copy of Plane object.
      /// </summary>
      /// <param name="other">Object to copy.</param>
      public EmuPlane(EmuPlane other) {
      // Assigning to this copies every field of the struct at once.
      this = other;
      }
      /// <summary>
      /// Construct a right hand plane.
      /// </summary>
      /// <param name="origin">Origin of the plane.</param>
      /// <param name="normal">Normal of the plane.</param>
      /// <exception cref="Exception">If the normal vector is zero.</exception>
   public EmuPlane(EmuPoint origin, EmuVector normal)
       : this(normal.X, normal.Y, normal.Z, -normal.X * origin.X - normal.Y * origin.Y - normal.Z * origin.Z) {
      // The equation constructor fixes the axes and throws on a zero normal. The origin it picks
      // is replaced here by the given point.
      Origin = origin;
      }
      /// <summary>
      /// Construct a right handed plane.
      /// </summary>
      /// <param name="origin">Origin of the plane.</param>
      /// <param name="xDirection">Direction vector along the X axis of the plane.</param>
      /// <param name="yDirection">Direction vector along the Y axis of the plane.</param>
      public EmuPlane(EmuPoint origin, EmuVector xDirection, EmuVector yDirection) {
         // Zeroes every field first, so the struct is fully assigned before any field method is
         // called.
         this = new EmuPlane();
         m_origin = origin;
         // Z comes from both inputs. Y is then rebuilt as Z × X, so it is perpendicular to X even
         // when yDirection is not, and it stays on yDirection's side. Parallel or zero inputs give
         // a zero Z.
         m_zaxis = EmuVector.CrossProduct(xDirection, yDirection); // Z axis
         m_yaxis = EmuVector.CrossProduct(m_zaxis, xDirection); // Y Axis
         m_xaxis = xDirection; // X axis
         m_xaxis.Unitize();
         m_yaxis.Unitize();
         m_zaxis.Unitize();
      }
      /// <summary>
      /// Construct a right handed EmuPlane.
      /// </summary>
      /// <param name="origin">Origin of the EmuPlane.</param>
      /// <param name="xPoint">A point on the positive X axis of the EmuPlane. xPoint - origin will be the X axis of the EmuPlane.</param>
      /// <param name="yPoint">A point on the positive Y axis of the EmuPlane. yPoint - origin will be the Y axis of the Plane.</param>
      public EmuPlane(EmuPoint origin, EmuPoint xPoint, EmuPoint yPoint) {
         this = new EmuPlane();
         m_origin = origin; // Origin
         // For example, origin (0,0,0), xPoint (2,0,0) and yPoint (1,3,0) give X (1,0,0), Z
         // (0,0,1) and Y (0,1,0) after unitizing.
         m_xaxis = xPoint - origin; // X axis
         m_yaxis = yPoint - origin; // Y axis
         m_zaxis = EmuVector.CrossProduct(m_xaxis, m_yaxis); // Z axis
         m_yaxis = EmuVector.CrossProduct(m_zaxis, m_xaxis); // Y Axis
         m_xaxis.Unitize();
         m_yaxis.Unitize();
         m_zaxis.Unitize();
      }
      /// <summary>
      /// Construct a plane from 4 numbers.
      /// </summary>
      /// <param name="a">Plane quation a value where a*x + b*y + c*z + d = 0.</param>
      /// <param name="b">Plane quation a value where a*x + b*y + c*z + d = 0.</param>
      /// <param name="c">Plane quation a value where a*x + b*y + c*z + d = 0.</param>
      /// <param name="d">Plane quation a value where a*x + b*y + c*z + d = 0.</param>
    public EmuPlane(double a, double b, double c, double d) {
    // All-zero coefficients describe no plane, so there is no normal to build from.
    if(a == 0 && b == 0 && c == 0) {
      throw new Exception();
    }
    this = new EmuPlane();
      // Normal along world Z. For negative c the swapped X and Y keep the frame right-handed,
      // since (0,1,0) × (1,0,0) = (0,0,-1).
      if ((a == 0) & (b == 0)) {
       	 if (c > 0){
         	this = WorldXY;
         } else{
            m_xaxis = new EmuVector(0, 1, 0);
            m_yaxis = new EmuVector(1, 0, 0);
            m_zaxis = new EmuVector(0, 0, -1);
            }
         // The origin is set after the frame, because assigning a world plane replaces every
         // field.
         Origin = new EmuPoint(0.0, 0.0, -d / c);
         return;
      }
      if ((a == 0) & (c == 0)) {
      if(b > 0){
      // For negative b, (1,0,0) × (0,0,1) = (0,-1,0) keeps the frame right-handed.
      this = WorldZX;
      } else {
         m_xaxis = new EmuVector(1, 0, 0);
         m_yaxis = new EmuVector(0, 0, 1);
         m_zaxis = new EmuVector(0, -1, 0);
         }

         Origin = new EmuPoint(0.0, -d / b, 0.0);
         return;
      }
      if ((b == 0) & (c == 0)) {
      if(a > 0){
      // For negative a, (0,0,1) × (0,1,0) = (-1,0,0) keeps the frame right-handed.
      this = WorldYZ;
      }else {
         m_xaxis = new EmuVector(0, 0, 1);
         m_yaxis = new EmuVector(0, 1, 0);
         m_zaxis = new EmuVector(-1, 0, 0);
         }
         Origin = new EmuPoint(-d / a, 0.0, 0.0);
         return;
      }
      // From here on at least two of a, b and c are nonzero, because the single-axis cases have
      // returned. The normal stays raw until the end.
      m_zaxis = new EmuVector(a, b, c);

      var pt0x = 0.0;
      var pt0y = 0.0;
      var pt0z = 0.0;
      var pt1x = 0.0;
      var pt1y = 0.0;
      var pt1z = 0.0;
      // Picks two points where a*x + b*y + c*z + d is zero, using axis intercepts. At least two
      // coefficients are nonzero, so one of these branches always applies. With a=1, b=2, c=4 and
      // d=8, the points are (0,0,-2) and (-8,0,0), and X = (-8,0,2), which is perpendicular to
      // (1,2,4).
      if (d != 0) {
      if ((a != 0) && (c != 0)) {
          pt0x = 0.0;
          pt0y = 0.0;
          pt0z = -d / c;
          pt1x = -d / a;
          pt1y = 0.0;
          pt1z = 0.0;
        } else if ((b != 0) && (c != 0)) {
          pt0x = 0.0;
          pt0y = 0.0;
          pt0z = -d / c;
          pt1x = 0.0;
          pt1y = -d / b;
          pt1z = 0.0;
        }
        else if ((a != 0) && (b != 0)) {
          pt0x = 0.0;
          pt0y = -d / b;
          pt0z = 0.0;
          pt1x = -d / a;
          pt1y = 0.0;
          pt1z = 0.0;
        }
      } else {
        // The plane passes through the world origin here, so the two points are mirror images
        // about it. Their x or y is ±1, so X is never zero.
        if (c != 0) {
          pt0x = 1.0;
          pt0y = 1.0;
          pt0z = -(a + b) / c;
          pt1x = -1.0;
          pt1y = -1.0;
          pt1z = (a + b) / c;
        } else if (b != 0) {
          pt0x = 1.0;
          pt0y = -(a + c) / b;
          pt0z = 1.0;
          pt1x = -1.0;
          pt1y = (a + c) / b;
          pt1z = -1.0;
        }
      else if (a != 0) {
          pt0x = -(b + c);
          pt0y = 1.0;
          pt0z = 1.0;
          pt1x = b + c;
          pt1y = -1.0;
          pt1z = -1.0;
        }
      }

      // X runs from pt0 to pt1, and pt0 becomes the origin. Y = Z × X completes a right-handed
      // frame. Unitizing comes last, because scaling does not change cross product directions.
      m_xaxis = new EmuVector(pt1x - pt0x, pt1y - pt0y, pt1z - pt0z);
      m_origin = new EmuPoint(pt0x, pt0y, pt0z);
      m_yaxis = EmuVector.CrossProduct(m_zaxis, m_xaxis);
      m_xaxis.Unitize();
      m_yaxis.Unitize();
      m_zaxis.Unitize();
    }
    /// <summary>
    /// Gets or sets the world xyz location of the plane's origin.
    /// </summary>
    public EmuPoint Origin
    {
      get {
        return m_origin;
      }
      set {
        m_origin = value;
      }
    }
    /// <summary>
    /// Gets or sets the world x coordinate of Plane.Origin.
    /// </summary>
    public double OriginX
    {
      get {
      return m_origin.X;
      }
      set {
      // Writes through the field. Going through the Origin property would change only a returned
      // copy of the struct.
      m_origin.X = value;
      }
    }
    /// <summary>
    /// Gets or sets the world y coordinate of Plane.Origin.
    /// </summary>
    public double OriginY
    {
      get {
      return m_origin.Y;
      }
      set {
      m_origin.Y = value;
      }
    }
    /// <summary>
    /// Gets or sets the world z coordinate of Plane.Origin.
    /// </summary>
    public double OriginZ
    {
      get {
      return m_origin.Z;
      }
      set {
      m_origin.Z = value;
      }
    }
    /// <summary>
    /// Gets or sets the X axis of the plane.
    /// </summary>
    public EmuVector XAxis
    {
      get {
      return m_xaxis;
      }
      set {
      // The value is stored as given, without unitizing or re-orthogonalizing the other axes.
      m_xaxis = value;
      }
    }
    /// <summary>
    /// Gets or sets the Y axis of the plane.
    /// </summary>
    public EmuVector YAxis
    {
      get {
      return m_yaxis;
      }
      set {
      m_yaxis = value;
      }
    }
    /// <summary>
    /// Gets or sets the Z axis of the plane.
    /// </summary>
    public EmuVector ZAxis
    {
      get {
      return m_zaxis;
      }
      set {
      m_zaxis = value;
      }
    }
    /// <summary>
    /// Gets an EmuPlane representing the world XY at the world origin.
    /// </summary>
    public static EmuPlane WorldXY
    {
      get {
      // The origin is the default EmuPoint left by new EmuPlane().
      return new EmuPlane() {XAxis = new EmuVector(1.0, 0.0, 0.0), YAxis = new EmuVector(0.0, 1.0, 0.0), ZAxis = new EmuVector(0.0, 0.0, 1.0)};
      }
    }
    /// <summary>
    /// Gets an EmuPlane representing the world YZ at the world origin.
    /// </summary>
    public static EmuPlane WorldYZ
    {
      get {
      // Right-handed, because world Y × world Z = world X.
      return new EmuPlane() {XAxis = new EmuVector(0.0, 1.0, 0.0), YAxis = new EmuVector(0.0, 0.0, 1.0), ZAxis = new EmuVector(1.0, 0.0, 0.0)};
      }
    }
    /// <summary>
    /// Gets an EmuPlane representing the world ZX at the world origin.
    /// </summary>
    public static EmuPlane WorldZX
    {
      get {
      // Right-handed, because world Z × world X = world Y.
      return new EmuPlane() {XAxis = new EmuVector(0.0, 0.0, 1.0), YAxis = new EmuVector(1.0, 0.0, 0.0), ZAxis = new EmuVector(0.0, 1.0, 0.0)};
      }
    }
    /// <summary>
    /// Gets an unsettable Plane.
    /// </summary>
    public static EmuPlane Unset
    {
      get {
      return new EmuPlane() {Origin = EmuPoint.Unset, XAxis = EmuVector.Unset, YAxis = EmuVector.Unset, ZAxis = EmuVector.Unset};
      }
    }
    /// <summary>
    /// Computes a best fit plane for a set of points. The plane's orientation can be arbitrary.
    /// </summary>
    /// <param name="points">Points to fit.</param>
    /// <param name="plane">Resulting plane in 'points' space.</param>
    /// <returns>True if the fit succeeded.</returns>
   public static bool FitEmuPlaneToPoints(IEnumerable<EmuPoint> points, out EmuPlane plane) {
   // Least-squares fit of z = a*x + b*y + c, which minimizes vertical offsets rather than
   // perpendicular distance. Points stacked over one line in x and y, or fewer than three points,
   // give a singular system. An empty set leaves every entry zero.
   double[][] M = new double[3][];
   double xsum = 0;
   double ysum = 0;
   double zsum = 0;
   double xxsum = 0;
   double yysum = 0;
   double xysum = 0;
   double xzsum = 0;
   double yzsum = 0;
   double n = 0;

   foreach (var point in points) {
     xsum += point.X;
     ysum += point.Y;
     zsum += point.Z;
     xxsum += point.X * point.X;
     yysum += point.Y * point.Y;
     xysum += point.X * point.Y;
     xzsum += point.X * point.Z;
     yzsum += point.Y * point.Z;
     n++;
   }

   // Normal equations: the sum over the points of [x y 1]ᵀ[x y 1] times (a, b, c) equals the sum
   // of [x y 1]ᵀ z.
   M[0] = new[] { xxsum, xysum, xsum };
   M[1] = new[] { xysum, yysum, ysum };
   M[2] = new[] { xsum, ysum, n };
   var V = new[] { xzsum, yzsum, zsum };
   double[] result;

   // The fit a*x + b*y + c = z is rewritten as a*x + b*y - z + c = 0 and passed as (a, b, -1, c).
   // The normal therefore always starts with a z of -1 and points downward. For points on z = 2x +
   // 3, the coefficients are (2, 0, -1, 3).
   result = EmuMath.AxBMatrixSolver (M, V);
   // result will be an array of 3 elements, containing a, b and c
   // for the plane equation a*x + b*y + c = z

  plane = new EmuPlane(result[0], result[1], -1, result[2]);
  // A singular system leaves infinite or NaN coefficients, and with them an invalid plane.
  return plane.IsValid;
  }

       /// <summary>
       /// Computes a best fit plane for a set of points. The plane's orientation can be arbitrary.
       /// </summary>
       /// <param name="points">Points to fit.</param>
       /// <param name="plane">Resulting plane in 'points' space.</param>
       /// <param name="maximumDeviation">
       /// The maximum distance from each point to the found plane.
       /// </param>
       /// <returns>True if the fit succeeded.</returns>
      public static bool FitEmuPlaneToPoints(IEnumerable<EmuPoint> points, out EmuPlane plane, out double maximumDeviation) {
         // The points are enumerated twice, once by the fit and once here, so a one-shot sequence
         // must be materialized first. An empty sequence makes Max throw
         // InvalidOperationException.
         var actual = new EmuPlane();
         var fitted = FitEmuPlaneToPoints(points, out actual);

         var deviations = new List<double>();
         foreach (var point in points) {
            // Compute the distance between the point and the closest point on the plane
            var dev = actual.DistanceTo(point);
            // Record distance
            deviations.Add(dev);
         }
         // Compute the maximum deviation from the plane
         var deviation = deviations.Max();
         plane = actual;
         maximumDeviation = deviation;
         return fitted;
      }

      /// <summary>
      /// Compares two planes for equality.
      /// </summary>
      /// <param name="a"> The first frame to compare.</param>
      /// <param name="b"> The second frame to compare.</param>
      /// <returns>True if all 12 values are exactly the same.</returns>
    public static bool operator ==(EmuPlane a, EmuPlane b) {
      return a.Equals(b);
    }

      /// <summary>
      /// Compares two frames for inequality.
      /// </summary>
      /// <param name="a"> The first frame to compare.</param>
      /// <param name="b"> The second frame to compare.</param>
      /// <returns>True if at least one value is different between the frames.</returns>
     public static bool operator !=(EmuPlane a, EmuPlane b) {
    // Written out separately from Equals, so the two must list the same fields.
    return a.m_origin != b.m_origin || a.m_xaxis != b.m_xaxis || a.m_yaxis != b.m_yaxis || a.m_zaxis != b.m_zaxis;
  }

      /// <summary>
      /// Determines whether the specified object is equal to the current Object.
      /// </summary>
      /// <param name="obj">The object to compare with the current Object.</param>
      /// <returns>true if the specified Object is equal to the current Object;otherwise, false.</returns>
   public override bool Equals(Object obj) {
    return obj is EmuPlane && this == (EmuPlane)obj;
  }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="emuPlane">true if the current object is equal to the other parameter; otherwise, false.</param>
    public bool Equals(EmuPlane emuPlane) {
      return m_origin == emuPlane.m_origin && m_xaxis == emuPlane.m_xaxis && m_yaxis == emuPlane.m_yaxis && m_zaxis == emuPlane.m_zaxis;
    }

      /// <summary>
      /// Serves as a hash function for a particular type.
      /// </summary>
      /// <returns>A hash code for the current Object.</returns>
   public override int GetHashCode() {
    // Equal planes give equal hashes, because the same four member hashes are combined.
    return m_origin.GetHashCode() ^ m_xaxis.GetHashCode() ^ m_yaxis.GetHashCode() ^ m_zaxis.GetHashCode();
    }

      /// <summary>
      /// Gets the Z axis of the plane as a vector.
      /// Multiply the value by -1 to retrieve the Negative Z axis.
      /// Equivalent to ZAxis.
      /// </summary>
      public EmuVector Normal
      {
      // Returns ZAxis as stored; it is unit length only while the frame invariant holds.
      get { return ZAxis; }
      }
      /// <summary>
      /// Check if this plane exists.
      /// </summary>
      public bool IsValid
      {
      get {
    if (!m_origin.IsValid) return false;
    if (!m_xaxis.IsValid) return false;
    if (!m_yaxis.IsValid) return false;
    if (!m_zaxis.IsValid) return false;
    return true;
    }
    }
    /// <summary>Gets the equation of the given plane in the form ax + by + cz + d = 0.</summary>
    /// <returns>An array of coefficients that represent the equation ax + by + cz + d = 0.</returns>
    public double[] PlaneEquation
    {
      get {
    // Gives d = -(normal · origin). A normal of (0,0,1) with origin (0,0,5) gives [0, 0, 1, -5].
    var a = m_zaxis.X;
    var b = m_zaxis.Y;
    var c = m_zaxis.Z;
    var d = -(a * OriginX + b * OriginY + c * OriginZ);
    return new[] { a, b, c, d };
    }
    }
    /// <summary>
    /// Compute a point on a EmuPlane at a given U,V parameters.
    /// point = plane.Origin + u * plane.XAxis + v * plane.YAxis
    /// </summary>
    /// <param name="u">U parameter.</param>
    /// <param name="v">V parameter.</param>
    /// <returns>A 3d point.</returns>
    public EmuPoint PointAt(double u, double v) {
      return Origin + u * XAxis + v * YAxis;
    }

    /// <summary>
    /// Compute a point at the given EmuPlane coordinates.
    /// </summary>
    /// <param name="u">A plane coordinate on the EmuPlane x-axis.</param>
    /// <param name="v">A plane coordinate on the EmuPlane y-axis.</param>
    /// <param name="w">A plane coordinate on the EmuPlane z-axis.</param>
    /// <returns>A 3d point.</returns>
    public EmuPoint PointAt(double u, double v, double w) {
      return Origin + u * XAxis + v * YAxis + w * ZAxis;
    }

    /// <summary>
    /// Finds the closest plane or world parameters to a point.
    /// </summary>
    /// <param name="testPoint">Point to project to this plane.</param>
    /// <param name="s">Plane X parameter at the closest point.</param>
    /// <param name="t">Plane Y parameter at the closest point.</param>
    /// <returns>True if successful.</returns>
    public bool ClosestParameter(EmuPoint testPoint, out double s, out double t) {
      var v = testPoint - Origin;
      // The projections onto the axes are plane coordinates only while the axes are unit length
      // and perpendicular.
      s = v * XAxis;
      t = v * YAxis;

      // Always returns true.
      return true;
    }

    /// <summary>
    /// Computes the closest point on a EmuPlane to a test point. If the parameters cannot be found, EmuPoint.Unset is returned.
    /// </summary>
    /// <param name="testPoint">Point to project to this plane.</param>
    /// <returns>Closest point on EmuPlane success, EmuPoint.Unset on failure.</returns>
    public EmuPoint ClosestPoint(EmuPoint testPoint) {
      
      if (ClosestParameter(testPoint, out double s, out double t)) {
        return PointAt(s, t);
      }
      return EmuPoint.Unset;
    }

   public double DistanceTo(EmuPoint testPoint) {
      // |n·p + d| / |n|, which divides by the normal's length, so a non-unit Z still gives a true
      // distance. A normal of (0,0,2) with origin (0,0,1) and point (0,0,4) gives |8 - 2| / 2 = 3.
      // A zero normal gives NaN.
      var d = -(m_zaxis.X*OriginX + m_zaxis.Y*OriginY + m_zaxis.Z*OriginZ);
   return Math.Abs((m_zaxis.X * testPoint.X + m_zaxis.Y * testPoint.Y + m_zaxis.Z * testPoint.Z + d)) / Math.Sqrt((m_zaxis.X * m_zaxis.X) + (m_zaxis.Y * m_zaxis.Y) + (m_zaxis.Z * m_zaxis.Z));
   }

   public double DistanceToSigned(EmuPoint point) {
   // Positive on the side ZAxis points to, and negative on the other side.
   return EmuVector.DotProduct(ClosestPoint(point).VectorTo(point), Normal);
   }

    /// <summary>
    /// Remaps a EmuPoint from word space into EmuPlane space.
    /// </summary>
    /// <param name="ptSample">An point in world space.</param>
    /// <param name="ptEmuPlane">An EmuPoint on the x-axis of this EmuPlane. The z the signed distance from ptSample and the xy parameter is the closest point</param>
    /// <returns>True on success.</returns>
    public bool RemapToEmuPlaneSpace(EmuPoint ptSample, out EmuPoint ptEmuPlane) {
      if (!ClosestParameter(ptSample, out var x, out var y)) {
        ptEmuPlane = EmuPoint.Unset;
        return false;
      }
      // The distance is signed, negative on the side opposite the normal.
      var d = DistanceToSigned(ptSample);
      ptEmuPlane = new EmuPoint(x, y, d);

      return true;
    }

      /// <summary>
      /// Flips the plane: the X and Y axes are swapped and the Z axis is reversed.
      /// </summary>
   public void Flip() {
      // Swapping X and Y alone would make the frame left-handed, because Y × X = -Z. Negating Z
      // restores right-handedness.
      var a = m_xaxis;
      m_xaxis = m_yaxis;
      m_yaxis = a;

      m_zaxis = -m_zaxis;
    }

      /// <summary>
      /// Translates the plane
      /// </summary>
      /// <param name="delta">Translation delta.</param>
      /// <returns>True if success, false on failure.</returns>
    public bool Translate(EmuVector delta) {
      // An invalid delta leaves the plane unchanged.
      if (!delta.IsValid) return false;
      Origin += delta;
      return true;
    }

      /// <summary>
      /// Moves the EmuPlane origin to a new location.
      /// </summary>
      /// <param name="pt">The new location.</param>
      /// <returns>True if success, false on failure.</returns>
      public bool MoveOriginTo(EmuPoint pt) {
      if (!pt.IsValid) return false;
      // Going through Translate applies its validity check to the delta as well.
      var delta = pt - Origin;
      return Translate(delta);
      }

   /// <summary>
   /// Rotates the plane about the given axis
   /// </summary>
   /// <param name="sinAngle">Sine of rotation angle.</param>
   /// <param name="cosAngle">Cosine of rotation angle.</param>
   /// <param name="axis">Axis of rotation.</param>
   /// <returns>True if success, false on failure.</returns>
   public bool Rotate(double sinAngle, double cosAngle, EmuVector axis) {
      
      var rc = true;

      // This is an exact vector comparison, so an axis parallel to ZAxis but scaled differently
      // takes the general path. In-plane rotation at 90° (sin 1, cos 0) gives X' = Y and Y' = -X,
      // and the normal is unchanged.
      if (axis == ZAxis) {
         // change in x and y just involve the xaxis and yaxis
         var xa = cosAngle * XAxis + sinAngle * YAxis;
         var ya = cosAngle * YAxis - sinAngle * XAxis;
         XAxis = xa;
         YAxis = ya;
         return rc;
      }

      // Rotates about an axis through the plane's own origin. The saved origin is written back
      // afterward, so it keeps its exact coordinates.
      var plane_origin = Origin;
      
      rc= Rotate(sinAngle, cosAngle, axis, Origin);

      Origin = plane_origin;
      

      return rc;
   }

   /// <summary>
   /// Rotates the plane about the given axis
   /// </summary>
   /// <param name="angle">Angle in radians.</param>
   /// <param name="axis">Axis of rotation.</param>
   /// <returns>True if success, false on failure.</returns>
   public bool Rotate(double angle, EmuVector axis) {
      // The angle is in radians.
      return Rotate(Math.Sin(angle), Math.Cos(angle), axis);
   }

      /// <summary>
      /// Rotates the plane about the given axis
      /// </summary>
      /// <param name="angle">Angle in radians.</param>
      /// <param name="axis">Axis of rotation.</param>
      /// <param name="centerOfRotation">Center of rotation.</param>
      /// <returns>True if success, false on failure.</returns>
      public bool Rotate(double angle, EmuVector axis, EmuPoint centerOfRotation) {
      return Rotate(Math.Sin(angle), Math.Cos(angle), axis, centerOfRotation);
      }

    /// <summary>
    /// Mirrors the plane about the given point.
    /// </summary>
    /// <param name="point">Center of mirroring.</param>
    /// <returns>The point of reflection on the EmuPlane.</returns>
    public EmuPoint MirrorAbout(EmuPoint point) {
      // Reflects the point through the plane without changing the plane. The XY plane at the world
      // origin maps (1,2,3) to (1,2,-3). This relies on a unit normal.
      var c = ClosestPoint(point);
      var d = DistanceToSigned(point);
      return c - Normal * d;
    }

    /// <summary>
    /// Transforms the EmuPlane by a geometry transformation object.
    /// </summary>
    /// <param name="xform">The transformation to apply.</param>
    public void Transform(Transform xform) {
      // Each member transforms itself, and the axes are not re-unitized here.
      m_origin.Transform(xform);
      m_xaxis.Transform(xform);
      m_yaxis.Transform(xform);
      m_zaxis.Transform(xform);
    }

    /// <summary>
    /// Applies only the upper-left 3×3 block to the axes. The origin is not touched, so any
    /// translation in tM has no effect. Mutates this plane and also returns a copy of it.
    /// </summary>
    public EmuPlane Transform(IMatrix<double> tM) {
      var xa = new EmuVector();
      var ya = new EmuVector();
      var za = new EmuVector();

      // The results go into temporaries, because every new component reads all three old
      // components of the same axis.
      xa.X = tM[0, 0] * m_xaxis.X + tM[0, 1] * m_xaxis.Y + tM[0, 2] * m_xaxis.Z;
      xa.Y = tM[1, 0] * m_xaxis.X + tM[1, 1] * m_xaxis.Y + tM[1, 2] * m_xaxis.Z;
      xa.Z = tM[2, 0] * m_xaxis.X + tM[2, 1] * m_xaxis.Y + tM[2, 2] * m_xaxis.Z;

      ya.X = tM[0, 0] * m_yaxis.X + tM[0, 1] * m_yaxis.Y + tM[0, 2] * m_yaxis.Z;
      ya.Y = tM[1, 0] * m_yaxis.X + tM[1, 1] * m_yaxis.Y + tM[1, 2] * m_yaxis.Z;
      ya.Z = tM[2, 0] * m_yaxis.X + tM[2, 1] * m_yaxis.Y + tM[2, 2] * m_yaxis.Z;

      za.X = tM[0, 0] * m_zaxis.X + tM[0, 1] * m_zaxis.Y + tM[0, 2] * m_zaxis.Z;
      za.Y = tM[1, 0] * m_zaxis.X + tM[1, 1] * m_zaxis.Y + tM[1, 2] * m_zaxis.Z;
      za.Z = tM[2, 0] * m_zaxis.X + tM[2, 1] * m_zaxis.Y + tM[2, 2] * m_zaxis.Z;

      m_xaxis = xa;
      m_yaxis = ya;
      m_zaxis = za;
      // Re-unitizing removes any uniform scale that the matrix applied to the axes.
      UnitizeVectors();
      return this;
    }

      /// <summary>
      /// Unitizes the vectors that define a EmuPlane.
      /// </summary>
   public void UnitizeVectors() {
    m_xaxis.Unitize();
    m_yaxis.Unitize();
    m_zaxis.Unitize();
    }
      /// <summary>
      /// Constructs a human readable string for the EmuPlane.
      /// </summary>
      /// <returns>A human readable string/</returns>
      public override string ToString() {
      // Shows only the origin and the normal, each rounded to three decimals.
      return "O[" +
                Math.Round(this.Origin.X, 3) + "," +
                Math.Round(this.Origin.Y, 3) + "," +
                Math.Round(this.Origin.Z, 3) + "], " +
                "N[" + Math.Round(this.ZAxis.X, 3) + "," +
                Math.Round(this.ZAxis.Y, 3) + "," +
                Math.Round(this.ZAxis.Z, 3) + "]";
      }
   }
}
