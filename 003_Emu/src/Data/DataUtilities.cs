/*
 * Static helpers used across Emu: list rotation, rounding and tolerance checks on doubles, MD5 hex
 * hashing, reading semicolon-separated and JSON files, writing JSON, a value-to-color ramp, and
 * lookups, casts, min/max and domain sampling over collections. The classes share no state, and
 * each method works only on its arguments, so they can be called in any order. JsonWriter builds
 * its text through Serialization.SerializeJson. EmuVertex uses DataUtilities.GetMinValue and
 * GetMaxValue for its angle statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;

namespace Emu.Data
{
    /// <summary>
    /// Provides a range of extension methods to help out when developing SE software.
    /// </summary>
    public static class DataExtensions
    {
        /// <summary>
        /// Shifts the data cyclically by the given number of steps.
        /// </summary>
        /// <param name="listToshift">the input list to be shifted cyclically</param>
        /// <param name="numOfShiftSteps">the number of steps to shift</param>
       public static void ShiftData<T>(this List<T> listToshift, int numOfShiftSteps)
        {
            // Each pass rotates the list right by one. For example, [1,2,3] shifted by 1 becomes
            // [3,1,2], and shifted by 3 it returns to [1,2,3]. Zero or negative steps leave the
            // list unchanged.
            for (int j = 0; j < numOfShiftSteps; j++)
            {
                // The last element is inserted at the front before it is removed from the end, so
                // Count grows by one and then drops back. On an empty list, Count - 1 is -1, so
                // any positive step count throws here.
                listToshift.Insert(0, listToshift[listToshift.Count - 1]);
                // After the insert, the original last element is still at the new last index, so
                // this removes exactly that duplicate.
                listToshift.RemoveAt(listToshift.Count - 1);
            }
        }

        /// <summary>
        /// Rounds a double floating-point number to the number of significant digits given and returns it. The
        /// significant digits are those that are between the first and last non-zero digits of a number including
        /// these two digits.
        /// </summary>
        /// <param name="d">The double to be rounded.</param>
        /// <param name="digits">The number of digits to round to.</param>
        /// <returns></returns>
       public static double RoundToSignificantDigits(this double d, int digits)
        {
            // This early return is needed because Log10(0) is negative infinity, which would spoil
            // the scale below.
            if (d == 0)
                return 0;

            // The scale is the power of ten just above |d|. For example, with d = 1234.5, Log10
            // gives 3.09, Floor gives 3, and adding 1 gives a scale of 10^4 = 10000. Abs lets
            // negative inputs take the same path.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            // Dividing by the scale moves the first significant digit just after the decimal
            // point, so Math.Round keeps exactly the requested number of digits. For example,
            // 1234.5 / 10000 = 0.12345, rounding to 2 digits gives 0.12, and multiplying back
            // gives 1200.
            scale *= Math.Round(d / scale, digits);
            return scale;
        }

        /// <summary>
        /// Returns the string representation of the object or an empty string if it's null.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToSafeString(this object value)
        {
            // Null gives an empty string instead of a NullReferenceException from the ToString
            // call below.
            if (value == null) return string.Empty;
            return value.ToString();
        }


        /// <summary>
        /// Comparison operation of two double without error.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool IsApproximatelyEqualTo(
            this double lhs,
            double other)
        {
            // The tolerance passed here is double.Epsilon, the smallest positive double.
            return IsApproximatelyEqualTo(lhs, other, double.Epsilon);
        }



        public static bool IsApproximatelyEqualTo(
            this double lhs,
            double other,
            double tolerance)
        {

            // A negative tolerance is flipped to positive, so -0.1 and 0.1 behave the same.
            if (tolerance < 0)
                tolerance *= -1;
            double delta = lhs - other;

            // Both bounds are strict. With tolerance 0.1, a difference of exactly 0.1 returns
            // false and 0.09 returns true. A tolerance of zero never returns true.
            return delta < tolerance && delta > -tolerance;
        }
    }

    /// <summary>
    /// A collection of useful Encryption methods.
    /// </summary>
    public class Encryption
    {
        /// <summary>
        /// Compute the MD5 of the supplied input.
        /// </summary>
        /// <param name="input">input.</param>
        /// <returns>MD5 hash</returns>
        public static string GetMd5Hash(string input)
        {
            // step 1, calculate MD5 hash from input
            var md5 = System.Security.Cryptography.MD5.Create();
            // The string is encoded as UTF-8 before hashing, so the same text always gives the
            // same hash whatever the platform's default encoding.
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            var hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < hash.Length; i++)
            {
                // "X2" writes each byte as two uppercase hex digits, so the 16-byte MD5 digest
                // becomes a 32-character string.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
    /// <summary>
    /// Reads a text file line by line and splits each line on semicolons. Quoting is not handled.
    /// </summary>
    public class CSVReader
    {
        /// <summary>
        /// Read data from *.CSV file
        /// </summary>
        /// <param name="path">Path of the data file</param>
        public static List<string[]> ReadCSVFile(string path)
        {
            var dataList = new List<string[]>();// Data list
            using (var _reader = new System.IO.StreamReader(path))
            {
                string _lineData;
                while ((_lineData = _reader.ReadLine()) != null)
                {
                    // RemoveEmptyEntries drops empty fields. For example, "a;;b" gives ["a","b"],
                    // so columns can shift when a value is missing. A blank line gives an empty
                    // array but is still added.
                    var data = _lineData.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    dataList.Add(data);
                }
            }
            return dataList;
        }
    }

    /// <summary>
    /// Returns the entire file as one string without parsing it. The using block closes the reader
    /// even if reading throws.
    /// </summary>
    public class JsonReader
    {
        public static string ReadJson(string path)
        {
            var json = string.Empty;

            using (var sr = new System.IO.StreamReader(path))
            {
                json = sr.ReadToEnd();
            }

            return json;


        }
    }
    public class JsonWriter
    {
        /// <summary>
        /// Serializes with the data contract of T and writes the file, overwriting any existing
        /// one. Any exception, from serializing or from file access, is caught and reported only as
        /// false.
        /// </summary>
        public static bool Write<T>(T o, string path)
        {
            try
            {
                // Serialize our concrete class into a JSON String.
                var json = Serialization.SerializeJson<T>(o);

                // Write JSON file 
                System.IO.File.WriteAllText(path, json);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Utility methods to convert values (doubles) to colors.
    /// </summary>
    public static class ColorUtilities
    {
        /// <summary>
        /// Converts values to colors by interpolating between red and blue.
        /// values less or equal to the minimum value will result in blue, values higher or equal to the maximum value will result in red.
        /// If the requested value is not within minimum and maxumum, it will be mapped to a color anyway.
        /// It follows: convertToColorRedBlue((min+max)/2) = white
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="min">minimum value</param>
        /// <param name="max">maximum value</param>
        /// <returns>the mapped color</returns>
        /// For Color See: http://paletton.com/#uid=7000r0klllldNsTanATdIzUCUtB
        public static System.Drawing.Color ConvertToColorRedBlue(double value, double min, double max)
        {
            // valueRange is one quarter of the min to max span. The color ramp runs through four
            // bands of that width: blue to cyan, cyan to green, green to yellow, yellow to red.
            var valueRange = 0.0;
            var cp = 0.0;

            var mappedColor = System.Drawing.Color.Empty;

            // A span narrower than 0.000005 would make valueRange nearly zero and the divisions
            // below blow up, so such input returns the starting blue (0,70,255) for any value.
            if (Math.Abs(max - min) < 0.000005)
            {
                mappedColor = System.Drawing.Color.FromArgb(0, 70, 255); return mappedColor;
            }

            // In each branch that assigns it, valueRange works out to |max - min| / 4. The branch
            // taken depends only on the signs of min and max.
            if ((Math.Sign(max) >= 0 && Math.Sign(min) >= 0) ||
                (Math.Sign(max) >= 0 && Math.Sign(min) <= 0))
                valueRange = (max - min) / 4.0;
            else if (Math.Sign(max) < 0 && Math.Sign(min) < 0)
                valueRange = Math.Abs((min - max) / 4.0);    // because min and max are negative

            // Band 1 covers values up to min + r. The green channel rises from 70 to 255 with blue
            // held at 255. For example, with min 0 and max 100 (so r = 25), the value 10 gives cp
            // = 0.4 and green = 74 + 70 = 144, so the color is (0,144,255).
            if (value <= (min + valueRange))
            {
                cp = (value - min) / valueRange;
                // Values below min would give a negative cp, so it is clamped and they all map to
                // (0,70,255).
                if (cp < 0)
                    cp = 0;
                mappedColor = System.Drawing.Color.FromArgb(0, (int)(185 * cp) + 70, 255);
            }
            else if (value > (min + valueRange) && value <= (min + 2 * valueRange))
            {
                // Band 2 covers (min+r, min+2r]. Blue falls from 255 to 0 while green stays at
                // 255. In the 0 to 100 example, 50 gives cp = 0, which is pure green (0,255,0).
                cp = 1.0 - ((value - (min + valueRange)) / valueRange);
                mappedColor = System.Drawing.Color.FromArgb(0, 255, (int)(255 * cp));
            }
            else if (value > (min + 2 * valueRange) && value <= (min + 3 * valueRange))
            {
                // Band 3 covers (min+2r, min+3r]. Red rises from 0 to 255 on top of full green.
                cp = (value - (min + 2 * valueRange)) / valueRange;
                mappedColor = System.Drawing.Color.FromArgb((int)(255 * (cp)), 255, 0);
            }
            else if (value > (min + 3 * valueRange))
            {
                // Band 4 covers everything above min + 3r. Green falls from 255 to 0. At max, cp
                // reaches 0, and the clamp keeps every value beyond max at pure red (255,0,0).
                cp = 1.0 - ((value - (min + 3 * valueRange)) / valueRange);
                if (cp < 0)
                    cp = 0;
                mappedColor = System.Drawing.Color.FromArgb(255, (int)(255 * (cp)), 0);
            }
            return mappedColor;
        }
    }


    /// <summary>
    /// Provides a range of static helper methods for data handling.
    /// </summary>
    public static class DataUtilities
    {
        /// <summary>
        /// Find a particular object in a list of objects. Searching for a particular object id.
        /// </summary>
        /// <typeparam name="T">the type of object. Must implement IIndexable.</typeparam>
        /// <param name="index">the id</param>
        /// <param name="list">the list</param>
        /// <returns>the found object.</returns>
        public static T FindObject<T>(int index, ICollection<T> list) where T : IIndexable
        {
            // Returns the first element whose Index matches, so later duplicates are never seen.
            foreach (T obj in list)
            {
                if (obj.Index == index)
                    return obj;
            }
            // When no element matches, default(T) is returned, which is null for reference types.
            // Callers must check for it.
            return default(T);
        }

        /// <summary>
        /// Cast an object of supertype to an object of sub type.
        /// </summary>
        /// <typeparam name="TO">the sub type</typeparam>
        /// <typeparam name="FROM">the super typ</typeparam>
        /// <param name="superObjs">the list of super typed objects</param>
        /// <returns></returns>
        public static List<TO> CastToSub<TO, FROM>(List<FROM> superObjs)
            where TO : FROM
        {
            // The list is presized to the input count, since exactly one element is added per
            // input.
            var result = new List<TO>(superObjs.Count);
            for (var i = 0; i < superObjs.Count; i++)
            {
                // C# won't cast directly between two unrelated generic parameters, so the element
                // is first cast to object. If an element is not actually a TO, this throws
                // InvalidCastException at runtime.
                result.Add((TO)(object)superObjs[i]);
            }
            return result;
        }

        /// <summary>
        /// Cast an object of sub type to an object of super type.
        /// </summary>
        /// <typeparam name="TO">the superr type</typeparam>
        /// <typeparam name="FROM">the sub type</typeparam>
        /// <param name="subObjs">the list of sub typed objects</param>
        /// <returns></returns>
        public static List<TO> CastToSuper<TO, FROM>(List<FROM> subObjs)
            where FROM : TO
        {
            var result = new List<TO>(subObjs.Count);
            for (var i = 0; i < subObjs.Count; i++)
            {
                // The upcast always succeeds because FROM : TO. The object step is only there to
                // satisfy the generic cast rules.
                result.Add((TO)(object)subObjs[i]);
            }
            return result;
        }

        /// <summary>
        /// Determines the maximum value of a list of doubles
        /// </summary>
        /// <param name="vals">the list of doubles</param>
        /// <returns></returns>
        public static double GetMaxValue(IEnumerable<double> vals)
        {
            // An empty sequence returns double.MinValue unchanged. Because NaN fails every
            // comparison, NaN values are never chosen.
            var maxValue = double.MinValue;
            foreach (var val in vals)
            {
                maxValue = val > maxValue ? val : maxValue;
            }
            return maxValue;
        }

        /// <summary>
        /// The cast to IEnumerable&lt;double&gt; sends the call to the sequence overload. Without
        /// it, this method would resolve to itself.
        /// </summary>
        public static double GetMaxValue(params double[] vals) { return GetMaxValue((IEnumerable<double>)vals); }

        /// <summary>
        /// Determines the minimum value of a list of doubles
        /// </summary>
        /// <param name="vals">the list of doubles</param>
        /// <returns></returns>
        public static double GetMinValue(IEnumerable<double> vals)
        {
            // An empty sequence returns double.MaxValue. NaN values are skipped, as in
            // GetMaxValue.
            var minValue = double.MaxValue;
            foreach (var val in vals)
            {
                minValue = val < minValue ? val : minValue;
            }
            return minValue;
        }

        public static double GetMinValue(params double[] vals) { return GetMinValue((IEnumerable<double>)vals); }

        /// <summary>
        /// Checks if a double number is valid (not roo big, not infinity, not NotANumber)
        /// </summary>
        /// <param name="x">the number</param>
        /// <returns></returns>
        public static bool IsValidDouble(this double x)
        {
            // A value counts as invalid if it is within 0.001 of EmuMath.UnsetValue, or if it is
            // infinite or NaN.
            return !(Math.Abs(x - EmuMath.UnsetValue) < 0.001 || Double.IsInfinity(x) || Double.IsNaN(x));
        }

        /// <summary>
        /// Checks if a list of objects contains objects that are null.
        /// </summary>
        /// <typeparam name="T">type of the objects</typeparam>
        /// <param name="list">the list</param>
        /// <returns></returns>
        public static bool ListContainsNull<T>(List<T> list)
        {
            foreach (var o in list)
            {
                // For a non-nullable value type such as int, IsNullable returns false and the
                // element is skipped, because such a value can never equal null.
                if (IsNullable(o))
                {
                    if (o == null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if an object of a certain type is nullable
        /// </summary>
        /// <typeparam name="T">type of the object</typeparam>
        /// <param name="obj">the object</param>
        /// <returns></returns>
        public static bool IsNullable<T>(T obj)
        {
            // Reaching this check for a non-null value means T is a reference type, a Nullable<T>
            // holding a value, or a plain value type. The checks below tell these apart by the
            // static type T.
            if (obj == null) return true; // obvious          
            Type type = typeof(T);
            if (!type.IsValueType) return true; // ref-type         
            // Nullable.GetUnderlyingType returns non-null only for Nullable<T>, such as int?.
            if (Nullable.GetUnderlyingType(type) != null) return true;
            return false; // value-type
        }

        /// <summary>
        /// Divides a EmuDomain into m equally spaced values. Regardless where the domain starts.
        /// </summary>
        /// <param name="domain">the domain to divide</param>
        /// <param name="numStations">the number of values m to divide the domain into</param>
        /// <returns></returns>
       public static double[] DivideDomain(EmuDomain domain, int numStations)
        {
            // At least two stations are always produced, one at each end of the domain.
            if(numStations < 2)
            {
                numStations = 2;
            }

            // m is the number of intervals between the stations. For example, 5 stations give m =
            // 4 and the fractions 0, 0.25, 0.5, 0.75 and 1.
            int m = numStations - 1;
            double length = domain.T1 - domain.T0;
            // Abs keeps the fractions between 0 and 1 even when T1 is smaller than T0. The
            // direction is left to ParameterAt.
            double param = Math.Abs(length);

            double interval = param / m;

            double[] values = new double[numStations];

            for (int i = 0; i < numStations; i++)
            {
                double t = interval * i;
                // t / param is the normalized fraction i / m. The domain's ParameterAt maps it to
                // the returned value, so the results follow the domain's own start and direction.
                double u = domain.ParameterAt(t/param);
                values[i] = u;
            }

            return values;
        }
    }
}
