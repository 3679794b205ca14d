/*
 * Read interface over an analysis result set, addressed by integer index. At node level it gives
 * displacements, forces, moments, velocities, accelerations, masses, reactions and frames. At
 * element level it gives station values, coordinate systems and cross sections. Vector-like
 * answers come back as ICartesian, so callers read X, Y, Z and Length without knowing the concrete
 * type.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.MatrixStiffness;

namespace Emu.Structural.Data
{
    public interface IFeResults
    {
        /// <summary>
        /// The two out-of-balance values are the only settable properties in this interface.
        /// </summary>
        double OutOfBalanceForce { get; set; }
        double OutOfBalanceMoment { get; set; }

        double MaxNodeDisplacement();

        /// <summary>
        /// The two overloads let callers pass either an INode or its integer index.
        /// </summary>
        ICartesian NodeDisplacement(INode node);

        ICartesian NodeDisplacement(int index);

        ICartesian DisplacedNode(int index);

        /// <summary>
        /// Compared with the one-argument form, this overload adds a double amplification factor.
        /// </summary>
        ICartesian DisplacedNode(int index, double amplification);

        ICartesian ForceInNode(int index);

        ICartesian MomentInNode(int index);

        ICartesian TranslationalAccelerationInNode(int index);

        ICartesian TranslationalVelocitynNode(int index);

        EmuPlane NodeCoordinateSystem(int index);

        double TranslationalMassInNode(int index);

        ICartesian NodeReactionForce(int index);

        /// <summary>
        /// This overload returns a single scalar component chosen by DofType, whereas the previous
        /// one returns all components as ICartesian.
        /// </summary>
        double NodeReactionForce(int index, DofType dof);

        /// <summary>
        /// Element queries that take numStations let the caller choose the station count, while
        /// those without it leave the count to the implementation.
        /// </summary>
        ICartesian[] StressesInElementNodes(int index, int numStations);

        ICartesian[] StressesInElementNodes(int index);

        ICartesian[] MomentsInElementNodes(int index);

        ICartesian[] MomentsInElementNodes(int index, int numStations);

        ICartesian[] ForceInElementNodes(int index);

        ICartesian[] ForceInElementNodes(int index, int numStations);

        ICartesian[] ShearForceInElementNodes(int index);

        EmuPlane[] ElementCoordSystems(int index, double amplificaition);

        EmuPlane[] ElementCoordSystems(int index);

        int[] LinearElementEndIndex(int index);

        /// <summary>
        /// Takes the same numStations count that the element station overloads accept.
        /// </summary>
        void RecomputeElementForces(int i, int numStations);

        double NormalMagnitude(int index);

        XSection ElementXSection(int index);
    }
}
