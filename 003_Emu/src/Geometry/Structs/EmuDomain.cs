using System;
using System.Linq;

using Emu;
using Emu.Mathematics;
using Emu.Data;
using System.Xml.Serialization;
using System.Xml.Schema;
using Emu.Geometry.Structs;

namespace Emu.Geometry.Structs
{
  /// <summary>
  /// Representation of a mathematical interval
  /// </summary>
  public struct EmuDomain : IEquatable<EmuDomain>, IComparable<EmuDomain>, IComparable
  {
    /// <summary>
    /// T0 and T1 may be stored in either order. Min, Max, Length and Mid sort them on read, while
    /// the indexer, T0 and T1 return them as stored.
    /// </summary>
    private double m_t0;
    private double m_t1;

    public static EmuDomain Unset
    {
      get { return new EmuDomain(EmuMath.UnsetValue, EmuMath.UnsetValue); }
    }
    #region Public Methods

    /// <summary>
    /// Value at index position where 0 is T0 or Min and 1 is T1 or Max.
    /// </summary>
    /// <value>Value at index position where 0 is T0 or Min and 1 is T1 or Max.</value>
    /// <exception cref="IndexOutOfRangeException"/>
    public double this[int index]
    {
      // Index 0 is the stored T0 and index 1 the stored T1, not Min and Max. A decreasing domain
      // returns the larger value at 0.
      get
      {
        switch (index)
        {
          case 0: return m_t0;
          case 1: return m_t1;
          default: throw new IndexOutOfRangeException();
        }
      }
      set
      {
        switch (index)
        {
          case 0: m_t0 = value; break;
          case 1: m_t1 = value; break;
          default: throw new IndexOutOfRangeException();
        }
      }
    }


    /// <summary>
    /// Constructor for deep copy of EmuDomain object.
    /// </summary>
    /// <param name="other">Object to copy.</param>
    public EmuDomain(EmuDomain other)
    {
      m_t0 = other.m_t0;
      m_t1 = other.m_t1;
    }


    /// <summary>
    /// Constructor for the EmuDomain Object
    /// </summary>
    /// <param name="t0">Initial parameter</param>
    /// <param name="t1">Final parameter</param>
    public EmuDomain(double t0, double t1)
    {
      m_t0 = t0;
      m_t1 = t1;
    }

    /// <summary>
    /// Subtracts the number from both parameters of the domain.
    /// </summary>
    /// <param name="number"></param>
    /// <param name="domain"></param>
    /// <returns></returns>
    public static EmuDomain operator -(double number, EmuDomain domain)
    {
      return new EmuDomain(domain.m_t0 - number, domain.m_t1 - number);
    }

    /// <summary>
    /// Specify which Domain interval ratio will result in the subtraction of the number from the domain.
    /// </summary>
    /// <param name="domain"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    public static EmuDomain operator -(EmuDomain domain, double number)
    {
      return new EmuDomain(domain.m_t0 - number, domain.m_t1 - number);
    }

    /// <summary>
    /// Conditional statement to determine if two EmuDomain are not equal.
    /// </summary>
    /// <param name="a">The first EmuDomain to compare.</param>
    /// <param name="b">The second EmuDomain to compare.</param>
    public static bool operator !=(EmuDomain a, EmuDomain b)
    {
      // Compares exactly, with no tolerance. A NaN end is never equal to anything, so a domain
      // with a NaN end is always != even to itself.
      return a.m_t0 != b.m_t0 || a.m_t1 != b.m_t1;
    }

    /// <summary>
    /// Specify the Domain interval whose ratio results in the addition of the number to the domain.
    /// </summary>
    /// <param name="number"></param>
    /// <param name="domain"></param>
    /// <returns></returns>
    public static EmuDomain operator +(double number, EmuDomain domain)
    {
      return new EmuDomain(number + domain.m_t0, number + domain.m_t1);
    }

    /// <summary>
    /// Specify the interval ration of a Domain to which a number will be added.
    /// </summary>
    /// <param name="domain"></param>
    /// <param name="number"></param>
    /// <returns></returns>
    public static EmuDomain operator +(EmuDomain domain, double number)
    {
      return new EmuDomain(number + domain.m_t0, number + domain.m_t1);
    }

    /// <summary>
    /// Conditional statement to determine if the first EmuDomain is less than the second EmuDomain.
    /// </summary>
    /// <param name="a">The first EmuDomain to compare.</param>
    /// <param name="b">The second EmuDomain to compare.</param>
    public static bool operator <(EmuDomain a, EmuDomain b)
    {
      // Orders by the stored T0 first and by T1 only on a tie, never by Min and Max. So [5,1] is
      // not less than [2,9].
      return a.m_t0 < b.m_t0 || (a.m_t0 == b.m_t0 && a.m_t1 < b.m_t1);
    }

    /// <summary>
    /// Conditional statement to determine if the first EmuDomain is less than or equal to the second EmuDomain.
    /// </summary>
    /// <param name="a">The first EmuDomain to compare.</param>
    /// <param name="b">The second EmuDomain to compare.</param>
    public static bool operator <=(EmuDomain a, EmuDomain b)
    {
      return a.m_t0 < b.m_t0 || (a.m_t0 == b.m_t0 && a.m_t1 <= b.m_t1);
    }

    /// <summary>
    /// Conditional statement to determine if two EmuDomain are equal.
    /// </summary>
    /// <param name="a">The first EmuDomain to compare.</param>
    /// <param name="b">The second EmuDomain to compare.</param>
    public static bool operator ==(EmuDomain a, EmuDomain b)
    {
      return a.m_t0 == b.m_t0 && a.m_t1 == b.m_t1;
    }

    /// <summary>
    /// Conditional statement to determine if the first EmuDomain is greater than the second EmuDomain.
    /// </summary>
    /// <param name="a">The first EmuDomain to compare.</param>
    /// <param name="b">The second EmuDomain to compare.</param>
    public static bool operator >(EmuDomain a, EmuDomain b)
    {
      return a.m_t0 > b.m_t0 || (a.m_t0 == b.m_t0 && a.m_t1 > b.m_t1);
    }

    /// <summary>
    /// Conditional statement to determine if the first EmuDomain is greater than or equal to the second EmuDomain.
    /// </summary>
    /// <param name="a">The first EmuDomain to compare.</param>
    /// <param name="b">The second EmuDomain to compare.</param>
    public static bool operator >=(EmuDomain a, EmuDomain b)
    {
      return a.m_t0 > b.m_t0 || (a.m_t0 == b.m_t0 && a.m_t1 >= b.m_t1);
    }


    /// <summary>
    /// True if the EmuDomain is decreasing -- T1 is smaller than T0
    /// </summary>
    public bool IsDecreasing
    {
      get { return m_t0 > m_t1; }
    }

    /// <summary>
    /// True if the EmuDomain is increasing -- T0 is smaller than T1
    /// </summary>
    public bool IsIncreasing
    {
      get { return m_t0 < m_t1; }
    }

    /// <summary>
    /// True if the EmuDomain domain has zero length.
    /// </summary>
    public bool IsSingleton
    {
      // This is an exact test, so ends differing by rounding noise are not a singleton.
      get { return m_t0 == m_t1; }
    }

    /// <summary>
    /// Check if this domain exists.
    /// </summary>
    public bool IsValid
    {
      get { return DataUtilities.IsValidDouble(m_t0) && DataUtilities.IsValidDouble(m_t1); }
    }

    /// <summary>
    /// The length of the EmuDomain.
    /// </summary>
    public double Length
    {
      // Never negative, whatever the direction. For example, [5,2] gives 5 - 2 = 3.
      get { return Max - Min; }
    }

    /// <summary>
    /// The maximum value of the EmuDomain interval: Math.Max(T0, T1).
    /// </summary>
    public double Max
    {
      // If either end is NaN the comparison is false, so T1 is returned.
      get { return m_t0 > m_t1 ? m_t0 : m_t1; }
    }

    /// <summary>
    /// (Min + Max) / 2.0
    /// </summary>
    public double Mid
    {
      get { return (Min + Max) / 2.0; }
    }

    /// <summary>
    /// The minimum value of the EmuDomain interval: Math.Min(T0, T1).
    /// </summary>
    public double Min
    {
      get { return m_t0 < m_t1 ? m_t0 : m_t1; }
    }

    /// <summary>
    /// Gets or the value T0.
    /// </summary>
    public double T0
    {
      get { return m_t0; }
      set { m_t0 = value; }
    }

    /// <summary>
    /// Gets or the value T1.
    /// </summary>
    public double T1
    {
      get { return m_t1; }
      set { m_t1 = value; }
    }


    /// <summary>
    /// Compares the current instance with another object of the same type and returns
    /// an integer that indicates whether the current instance precedes, follows,
    /// or occurs in the same position in the sort order as the other object.
    /// </summary>
    /// <param name="obj">An object to compare with this instance.</param>
    /// <returns>
    /// A value that indicates the relative order of the objects being compared.
    /// The return value has these meanings: Less than zero means this instance
    /// precedes obj in the sort order. Zero means this instance occurs in the same
    /// position in the sort order as obj. Greater than zero means this instance follows
    /// obj in the sort order.
    /// </returns>
    /// <exception cref="ArgumentException">obj is not the same type as this instance.</exception>
    public int CompareTo(object obj) {
      // A null obj also fails the type test and throws.
      if (!(obj is EmuDomain)) {
        throw new ArgumentException(@"obj is not the same type as this instance.");
      }
      return CompareTo((EmuDomain) obj);
    }

    /// <summary>
    /// Compares the current instance with another Domain and returns
    /// an integer that indicates whether the current instance precedes,
    /// follows, or occurs in the same position in the sort order as the
    /// other Domain.
    /// </summary>
    /// <param name="other">An Domain to compare with this instance.</param>
    /// <returns>
    /// A value that indicates the relative order of the objects being compared.
    /// The return value has these meanings: Value Less than zero, this instance
    /// precedes obj in the sort order. Zero, this instance occurs in the same
    /// position in the sort order as obj. Greater than zero, this instance follows
    /// obj in the sort order.
    /// </returns>
    public int CompareTo(EmuDomain other) {
      // Follows the < operator, so the order is by stored T0 and then T1.
      if (this == other) return 0;
      return (this < other) ? -1 : 1;
    }

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">true if the current object is equal to the other parameter; otherwise, false.</param>
    public bool Equals(EmuDomain other)
    {
      return this == other;
    }

    public override bool Equals(Object obj)
    {
      // Returns false for null or any non-EmuDomain object.
      return obj is EmuDomain && this == (EmuDomain)obj;
    }


    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns>Returns the EmuDomain with values common to EmuDomain a and EmuDomain b.</returns>
    public static EmuDomain FromIntersection(EmuDomain a, EmuDomain b)
    {
      // NaN ends mark the result as empty when the inputs do not overlap or either is invalid.
      double t0 = Double.NaN;
      double t1 = Double.NaN;
      // Touching intervals count as overlapping and give a singleton, e.g. [0,2] and [2,5] give
      // [2,2]. The result is always increasing, whatever the direction of a and b.
      if (a.Max >= b.Min && b.Max >= a.Min && a.IsValid && b.IsValid)
      {
        t0 = Math.Max(a.Min, b.Min);
        return new EmuDomain(t0, Math.Min(a.Max, b.Max));
      }
      return new EmuDomain(t0, t1);
    }


    /// <summary>
    /// Computes the union of two EmuDomain instances.
    /// If one is invalid, then the other instance is returned.
    /// If both are invalid then an invalid EmuDomain is returned.
    /// </summary>
    /// <param name="a">First EmuDomain</param>
    /// <param name="b">Second EmuDomain</param>
    /// <returns></returns>
    public static EmuDomain FromUnion(EmuDomain a, EmuDomain b)
    {
      double t0 = Double.NaN;
      double t1 = Double.NaN;

      if (!a.IsValid)
      {
        return b.IsValid ? b : new EmuDomain(t0, t1);
      }
      if (!b.IsValid)
      {
        return a;
      }

      // The result is increasing, e.g. [5,1] with [3,8] gives [1,8].
      t0 = Math.Min(a.Min, b.Min);
      return new EmuDomain(t0, Math.Max(a.Max, b.Max));
    }


    /// <summary>
    /// Gets the hash code for this instance.
    /// </summary>
    /// <returns>A System.Int32 containing the hash code of this instance.</returns>
    public override int GetHashCode() {
      // Equal domains give equal hashes. [1,2] and [2,1] also share a hash, although they are not
      // equal.
      return m_t0.GetHashCode() ^ m_t1.GetHashCode();
    }

    /// <summary>
    /// May expand Interval to include t.
    /// </summary>
    /// <param name="value">Parameter to include in Interval.</param>
    public void Grow(double value)
    {
      // Grows in the domain's own direction. Increasing [2,5] with 7 gives [2,7]. Decreasing [5,2]
      // with 0 gives [5,0]. A singleton is treated as increasing. With a NaN end none of the three
      // tests hold, and nothing changes.
      if (IsIncreasing || IsSingleton)
      {
        if (value > m_t1) m_t1 = value;
        else if (value < m_t0) m_t0 = value;
      }
      else if (IsDecreasing)
      {
        if (value < m_t1) m_t1 = value;
        else if (value > m_t0) m_t0 = value;
      }
    }

    /// <summary>
    /// Test EmuDomain for inclusion.
    /// </summary>
    /// <param name="domain">EmuDomain to test.</param>
    /// <returns>true if domain is in the Interval, false otherwise.</returns>
    public bool IncludesEmuDomain(EmuDomain domain) {
      return IncludesEmuDomain(domain, false);
    }

    /// <summary>
    /// Test EmuDomain for inclusion.
    /// </summary>
    /// <param name="domain">EmuDomain to test.</param>
    /// <param name="strict">true to use exclusive or strict inclusion, false to use inclusive inclusion.</param>
    /// <returns>
    /// true if domain's Min and Max values both lie in this EmuDomain,
    /// based on the rules for strict inclusion outlined in IncludesParameter.
    /// </returns>
    public bool IncludesEmuDomain(EmuDomain domain, bool strict) {
        // Uses Min and Max, so the direction of either domain does not matter.
        return strict ? Min < domain.Min && Max > domain.Max : Min <= domain.Min && Max >= domain.Max;
    }

    /// <summary>
    /// Test a parameter for inclusion.
    /// </summary>
    /// <param name="t">Parameter to test.</param>
    /// <returns>true if t is in Interval, false otherwise.</returns>
    public bool IncludesParameter(double t) {
      return IncludesParameter(t, false);
    }

    /// <summary>
    /// Test a parameter for inclusion.
    /// </summary>
    /// <param name="t">Parameter to test.</param>
    /// <param name="strict">true to use exclusive or strict inclusion, false to use inclusive inclusion.</param>
    /// <returns>
    /// true if Min is less than t and t is less than Max.  If parameter is false,
    /// then this method still returns true when t is exactly equal to one of the
    /// extreme limits of the interval (either Min or Max).  This is the inclusive inclusion.
    /// Conversely, a strict inclusion, parameter is true, method returns true if and only if
    /// t is truly within both the Min and Max values of the EmuDomain. t cannot be one of the
    /// two, exclusive inclusion.
    /// </returns>
    public bool IncludesParameter(double t, bool strict) {
        // With strict set, a singleton domain never includes anything.
        return strict ? Min < t && t < Max : Min <= t && t <= Max;
    }

    /// <summary>
    /// Ensures that the first parameter is less or equal to the second.
    /// </summary>
    public void MakeIncreasing() {
      // Increasing and singleton domains are left as they are.
      if (IsDecreasing) {
        double a = m_t0;
        m_t0 = m_t1;
        m_t1 = a;
      }
    }

    /// <summary>
    /// Each end of the argument is normalized separately. With this [0,10], the argument [2,5]
    /// gives [0.2,0.5].
    /// </summary>
    public EmuDomain NormalizedEmuDomainAt(EmuDomain domainParameter)
    {
      return new EmuDomain(NormalizedParameterAt(domainParameter.Min), NormalizedParameterAt(domainParameter.Max));
    }

    /// <summary>
    /// Gets the normalized parameter from an parameter in the parameter space of this EmuDomain.
    /// </summary>
    /// <param name="domainParameter"></param>
    /// <returns></returns>
    public double NormalizedParameterAt(double domainParameter)
    {
      // Uses Min and Max, so for [10,20] the value 15 gives 0.5, and so does [20,10]. This
      // round-trips with ParameterAt only when T0 <= T1. A zero-length domain divides by zero and
      // gives an infinity or NaN. Values outside the domain give results outside 0–1.
      return (domainParameter - Min) / (Max - Min);
    }

    /// <summary>
    /// Gets the parameter from an normalized parameter.
    /// returns T0 * (1.0 - normalizedParameter) + T1 * normalizedParameter;
    /// </summary>
    /// <param name="normalizedParameter">Normalized parameter to determine value for.</param>
    /// <returns>Value at the parameter.</returns>
    public double ParameterAt(double normalizedParameter)
    {
      // Follows the stored direction from T0 to T1. [10,20] at 0.25 gives 12.5, and [20,10] at
      // 0.25 gives 17.5. Values outside 0–1 extrapolate past the ends.
      return T0 * (1.0 - normalizedParameter) + T1 * normalizedParameter;
    }

    /// <summary>
    /// Get a EmuDomain object which is the universe of a normalized EmuDomain.
    /// </summary>
    /// <param name="normalizedEmuDomain">The normalized EmuDomain to mould to the universe EmuDomain.</param>
    /// <returns>A EmuDomain that represents normalizedEmuDomain in the parameterization space of this EmuDomain</returns>
    public EmuDomain ParameterEmuDomainAt(EmuDomain normalizedEmuDomain)
    {
      // The argument is read as Min then Max, so the result runs in this domain's direction.
      return new EmuDomain(ParameterAt(normalizedEmuDomain.Min), ParameterAt(normalizedEmuDomain.Max));
    }

    /// <summary>
    /// Negates and swaps the T0 and T1 values.
    /// </summary>
    public void Reverse()
    {
      // Negating each end keeps the direction, so [1,3] becomes [-3,-1]. The temporary holds T0
      // before it is overwritten.
      double t = -m_t0;
      m_t0 = -m_t1;
      m_t1 = t;
    }

    /// <summary>
    /// Swaps the T0 and T1 values.
    /// </summary>
    public void Swap()
    {
      double t = m_t0;
      m_t0 = m_t1;
      m_t1 = t;
    }

    /// <summary>
    /// Converts parameters to a human readable string representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // The numbers are formatted with the current culture, so the decimal separator may also be a
      // comma.
      return string.Format("{0}, {1}", m_t0, m_t1);
    }
    #endregion
  }
}
