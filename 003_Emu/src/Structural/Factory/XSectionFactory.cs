using Emu.Structural.CrossSection;
using Emu.Structural.Repositories;
using CHollowSection = Emu.Structural.CrossSection.CircularHollowSection;

namespace Emu.Structural.Factory
{
    public class XSectionFactory
    {
        private XSectionRepository repository;

        public XSectionFactory(XSectionRepository repo)
        {
            this.repository = repo;
        }

        /// <summary>
        /// Create the circualar XSection geometry
        /// </summary>
        /// <param name="index"></param>
        /// <param name="outerRadius"></param>
        /// <param name="thickness"></param>
        /// <returns></returns>
        public CircularHollowSection CreateCircularXSection(int index, double outerRadius, double thickness)
        {
            CircularHollowSection section = new CircularHollowSection(index, outerRadius, thickness);
            this.repository.Add(section);
            return section;
        }

        /// <summary>
        /// Create a generic XSection from its section properties
        /// </summary>
        /// <param name="index"></param>
        /// <param name="A"></param>
        /// <param name="Ix"></param>
        /// <param name="Iy"></param>
        /// <param name="J"></param>
        /// <returns></returns>
        public GenericSection CreateGenericXSection(int index, double A, double Ix, double Iy, double J)
        {
            GenericSection section = new GenericSection(index, A, Ix, Iy, J);
            this.repository.Add(section);
            return section;
        }

        /// <summary>
        /// Create a symetric solid xSection with a height and width
        /// </summary>
        /// <param name="width">The width of the  cross section</param>
        /// <param name="height">The height of the cross section</param>
        /// <returns></returns>
        public SolidBox CreateSolidBoxSection(int index , double width, double height)
        {
            SolidBox section = new SolidBox(index, width, height);
            this.repository.Add(section);

            return section;
        }

        /// <summary>
        /// Create a symetric solid xSection with a height and width
        /// </summary>
        /// <param name="width">The width of the  cross section</param>
        /// <param name="height">The height of the cross section</param>
        /// <returns></returns>
        public SolidBox CreateSolidBoxSection(int index, double width, double height, string textId)
        {
            SolidBox section = new SolidBox(index, width, height, textId);
            this.repository.Add(section);

            return section;
        }



        public IShape CreateIShapeSection(string textIndex, double topWidth, double topThickness, double bottomWidth, double bottomThickness, double webHeight, double webThickness)
        {
            IShape section = new IShape(textIndex, topWidth, topThickness, bottomWidth, bottomThickness, webHeight, webThickness);
            this.repository.Add(section);

            return section;
        }

        public HollowBox CreateHollowBoxSection(int index, double width, double height, double thickness)
        {
            HollowBox section = new HollowBox(index, width, height, thickness);
            this.repository.Add(section);

            return section;
        }

        public XSection CreateDefaultXSection()
        {
            // The default section is created once, with index -1, and is then stored on the
            // repository and reused.
            if (this.repository.DefaultXSection == null)
            {
                this.repository.DefaultXSection = this.CreateCircularXSection(-1, 50e-3, 50e-3);
            }

            return this.repository.DefaultXSection;
        }

    }
}
