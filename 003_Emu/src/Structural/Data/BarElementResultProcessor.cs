/*
 * Computes the axial normal force of one bar from the solved global displacement vector. The bar's
 * dof displacements are gathered into a local vector, projected onto the bar axis with direction
 * cosines, and scaled by EA/L.
 */
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Mathematics.Matrix;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Support;
using MathNet.Numerics.Distributions;
using System;
using System.Linq;


namespace Emu.Structural.Data
{
    public class BarElementResultProcessor : ElementResultProcessor
    {
        MatrixBar _bar;

        public BarElementResultProcessor(MatrixBar bar) 
        {
            _bar = bar;
        }



        public IFeMatrix ComputeResults(IFeMatrix displacements)
        {
            // Holds six entries in the bar's own dof order. The start node's three translations
            // must come before the end node's to line up with the blocks of n.
            IFeMatrix edTilde = MatrixFactory.CreateDefaultMatrix(6, 1);

            int i = 0;
            foreach (FeDof dof in _bar.DegreesOfFreedom)
            {
                edTilde[i, 0] = displacements[dof.Index, 0]; // Ed provides the displacements associated with dofs of the element
                i++;
            }



            // Compute N

            //Find direction cosine for vector between nodes.
            IFeMatrix tempDCos = MatrixFactory.CreateDefaultMatrix(3, 1); // direction cosine

            tempDCos[0, 0] = _bar.End.Location.X - _bar.Start.Location.X;
            tempDCos[1, 0] = _bar.End.Location.Y - _bar.Start.Location.Y;
            tempDCos[2, 0] = _bar.End.Location.Z - _bar.Start.Location.Z;

            IFeMatrix dCos = tempDCos.Transpose();

            // Dividing the end-minus-start vector by the length gives the unit axis direction; for
            // example (3,4,0) over a length of 5 gives (0.6,0.8,0).
            dCos.Multiply(1 / _bar.Length);

            // A 2x6 block matrix: row one projects the start node's translations onto the axis,
            // row two the end node's.
            IFeMatrix n = MatrixUtilities.CreateNestedMatrix(new IFeMatrix[,]
            {
                {dCos, MatrixFactory.CreateDefaultMatrix(dCos.RowCount, dCos.ColumnCount)},
                { MatrixFactory.CreateDefaultMatrix(dCos.RowCount, dCos.ColumnCount), dCos }

            });

            IFeMatrix nWithGrad = MatrixFactory.CreateDefaultMatrix(1, 2);

            nWithGrad[0, 0] = -1;
            nWithGrad[0, 1] = 1;

            nWithGrad.Multiply(_bar.Material.E * _bar.CrossSection.A / _bar.Length);

            // The product (1x2)(2x6)(6x1) gives a 1x1 result, EA/L times the axial elongation.
            // With EA/L = 200 and the end moving 0.05 further along the axis than the start, N =
            // 10, positive for tension.
            return nWithGrad.Multiply(n).Multiply(edTilde);
        }

    }
}
