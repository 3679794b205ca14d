/*
 * Builds a prism-like mesh for one element. It places the element's cross-section outline on the
 * start and end planes and joins the two outlines with quadrilateral side faces. When results are
 * given, the planes come from those results, scaled by the amplification factor; otherwise they
 * come from the undeformed element in the model. Static helpers produce circular and rectangular
 * outlines on a plane.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.CrossSection;
using Emu.Structural.Data;
using Emu.Structural.Elements;
using System;

namespace Emu.Visualization
{
    public class ElementMeshBuilder
    {

        private IFeResults _results;
        private Model _originalModel;
        private double _amplificationFactor;

        public ElementMeshBuilder(IFeResults results)
            : this(results, null)
        { }
        public ElementMeshBuilder(IFeResults results, Model model)
           : this(results, model, 1)
        { }
        public ElementMeshBuilder(IFeResults results, Model model, double amplificationFactor)
        {
            _results = results;
            _originalModel = model;
            _amplificationFactor = amplificationFactor;
        }
        public EmuMesh BuldMesh(int elemIndex)
        {
            // Results take precedence over the model. With neither one, an exception is thrown.
            if (_results != null)
            {

                var crossSection = _results.ElementXSection(elemIndex);

                // A missing cross section or missing coordinate systems give null rather than an
                // exception.
                if (crossSection == null)
                    return null;

                var lcs = _results.ElementCoordSystems(elemIndex, this._amplificationFactor);

                if (lcs == null)
                    return null;

                // lcs[0] and lcs[1] serve as the start and end planes.
                return BuildMesh(lcs[0], lcs[1], crossSection);


            }
            else if (_originalModel != null)
            {
                var element = _originalModel.Elements[elemIndex];

                // A model element without a cross section falls through to the final null.
                if (element is IHasXSection)
                {
                    IHasXSection xelement = element as IHasXSection;
                    var elemCoordSys = RelaxResults.GetElementCoordinateSystems(element);
                    var xSection = xelement.CrossSection;

                    return BuildMesh(elemCoordSys[0], elemCoordSys[1], xSection);
                }


            }
            else
            {
                throw new Exception(Text.C53020403f12ea960.C263a5daad2e12e68(804512282, 1896787770));
            }

            return null;

        }
        EmuMesh BuildMesh(EmuPlane startPlane, EmuPlane endPlane, XSection crossSec)
        {

            var verticesStart = crossSec.ComputeGeometricRepresentation(startPlane);
            var verticesEnd = crossSec.ComputeGeometricRepresentation(endPlane);

            return BuildMesh(verticesStart, verticesEnd);

        }
        EmuMesh BuildMesh(EmuPoint[] faceStart, EmuPoint[] faceEnd)
        {
            var mesh = new EmuMesh();

            // Side faces pair the vertices one to one, so both outlines must have the same count.
            if (faceStart.Length != faceEnd.Length)
            {
                throw new Exception(Text.C53020403f12ea960.C263a5daad2e12e68(1950152583, 612234987));
            }

            var nrOfVertices = faceStart.Length;

            int index;
            // Start vertices take indices 0..n-1 and end vertices n..2n-1, so start vertex i lies
            // opposite n+i.
            for (int i = 0; i < faceStart.Length; i++)
            {
                mesh.AddVertexBy3dPt(faceStart[i], i);
                mesh.AddVertexBy3dPt(faceEnd[i], i + nrOfVertices);
            }

            for (int i = 0; i < faceStart.Length; i++)
            {
                // The last quad wraps back to vertex 0; for example, with n = 4, i = 3 gives the
                // face 3, 0, 4, 7. Only side faces are made, so both ends stay open.
                if (i == faceStart.Length - 1)
                    index = 0;
                else
                    index = i + 1;

                mesh.AddFaceByIndices(i, index, nrOfVertices + index, nrOfVertices + i, i);

            }

            return mesh;
        }

        public static EmuPoint[] BuildCircularElementMesh(EmuPlane plane, double radius, int nrOfPts)
        {


            var pts = new EmuPoint[nrOfPts];
            var o = plane.Origin;
            // Points are spaced evenly around the circle. For example, nrOfPts 4 gives the origin
            // plus radius along +X, +Y, -X and -Y in turn. Zero points give an empty array.
            var step = 2 * Math.PI / nrOfPts;

            for (int i = 0; i < nrOfPts; i++)
            {
                var currAng = i * step;
                var pt = new EmuPoint(o);
                pt += ((plane.XAxis * radius) * Math.Cos(currAng));
                pt += ((plane.YAxis * radius) * Math.Sin(currAng));
                pts[i] = pt;
            }

            return pts;
        }
        public static EmuPoint[] BuildRectangularElementMesh(EmuPlane plane, double b, double h)
        {

            //b = width, h = depth
            var p1 = new EmuPoint(plane.Origin);
            var p2 = new EmuPoint(plane.Origin);
            var p3 = new EmuPoint(plane.Origin);
            var p4 = new EmuPoint(plane.Origin);

            // b runs along the plane's X axis and h along its Y axis. The corners go (+,+), (-,+),
            // (-,-), (+,-) around the origin, which is counterclockwise when viewed with X to the
            // right and Y up.
            p1 += (plane.XAxis * (b / 2));
            p1 += (plane.YAxis * (h / 2));

            p2 += (plane.XAxis * -(b / 2));
            p2 += (plane.YAxis * (h / 2));

            p3 += (plane.XAxis * -(b / 2));
            p3 += (plane.YAxis * -(h / 2));

            p4 += (plane.XAxis * (b / 2));
            p4 += (plane.YAxis * -(h / 2));


            return new EmuPoint[] { p1, p2, p3, p4 };
        }
    }
}
