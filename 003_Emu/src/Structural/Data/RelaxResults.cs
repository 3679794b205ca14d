/*
 * Answers FeResults queries from a relaxation model's current node and element state: positions,
 * displacements, forces, moments, reactions, stresses and element end frames. Nodes and elements
 * are looked up by index in NodeDict and ElemDict, and ghost elements give null or -1. Moments
 * along a beam come two ways. The relax style reads RelaxBeam end moments and
 * CalcMomentAtParameter. The matrix style packs end displacements and support-masked rotations
 * into a 12-row vector and passes it, with Q, to BernoulliBeamStiffnessMatrixBuilder.beam3s for
 * the inner model's Beam. The matrix style then overwrites the moment fields with relax-style
 * values. RecomputeElementForces stores those station results through SetBeamResults.
 */
using Emu.Data;
using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Analytical;
using Emu.Structural.CrossSection;
using Emu.Structural.Elements;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Relax;
using Emu.Structural.Relax.Elements;
using Emu.Structural.Support;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Emu.Structural.Data
{
  public class RelaxResults : FeResults
  {
    /// <summary>
    /// Kept with its RelaxModel type so that NodeDict, ElemDict and InnerModel can be reached
    /// without casting.
    /// </summary>
    private RelaxModel m_model;

    public RelaxResults(RelaxModel model)
      : base(model)
    {
      this.m_model = model;
    }

    public override ICartesian DisplacedNode(int index)
    {
      return this.m_model.NodeDict[index].CurrentPosition;
    }

    public override ICartesian DisplacedNode(int index, double amplification)
    {
      var displacedPt = (EmuPoint)DisplacedNode(index);
      var initalPt = m_model.NodeDict[index].InitialPosition;
      var displacement = displacedPt - initalPt;

      // The displacement is scaled about the initial position. For example, initial (0,0,0),
      // current (0,0,−0.01) and amplification 100 give (0,0,−1).
      return initalPt + displacement * amplification;
    }

    public override int[] LinearElementEndIndex(int index)
    {
      var element = m_model.ElemDict[index];

      // Only 1D elements have two end nodes to report; other elements give null.
      if (element is Relax1D)
      {
        return new int[] { element.Nodes[0].Index, element.Nodes[1].Index };
      }

      return null;
    }

    public override ICartesian MomentInNode(int index)
    {
      var node6Dof = m_model.NodeDict[index] as RelaxNode6Dof;
      // A node without rotational freedom carries no moment, so a zero vector is returned.
      if (node6Dof == null)
      {
        return new EmuVector(0, 0, 0);
      }

      return node6Dof.RotDof.InternalMoment;
    }

    public override ICartesian ForceInNode(int index)
    {
      return m_model.NodeDict[index].InternalForce;
    }

    public override double NormalMagnitude(int index)
    {
      var element = m_model.ElemDict[index];
      // -1 marks both ghost elements and elements that are not 1D, since neither has a normal
      // force.
      if (element.IsGhost)
      {
        return -1.0;
      }

      var relaxBeam = element as Relax1D;

      if (relaxBeam != null)
      {
        return relaxBeam.NormalForce;
      }

      return -1.0;
    }

    public override ICartesian TranslationalAccelerationInNode(int index)
    {
      return m_model.NodeDict[index].AccelerationTranslational;
    }

    public override ICartesian TranslationalVelocitynNode(int index)
    {
      return m_model.NodeDict[index].VelocityTranslational;
    }

    public override double TranslationalMassInNode(int index)
    {
      // The node must be a RelaxNode3Dof; any other node type makes the cast throw
      // InvalidCastException.
      return ((RelaxNode3Dof)m_model.NodeDict[index]).MassFictTrans;
    }

    public override EmuPlane[] ElementCoordSystems(int index, double amplification)
    {
      var elem = m_model.ElemDict[index];
      if (elem.IsGhost)
      {
        return null;
      }

      return GetElementCoordinateSystems(elem, amplification);
    }

    /// <summary>
    /// Beams start from their inner beam's end frames, plus the rotation between each inner frame
    /// and the beam's own frame. Other 1D elements get default frames along the current line, and
    /// their diffs entries are left at the array default. Both frames, with the amplified end
    /// points, then go to UpdateCoord.
    /// </summary>
    public EmuPlane[] GetElementCoordinateSystems(RelaxElement elem, double amplification)
    {
      EmuPlane[] coords = new EmuPlane[2];
      EmuVector[] diffs = new EmuVector[2];

      var element1D = elem as Relax1D;
      if (element1D == null)
      {
        return null;
      }

      if (elem is RelaxBeam)
      {
        var beam = elem as RelaxBeam;
        coords[0] = beam.InnerBeam.CoordStart;
        coords[1] = beam.InnerBeam.CoordEnd;

        diffs[0] = this.PlaneAngleDiff(beam.InnerBeam.CoordStart, beam.CoordinateSystem1);
        diffs[1] = this.PlaneAngleDiff(beam.InnerBeam.CoordEnd, beam.CoordinateSystem2);
      }
      else
      {
        coords[0] = Element1D.CreateDefualtCoords(element1D.Nodes[0].CurrentPosition, element1D.CurrentLineVector);
        coords[1] = Element1D.CreateDefualtCoords(element1D.Nodes[1].CurrentPosition, element1D.CurrentLineVector); ;
      }

      var start = (EmuPoint)this.DisplacedNode(elem.Nodes[0].Index, amplification);
      var end = (EmuPoint)this.DisplacedNode(elem.Nodes[1].Index, amplification);

      return new EmuPlane[]{
                this.UpdateCoord(coords[0], start, diffs[0], amplification),
                this.UpdateCoord(coords[1], end, diffs[1], amplification)
            };
    }

    public EmuVector PlaneAngleDiff(EmuPlane p1, EmuPlane p2)
    {
      // Builds the transform that maps p2 onto p1 and reads that transform's rotation back as
      // three angles.
      var xForm1 = Transform.PlaneToPlane(p2, p1);
      var res = DecomposeXformRotation(xForm1);
      return new EmuVector(res);
    }

    public double[] DecomposeXformRotation(Transform arrXform)
    {
      var R = arrXform;
      var euler = new double[3];
      // The X and Z angles come from atan2 and the Y angle from asin of R[2,0]. The identity gives
      // (0,0,0). A 90° turn about Z, with R[1,0]=1 and R[0,0]=0, gives Z=π/2. If rounding pushes
      // |R[2,0]| past 1, Asin returns NaN.
      euler[0] = System.Math.Atan2(-R[2, 1], R[2, 2]);
      euler[1] = System.Math.Asin(R[2, 0]);
      euler[2] = System.Math.Atan2(R[1, 0], R[0, 0]);

      return euler;
    }

    public ICartesian NodeRotation(int index)
    {
      return null;
    }

    public static EmuPlane[] GetElementCoordinateSystems(IElement elem)
    {
      EmuPlane[] coords = new EmuPlane[2];

      // Elements that are not Element1D leave both entries unassigned.
      var element1D = elem as Element1D;
      if (element1D != null)
      {
        coords[0] = element1D.CoordStart;
        coords[1] = element1D.CoordEnd;
      }

      return coords;
    }

    public override EmuPlane NodeCoordinateSystem(int index)
    {
      // The check is on the exact type, so a subclass of RelaxNode6Dof also gets EmuPlane.Unset.
      if (this.m_model.NodeDict[index].GetType() == typeof(RelaxNode6Dof))
        return ((RelaxNode6Dof)this.m_model.NodeDict[index]).CurrentCS;

      return EmuPlane.Unset;
    }

    public static ICartesian CalculateStresses(ICartesian moments, XSection sec, double normForce)
    {
      // Bending stress about each axis uses half the depth or width as the distance to the extreme
      // fibre. The third component is a fixed -1.
      var sigX = StructualUtilities.ComputeBendingStess(moments.X, sec.Ix, sec.MaximumDepth / 2.0);
      var sigY = StructualUtilities.ComputeBendingStess(moments.Y, sec.Iy, sec.MaximumWidth / 2.0);
      return new EmuVector(sigX, sigY, -1);
    }

    public override ICartesian[] StressesInElementNodes(int index)
    {
      //Get the element
      var element = m_model.ElemDict[index];
      //Check to see if it is ghost element
      if (element.IsGhost)
      {
        return null;
      }

      //Otherwise..
      var results = new ICartesian[2];
      // Only beams carry end moments; other elements get zero vectors at both ends.
      if (element is RelaxBeam)
      {
        var beam = element as RelaxBeam;
        var sec = beam.CrossSection;
        results[0] = CalculateStresses(beam.Moment1, sec, beam.NormalForce);
        results[1] = CalculateStresses(beam.Moment2, sec, beam.NormalForce);
      }
      else
      {
        results[0] = new EmuVector();
        results[1] = new EmuVector();
      }

      return results;
    }

    /// <summary>
    /// Stations come from the relax-style moments, so there are at least 2; ghost elements give
    /// null and elements that are not beams give zero vectors.
    /// </summary>
    public override ICartesian[] StressesInElementNodes(int index, int numStations)
    {
      var moments = MomentsInElementNodeRelaxStyle(index, numStations);
      var beam = m_model.ElemDict[index] as RelaxBeam;
      if (moments == null || beam == null)
      {
        return moments;
      }

      // Each station's moment vector becomes a stress vector using the beam's section.
      return moments.Select(m => CalculateStresses(m, beam.CrossSection, beam.NormalForce)).ToArray();
    }

    /// <summary>
    /// The shear of a beam is read from its start end for both ends; ghost elements give null and
    /// elements that are not beams give zero vectors.
    /// </summary>
    public override ICartesian[] ShearForceInElementNodes(int index)
    {
      var element = m_model.ElemDict[index];
      if (element.IsGhost)
      {
        return null;
      }

      var beam = element as RelaxBeam;
      var shear = beam == null ? new EmuVector() : beam.ShearForce1;
      return new ICartesian[] { shear, shear };
    }

    public override ICartesian NodeDisplacement(int index)
    {
      var displacedPt = (EmuPoint)DisplacedNode(index);
      var initalPt = m_model.NodeDict[index].InitialPosition;
      return displacedPt - initalPt;
    }

    public override ICartesian NodeReactionForce(int index)
    {
      // The reaction is what the support adds: the internal and external force with its sign flipped.
      return -1.0 * (m_model.NodeDict[index].InternalForce + m_model.NodeDict[index].ExternalForce);
    }

    /// <summary>
    /// X, Y and Z give the components of the reaction force; XX, YY and ZZ the flipped internal
    /// and external moment of a node with rotational freedom, else 0.
    /// </summary>
    public override double NodeReactionForce(int index, DofType dof)
    {
      if (dof < DofType.XX)
      {
        // Translational DOFs map straight to the components X, Y and Z of the reaction vector.
        return NodeReactionForce(index).GetCoordinate((int)dof);
      }

      var node6Dof = m_model.NodeDict[index] as RelaxNode6Dof;
      // Subtracting XX's value shifts XX, YY and ZZ onto coordinate indices 0, 1 and 2.
      return node6Dof == null ? 0.0 : -(node6Dof.RotDof.InternalMoment + node6Dof.RotDof.ExternalMoment).GetCoordinate((int)dof - (int)DofType.XX);
    }

    public override double MaxNodeDisplacement()
    {
      // An empty model, or one with no movement, returns 0.
      double maxDisplacement = 0;
      foreach (var keyPair in m_model.NodeDict)
      {
        var relaxNode = keyPair.Value;
        var displacement = NodeDisplacement(relaxNode.Index).Length;

        if (displacement > maxDisplacement)
        {
          maxDisplacement = displacement;
        }
      }

      return maxDisplacement;
    }

    public override ICartesian NodeDisplacement(INode node)
    {
      return NodeDisplacement(node.Index);
    }

    #region Nastran Style

    public ICartesian[] MomentsInElementNodes(int index, int numStations)
    {
      return MomentsInElementNodeRelaxStyle(index, numStations);
    }

    public ICartesian[] MomentsInElementNodesMatrixStyle(int index, int numStations)
    {
      // The index is a position in the inner model's element sequence rather than a dictionary
      // key. Non-beams get numStations zero vectors.
      var beam = m_model.InnerModel.Elements.ElementAt(index) as Beam;
      if (beam == null)
      {
        var dummyResult = new ICartesian[numStations];
        for (int i = 0; i < numStations; i++)
        {
          dummyResult[i] = new EmuVector();
        }

        return dummyResult;
      }
      //Start by creating the stations

      var frameResult = CreateDefaultFrameResults(beam, numStations);
      var results = new ICartesian[frameResult.Count];
      int counter = 0;
      foreach (var res in frameResult)
      {
        // Station results are repacked as (My, Mz, T).
        results[counter] = new EmuVector(res.My, res.Mz, res.T);
        counter++;
      }

      return results;
    }

    private List<BeamResult> CreateDefaultFrameResults(Bar elem, int numStations)
    {
      var index = elem.Index;
      var relaxElem = this.m_model.ElemDict[index] as RelaxBar;

      // Length and normal force come from the matching relax element, looked up by the element's
      // own Index.
      return CreateDefaultFrameResults(relaxElem.Length, relaxElem.NormalForce, numStations);
    }

    /// <summary>
    /// Stations are spaced evenly from 0 to length. Length 6 with 4 stations gives x = 0, 2, 4, 6.
    /// A single station sits at midspan (3), and 0 stations give an empty list.
    /// </summary>
    private static List<BeamResult> CreateDefaultFrameResults(double length, double normal, int numStations)
    {
      var currentStationResults = new List<BeamResult>();

      for (int i = 0; i < numStations; i++)
      {
        double xParameter;
        if (numStations == 1)
        {
          xParameter = length / 2;
        }
        else
        {
          xParameter = (i * length) / (numStations - 1);
        }

        BeamResult r = new BeamResult();
        r.x = xParameter;
        r.N = normal;

        currentStationResults.Add(r);
      }

      return currentStationResults;
    }

    private List<BeamResult> UpdateFrameResults(int index, int numStations, List<BeamResult> currentStationResults)
    {
      List<BeamResult> results = new List<BeamResult>();
      // The relax-style moments at the same station count replace whatever moments the stiffness
      // calculation produced.
      var moments = this.MomentsInElementNodes(index, numStations);
      for (int i = 0; i < currentStationResults.Count; i++)
      {
        var currentRes = currentStationResults[i];
        currentRes.My = moments[i].X;
        currentRes.Mz = moments[i].Y;
        currentRes.T = moments[i].Z;
        results.Add(currentRes);
      }

      return results;
    }

    private List<BeamResult> CreateDefaultFrameResults(Beam elem, int Stations)
    {

      var index = elem.Index;
      var matrixEq = GetMatrixEquation(index);
      var Q = MatrixStiffnessResults.GetQ(this.m_model.InnerModel, index);
      // Sequence: the end displacement and rotation vector and the element's Q go to beam3s for
      // station results, and then the moments are overwritten by UpdateFrameResults.
      var currentStationResults = BernoulliBeamStiffnessMatrixBuilder.beam3s(elem, Q, matrixEq, Stations);
      currentStationResults = UpdateFrameResults(index, Stations, currentStationResults);

      return currentStationResults;
    }

    private EmuVector GetNodalRotation(NodalSupport support, RelaxNode6Dof node)
    {

      if (support == null)
      {
        return node.RotDof.CurrentRotation;
      }
      else
      {
        var currRot = new EmuVector(node.RotDof.CurrentRotation);
        // Each rotation that the support restrains is reported as zero in the returned vector.
        if (support.Rx)
        {
          currRot.X = 0;
        }

        if (support.Ry)
        {
          currRot.Y = 0;
        }

        if (support.Rz)
        {
          currRot.Z = 0;
        }
        return currRot;
      }
    }

    private IFeMatrix GetBarMatrixEquation(int index)
    {
      var rRelaxElement = this.m_model.ElemDict[index] as RelaxBar;
      //Ok first we need to get the nodes, convert them to an element.. 
      var rnode1 = rRelaxElement.Nodes[0] as RelaxNode3Dof;
      var rnode2 = rRelaxElement.Nodes[1] as RelaxNode3Dof;

      var displacement1 = (rnode1.CurrentPosition - rnode1.InitialPosition);
      var displacement2 = (rnode2.CurrentPosition - rnode2.InitialPosition);

      var rotation1 = new EmuVector();
      var rotation2 = new EmuVector();

      // Row order is node 1 translations XYZ, node 1 rotations, node 2 translations, node 2
      // rotations. Bar nodes have no rotational freedom, so their rotations are zero.
      return MatrixFactory.CreateDefaultMatrix(new double[,]{
                    {displacement1.X},
                    {displacement1.Y},
                    {displacement1.Z},
                    {rotation1.X},
                    {rotation1.Y},
                    {rotation1.Z},
                    {displacement2.X},
                    {displacement2.Y},
                    {displacement2.Z},
                    {rotation2.X},
                    {rotation2.Y},
                    {rotation2.Z},
                });
    }

    private IFeMatrix GetMatrixEquation(int index)
    {
      var rRelaxElement = this.m_model.ElemDict[index] as RelaxBeam;
      //Ok first we need to get the nodes, convert them to an element.. 
      var rnode1 = rRelaxElement.Nodes[0] as RelaxNode6Dof;
      var rnode2 = rRelaxElement.Nodes[1] as RelaxNode6Dof;

      var displacement1 = (rnode1.CurrentPosition - rnode1.InitialPosition);
      var displacement2 = (rnode2.CurrentPosition - rnode2.InitialPosition);

      var rotation1 = rnode1.RotDof.CurrentRotation;
      var rotation2 = rnode2.RotDof.CurrentRotation;

      var c1 = this.m_model.InnerModel.Supports.GetSupportFromNodeIndex(rnode1.Index);
      var c2 = this.m_model.InnerModel.Supports.GetSupportFromNodeIndex(rnode2.Index);

      // The rotations passed on are the support-masked ones from GetNodalRotation.
      rotation1 = GetNodalRotation(c1, rnode1);
      rotation2 = GetNodalRotation(c2, rnode2);

      return MatrixFactory.CreateDefaultMatrix(new double[,]{
                    {displacement1.X},
                    {displacement1.Y},
                    {displacement1.Z},
                    {rotation1.X},
                    {rotation1.Y},
                    {rotation1.Z},
                    {displacement2.X},
                    {displacement2.Y},
                    {displacement2.Z},
                    {rotation2.X},
                    {rotation2.Y},
                    {rotation2.Z}, });
    }


    #endregion Nastran Style

    #region Relax Style

    public ICartesian[] MomentsInElementNodeRelaxStyle(int index)
    {
      //Get the element
      var element = m_model.ElemDict[index];
      //Check to see if it is ghost element
      if (element.IsGhost)
      {
        return null;
      }

      //Otherwise..
      var results = new ICartesian[2];
      if (element is RelaxBeam)
      {
        var beam = element as RelaxBeam;
        results[0] = beam.Moment1;
        results[1] = beam.Moment2;
      }
      else
      {
        results[0] = new EmuVector();
        results[1] = new EmuVector();
      }

      return results;
    }

    public ICartesian[] MomentsInElementNodeRelaxStyle(int index, int numStations)
    {

      //Get the element
      var element = m_model.ElemDict[index];
      //Check to see if it is ghost element
      if (element.IsGhost)
      {
        return null;
      }

      // At least two stations are evaluated, so the ends are always covered.
      if (numStations < 2)
      {
        numStations = 2;
      }

      var results = new ICartesian[numStations];
      if (element is RelaxBeam)
      {
        var beam = element as RelaxBeam;
        results[0] = beam.Moment1;
        results[1] = beam.Moment2;

        //Create domain
        EmuDomain beamDomain = new EmuDomain(-.5, .5);
        // The domain is swapped before division, which sets the order in which stations along the
        // beam are walked.
        beamDomain.Swap();

        var parameters = DataUtilities.DivideDomain(beamDomain, numStations);
        int counter = 0;

        foreach (var parameter in parameters)
        {
          double My = 0, Mz = 0, T = 0;
          // Each parameter in the swapped (−0.5, 0.5) domain gives that station's My, Mz and T.
          beam.CalcMomentAtParameter(parameter, ref My, ref Mz, ref T);
          results[counter] = new EmuVector(My, Mz, T);
          counter++;
        }
      }
      else
      {
        for (int i = 0; i < numStations; i++)
        {
          results[i] = new EmuVector();
        }
      }

      return results;
    }

    /// <summary>
    /// i is a position in the inner model's element sequence. Elements that are not Beams get
    /// empty frame results.
    /// </summary>
    public override void RecomputeElementForces(int i, int numStations)
    {
      var elem = this.m_model.InnerModel.Elements.ElementAt(i);
      List<BeamResult> newStations = null;

      if (elem is Beam)
      {
        newStations = CreateDefaultFrameResults(elem as Beam, numStations);
      }
      else
      {
        newStations = GenerateEmptyFrameResults(numStations);
      }

      // The station list is stored under the same sequence position i that was used to fetch the
      // element.
      SetBeamResults(i, newStations);
    }

    #endregion Relax Style

    public override string ToString()
    {
      int numE = m_model.ElemDict.Count;
      int numN = m_model.NodeDict.Count;
      // The summary text reports element and node counts taken from the model's dictionaries.
      return ResultUtilities.CreateResultString(Resources.Summary, numE, numN);
    }
  }
}
