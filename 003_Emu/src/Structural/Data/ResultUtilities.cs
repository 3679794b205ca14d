/*
 * Formats a one-line summary from a solver name, element count and node count, using the current
 * culture and a format string taken from resources.
 */
using System.Globalization;
using System.Resources;

namespace Emu.Structural.Data
{
    public class ResultUtilities
    {
        public static string CreateResultString(string type, int numElem, int numNodes)
        {
            return string.Format(CultureInfo.CurrentCulture, ResultStrings.ResultSummaryFormat(), type, numElem, numNodes);
        }
        
    }
}
