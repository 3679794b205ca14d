/*
 * Passes the solve to MathNetMatrix.Solve and accepts only a MathNetMatrix K; any other type,
 * including null, raises NotImplementedException.
 */
using Emu.Mathematics.Matrix;
using System;

namespace Emu.Mathematics
{
    public class MathNetLinearSolver : LinearSolver
    {
        public override IFeMatrix Solve(IFeMatrix K, IFeMatrix a)
        {
            if (!(K is MathNetMatrix mnmatK)) throw new NotImplementedException("BuilderBug: MathNetMatrix type expected for IFeMatrix K");
            return mnmatK.Solve(a);
        }
    }
}
