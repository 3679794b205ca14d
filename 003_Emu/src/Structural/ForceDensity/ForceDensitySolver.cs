using System.Linq;
using System.Collections.Generic;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Elements;
using Emu.Structural.Repositories;
using Emu.Structural.ForceDensity;
using Emu.Structural.Data;
using Emu.Structural.Solvers;

namespace Emu.Structural.ForceDensity
{
  /// <summary>
  /// Solves the free node coordinates from the equilibrium of force densities, connectivity and
  /// applied loads.
  /// </summary>
  public class ForceDensitySolver : ISolver
  {
    ForceDensityModel _model;

    public ForceDensitySolver(Model model, IDictionary<int, double> groupToFdMap)
    {
      this.SetupForceDensityModel(model, groupToFdMap);
    }

    public ForceDensitySolver(Model model) :
      this(model, new Dictionary<int, double>())
    { }


    public void SetupForceDensityModel(Model model, IDictionary<int, double> groupToFdMap)
    {
      this._model = new ForceDensityModel(model, groupToFdMap);
    }

    public void SetupForceDensityModel(Model model)
    {
      this._model = new ForceDensityModel(model);
    }


    /// <summary>
    /// Each axis is solved on its own with the same free matrix, because force density equilibrium
    /// is linear and uncoupled per coordinate.
    /// </summary>
    public IFeResults Solve()
    {
      IFeMatrix cmatrix = CreateCMatrix(this._model);
      IFeMatrix a = CreateForceDensityMatrix(this._model);
      GetPrescribedAndFreeNodeIndices(_model, out HashSet<int> lockedNodes, out HashSet<int> validNodes);
      IFeMatrix _Cpres_ = null;
      IFeMatrix _Cfree_ = null;
      // The out arguments are swapped relative to the names, so _Cpres_ receives the free columns
      // and _Cfree_ the prescribed ones.
      CreateCpresCfreeMatrices(cmatrix, lockedNodes, out _Cpres_, out _Cfree_);
      IFeMatrix _Cftcf_Dlambda_C = CreateFreeStiffnessMatrix(_Cpres_, a);
      IFeMatrix _Cftcf_Dlambda_Cfc = CreateCouplingMatrix(_Cpres_, _Cfree_, a);
      IFeMatrix Y = null;
      IFeMatrix Z = null;
      IFeMatrix X = null;
      IFeMatrix Y1 = null;
      IFeMatrix Z1 = null;
      IFeMatrix X1 = null;
      // Out arguments are also swapped here, so X1 holds the locked x coordinates and Y the free
      // ones.
      CreateFreeLockedCoordColumns(_model, lockedNodes, 0, out X1, out Y);
      CreateFreeLockedCoordColumns(_model, lockedNodes, 1, out Y1, out Z);
      CreateFreeLockedCoordColumns(_model, lockedNodes, 2, out Z1, out X);
      IFeMatrix forceMatrix_free = CreateFreeForceMatrix(_model, lockedNodes);
      IFeMatrix a2 = forceMatrix_free.GetRow(0);
      IFeMatrix a3 = forceMatrix_free.GetRow(1);
      IFeMatrix a4 = forceMatrix_free.GetRow(2);
      IFeMatrix x = SolveFreeCoordinates(_Cftcf_Dlambda_C, _Cftcf_Dlambda_Cfc, X1, a2);
      IFeMatrix y = SolveFreeCoordinates(_Cftcf_Dlambda_C, _Cftcf_Dlambda_Cfc, Y1, a3);
      IFeMatrix z = SolveFreeCoordinates(_Cftcf_Dlambda_C, _Cftcf_Dlambda_Cfc, Z1, a4);
      IFeMatrix xyz = AssembleCoordinateMatrix(lockedNodes, validNodes, X1, Y1, Z1, x, y, z);
      return CreateResults(xyz, _model);
    }

    /// <summary>
    /// Free rows are placed by enumeration order of the free set and locked rows by that of the
    /// locked set, so both sets must enumerate in ascending column order to match the column
    /// matrices.
    /// </summary>
    IFeMatrix AssembleCoordinateMatrix(HashSet<int> a, HashSet<int> b, IFeMatrix c, IFeMatrix d, IFeMatrix e, IFeMatrix f, IFeMatrix h, IFeMatrix i)
    {
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(_model.Nodes.Count, 3);
      for (int j = 0; j < f.RowCount; j++)
      {
        int item = b.ElementAt(j);
        iFeMatrix[item, 0] = f[j, 0];
        iFeMatrix[item, 1] = h[j, 0];
        iFeMatrix[item, 2] = i[j, 0];
      }

      for (int k = 0; k < c.ColumnCount; k++)
      {
        int item2 = a.ElementAt(k);
        iFeMatrix[item2, 0] = c[0, k];
        iFeMatrix[item2, 1] = d[0, k];
        iFeMatrix[item2, 2] = e[0, k];
      }

      return iFeMatrix;
    }

    /// <summary>
    /// The sum of the loads at the node with this index; the results take it into the reactions.
    /// </summary>
    internal static EmuVector GetNodeForce(ForceDensityModel _model, int index)
    {
      EmuVector force = new EmuVector(0.0, 0.0, 0.0);
      foreach (ForceVector fv in _model.Forces.Where(f => f.IndexInModel == index))
      {
        force += fv.Force;
      }

      return force;
    }

    /// <summary>
    /// The free column count is nodes minus prescribed nodes.
    /// </summary>
    IFeMatrix CreateFreeForceMatrix(ForceDensityModel a, HashSet<int> b)
    {
      int count = a.Nodes.Count;
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(3, count - b.Count);
      int num = 0;
      foreach (IFdNode node in a.Nodes)
      {
        int columnInCMatrix = node.ColumnInCMatrix;
        if (!b.Contains(columnInCMatrix))
        {
          EmuVector emuVector = GetNodeForce(a, node.Index);
          iFeMatrix[0, num] = emuVector.X;
          iFeMatrix[1, num] = emuVector.Y;
          iFeMatrix[2, num] = emuVector.Z;
          num++;
        }
      }

      return iFeMatrix;
    }

    IFeResults CreateResults(IFeMatrix d, ForceDensityModel e)
    {
      return new ForceDensityResults(e, d);
    }

    /// <summary>
    /// Solves a x = d^T - b c^T, moving the known prescribed coordinates to the right hand side; a
    /// must be non-singular, so each free node needs a path of nonzero force densities to a
    /// support.
    /// </summary>
    IFeMatrix SolveFreeCoordinates(IFeMatrix a, IFeMatrix b, IFeMatrix c, IFeMatrix d)
    {
      IFeMatrix iFeMatrix = b.Multiply(c.Transpose());
      d = d.Transpose();
      d.Subtract(iFeMatrix);
      iFeMatrix = d;
      return a.Inverse().Multiply(iFeMatrix);
    }


    public void CreateFreeLockedCoordColumns(ForceDensityModel _model, HashSet<int> lockedNodes, int axis, out IFeMatrix locked, out IFeMatrix free)
    {
      int num = lockedNodes.Count;
      int num2 = _model.Nodes.Count - num;
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(1, num);
      IFeMatrix iFeMatrix2 = MatrixFactory.CreateDefaultMatrix(1, num2);
      int num3 = 0;
      int num4 = 0;
      foreach (IFdNode node in _model.Nodes)
      {
        double coordinate = node.GetCoordinate(axis);
        if (lockedNodes.Contains(node.ColumnInCMatrix))
        {
          iFeMatrix[0, num4] = coordinate;
          num4++;
        }
        else
        {
          iFeMatrix2[0, num3] = coordinate;
          num3++;
        }
      }

      free = iFeMatrix2;
      locked = iFeMatrix;
    }

    /// <summary>
    /// Removing a column shifts later columns left, so the index is reduced by the number already
    /// removed; this needs pres to enumerate in ascending order.
    /// </summary>
    public void CreateCpresCfreeMatrices
    (IFeMatrix C, HashSet<int> pres, out IFeMatrix Cfree, out IFeMatrix Cpres)
    {
      Cpres = MatrixFactory.CreateDefaultMatrix(C.RowCount, pres.Count);
      Cfree = C.Clone() as IFeMatrix;
      int num = 0;
      foreach (int item in pres)
      {
        Cfree = Cfree.RemoveColumn(item - num);
        IFeMatrix column = C.GetColumn(item);
        Cpres.SetColumn(num, column);
        num++;
      }
    }

    /// <summary>
    /// Forms C^T Q C for the given columns, with Q the diagonal force density matrix.
    /// </summary>
    IFeMatrix CreateFreeStiffnessMatrix(IFeMatrix a, IFeMatrix b)
    {
      return a.Transpose().Multiply(b).Multiply(a);
    }

    IFeMatrix CreateCouplingMatrix(IFeMatrix a, IFeMatrix b, IFeMatrix c)
    {
      return a.Transpose().Multiply(c).Multiply(b);
    }

    public void GetPrescribedAndFreeNodeIndices(out HashSet<int> prescribedNodes, out HashSet<int> freeNodes)
    {
      GetPrescribedAndFreeNodeIndices(this._model, out prescribedNodes, out freeNodes);
    }

    /// <summary>
    /// A node counts as prescribed when any support is attached to it, whatever degrees of freedom
    /// that support fixes.
    /// </summary>
    public void GetPrescribedAndFreeNodeIndices(ForceDensityModel model, out HashSet<int> prescribedNodes, out HashSet<int> freeNodes)
    {
      HashSet<int> hashSet = new HashSet<int>();
      HashSet<int> hashSet2 = new HashSet<int>();
      foreach (IFdNode node in model.Nodes)
      {
        SupportRepository val = model.Support as SupportRepository;
        int columnInCMatrix = node.ColumnInCMatrix;
        if (val.GetSupportFromNodeIndex(node.Index) == null)
        {
          hashSet2.Add(columnInCMatrix);
        }
        else
        {
          hashSet.Add(columnInCMatrix);
        }
      }

      prescribedNodes = hashSet;
      freeNodes = hashSet2;
    }

    IFeMatrix CreateForceDensityMatrix(ForceDensityModel a)
    {
      int count = a.Elements.Count;
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(count, count);
      // The cast to FdBar throws InvalidCastException for any force density element of another
      // type.
      foreach (FdBar item in a.Elements)
      {
        iFeMatrix[item.RowInCMatrix, item.RowInCMatrix] = item.ForceDensity;
      }

      return iFeMatrix;
    }

    /// <summary>
    /// Each row has +1 at the start node column and -1 at the end node column, so C times the
    /// coordinates gives the element vectors from end to start.
    /// </summary>
    public IFeMatrix CreateCMatrix(ForceDensityModel model)
    {
      int count = model.Elements.Count;
      int count2 = model.Nodes.Count;
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(count, count2);
      foreach (FdBar item in model.Elements)
      {
        int rowInCMatrix = item.RowInCMatrix;
        int startColumnInCMatrix = item.Start.ColumnInCMatrix;
        int endColumnInCMatrix = item.End.ColumnInCMatrix;
        iFeMatrix[rowInCMatrix, startColumnInCMatrix] = 1.0;
        iFeMatrix[rowInCMatrix, endColumnInCMatrix] = -1.0;
      }

      return iFeMatrix;
    }

    public ForceDensityModel Model => this._model;
  }
}
