/*
 * Maps an IntegrationTechnique value to a new integrator built from the given properties. Any
 * other enum value throws ArgumentOutOfRangeException naming the tech parameter.
 */
using System;
using Emu.Structural.Relax;
using Emu.Structural.Relax.Integration;

namespace Emu.Structural.Relax.Integration
{
    public class IntegratorFactory
    {
        public static IIntegrator CreateIntegrator(IntegrationTechnique tech, IntegrationProperties prop)
        {
            switch (tech)
            {
                case IntegrationTechnique.SymplecticEuler:
                    return new SymplecticEulerIntegration(prop);
                case IntegrationTechnique.RungeKutta:
                    return new RungeKuttaIntegration(prop);
                default:
                    throw new ArgumentOutOfRangeException("tech");
            }
        }
    }
}
