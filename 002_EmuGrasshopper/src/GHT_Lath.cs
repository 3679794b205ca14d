using System.Collections.Generic;
using Emu.Structural.Elements;
using Emu.Structural.Material;
using Rhino.Geometry;
using Emu.Structural.CrossSection;
using System.Linq;
using Emu.Structural;

namespace Emu.Grasshopper
{
    /// <summary>
    /// Represents a Lath in Grasshopper.
    /// Keeps an inner list same number of Emu.Lath
    /// as there are elements in tempLines if possible.
    /// </summary>
    public class GHT_Lath : GHT_Element
    {
        private List<Lath> _innerLaths;
        private List<Line> _tempLines;

        public void AddLines(List<Line> lines)
        {
            _tempLines = new List<Line>();
            foreach (var l in lines)
            {
                _tempLines.Add(l);
            }
        }

        /// <inheritdoc />
        public GHT_Lath()
        {
            _innerLaths = new List<Lath>();
        }

        /// <inheritdoc />
        public override void ToEmuElement(GHT_Model model)
        {
            IMaterial emuMat = FindMaterialInModel(model);
            XSection emuXSection = FindXSecInModel(model);

            // A count mismatch clears all laths, so the loop below creates every lath anew, and
            // flags the model as updated.
            if (_tempLines.Count != _innerLaths.Count)
            {
                //Remove all elements in lath
                foreach (Lath _innerLath in _innerLaths)
                    model.Model.Elements.Remove(_innerLath);

                _innerLaths.Clear();
                //Model has been updated.
                model.HasBeenUpdated = true;
            }

            for (var index = 0; index < _tempLines.Count; index++)
            { 
                if (index < _innerLaths.Count)
                {
                    var innerLath = _innerLaths[index];
                    innerLath.Material = emuMat;
                    innerLath.CrossSection = emuXSection;
                    innerLath.Group = Group;
                    //Update node position
                    innerLath.StartPoint = _tempLines[index].From.ToEmuPoint();
                    innerLath.EndPoint = _tempLines[index].To.ToEmuPoint();
                }
                else
                {
                    var start = new GHT_Node(_tempLines[index].From);
                    var end = new GHT_Node(_tempLines[index].To);
                    // The group is passed at creation; according to the component description,
                    // laths only transfer moments within the same group.
                    _innerLaths.Add(model.Model.ElementFactory.CreateLath(start.ToEmuNode(), end.ToEmuNode(), emuMat, emuXSection,this.Group));
                }
            }
        }

        /// <inheritdoc />
        public override void Clear()
        {
            _innerLaths.Clear();
        }

        public void ClearTempLines()
        {
            // The null check lets this run before AddLines has ever been called.
            _tempLines?.Clear();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return FormStringRepresentation(this, "Lath", _tempLines.Count);
        }

        /// <inheritdoc />
        public override int CountElements()
        {
            return _innerLaths.Count;
        }
    }
}
