/*
 * Each Solve call builds a new MatrixModel from the stored Model and takes every global index from
 * its dof numbering, so stiffness, loads and supports all address the same rows. The free dofs are
 * copied into a smaller system and solved, and the result is scattered back into the full
 * displacement vector, which then also yields the reactions.
 */
using Emu.Mathematics;
using Emu.Structural.Data;
using Emu.Structural.Elements;
using Emu.Structural.Solvers;
using Emu.Structural.Support;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// Linear static solver: assembles K from the element stiffness matrices, solves K * a = f for
    /// the dofs the nodal supports leave free and takes the reactions Q = K * a - f at the fixed ones.
    /// </summary>
    public class MatrixStiffnessSolver : ISolver
    {
        Model _model;

        public MatrixStiffnessSolver(Model model)
        {
            _model = model;
        }

        public IFeResults Solve()
        {
            MatrixModel matrixModel = new MatrixModel(_model);
            int count = matrixModel.NumberOfDofs;

            IFeMatrix K = MatrixFactory.CreateDefaultMatrix(count, count);
            foreach (MatrixElement element in matrixModel.Elements)
            {
                IFeMatrix Ke = element.GetElementStiffnessMatrix(matrixModel.ElementFactory);
                // Row i of Ke belongs to global dof dofs[i]; where elements share a node, their
                // terms add into the same entries of K.
                int[] dofs = element.DegreesOfFreedom.Select(d => d.Index).ToArray();
                for (int i = 0; i < dofs.Length; i++)
                    for (int j = 0; j < dofs.Length; j++)
                        K[dofs[i], dofs[j]] += Ke[i, j];
            }

            IFeMatrix f = MatrixFactory.CreateDefaultMatrix(count, 1);
            foreach (ForceVector force in _model.Forces)
            {
                // Forces at the same node add up through +=, one component for each dof that the
                // node has.
                foreach (FeDof dof in matrixModel.GetNode(force.IndexInModel).DegreesOfFreedom)
                    f[dof.Index, 0] += force.GetVectorComponent(dof.DofType);
            }

            HashSet<int> fixedDofs = new HashSet<int>();
            // The dof type's integer value indexes Constraints, and the set counts a dof fixed by
            // two supports only once.
            foreach (NodalSupport support in matrixModel.Support)
                foreach (FeDof dof in matrixModel.GetNode(support.IndexInModel).DegreesOfFreedom)
                    if (support.Constraints[(int)dof.DofType])
                        fixedDofs.Add(dof.Index);
            // Free dofs stay in ascending order, so reduced row i is global dof free[i]: with 6
            // dofs and dofs 0, 1 and 4 fixed, free is {2, 3, 5}.
            int[] free = Enumerable.Range(0, count).Where(i => !fixedDofs.Contains(i)).ToArray();

            IFeMatrix Kff = MatrixFactory.CreateDefaultMatrix(free.Length, free.Length);
            IFeMatrix ff = MatrixFactory.CreateDefaultMatrix(free.Length, 1);
            for (int i = 0; i < free.Length; i++)
            {
                ff[i, 0] = f[free[i], 0];
                for (int j = 0; j < free.Length; j++)
                    Kff[i, j] = K[free[i], free[j]];
            }
            IFeMatrix af = LinearSolverFactory.CreateDefaultLinearSolver().Solve(Kff, ff);

            // Fixed dofs keep a zero displacement; free dofs get no reaction.
            IFeMatrix a = MatrixFactory.CreateDefaultMatrix(count, 1);
            for (int i = 0; i < free.Length; i++)
                a[free[i], 0] = af[i, 0];
            // At a fixed row this gives the support force that balances the element forces and any
            // load there; free rows are cleared next because they only hold the linear solver's
            // residual.
            IFeMatrix Q = K.Multiply(a).SubtractCreate(f);
            for (int i = 0; i < free.Length; i++)
                Q[free[i], 0] = 0;

            return new MatrixStiffnessResults(matrixModel, a, Q);
        }
    }
}
