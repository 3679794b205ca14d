/*
 * Lists an enum's values and registers them as named integer choices on a Grasshopper integer
 * parameter.
 */
using System;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Grasshopper
{
    public static class GrasshopperUtilities
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static void PopulateIntParamWithEnums<T>(Param_Integer param)
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException("The input has to be an Enum");
            var values = GetValues<T>();

            // Each name gets its position as its integer, not the enum's own value: for enum { A =
            // 5, B = 10 }, A maps to 0 and B to 1.
            int i = 0;
            foreach(var k in values)
            {
                param.AddNamedValue(k.ToString(), i);
                i += 1;
            }
        }
    }
}
