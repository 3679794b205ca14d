/*
 * A beam element whose end nodes are cylindrical nodes carrying one rotational degree-of-freedom
 * set per group. SetTopology adds a rotational DOF for this lath's Group at both ends.
 * ApplyMomentsToNodes later adds end moments into that same group's DOF, so laths of different
 * groups that meet at a node keep separate rotations.
 */
using Emu.Structural.Elements;
using Emu.Geometry.Structs;

namespace Emu.Structural.Relax.Elements
{
    public class RelaxLath : RelaxBeam
    {
        // ########################  CLASS 

        private Lath _innerLath;
        public RelaxLath(Beam beam)
            : base(beam)
        {
            _innerLath = beam as Lath;
        }

        protected override void ApplyMomentsToNodes(double[] _nM1, double[] _nM2)
        {
            // These casts throw InvalidCastException if an end node is not a RelaxNodeCylindrical.
            // SetTopology makes the same assumption.
            RelaxNodeCylindrical stN = (RelaxNodeCylindrical)Nodes[0];
            RelaxNodeCylindrical enN = (RelaxNodeCylindrical)Nodes[1];

            RotationalDofs stIndDofs = stN.GetRotDofFromIndex(Group);
            RotationalDofs enIndDofs = enN.GetRotDofFromIndex(Group);

            // Only the first three entries of each array are used, as x, y and z. The start node
            // receives nM1 and the end node receives nM2.
            stIndDofs.InternalMoment += new EmuVector(_nM1[0], _nM1[1], _nM1[2]);
            enIndDofs.InternalMoment = enIndDofs.InternalMoment + new EmuVector(_nM2[0], _nM2[1], _nM2[2]);


        }


        public override void SetTopology(System.Collections.Generic.Dictionary<int, RelaxNode> allNodesInModel, System.Collections.Generic.Dictionary<int, RelaxElement> allElementsInModel)
        {
            int iStart = _innerLath.Start.Index;
            int iEnd = _innerLath.End.Index;

            Set1DTopology(allNodesInModel, iStart, iEnd);

            RelaxNodeCylindrical stNode = (RelaxNodeCylindrical)Nodes[0];
            RelaxNodeCylindrical enNode = (RelaxNodeCylindrical)Nodes[1];

            // The DOF must exist before any moment is applied, since ApplyMomentsToNodes looks it
            // up by this same Group.
            stNode.AddRotationDof(Group);
            enNode.AddRotationDof(Group);
        }
    }
}
