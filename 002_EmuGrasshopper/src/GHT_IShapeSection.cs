/*
 * Describes an I-shaped cross section by six flange and web dimensions. Area, second moments and
 * torsion constant are worked out from those dimensions each time they are read, and the
 * dimensions are turned into a solver section on demand. That solver section is created once
 * through the model's factory and then updated in place on later calls, until Clear drops it.
 */
using System;

using Grasshopper.Kernel;

using Emu.Structural.CrossSection;
using Emu.Structural.Data;

namespace Emu.Grasshopper
{
    public class GHT_IShapeSection : GHT_XSection
    {
        IShape _innerSection;

        public GHT_IShapeSection()
        { }

        #region Section Params
        public int Index { get; set; }
        public double TopWidth { get; set; }
        public double TopThickness { get; set; }
        public double BottomWidth { get; set; }
        public double BottomThickness { get; set; }
        public double WebHeight { get; set; }
        public double WebThickness { get; set; }
        #endregion

        #region XSection Methods
        public double Area
        {
            get
            {
                // Computed from the current dimensions, also once the inner section exists.
                return IShape.CalculateArea(TopWidth, TopThickness, BottomWidth, BottomThickness, WebHeight, WebThickness);
            }
        }

        public double Ix
        {
            get
            {
                return IShape.CalculateIx(TopWidth, TopThickness, BottomWidth, BottomThickness, WebHeight, WebThickness);
            }
        }

        public double Iy
        {
            get
            {
                return IShape.CalculateIy(TopWidth, TopThickness, BottomWidth, BottomThickness, WebHeight, WebThickness);
            }
        }

        public double J
        {
            get
            {
                return IShape.CalculateJ(TopWidth, TopThickness, BottomWidth, BottomThickness, WebHeight, WebThickness);
            }
        }

        /// <summary>
        /// Once the inner section exists, the text comes from it, so it shows the dimensions copied
        /// at the last ToEmuXSection call rather than later edits of the properties.
        /// </summary>
        public override string XSecDescription
        {
            get
            {
                if (_innerSection != null)
                    return _innerSection.ToString();
                else
                    return IShape.Description(TextIndex, TopWidth, TopThickness, BottomWidth, BottomThickness, WebHeight, WebThickness);
            }
        }

        /// <summary>
        /// The first call builds the section with the model's factory, and later calls copy every
        /// current dimension onto that same object and return it. Anyone holding an earlier return
        /// therefore sees the new values; changing TopWidth from 0.25 to 0.3 between calls updates
        /// the existing section instead of making a second one.
        /// </summary>
        public override XSection ToEmuXSection(GHT_Model model)
        {
            if (_innerSection == null)
                _innerSection = model.Model.XSectionFactory.CreateIShapeSection(
                    TextIndex, TopWidth, TopThickness, BottomWidth, BottomThickness, WebHeight, WebThickness);
            else
            {
                _innerSection.TextIndex = TextIndex;
                _innerSection.TopWidth = TopWidth;
                _innerSection.TopThickness = TopThickness;
                _innerSection.BottomWidth = BottomWidth;
                _innerSection.BottomThickness = BottomThickness;
                _innerSection.WebHeight = WebHeight;
                _innerSection.WebThickness = WebThickness;
            }
            
            return _innerSection;
        }

        /// <summary>
        /// Forgets the inner section, so the next ToEmuXSection call creates a fresh one from the
        /// factory of whichever model is passed.
        /// </summary>
        public override void Clear()
        {
            _innerSection = null;
        }
        #endregion
    }
}
