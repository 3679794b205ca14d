/*
 * Acts as the shared base for finite-element result sets. It caches beam results per station,
 * keyed by element index, and leaves each solver-specific query to subclasses.
 * GetBeamResultsForBeam is the one path into that cache, and the moment and force accessors read
 * through it. Subclasses refill the cache from RecomputeElementForces, which must leave an entry
 * for the requested index. The model passed at construction is what the element lookups index
 * into.
 */
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.Data
{
	public abstract class FeResults : IFeResults
	{
		/// <summary>
		/// Null when the object is built without a model. MomentsInElementNodes and ElementXSection
		/// dereference it, so both need a model.
		/// </summary>
		protected Model _innerModel;
		/// <summary>
		/// Maps element index to its station results. A list's Count is taken as the number of
		/// stations it was computed for.
		/// </summary>
		protected Dictionary<int, List<BeamResult>> _elementResults;

		public FeResults() : this(null)
		{
		}

		public FeResults(IHasInnerModel model)
		{
			_innerModel = model != null ? model.InnerModel : null;
			this._elementResults = new Dictionary<int, List<BeamResult>>();
		}

		/// <summary>
		/// Recomputes when the index is absent or the cached list has a different length, so asking
		/// for 5 stations after 2 were cached triggers a recompute. Either way it then reads the
		/// dictionary directly, so RecomputeElementForces must store a list under index or a
		/// KeyNotFoundException follows.
		/// </summary>
		public List<BeamResult> GetBeamResultsForBeam(int index, int stations)
		{
			if (_elementResults.ContainsKey(index))
			{
				if (_elementResults[index].Count != stations)
				{
					RecomputeElementForces(index, stations);
				}
				return _elementResults[index];
			}
			else
			{
				RecomputeElementForces(index, stations);
				return _elementResults[index];
			}
		}

		/// <summary>
		/// Replaces any existing entry and keeps the caller's list object, so later changes to that
		/// list show up in the cache.
		/// </summary>
		public void SetBeamResults(int index, List<BeamResult> beamResults)
		{
			if (_elementResults.ContainsKey(index))
			{
				_elementResults[index] = beamResults;
			}
			else
			{
				_elementResults.Add(index, beamResults);
			}
		}

		public abstract void RecomputeElementForces(int i, int numStations);

		public abstract double MaxNodeDisplacement();

		public abstract ICartesian NodeDisplacement(INode node);

		public abstract ICartesian NodeDisplacement(int index);

		public abstract ICartesian TranslationalAccelerationInNode(int index);

		public abstract ICartesian TranslationalVelocitynNode(int index);

		public abstract double TranslationalMassInNode(int index);

		public abstract ICartesian DisplacedNode(int index);

		public abstract ICartesian DisplacedNode(int index, double amplification);

		public abstract ICartesian ForceInNode(int index);

		public abstract ICartesian MomentInNode(int index);

		public abstract EmuPlane NodeCoordinateSystem(int index);

		public abstract ICartesian NodeReactionForce(int index);

		public abstract double NodeReactionForce(int index, Emu.Structural.MatrixStiffness.DofType dof);

		public ICartesian[] MomentsInElementNodes(int index)
		{
			return MomentsInElementNodes(index, 2);
		}

		/// <summary>
		/// Returns null when the element at that position is not an Element1D. Otherwise each
		/// station gives a vector of (My, Mz, T), so the two-station default yields two vectors.
		/// </summary>
		public ICartesian[] MomentsInElementNodes(int index, int numStations)
		{
			if (!(Enumerable.ElementAt<IElement>(_innerModel.Elements, index) is Element1D)) return null;
			var beamResultsForElement = GetBeamResultsForBeam(index, numStations);

			var ret = new ICartesian[beamResultsForElement.Count];
			int i = 0;
			foreach (var beamResult in beamResultsForElement)
			{
				ret[i] = new EmuVector(beamResult.My, beamResult.Mz, beamResult.T);
				i++;
			}

			return ret;
		}

		public ICartesian[] ForceInElementNodes(int index)
		{
			return ForceInElementNodes(index, 2);
		}

		/// <summary>
		/// Unlike the moment version, this does no element-type check. Each station puts Vz in the
		/// first component, Vy in the second, and 0 in the third.
		/// </summary>
		public ICartesian[] ForceInElementNodes(int index, int numStations)
		{
			var beamResultsForElement = GetBeamResultsForBeam(index, numStations);
			var ret = new ICartesian[beamResultsForElement.Count];
			for (int i = 0; i < beamResultsForElement.Count; i++)
			{
				var item = beamResultsForElement[i];
				ret[i] = new EmuVector(item.Vz, item.Vy, 0);
			}

			return ret;
		}

		public abstract ICartesian[] StressesInElementNodes(int index, int numStations);

		public abstract ICartesian[] StressesInElementNodes(int index);

		public abstract ICartesian[] ShearForceInElementNodes(int index);

		public EmuPlane[] ElementCoordSystems(int index)
		{
			return ElementCoordSystems(index, 1);
		}

		public abstract EmuPlane[] ElementCoordSystems(int index, double amplificaition);

		/// <summary>
		/// Elements without a cross section get a newly built circular hollow section on each call,
		/// rather than one looked up in the model.
		/// </summary>
		public XSection ElementXSection(int index)
		{
			var element = _innerModel.Elements.GetItem(index);
			if (element is IHasXSection)
			{
				return ((IHasXSection)element).CrossSection;
			}
			else
			{
				//default
				return new CircularHollowSection(-1, 0.025, 0.01);
			}
		}

		public abstract int[] LinearElementEndIndex(int index);

		public bool IsLinearElement(object o)
		{
			// Checks by reflection whether the runtime type implements any constructed form of
			// ILineElement<>. A null argument throws.
			return o.GetType().GetInterfaces().Where(a => a.IsGenericType).Any(a => a.GetGenericTypeDefinition() == typeof(ILineElement<>));
		}

		/// <summary>
		/// Scales the rotation first, so amplification 10 turns a Z component of 0.01 into 0.1. It
		/// then moves the origin and applies the transformation built from that rotation about the
		/// global X, Y and Z axes.
		/// </summary>
		public EmuPlane UpdateCoord(EmuPlane initialCoord, EmuPoint newOrigin, EmuVector rotation, double amplification)
		{
			EmuVector x = EmuVector.XAxis,
						y = EmuVector.YAxis,
						z = EmuVector.ZAxis;
			rotation = rotation * amplification;

			initialCoord.MoveOriginTo(newOrigin);

			IMatrix<double> m = EmuMath.CalcTransformationMatrix(EmuMath.CalcRotationVector(x,
				y, z, rotation.X, rotation.Y, rotation.Z));
			initialCoord.Transform(m);
			return initialCoord;
		}

		public List<BeamResult> GenerateEmptyFrameResults(int numStations)
		{
			var stations = new List<BeamResult>();
			for (int i = 0; i < numStations; i++)
			{
				stations.Add(new BeamResult());
			}
			return stations;
		}

		public abstract double NormalMagnitude(int index);

		public double OutOfBalanceForce { get; set; }

		public double OutOfBalanceMoment { get; set; }
	}

	public class FdNodeResult
	{
		private IFeMatrix _updatedCoordinate;

		public FdNodeResult()
		{
		}

		public void SetNewPosMatrix(IFeMatrix coord)
		{
			_updatedCoordinate = coord;
		}

		public ICartesian NewLocation
		{
			// SetNewPosMatrix must be called first. A new point is built on each read from row 0,
			// columns 0 to 2.
			get { return new EmuPoint(_updatedCoordinate[0, 0], _updatedCoordinate[0, 1], _updatedCoordinate[0, 2]); }
		}
	}

}
