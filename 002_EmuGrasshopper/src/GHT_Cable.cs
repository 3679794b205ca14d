/*
 * Wraps a list of Rhino lines as cable input and mirrors it into model cables, one cable per line.
 * AddLines stores a copy of the lines. ToEmuElement then looks up the material and section in the
 * given model. It either updates the cached cables in place or, when the line count no longer
 * matches, removes them from the model and creates new ones through the element factory.
 * CountElements reports how many cables are cached, and Clear forgets them.
 */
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
    /// Represents a cable in Grasshopper.
    /// Keeps an inner list same number of Emu.Cable
    /// as there are elements in tempLines if possible.
    /// </summary>
    public class GHT_Cable : GHT_Element
    {
        /// <summary>
        /// Cables created in the model, kept so later calls can update them instead of adding
        /// duplicates; index i corresponds to line i of _tempLines.
        /// </summary>
        private List<Cable> _innerCables;
        private List<Line> _tempLines;

        /// <inheritdoc />
        public GHT_Cable()
        {
            _innerCables = new List<Cable>();
        }
        
        /// <summary>
        /// A cable of one line, from start to end.
        /// </summary>
        public GHT_Cable(Point3d start,Point3d end,GHT_XSection crossSection,GHT_Material material) : this()
        {
            AddLines(new List<Line> { new Line(start, end) });
            CrossSection = crossSection;
            Material = material;
        }
        
        /// <summary>
        /// Adds lines to inner collection.
        /// </summary>
        /// <param name="lines"></param>
        public void AddLines(List<Line> lines)
        {
            // A new list is built on each call, so later changes to the caller's list do not reach
            // this cable.
            _tempLines = new List<Line>();
            foreach (var l in lines)
            {
                _tempLines.Add(l);
            }
        }
        
        /// <inheritdoc />
        public override void ToEmuElement(GHT_Model model)
        {
            IMaterial emuMat = FindMaterialInModel(model);
            XSection emuXSection = FindXSecInModel(model);

            // Any change in count rebuilds all cables. With 3 cached cables and 4 lines, the 3 are
            // removed from the model and 4 new ones are created below. With 3 and 3, each cable is
            // updated in place.
            if (_tempLines.Count != _innerCables.Count)
            {
                //Remove all elements in cable
                foreach (Cable innerCable in _innerCables)
                    model.Model.Elements.Remove(innerCable);

                _innerCables.Clear();
            }

            for (var index = 0; index < _tempLines.Count; index++)
            { 
                if (index < _innerCables.Count)
                {
                    var innerCable = _innerCables[index];
                    innerCable.Material = emuMat;
                    innerCable.CrossSection = emuXSection;
                    innerCable.StartPoint = _tempLines[index].From.ToEmuPoint();
                    innerCable.EndPoint = _tempLines[index].To.ToEmuPoint();
                }
                else
                {
                    var start = new GHT_Node(_tempLines[index].From);
                    var end = new GHT_Node(_tempLines[index].To);
                    // New endpoints are built as nodes from the line ends; the group is set just
                    // after, for both branches.
                    _innerCables.Add(model.Model.ElementFactory.CreateCable(start.ToEmuNode(), end.ToEmuNode(), emuMat, emuXSection));
                }
                _innerCables[index].Group = Group;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return FormStringRepresentation(this,"Cable",_tempLines.Count);
        }

        /// <inheritdoc />
        public override void Clear()
        {
            // Drops only the references held here and leaves the model's elements untouched; the
            // next ToEmuElement then creates new cables.
            _innerCables.Clear();
        }

        /// <inheritdoc />
        public override int CountElements()
        {
            return _innerCables.Count;
        }
    }
}
