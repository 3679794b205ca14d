/*
 * Finds equilibrium node positions by the force density method. Solve builds the branch-node
 * matrix C and the diagonal force density matrix Q, then splits node columns into prescribed
 * (supported) and free. It forms CfᵀQCf and CfᵀQCp and solves the free x, y and z coordinates axis
 * by axis, with the prescribed ones moved to the right-hand side. The results are gathered into
 * one node-by-3 matrix and wrapped in ForceDensityResults. Each SetupForceDensityModel call
 * replaces the single ForceDensityModel that Solve uses.
 */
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
    /// Example: supports at x = 0 and x = 2, one free node joined to each by a bar of force density
    /// 1, and no load. Cfree is the column (-1, 1), so the free stiffness is 2. The coupling row is
    /// (-1, -1), whose product with the locked values (0, 2) is -2, so x = (0 − (−2)) / 2 = 1, the
    /// midpoint.
    /// </summary>
    public IFeResults Solve()
    {
      IFeMatrix cmatrix = CreateCMatrix(this._model);
      IFeMatrix q = CreateForceDensityMatrix(this._model);
      // The sets hold C-matrix column numbers, not node indices.
      GetPrescribedAndFreeNodeIndices(_model, out HashSet<int> lockedNodes, out HashSet<int> freeNodes);
      IFeMatrix cFree = null;
      IFeMatrix cPres = null;
      CreateCpresCfreeMatrices(cmatrix, lockedNodes, out cFree, out cPres);
      IFeMatrix _Cftcf_Dlambda_C = CreateFreeStiffnessMatrix(cFree, q);
      IFeMatrix _Cftcf_Dlambda_Cfc = CreateCouplingMatrix(cFree, cPres, q);
      IFeMatrix freeX = null;
      IFeMatrix freeY = null;
      IFeMatrix freeZ = null;
      IFeMatrix lockedY = null;
      IFeMatrix lockedZ = null;
      IFeMatrix lockedX = null;
      CreateFreeLockedCoordColumns(_model, lockedNodes, 0, out lockedX, out freeX);
      CreateFreeLockedCoordColumns(_model, lockedNodes, 1, out lockedY, out freeY);
      CreateFreeLockedCoordColumns(_model, lockedNodes, 2, out lockedZ, out freeZ);
      IFeMatrix forceMatrix_free = CreateFreeForceMatrix(_model, lockedNodes);
      // Rows 0, 1 and 2 are the x, y and z loads of the free nodes.
      IFeMatrix loadX = forceMatrix_free.GetRow(0);
      IFeMatrix loadY = forceMatrix_free.GetRow(1);
      IFeMatrix loadZ = forceMatrix_free.GetRow(2);
      IFeMatrix x = SolveFreeCoordinates(_Cftcf_Dlambda_C, _Cftcf_Dlambda_Cfc, lockedX, loadX);
      IFeMatrix y = SolveFreeCoordinates(_Cftcf_Dlambda_C, _Cftcf_Dlambda_Cfc, lockedY, loadY);
      IFeMatrix z = SolveFreeCoordinates(_Cftcf_Dlambda_C, _Cftcf_Dlambda_Cfc, lockedZ, loadZ);
      IFeMatrix xyz = AssembleCoordinateMatrix(lockedNodes, freeNodes, lockedX, lockedY, lockedZ, x, y, z);
      return CreateResults(xyz, _model);
    }

    /// <summary>
    /// Row j of each free solution goes to the row given by the j-th entry of freeNodes, and locked
    /// column k to the k-th entry of lockedNodes. This lines up only if both sets enumerate in the
    /// order the coordinate columns were filled.
    /// </summary>
    IFeMatrix AssembleCoordinateMatrix(HashSet<int> lockedNodes, HashSet<int> freeNodes, IFeMatrix lockedX, IFeMatrix lockedY, IFeMatrix lockedZ, IFeMatrix freeX, IFeMatrix freeY, IFeMatrix freeZ)
    {
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(_model.Nodes.Count, 3);
      for (int j = 0; j < freeX.RowCount; j++)
      {
        int item = freeNodes.ElementAt(j);
        iFeMatrix[item, 0] = freeX[j, 0];
        iFeMatrix[item, 1] = freeY[j, 0];
        iFeMatrix[item, 2] = freeZ[j, 0];
      }

      for (int k = 0; k < lockedX.ColumnCount; k++)
      {
        int item2 = lockedNodes.ElementAt(k);
        iFeMatrix[item2, 0] = lockedX[0, k];
        iFeMatrix[item2, 1] = lockedY[0, k];
        iFeMatrix[item2, 2] = lockedZ[0, k];
      }

      return iFeMatrix;
    }

    /// <summary>
    /// The sum of the loads at the node with this index; the results take it into the reactions.
    /// </summary>
    internal static EmuVector GetNodeForce(ForceDensityModel _model, int index)
    {
      EmuVector force = new EmuVector(0.0, 0.0, 0.0);
      // Only Force is summed and moments are ignored; a node with no matching load gets (0,0,0).
      foreach (ForceVector fv in _model.Forces.Where(f => f.IndexInModel == index))
      {
        force += fv.Force;
      }

      return force;
    }

    /// <summary>
    /// The free column count is nodes minus prescribed nodes.
    /// </summary>
    IFeMatrix CreateFreeForceMatrix(ForceDensityModel model, HashSet<int> lockedNodes)
    {
      int count = model.Nodes.Count;
      // Columns are filled in Nodes order, one per unlocked node, matching the order
      // CreateFreeLockedCoordColumns uses.
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(3, count - lockedNodes.Count);
      int num = 0;
      foreach (IFdNode node in model.Nodes)
      {
        int columnInCMatrix = node.ColumnInCMatrix;
        if (!lockedNodes.Contains(columnInCMatrix))
        {
          EmuVector emuVector = GetNodeForce(model, node.Index);
          iFeMatrix[0, num] = emuVector.X;
          iFeMatrix[1, num] = emuVector.Y;
          iFeMatrix[2, num] = emuVector.Z;
          num++;
        }
      }

      return iFeMatrix;
    }

    IFeResults CreateResults(IFeMatrix coordinates, ForceDensityModel model)
    {
      return new ForceDensityResults(model, coordinates);
    }

    /// <summary>
    /// Solves freeStiffness x = freeLoads^T - coupling lockedCoordinates^T, moving the known
    /// prescribed coordinates to the right hand side; freeStiffness must be non-singular, so each
    /// free node needs a path of nonzero force densities to a support.
    /// </summary>
    IFeMatrix SolveFreeCoordinates(IFeMatrix freeStiffness, IFeMatrix coupling, IFeMatrix lockedCoordinates, IFeMatrix freeLoads)
    {
      // Coupling (free × prescribed) times the prescribed coordinates as a column gives one value
      // per free node; the loads are turned into a column to match.
      IFeMatrix iFeMatrix = coupling.Multiply(lockedCoordinates.Transpose());
      freeLoads = freeLoads.Transpose();
      freeLoads.Subtract(iFeMatrix);
      return freeStiffness.Inverse().Multiply(freeLoads);
    }


    /// <summary>
    /// Splits one axis of every node's coordinate (0, 1, 2 for x, y, z as Solve uses it) into two
    /// one-row matrices, prescribed and free, each in Nodes order.
    /// </summary>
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
    /// Each removal shifts later columns left, so the column to drop is item minus the number
    /// already removed. With pres {1, 3}, column 1 goes first, and the former column 3 then sits at
    /// 2. This holds when pres yields columns in ascending order. Cpres receives C's columns in
    /// pres order.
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

    IFeMatrix CreateFreeStiffnessMatrix(IFeMatrix cFree, IFeMatrix q)
    {
      // Q is diagonal, so entry (i, j) sums each bar's force density times its entries in free
      // columns i and j.
      return cFree.Transpose().Multiply(q).Multiply(cFree);
    }

    IFeMatrix CreateCouplingMatrix(IFeMatrix cFree, IFeMatrix cPres, IFeMatrix q)
    {
      return cFree.Transpose().Multiply(q).Multiply(cPres);
    }

    public void GetPrescribedAndFreeNodeIndices(out HashSet<int> prescribedNodes, out HashSet<int> freeNodes)
    {
      GetPrescribedAndFreeNodeIndices(this._model, out prescribedNodes, out freeNodes);
    }

    /// <summary>
    /// A node is prescribed when any support is found for its index, and all three of its
    /// coordinates are then fixed. Support must be a SupportRepository, because otherwise the cast
    /// gives null and the lookup call throws.
    /// </summary>
    public void GetPrescribedAndFreeNodeIndices(ForceDensityModel model, out HashSet<int> prescribedNodes, out HashSet<int> freeNodes)
    {
      HashSet<int> prescribed = new HashSet<int>();
      HashSet<int> free = new HashSet<int>();
      foreach (IFdNode node in model.Nodes)
      {
        SupportRepository supports = model.Support as SupportRepository;
        int columnInCMatrix = node.ColumnInCMatrix;
        if (supports.GetSupportFromNodeIndex(node.Index) == null)
        {
          free.Add(columnInCMatrix);
        }
        else
        {
          prescribed.Add(columnInCMatrix);
        }
      }

      prescribedNodes = prescribed;
      freeNodes = free;
    }

    IFeMatrix CreateForceDensityMatrix(ForceDensityModel model)
    {
      int count = model.Elements.Count;
      IFeMatrix iFeMatrix = MatrixFactory.CreateDefaultMatrix(count, count);
      // The cast requires every force-density element to be an FdBar.
      foreach (FdBar item in model.Elements)
      {
        iFeMatrix[item.RowInCMatrix, item.RowInCMatrix] = item.ForceDensity;
      }

      return iFeMatrix;
    }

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
        // +1 at the start column and −1 at the end column, so C times a coordinate column gives
        // each bar's start minus end.
        iFeMatrix[rowInCMatrix, startColumnInCMatrix] = 1.0;
        iFeMatrix[rowInCMatrix, endColumnInCMatrix] = -1.0;
      }

      return iFeMatrix;
    }

    public ForceDensityModel Model => this._model;
  }
}
