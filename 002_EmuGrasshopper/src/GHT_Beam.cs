/*
 * Holds input lines plus local Y axis vectors and turns them into beam elements of the structural
 * model. ToEmuElement resolves material and section through the base class, then matches line j to
 * beam j. Existing beams are updated in place when the count matches. When it changes, all beams
 * are removed from the model, the model is flagged as updated, and new beams are created. Axis
 * vectors are paired to lines by index; a shorter axis list reuses its last vector, and an empty
 * one yields an unset axis.
 */
using Emu.Geometry.Base;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.Material;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Grasshopper
{
    public class GHT_Beam : GHT_Element
    {
        /// <summary>
        /// One vector per line. Index j past the end takes the last vector through
        /// GH_Beam.GetNextItemInList.
        /// </summary>
        public List<Vector3d> YAxis
        {
            get; set;
        }

        List<Beam> _innerBeams;
        private List<Rhino.Geometry.Line> _tempLines;

        public void AddLines(List<Rhino.Geometry.Line> lines)
        {
            _tempLines = new List<Line>();
             foreach (var line in lines)
            {
                _tempLines.Add(line);
            }
        }

        public GHT_Beam()
        {
            _innerBeams = new List<Beam>();
        }

        public override void ToEmuElement(GHT_Model model)
        {
            IMaterial emuMat = FindMaterialInModel(model);
            XSection emuSec = FindXSecInModel(model);

            // A changed count removes every earlier beam from the model, and HasBeenUpdated tells
            // the model wrapper that its element set changed.
            if (_tempLines.Count != _innerBeams.Count)
            {
                foreach (var inner in _innerBeams)
                {
                    model.Model.Elements.Remove(inner);
                }
                _innerBeams.Clear();
                model.HasBeenUpdated = true;
            }

            for (int j = 0; j < _tempLines.Count; j++)
            {
                if (j < _innerBeams.Count)
                {
                    var beam = _innerBeams[j];
                    beam.Material = emuMat;
                    beam.CrossSection = emuSec;
                    beam.Group = Group;
                    beam.StartPoint = _tempLines[j].From.ToEmuPoint();
                    beam.EndPoint = _tempLines[j].To.ToEmuPoint();

                    // The axis is only replaced on an existing beam when a usable vector exists.
                    // With an empty YAxis the beam keeps its earlier axis.
                    var localAxis = GetLocalYAxis(j);
                    if (localAxis.IsValid)
                    {
                        beam.SetYAxis(GH_Beam.GetNextItemInList(YAxis, j).ToEmuVector(), true);
                    }
                }
                else
                {
                    var start = new GHT_Node(_tempLines[j].From);
                    var end = new GHT_Node(_tempLines[j].To);

                    // For a new beam the axis may be Vector3d.Unset when no vectors were given,
                    // and it is passed on as is.
                    var axis = GetLocalYAxis(j);
                    _innerBeams.Add(model.Model.ElementFactory.CreateBeam(start.ToEmuNode(), end.ToEmuNode(), emuMat, emuSec, Group, axis.ToEmuVector()));
                }
            }
        }

        /// <summary>
        /// Example: with two vectors, index 4 returns the second and index 0 the first. With none,
        /// it returns Vector3d.Unset.
        /// </summary>
        private Vector3d GetLocalYAxis(int i)
        {
            var localAxis = Vector3d.Unset;
            if (YAxis.Count > 0)
            {
                localAxis = GH_Beam.GetNextItemInList(YAxis, i);
            }
            return localAxis;
        }

        public override void Clear()
        {
            _innerBeams.Clear();
        }

        public void ClearTempLines()
        {
            // The null check is needed because _tempLines only exists after AddLines has run.
            if (_tempLines != null) { _tempLines.Clear(); }
        }

        public override string ToString()
        {
            return FormStringRepresentation(this, "Beam", _tempLines.Count);
        }

        public override int CountElements()
        {
            return _innerBeams.Count;
        }
    }
    
}
