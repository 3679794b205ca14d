/*
 * Wraps a list of Rhino lines as a Grasshopper value that turns into linear bar elements of the
 * structural model. AddLines stores the input lines, and ToEmuElement later resolves the material
 * and cross section, then turns each line into a bar. Bars created on an earlier pass are kept in
 * the object and updated in place when the line count is unchanged. When the count differs, they
 * are all removed from the model and recreated. ToEmuElement and ToString need AddLines to have
 * been called first, either directly or through the point constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Emu.Geometry.Base;

using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Emu.Structural.CrossSection;
using Emu.Structural.Material;
using Emu.Structural.Repositories;
using Emu.Structural.Exceptions;
using Emu.Structural.Elements;

namespace Emu.Grasshopper
{
    public class GHT_Bar : GHT_Element
    {
        /// <summary>
        /// Bars this object created in the model, kept parallel to _tempLines by index so that bar
        /// j always mirrors line j.
        /// </summary>
        List<Bar> _innerBars;

        private List<Rhino.Geometry.Line> _tempLines;

        public GHT_Bar()
        {
            _innerBars = new List<Bar>();
        }

        public GHT_Bar(Point3d start, Point3d end, GHT_XSection crossSection, GHT_Material material) : this()
        {
            AddLines(new List<Line> { new Line(start, end) });
            CrossSection = crossSection;
            Material = material;    
        }

        public void AddLines(List<Rhino.Geometry.Line> lines)
        {
            // Replaces the stored lines rather than appending, so each call discards the lines
            // from the previous one.
            _tempLines = new List<Line>();
            foreach (var line in lines)
            {
                _tempLines.Add(line);
            }
        }

        public override void ToEmuElement(GHT_Model model)
        {
            IMaterial emuMat = FindMaterialInModel(model);
            XSection emuSec = FindXSecInModel(model);
            // In-place updates only work when lines and bars pair up one to one. For example, 3
            // old bars and 4 new lines removes all 3 from the model and creates 4 fresh bars,
            // while 4 and 4 updates each bar and keeps its identity.
            if (_tempLines.Count != _innerBars.Count)
            {
                foreach (var bar in _innerBars)
                {
                    model.Model.Elements.Remove(bar);
                }
                _innerBars.Clear();
            }

            for (int j = 0; j < _tempLines.Count; j++)
            {
                if (j < _innerBars.Count)
                {
                    var bar = _innerBars[j];
                    bar.Material = emuMat;
                    bar.CrossSection = emuSec;
                    bar.Group = Group;
                    bar.StartPoint = _tempLines[j].From.ToEmuPoint();
                    bar.EndPoint = _tempLines[j].To.ToEmuPoint();
                }
                else
                {
                    // Each new bar gets two new nodes built from the line end points.
                    var start = new GHT_Node(_tempLines[j].From);
                    var end = new GHT_Node(_tempLines[j].To);
                    _innerBars.Add(model.Model.ElementFactory.CreateLinearBar(start.ToEmuNode(), end.ToEmuNode(), emuMat, emuSec, Group));
                }
            }
        }
        
        #region object override methods
        public override string ToString()
        {
            // Reports the number of input lines, not created bars, so the count shows even before
            // the model is assembled.
            return FormStringRepresentation(this, "Bar", _tempLines.Count);
        }
        #endregion

        public override void Clear()
        {
            // Only forgets the bar references and leaves the model untouched. GHT_Model.Reset
            // pairs this with a brand new Model.
            _innerBars.Clear();
        }

        public override int CountElements()
        {
            return _innerBars.Count;
        }
    }
}
