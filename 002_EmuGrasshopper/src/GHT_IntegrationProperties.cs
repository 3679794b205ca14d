/*
 * Grasshopper wrapper around an IntegrationProperties instance. Mass, TimeStep, Damping and
 * EquilibriumThreshold read and write that inner object directly. IterationsPerUpdate and
 * IntegrationTechnique live only on the wrapper. ToEmuIntegration passes the technique and the
 * inner properties to IntegratorFactory to build an integrator.
 */
using Emu.Structural.Relax.Integration;

namespace Emu.Grasshopper
{
	public class GHT_IntegrationProperties : SimpleGooImplementation
	{
		IntegrationProperties _innerProp;

		public GHT_IntegrationProperties()
		{
			_innerProp = new IntegrationProperties();
		}

		public double Mass
		{
			get { return _innerProp.Mass; }
			set { _innerProp.Mass = value; }
		}

		public double TimeStep
		{
			// TimeStep is stored as the inner object's TimeStepTrans.
			get { return _innerProp.TimeStepTrans; }
			set { _innerProp.TimeStepTrans = value; }
		}

		public double Damping
		{
			get { return _innerProp.Damping; }
			set { _innerProp.Damping = value; }
		}

		public double EquilibriumThreshold
		{
			get { return _innerProp.EquilibriumThreshold; }
			set { _innerProp.EquilibriumThreshold = value; }
		}

		/// <summary>
		/// This value is not passed to IntegratorFactory; GH_DrSolveLive uses it as its loop count
		/// per recompute.
		/// </summary>
		public int IterationsPerUpdate { get; set; }


		public IntegrationTechnique IntegrationTechnique { get; set; }

		public IIntegrator ToEmuIntegration()
		{
			return IntegratorFactory.CreateIntegrator(IntegrationTechnique, _innerProp);
		}

		public override string ToString()
		{
			if (_innerProp != null)
				return _innerProp.ToString();
			else
				return base.ToString();
		}
	}
}
