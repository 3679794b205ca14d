/*
 * Builds the twelve-point outline of an I-section in the XY plane, with the flange and web sizes
 * set independently. The bottom flange, web and top flange rectangles are then picked out by fixed
 * vertex positions in that outline. The raw outline is shifted by a vector derived from its area
 * centroid, and one variant carries it from world XY into a given plane. The overloads that take
 * dimensions rebuild the whole outline on each call before picking their four points.
 */
using Emu.Geometry.Structs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Visualization
{
    public class IShapeMeshBuilder
    {
        public IShapeMeshBuilder()
        {

        }



        public EmuPoint[] BuildWeb(double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
        {
           var vertices = BuildIShapeElementMesh(topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);

            return BuildWeb(vertices);
        }
        public EmuPoint[] BuildWeb(EmuPoint[] vertices)
        {
            // Outline positions 9, 10, 3 and 4 are the web's top-left, bottom-left, bottom-right
            // and top-right corners, so the array needs at least eleven points.
            var pts = new List<EmuPoint>(){
                vertices[9],
                vertices[10],
                vertices[3],
                vertices[4]
            };

            return pts.ToArray();
        }

        public EmuPoint[] BuildBottomFlange(EmuPoint[] vertices)
        {
            // Positions 0, 1, 2 and 11 bound the bottom flange. Position 11 is its upper-left
            // corner, at height bottomThickness.
            var pts = new List<EmuPoint>(){
                vertices[0], vertices[1], vertices[2], vertices[11]
            };

            return pts.ToArray();
        }

        public EmuPoint[] BuildBottomFlange(double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
        {
            var vertices = BuildIShapeElementMesh(topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);

            return BuildBottomFlange(vertices);
        }

        public EmuPoint[] BuildTopFlange(EmuPoint[] vertices)
        {
            // Positions 7, 8, 5 and 6 are the top flange's upper-left, lower-left, lower-right and
            // upper-right corners.
            var pts = new List<EmuPoint>(){
                vertices[7],
                vertices[8],
                vertices[5],
                vertices[6]
            };

            return pts.ToArray();
        }
        public EmuPoint[] BuildTopFlange(double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
        {
            var vertices = BuildIShapeElementMesh(topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);

            return BuildTopFlange(vertices);
        }
        public EmuPoint[] BuildIShapeElementMesh(double topWidth, double topThickness, double bottomWidth,
                                                 double bottomThickness, double webHeight,
                                                 double webThickness)
        {

            var vertices = new List<EmuPoint>();

            // The web is centred on the bottom flange's mid-width, and the top flange is centred
            // on the web. For example, bottomWidth 200, topWidth 100 and webThickness 10 give
            // deltaBottom 95 and deltaTop 45, a web from x 95 to 105 and a top flange from 50 to
            // 150.
            var deltaBottom = (bottomWidth - webThickness) / 2;
            var deltaTop = (topWidth - webThickness) / 2;

            // The outline runs counterclockwise from the bottom-left corner, up the right side and
            // back down the left. The last x works out to zero, so point 11 is (0,
            // bottomThickness) and the outline closes on point 0.
            vertices.Add(new EmuPoint(0, 0, 0));
            vertices.Add(new EmuPoint(bottomWidth, 0, 0));

            vertices.Add(new EmuPoint(bottomWidth, bottomThickness, 0));
            vertices.Add(new EmuPoint(bottomWidth - deltaBottom, bottomThickness, 0));

            vertices.Add(new EmuPoint(bottomWidth - deltaBottom, bottomThickness + webHeight, 0));
            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop, bottomThickness + webHeight, 0));

            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop, bottomThickness + webHeight + topThickness, 0));
            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop - topWidth, bottomThickness + webHeight + topThickness, 0));

            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop - topWidth, bottomThickness + webHeight, 0));
            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop - topWidth + deltaTop, bottomThickness + webHeight, 0));

            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop - topWidth + deltaTop, bottomThickness, 0));
            vertices.Add(new EmuPoint(bottomWidth - deltaBottom + deltaTop - topWidth + deltaTop - deltaBottom, bottomThickness, 0));

            var centroid = Geometry.GeometryUtilities.AreaCentroid(vertices).ToVector();
            centroid.Reverse();

            // Every vertex moves by the same vector, so the shape and the vertex order that the
            // Build pickers rely on stay unchanged.
            for (int i = 0; i < vertices.Count; i++)
            {
                vertices[i] += centroid;
            }


            return vertices.ToArray();
        }
        public EmuPoint[] BuildIShapeElementMesh(EmuPlane plane, double topWidth, double topThickness, double bottomWidth,
                                                 double bottomThickness, double webHeight,
                                                 double webThickness)
        {

            var pts = BuildIShapeElementMesh(topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
            // The outline is built in world XY and then carried into the given plane by one
            // transform applied to all points.
            var tranform = Geometry.Transform.PlaneToPlane(EmuPlane.WorldXY, plane);
            return Geometry.Transform.TransformPointCollection(pts.ToList(), tranform).ToArray();

        }

    }
}
