/*
 * Models a beam as a two-node element with an axial stretch, bending at both ends and a twist, and
 * turns the nodes' current positions and end frames into internal forces and moments. Initialize
 * must run first, because it builds the start and end frames and records their rest twist. After
 * that, CalcInternalForce is called each step, followed by PushForceToNodes. CalcInternalForce
 * fills the rotation measures, length change, normal force and end moments in a fixed order, and
 * PushForceToNodes reads those values to add equal and opposite forces and per-end moments to the
 * two nodes.
 */
using System;
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.CrossSection;
using Emu.Structural.Material;
using Emu.Structural.Elements;

namespace Emu.Structural.Relax.Elements
{
  public class RelaxBeam : Relax1D, IHasXSection
  {
    /// <summary>
    /// Start and end frames; null until Initialize copies them from the inner beam, and later
    /// replaced by the Transform methods or realigned on Y-axis events.
    /// </summary>
    private EmuPlane _localCoordS; //Start Node
    private EmuPlane _localCoordE; // End Node

    private Beam _innerBeam;
    /// <summary>
    /// Per end, [0] is the frame's Y axis dotted with the unit chord and [1] is minus its X axis
    /// dotted with it, so both are zero while the chord lies along the frame's third axis.
    /// </summary>
    private double[] _transformationMatrixS = null;
    private double[] _transformationMatrixE = null;
    /// <summary>
    /// (L² − L0²)/(2·L0); for L0 = 10 and L = 10.1 this gives (102.01 − 100)/20 = 0.1005.
    /// </summary>
    private double _lengthChange = 0;
    private double _curvature = 0;
    private double _normalForce = 0;
    private double[] _localMomentS = null;
    private double[] _localMomentE = null;
    private double[] _localShearS = null;
    private double _torsionRotation = 0;
    private double[] _errorRotStiffness = null;
    /// <summary>
    /// Twist of the initial frames, subtracted so an unloaded beam reports zero torsion.
    /// </summary>
    private double _restTwist = 0;
    /// <summary>
    /// Scales InitialLength into the rest length L0; this class leaves it at 1, so L0 equals
    /// InitialLength.
    /// </summary>
    private double _normalLengthByInitialLength = 1;
    private double _initialRotation = 0;

    public RelaxBeam(Beam innerBeam)
    {
      _innerBeam = innerBeam;
      // Realigns both end frames whenever the inner beam's local Y axis changes.
      _innerBeam.LocalYAxisUpdated += new EventHandler<EventArgs>(xAxisUpdated);
      CurrentLength = _innerBeam.InitialLength;

      // Calls the parameterless overload, which allocates the result arrays; the frames are still
      // unset here.
      xAxisUpdated();
    }

    private void xAxisUpdated(object sender, EventArgs e)
    {
      var eg = e as EmuEventArgs;
      _localCoordS = Beam.AlignLocalYAxis(_localCoordS, eg.YAxis);
      _localCoordE = Beam.AlignLocalYAxis(_localCoordE, eg.YAxis);
    }

    public Beam InnerBeam
    {
      get { return _innerBeam; }
    }

    public override double StiffnessTranslational
    {
      // Axial stiffness EA/L0.
      get { return _innerBeam.Material.E * _innerBeam.CrossSection.A / _innerBeam.InitialLength; }
    }

    public double InitialLength
    {
      get { return _innerBeam.InitialLength; }
    }

    public EmuVector Moment1
    {
      get
      {
        // The third component is the torsion moment GJ/l times the net twist, not an angle.
        return new EmuVector(_localMomentS[0], _localMomentS[1], _torsionRotation);
      }
    }

    public EmuVector Moment2
    {
      get
      {
        return new EmuVector(_localMomentE[0], _localMomentE[1], _torsionRotation);
      }
    }

    public EmuVector ShearForce1
    {
      get
      {
        // Recomputed on every read from the rotation measures of the last CalcInternalForce.
        calculateShearForcesFromMoments();
        return new EmuVector(_localShearS[0], _localShearS[1], 0);
      }
    }

    public XSection CrossSection
    {
      get
      {
        return _innerBeam.CrossSection;
      }
    }

    public IMaterial Material
    {
      get { return _innerBeam.Material; }
    }

    public override int Index
    {
      get { return _innerBeam.Index; }
    }

    public override double StiffnessRotational
    {
      get
      {
        // Returns the largest of 4EIx/L0, 4EIy/L0 and J. A NaN fails every comparison, so it is
        // skipped, and the result stays 0 if no candidate is positive.
        double maxStiff = 0;
        double stiffnessi = 4 * _innerBeam.Material.E * _innerBeam.CrossSection.Ix / InitialLength;
        double stiffnessj = 4 * _innerBeam.Material.E * _innerBeam.CrossSection.Iy / InitialLength;
        double stiffnessk = _innerBeam.CrossSection.J;

        // When maxStiff is calced using Math.Max 
        // there is a chance of returning a NaN value
        // NaNs may cause issues in the RelaxModel
        // That is why we are using the if statements
        if (stiffnessi>maxStiff)
        {
          maxStiff = stiffnessi;
        }
        if (stiffnessj > maxStiff)
        {
          maxStiff = stiffnessj;
        }
        if (stiffnessk > maxStiff)
        {
          maxStiff = stiffnessk;
        }

        return maxStiff;
      }
    }

    public override double NormalForce
    {
      get { return _normalForce; }
    }

    public EmuPlane CoordinateSystem1
    {
      get
      {
        // Writes the start node's current position into the stored frame before returning it.
        _localCoordS.Origin = Nodes[0].CurrentPosition;
        return _localCoordS;
      }
    }

    public EmuPlane CoordinateSystem2
    {
      get
      {
        _localCoordE.Origin = Nodes[1].CurrentPosition;
        return _localCoordE;
      }
    }

    public override bool IsGhost
    {
      get
      {
        return false;
      }
    }

    public override int Group
    {
      get { return _innerBeam.Group; }
    }

    public override double Length
    {
      get
      {
        return _innerBeam.Length;
      }
    }

    public override EmuVector LineVector
    {
      get
      {
        return _innerBeam.LineVector;
      }
    }
    

    private void xAxisUpdated()
    {
      _transformationMatrixS = new double[3];
      _transformationMatrixE = new double[3];
      _localMomentS = new double[2];
      _localMomentE = new double[2];
      _localShearS = new double[2];
      _errorRotStiffness = new double[2];
    }

    public void TransformStartCoordinateSystem(IMatrix<double> transformationMatrix)
    {
      // Replaces the frame with a transformed copy, so later rotation measures and twist see the
      // new orientation.
      this._localCoordS = new EmuPlane(_localCoordS.Transform(transformationMatrix));
    }

    public void TransformEndCoordinateSystem(IMatrix<double> transformationMatrix)
    {
      this._localCoordE = new EmuPlane(_localCoordE.Transform(transformationMatrix));
    }

    private void setInitialCoordinateSystems()
    {
      _localCoordS = new EmuPlane(_innerBeam.CoordStart);
      _localCoordE = new EmuPlane(_innerBeam.CoordEnd);
    }

    public override void CalcInternalForce()
    {
      // Order matters: the rotation measures feed the length and bowing terms, both feed the
      // normal force, and the normal force feeds the moments.
      calculateTransformationMatrix();
      calculateStiffnessMatrix();
      calculateNormalForce();
      calculateMomentFromCurve();
    }

    private void calculateNormalForce()
    {
      double k = _innerBeam.Material.E * _innerBeam.CrossSection.A;
      // Uses the unscaled InitialLength: N = EA/L0 · (stretch + bowing).
      _normalForce = k / _innerBeam.InitialLength * (_lengthChange + _curvature);
    }

    private void calculateMomentFromCurve()
    {
      double Ti = _transformationMatrixS[0];
      double Tj = _transformationMatrixS[1];
      double Tm = _transformationMatrixE[0];
      double Tn = _transformationMatrixE[1];
      double EI1 = _innerBeam.Material.E * _innerBeam.CrossSection.Ix;
      double EI2 = _innerBeam.Material.E * _innerBeam.CrossSection.Iy;
      double G = _innerBeam.Material.G;
      double J = _innerBeam.CrossSection.J;
      double l = _innerBeam.InitialLength * _normalLengthByInitialLength;

      // Each end moment has a geometric term N·l/30 and an elastic term EI/l. With N = 0, EI1/l =
      // 1000 and Ti = Tm = 0.01, this gives 1000·(0.04 + 0.02) = 60.
      _localMomentS[0] = _normalForce * l / 30 * (4 * Ti - Tm) + EI1 / l * (4 * Ti + 2 * Tm);
      _localMomentS[1] = _normalForce * l / 30 * (4 * Tj - Tn) + EI2 / l * (4 * Tj + 2 * Tn);

      _localMomentE[0] = _normalForce * l / 30 * (-Ti + 4 * Tm) + EI1 / l * (2 * Ti + 4 * Tm);
      _localMomentE[1] = _normalForce * l / 30 * (-Tj + 4 * Tn) + EI2 / l * (2 * Tj + 4 * Tn);

      // Torsion moment from the current twist minus the rest twist.
      _torsionRotation = G * J / l * _initialRotation;

      // Stores the summed absolute bending moments per end.
      _errorRotStiffness[0] = Math.Abs(_localMomentS[0]) + Math.Abs(_localMomentS[1]);
      _errorRotStiffness[1] = Math.Abs(_localMomentE[0]) + Math.Abs(_localMomentE[1]);
    }

    private void calculateTransformationMatrix()
    {
      EmuVector curVec = CurrentLineVector;

      _transformationMatrixS[0] = EmuVector.DotProduct(_localCoordS.YAxis, curVec) / curVec.Length;
      _transformationMatrixS[1] = -EmuVector.DotProduct(_localCoordS.XAxis, curVec) / curVec.Length;
      _transformationMatrixE[0] = EmuVector.DotProduct(_localCoordE.YAxis, curVec) / curVec.Length;
      _transformationMatrixE[1] = -EmuVector.DotProduct(_localCoordE.XAxis, curVec) / curVec.Length;

      // Half the antisymmetric difference of cross-frame dot products, used as the relative twist
      // about the chord; it is 0 when both frames coincide.
      double fi = (EmuVector.DotProduct(_localCoordS.XAxis, _localCoordE.YAxis) - EmuVector.DotProduct(_localCoordE.XAxis, _localCoordS.YAxis)) / 2;
      _initialRotation = fi - _restTwist;

    }

    private void calculateInitialRotationMatrix()
    {
      // Stores the rest twist, taken once from the initial frames.
      _restTwist = (EmuVector.DotProduct(_localCoordS.XAxis, _localCoordE.YAxis) - EmuVector.DotProduct(_localCoordE.XAxis, _localCoordS.YAxis)) / 2;

    }

    private void calculateStiffnessMatrix()
    {
      double L0 = _innerBeam.InitialLength * _normalLengthByInitialLength;
      // The squared form avoids a square root and matches L − L0 to first order.
      _lengthChange = (Math.Pow(CurrentLength, 2) - Math.Pow(L0, 2)) / (2 * L0);

      double Ti = _transformationMatrixS[0];
      double Tj = _transformationMatrixS[1];
      double Tm = _transformationMatrixE[0];
      double Tn = _transformationMatrixE[1];
      // Adds the chord shortening caused by bowing, L0/60·(4Ti² − 2TiTm + 4Tm²) plus the same in
      // j. For L0 = 10 and Ti = Tm = 0.1: 10/60·0.06 = 0.01.
      _curvature = (L0 / 60) * (Ti * (4 * Ti - Tm) + Tm * (-Ti + 4 * Tm)) + (L0 / 60) * (Tj * (4 * Tj - Tn) + Tn * (-Tj + 4 * Tn));
    }

    public override void PushForceToNodes()
    {
      // Both steps read the moments and frames stored by the last CalcInternalForce.
      calculateTranslationalForceInNodes();
      calculateRotationalForceInNodes();
    }

    private void calculateTranslationalForceInNodes()
    {
      EmuVector curVec = CurrentLineVector;

      double[] nodalForcesVector = new double[3];

      double L0 = _innerBeam.InitialLength * _normalLengthByInitialLength;
      // The normal force along the chord plus each end moment on its frame axis, all over L0. The
      // start node receives +F and the end node −F, so the pair sums to zero.
      nodalForcesVector[0] = (1 / L0) * ((_normalForce * curVec.X) + (_localMomentS[0] * _localCoordS.YAxis.X) - (_localMomentS[1] * _localCoordS.XAxis.X) + (_localMomentE[0] * _localCoordE.YAxis.X) - (_localMomentE[1] * _localCoordE.XAxis.X));
      nodalForcesVector[1] = (1 / L0) * ((_normalForce * curVec.Y) + (_localMomentS[0] * _localCoordS.YAxis.Y) - (_localMomentS[1] * _localCoordS.XAxis.Y) + (_localMomentE[0] * _localCoordE.YAxis.Y) - (_localMomentE[1] * _localCoordE.XAxis.Y));
      nodalForcesVector[2] = (1 / L0) * ((_normalForce * curVec.Z) + (_localMomentS[0] * _localCoordS.YAxis.Z) - (_localMomentS[1] * _localCoordS.XAxis.Z) + (_localMomentE[0] * _localCoordE.YAxis.Z) - (_localMomentE[1] * _localCoordE.XAxis.Z));

      Nodes[0].InternalForce += new EmuVector(nodalForcesVector[0], nodalForcesVector[1], nodalForcesVector[2]);
      Nodes[1].InternalForce += new EmuVector(-nodalForcesVector[0], -nodalForcesVector[1], -nodalForcesVector[2]);
    }

    private void calculateRotationalForceInNodes()
    {
      EmuVector curVec = CurrentLineVector;

      //forces in start point
      double[] nM1 = new double[3];
      double[] nM2 = new double[3];

      double L0 = _innerBeam.InitialLength * _normalLengthByInitialLength;
      // The start moment equals (Ms0·(c × Ys) − Ms1·(c × Xs))/L0 plus T/2·(Ys × Xe − Xs × Ye),
      // where c is the current chord vector.
      nM1[0] = -1 * ((_localMomentS[0] * (curVec.Z * _localCoordS.YAxis.Y / L0)) - (_localMomentS[1] * (curVec.Z * _localCoordS.XAxis.Y / L0)) + _torsionRotation * ((_localCoordS.XAxis.Y * _localCoordE.YAxis.Z - _localCoordS.YAxis.Y * _localCoordE.XAxis.Z) / 2));
      nM1[0] += 1 * ((_localMomentS[0] * (curVec.Y * _localCoordS.YAxis.Z / L0)) - (_localMomentS[1] * (curVec.Y * _localCoordS.XAxis.Z / L0)) + _torsionRotation * ((_localCoordS.XAxis.Z * _localCoordE.YAxis.Y - _localCoordS.YAxis.Z * _localCoordE.XAxis.Y) / 2));
      nM1[1] = -1 * ((_localMomentS[0] * (curVec.X * _localCoordS.YAxis.Z / L0)) - (_localMomentS[1] * (curVec.X * _localCoordS.XAxis.Z / L0)) + _torsionRotation * ((_localCoordS.XAxis.Z * _localCoordE.YAxis.X - _localCoordS.YAxis.Z * _localCoordE.XAxis.X) / 2));
      nM1[1] += 1 * ((_localMomentS[0] * (curVec.Z * _localCoordS.YAxis.X / L0)) - (_localMomentS[1] * (curVec.Z * _localCoordS.XAxis.X / L0)) + _torsionRotation * ((_localCoordS.XAxis.X * _localCoordE.YAxis.Z - _localCoordS.YAxis.X * _localCoordE.XAxis.Z) / 2));
      nM1[2] = -1 * ((_localMomentS[0] * (curVec.Y * _localCoordS.YAxis.X / L0)) - (_localMomentS[1] * (curVec.Y * _localCoordS.XAxis.X / L0)) + _torsionRotation * ((_localCoordS.XAxis.X * _localCoordE.YAxis.Y - _localCoordS.YAxis.X * _localCoordE.XAxis.Y) / 2));
      nM1[2] += 1 * ((_localMomentS[0] * (curVec.X * _localCoordS.YAxis.Y / L0)) - (_localMomentS[1] * (curVec.X * _localCoordS.XAxis.Y / L0)) + _torsionRotation * ((_localCoordS.XAxis.Y * _localCoordE.YAxis.X - _localCoordS.YAxis.Y * _localCoordE.XAxis.X) / 2));
      //forces in end point
      nM2[0] = -1 * ((_localMomentE[0] * (curVec.Z * _localCoordE.YAxis.Y / L0)) - (_localMomentE[1] * (curVec.Z * _localCoordE.XAxis.Y / L0)) - _torsionRotation * ((_localCoordS.XAxis.Y * _localCoordE.YAxis.Z - _localCoordS.YAxis.Y * _localCoordE.XAxis.Z) / 2));
      nM2[0] += 1 * ((_localMomentE[0] * (curVec.Y * _localCoordE.YAxis.Z / L0)) - (_localMomentE[1] * (curVec.Y * _localCoordE.XAxis.Z / L0)) - _torsionRotation * ((_localCoordS.XAxis.Z * _localCoordE.YAxis.Y - _localCoordS.YAxis.Z * _localCoordE.XAxis.Y) / 2));
      nM2[1] = -1 * ((_localMomentE[0] * (curVec.X * _localCoordE.YAxis.Z / L0)) - (_localMomentE[1] * (curVec.X * _localCoordE.XAxis.Z / L0)) - _torsionRotation * ((_localCoordS.XAxis.Z * _localCoordE.YAxis.X - _localCoordS.YAxis.Z * _localCoordE.XAxis.X) / 2));
      nM2[1] += 1 * ((_localMomentE[0] * (curVec.Z * _localCoordE.YAxis.X / L0)) - (_localMomentE[1] * (curVec.Z * _localCoordE.XAxis.X / L0)) - _torsionRotation * ((_localCoordS.XAxis.X * _localCoordE.YAxis.Z - _localCoordS.YAxis.X * _localCoordE.XAxis.Z) / 2));
      nM2[2] = -1 * ((_localMomentE[0] * (curVec.Y * _localCoordE.YAxis.X / L0)) - (_localMomentE[1] * (curVec.Y * _localCoordE.XAxis.X / L0)) - _torsionRotation * ((_localCoordS.XAxis.X * _localCoordE.YAxis.Y - _localCoordS.YAxis.X * _localCoordE.XAxis.Y) / 2));
      nM2[2] += 1 * ((_localMomentE[0] * (curVec.X * _localCoordE.YAxis.Y / L0)) - (_localMomentE[1] * (curVec.X * _localCoordE.XAxis.Y / L0)) - _torsionRotation * ((_localCoordS.XAxis.Y * _localCoordE.YAxis.X - _localCoordS.YAxis.Y * _localCoordE.XAxis.X) / 2));


      ApplyMomentsToNodes(nM1, nM2);
    }

    /// <summary>
    /// Virtual so subclasses can route moments differently. Both nodes must be RelaxNode6Dof,
    /// otherwise the casts throw InvalidCastException.
    /// </summary>
    protected virtual void ApplyMomentsToNodes(double[] nM1, double[] nM2)
    {
      var n0 = (RelaxNode6Dof)Nodes[0];
      var n1 = (RelaxNode6Dof)Nodes[1];

      n0.RotDof.InternalMoment += new EmuVector(nM1[0], nM1[1], nM1[2]);
      n1.RotDof.InternalMoment += new EmuVector(nM2[0], nM2[1], nM2[2]);
    }

    public void CalcMomentAtParameter(double u, ref double Mxx, ref double Myy, ref double Mzz)
    {
      // The curvature is linear in u. At u = 0 it is (Ti − Tm)/CurrentLength, and at u = 0.5 it is
      // (4Ti + 2Tm)/CurrentLength.
      double xxi = (_transformationMatrixS[0] * (6 * u + 1) + _transformationMatrixE[0] * (6 * u - 1)) / CurrentLength;
      double yxi = -(_transformationMatrixS[1] * (6 * u + 1) + _transformationMatrixE[1] * (6 * u - 1)) / CurrentLength;

      Mxx = -_innerBeam.Material.E * _innerBeam.CrossSection.Ix * xxi;
      Myy = -_innerBeam.Material.E * _innerBeam.CrossSection.Iy * yxi;
      // Returns the torsion moment, which is constant along the beam.
      Mzz = _torsionRotation;
    }

    private void calculateShearForcesFromMoments()
    {
      // V = (M_start + M_end) / L = 6EI(θ1 + θ2) / L².
      _localShearS[0] = _innerBeam.Material.E * _innerBeam.CrossSection.Ix * (_transformationMatrixS[0] * 6 + _transformationMatrixE[0] * 6) / (CurrentLength * CurrentLength);
      // The sign is flipped as in the Tj rotation measures. With EI = 1000, Ti = Tm = 0.01 and L =
      // 10: 1000·0.12/100 = 1.2.
      _localShearS[1] = _innerBeam.Material.E * _innerBeam.CrossSection.Iy * -(_transformationMatrixS[1] * 6 + _transformationMatrixE[1] * 6) / (CurrentLength * CurrentLength);
    }

    public override void Initialize()
    {
      // Frames must exist before the rest twist can be read from them.
      setInitialCoordinateSystems();
      calculateInitialRotationMatrix();

    }

    public override void SetTopology(Dictionary<int, RelaxNode> allNodesInModel, Dictionary<int, RelaxElement> allElementsInModel)
    {
      // Connects the element to the model's nodes by the beam's start and end node indices.
      int startIndex = _innerBeam.Start.Index;
      int endIndex = _innerBeam.End.Index;
      Set1DTopology(allNodesInModel, startIndex, endIndex);
    }
  }
  
}
