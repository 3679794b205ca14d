/*
 * Builds result diagrams for line elements. A map ties each result type to a function returning
 * values at evenly spaced stations along an element. ComputeExtremes sets the shared maximum that
 * GenerateDiagram later divides by, so it must run first; otherwise _max stays 0 and every diagram
 * collapses onto the element. GenerateDiagram scales the values by that maximum and the given
 * scale, then offsets the stations on the displaced element along a direction averaged from the
 * element's end coordinate systems. It returns the displaced axis and the diagram as two
 * polylines.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Danzer;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;
using Emu.Structural.MatrixStiffness;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.Data
{
    public class ElementDiagramHandler
    {
        private IFeResults _results;
        /// <summary>
        /// Largest absolute value used to normalise all diagrams; it stays 0 until ComputeExtremes
        /// runs and is shared across elements and calls.
        /// </summary>
        private double _max = 0;
        /// <summary>
        /// Factor applied to node displacements when placing stations, so diagrams follow the
        /// amplified deformed shape.
        /// </summary>
        private double _amplification;
        /// <summary>
        /// Number of stations per element, at least 2 after the constructor's clamp.
        /// </summary>
        private int _numEvalPoints;
        /// <summary>
        /// When valid, its Max replaces the computed maximum in ComputeExtremes.
        /// </summary>
        private EmuDomain userDefinedRange;

        /// <summary>
        /// Maps each result type to a function from element index to per-station values.
        /// </summary>
        private Dictionary<Enums.ElementResultType, Func<int, double[]>> _resultOptions = new Dictionary<Enums.ElementResultType, Func<int, double[]>>();

        /// <summary>
        /// Uses two stations, which places values only at the element ends.
        /// </summary>
        public ElementDiagramHandler(IFeResults results, double amplification) : this(results, amplification, 2)
        {

        }

        public ElementDiagramHandler(IFeResults results, double amplification, int numStations) : this(results, amplification, numStations , EmuDomain.Unset)
        {

        }

        /// <summary>
        /// An amplification of 1.0 draws diagrams on the true displaced geometry.
        /// </summary>
        public ElementDiagramHandler(IFeResults results) : this(results, 1.0)
        {

        }

        public ElementDiagramHandler(IFeResults results, double amplification, int numStations, EmuDomain domain)
        {
            _results = results;
            // Running FillMap before _numEvalPoints is set is harmless, because the mapped
            // functions read the field only when invoked.
            FillMap();
            _max = 0;
            _amplification = amplification;
            // Clamping to 2 keeps the station spacing 1/(n-1) finite; for example, a request of 0
            // or 1 becomes 2.
            numStations = Math.Max(2, numStations);
            _numEvalPoints = numStations;
            userDefinedRange = domain; 
        }

        /// <summary>
        /// Called once from the constructor, since Dictionary.Add throws on a repeated key. The
        /// shear entries take the X and Y components of ForceInElementNodes at the same station
        /// count.
        /// </summary>
        private void FillMap()
        {
            _resultOptions.Add(Enums.ElementResultType.MomentXX, MomentCase1);
            _resultOptions.Add(Enums.ElementResultType.MomentYY, MomentCase2);
            _resultOptions.Add(Enums.ElementResultType.Torsion, MomentCase3);
            _resultOptions.Add(Enums.ElementResultType.MomentTotal, MomentCaseAll);
            _resultOptions.Add(Enums.ElementResultType.ShearXX, index => _results.ForceInElementNodes(index, _numEvalPoints).Select(f => f.X).ToArray());
            _resultOptions.Add(Enums.ElementResultType.ShearYY, index => _results.ForceInElementNodes(index, _numEvalPoints).Select(f => f.Y).ToArray());
        }

        #region PUBLIC METHODS

        /// <summary>
        /// A valid user domain overrides the computed maximum. Otherwise _max is never reset, so
        /// repeated calls keep the largest value seen so far, over all values of each element.
        /// </summary>
        public void ComputeExtremes(Enums.ElementResultType type, List<int> indices)
        {
            if (userDefinedRange.IsValid)
            {
                _max = userDefinedRange.Max;
                return;
            }

            foreach (int element in indices)
            {
                // The indexer throws KeyNotFoundException for a result type that is not in the
                // map.
                double[] values = _resultOptions[type](element);
                // Compares absolute values, so a peak of -8 outranks 5.
                double max = values.Max(v => Math.Abs(v));
                if (max > _max)
                    _max = max;
            }
        }

        public EmuPolyline[] GenerateDiagram(Enums.ElementResultType type, int index, double scale)
        {
            double[] values = _resultOptions[type](index);

            // NormalizeValues changes the array in place before it is turned into points.
            NormalizeValues(values,_max,scale);
        
            return GeneratePolylines(index, values, type);
        }

        public EmuPolyline[] GenerateDiagram(Enums.ElementResultType type, int index, double scale, out double[] values)
        {
            double[] rawValues = _resultOptions[type](index);
            // The copy is taken before normalising, so the caller receives the raw values while
            // the diagram uses the scaled ones.
            values = (double[])rawValues.Clone();
            NormalizeValues(rawValues, _max, scale);

            return GeneratePolylines(index, rawValues, type);
        }
        #endregion
        #region PRIVATE METHODS

        /// <summary>
        /// Averages the chosen axis of the two end planes. MomentYY uses the X axis; MomentXX and
        /// every other type use the Y axis. The average is not rescaled.
        /// </summary>
        private EmuVector FindDirection(int elementIndex, Enums.ElementResultType resultType)
        {
            EmuPlane[] planes = _results.ElementCoordSystems(elementIndex);

            EmuVector dir = EmuVector.Unset;

            if (resultType == Enums.ElementResultType.MomentXX)
            {
                dir = 0.5 * (planes[0].YAxis + planes[1].YAxis);
            }
            else if (resultType == Enums.ElementResultType.MomentYY)
            {
                dir = 0.5 * (planes[0].XAxis + planes[1].XAxis);
            }
            else
            {
                dir = 0.5 * (planes[0].YAxis + planes[1].YAxis);
            }

            return dir;
        }

        private EmuPolyline[] GeneratePolylines(int elementIndex,double[] pointValues,Enums.ElementResultType type)
        {

            // Element 0 is the displaced element axis; element 1 is the diagram curve.
            EmuPolyline[] lines = new EmuPolyline[2];

            // Stations are placed on the amplified displaced element, so the diagram sits on the
            // deformed shape.
            EmuPoint[] originalLocations = GeneratePointsOnElement(elementIndex, _amplification, _numEvalPoints);
            lines[0] = new EmuPolyline(originalLocations.ToList());

            //Generate result points and turn them into a polyline
            if (pointValues.Length != originalLocations.Length)
                throw new Exception("ERROR!");

            // One direction is used for every station of the element.
            EmuVector yGlobal = FindDirection(elementIndex, type);

            List<EmuPoint> points = new List<EmuPoint>();
            //Generate moment polygon
            for (int i = 0; i < pointValues.Length; i++)
            {
                // Get the location on the line
                // Get the Yaxis of the own element
                // Move by the Yaxis times the value

                EmuPoint newAxisPoint = originalLocations[i] + yGlobal * pointValues[i];
                // Each diagram point is its station moved by the direction vector times the
                // normalised value.
                points.Add(newAxisPoint);
            }

            lines[1] = new EmuPolyline(points);

            return lines;
        }

        private EmuPoint[] GeneratePointsOnElement(int index, double amplification, int numStations)
        {
            //Number of points in polyline
            EmuPoint[] points = new EmuPoint[numStations];

            // The end node indices are used to fetch the displaced, amplified end positions.
            int[] endInd = _results.LinearElementEndIndex(index);
            EmuPoint start = (EmuPoint)_results.DisplacedNode(endInd[0], amplification);
            EmuPoint end = (EmuPoint)_results.DisplacedNode(endInd[1], amplification);

            // Held as a double so that 1/(n-1) is floating-point division; integer division would
            // give 0 for any n above 2.
            double numStationsMinus1 = numStations - 1;
            double evalDist = 1 / numStationsMinus1;

            for (int i = 0; i < numStations; i++)
            {
                // The parameter runs from 0 to 1 in equal steps; for example, 3 stations give 0,
                // 0.5 and 1.
                EmuPoint pointOnLine = DanzerUtils.GetPointBetween(start, end, evalDist * i);

                points[i] = pointOnLine;
            }

            return points;
        }

        /// <summary>
        /// Total moment and shear types leave zeros here; they are handled by MomentCaseAll and the
        /// shear entries of the map.
        /// </summary>
        private double[] MomentCase(int index, Enums.ElementResultType resultType,int numStations)
        {
            // Takes the X, Y or Z component of the station moment for MomentXX, MomentYY and
            // Torsion respectively.
            ICartesian[] moments = _results.MomentsInElementNodes(index, numStations);
            double[] values = new double[numStations];

            for (int i = 0; i < numStations; i++)
            {
                switch (resultType)
                {
                    case Enums.ElementResultType.MomentTotal:
                        continue;
                    case Enums.ElementResultType.MomentXX:
                        values[i] = moments[i].X;
                        break;
                    case Enums.ElementResultType.MomentYY:
                        values[i] = moments[i].Y;
                        break;
                    case Enums.ElementResultType.ShearXX:
                        continue;
                    case Enums.ElementResultType.ShearYY:
                        continue;
                    case Enums.ElementResultType.Torsion:
                        values[i] = moments[i].Z;
                        break;
                    default:
                        break;
                }
            }
            return values;
        }

        /// <summary>
        /// Binds the station count so the case fits the map's Func&lt;int, double[]&gt; signature.
        /// </summary>
        private double[] MomentCase1(int index)
        {
            return MomentCase( index, Enums.ElementResultType.MomentXX, _numEvalPoints);
        }

        private double[] MomentCase2(int index)
        {
            return MomentCase(index, Enums.ElementResultType.MomentYY, _numEvalPoints);
        }

        private double[] MomentCase3(int index)
        {
            return MomentCase(index, Enums.ElementResultType.Torsion, _numEvalPoints);
        }

        /// <summary>
        /// The length of the moment vector at each station.
        /// </summary>
        private double[] MomentCaseAll(int index)
        {
            ICartesian[] moments = _results.MomentsInElementNodes(index, _numEvalPoints);

            // Moment vector lengths are never negative, so this diagram lies on one side of the
            // element.
            return moments.Select(m => ((EmuVector)m).Length).ToArray();
        }

        /// <summary>
        /// Divides each value by max and multiplies by scale. For example, values 4 and -2 with max
        /// 8 and scale 2 become 1 and -0.5.
        /// </summary>
        private void NormalizeValues(double[] values, double max, double scale)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // A zero maximum sets every value to zero instead of dividing by zero.
                if (max == 0)
                {
                    values[i] *= 0;
                    continue;
                }

                values[i] /= max;
                values[i] *= scale;
            }
        }
        #endregion
    }
}
