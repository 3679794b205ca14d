using Emu.Geometry;
using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Mathematics;
using Emu.Structural.Elements;
using Emu.Structural.Factory;
using Emu.Structural.MatrixStiffness;
using Emu.Structural.Repositories;
using System;
using System.Collections.Generic;

namespace Emu.Structural.Factory
{
  

    /// <summary>
    /// This class can be seen as delegating all Force calls 
    /// such as CreatePointLoad to the factory, 
    /// so an assembly of the model can be built with all the forces included.
    ///  
    /// </summary>
    public class ForceFactory
    {
        private ForceRepository forceRepository;
        private NodeRepository nodeRepository;
        private ElementRepository elementRepository;

        internal ForceFactory(ForceRepository forceRepository, NodeRepository nodeRepository, ElementRepository elementRepository)
        {
            this.forceRepository = forceRepository;
            this.nodeRepository = nodeRepository;
            this.elementRepository = elementRepository;

        }

        /// <summary>
        /// Creates a point load at the location of a node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="force">In kN</param>
        /// <returns>Returns the Force vector that has been added to the model</returns>
        public ForceVector ApplyPointLoad(INode node, EmuVector force)
        {
            return ApplyPointLoad(node.Location.Point, force);
        }

        /// <summary>
        /// Creates a point load at the location of a node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="force">In kN</param>
        /// <param name="moment">In kNm</param>
        /// <returns>Returns the Force vector that has been added to the model</returns>
        public ForceVector ApplyPointLoad(INode node, EmuVector force, EmuVector moment)
        {
            return ApplyPointLoad(node.Location.Point, force, moment);
        }

        /// <summary>
        /// Creates a point load at a given point
        /// </summary>
        /// <param name="location"></param>
        /// <param name="force">In kN</param>
        /// <param name="moment">In kNm</param>
        /// <returns>Returns the Force vector that has been added to the model</returns>
        public ForceVector ApplyPointLoad(EmuPoint location, EmuVector force, EmuVector moment)
        {
            // The new load takes the current count of the force repository as its index, so each
            // call gets the next free number.
            int index = this.forceRepository.Count;
            return ApplyPointLoad(index, location, force, moment);
        }

        /// <summary>
        /// Creates a point load at a given point
        /// </summary>
        /// <param name="location"></param>
        /// <param name="force">In kN</param>
        /// <returns>Returns the Force vector that has been added to the model</returns>
        public ForceVector ApplyPointLoad(EmuPoint location, EmuVector force)
        {
            int index = this.forceRepository.Count;
            return ApplyPointLoad(index, location, force);
        }

        public ForceVector ApplyPointLoad(int index, EmuPoint location, EmuVector force)
        {
            //Add to Model -> InternalPoint.Point
            ForceVector force1 = new ForceVector(index, location, force);

            // A load placed away from every node gets IndexInModel -1 here; no exception is raised
            // on this path.
            force1.IndexInModel = GetClosestNodeIndex(location);

            this.forceRepository.Add(force1);
            return force1;
        }

        public ForceVector ApplyPointLoad(int index, EmuPoint location, EmuVector force, EmuVector moment)
        {
            //Add to Model -> InternalPoint.Point
            ForceVector force1 = new ForceVector(index, location, force, moment);

            force1.IndexInModel = GetClosestNodeIndex(location);

            this.forceRepository.Add(force1);

            return force1;
        }

        public ForceVector[] ApplyLinearLoad(EmuLine line, EmuVector force)
        {
            return ApplyLinearLoad(line, force, false);
        }

        public ForceVector[] ApplyLinearLoad(EmuLine line, EmuVector force, bool local)
        {
            // Both end loads produced for this line share this one index.
            int index = this.forceRepository.Count;
            return ComputeLineLoadInducedMoments(index, line, force, local);
        }

        public ForceVector[] ApplyLinearLoad(Element1D linearElement, EmuVector force)
        {
            int index = this.forceRepository.Count;
            EmuLine line = linearElement.Geometry;

            return ComputeLineLoadInducedMoments(index, line, force);
        }

        /// <summary>
        /// This method should convert a linear distributed load to nodal loads
        /// Need to account loads that are along the length and perpendicular to the length at the same time.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="line"></param>
        /// <param name="force"></param>
        /// <returns></returns>
        public ForceVector[] ApplyLinearLoad(int index, EmuLine line, EmuVector force)
        {

            //Calculate from the line length needed.
            double L = line.Length;

            EmuVector direction = line.Direction;

            // The load is turned to the axes of a plane whose Z axis runs along the line, the axes
            // the helper below takes it in (its start moment is Z × q · L²/12, its end moment the
            // opposite).
            EmuPlane plane = new EmuPlane(line.From, direction);
            EmuVector newForcePerLength = GetForceInLineCoords(force, plane);

            double qx = newForcePerLength.X;
            double qy = newForcePerLength.Y;
            double qz = newForcePerLength.Z;
            double qw = 0.0;

            // The nodes receive half the total load each, and the fixed-end moments turned back
            // to global axes.
            double[] res = ComputeDofLoadsFromDistributedLoadInLocalCoordEMU(L, qx, qy, qz, qw);

            EmuVector resMomFrom = res[3] * plane.XAxis + res[4] * plane.YAxis + res[5] * plane.ZAxis;
            EmuVector resMomTo = res[9] * plane.XAxis + res[10] * plane.YAxis + res[11] * plane.ZAxis;

            //Test if force in global is equal
            ForceVector from = new ForceVector(index, line.From, force * (line.Length / 2), resMomFrom);

            ForceVector to = new ForceVector(index, line.To, force * (line.Length / 2), resMomTo);



            from.IndexInModel = GetClosestNodeIndex(line.From);
            to.IndexInModel = GetClosestNodeIndex(line.To);

            this.forceRepository.Add(from);
            this.forceRepository.Add(to);

            return new ForceVector[2] { from, to };

        }

        public ForceVector[] ComputeLineLoadInducedMoments(int index, EmuLine line, EmuVector distForceInGlobal)
        {
            return ComputeLineLoadInducedMoments(index, line, distForceInGlobal, false);
        }

        /// <summary>
        /// Converts a distributed load on a beam into the equivalent nodal forces and moments at both ends.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="line"></param>
        /// <param name="distForceInGlobal">The load per length</param>
        /// <param name="local">If true the load per length is given in the beam's local axes, else in global axes; the nodal loads are global</param>
        /// <returns></returns>
        public ForceVector[] ComputeLineLoadInducedMoments(int index, EmuLine line, EmuVector distForceInGlobal, bool local)
        {

            //1. Get element the beam that belongs to the line
            Beam beam = GetBeamFromLine(line) as Beam;

            // When GetBeamFromLine finds an element that is not a Beam, the cast yields null and
            // the method returns null without adding any load.
            if (beam != null)
            {
                // A load in global axes is first turned to the beam's axes, the rows of its transformation.
                IFeMatrix G = BernoulliBeamStiffnessMatrixBuilder.CalculateTransformationMatrixG(beam);
                IFeMatrix q = G.SubMatrix(0, 3, 0, 3).Multiply(MatrixFactory.CreateDefaultMatrix(new double[,] { { distForceInGlobal.X }, { distForceInGlobal.Y }, { distForceInGlobal.Z } }));
                EmuVector newForcePerLength = local ? distForceInGlobal : new EmuVector(q[0, 0], q[1, 0], q[2, 0]);
                double L = line.Length;

                double qx = newForcePerLength.X;
                double qy = newForcePerLength.Y;
                double qz = newForcePerLength.Z;
                double qw = 0.0;
                //Take tranfer matrix
                //Compute point loads 
                IFeMatrix innerLocalNodalResForces = this.ComputeDofLoadsFromDistributedLoadInLocalCoord(L, qx, qy, qz, qw);
                // The local nodal vector is brought to global axes by multiplying it with the
                // transpose of the beam's transformation matrix.
                IFeMatrix transposedMatrix = G.Transpose().Multiply(innerLocalNodalResForces);

                EmuVector resForceFrom = new EmuVector(transposedMatrix[0, 0], transposedMatrix[1, 0], transposedMatrix[2, 0]);
                EmuVector resMomFrom = new EmuVector(transposedMatrix[3, 0], transposedMatrix[4, 0], transposedMatrix[5, 0]);

                EmuVector resForceTo = new EmuVector(transposedMatrix[6, 0], transposedMatrix[7, 0], transposedMatrix[8, 0]);
                EmuVector resMomTo = new EmuVector(transposedMatrix[9, 0], transposedMatrix[10, 0], transposedMatrix[11, 0]);


                // Both end loads are created with index 0, whatever index was passed in.
                ForceVector from = new ForceVector(0, line.From, resForceFrom, resMomFrom);
                ForceVector to = new ForceVector(0, line.To, resForceTo, resMomTo);



                from.IndexInModel = GetClosestNodeIndex(line.From);
                to.IndexInModel = GetClosestNodeIndex(line.To);

                this.forceRepository.Add(from);
                this.forceRepository.Add(to);

                //7. Store the load on the deic for visualization purposes.
                double[] lineLoad = new double[4] { qx, qy, qz, qw };
                // Only the per-length components are kept against the beam index; the nodal loads
                // were already added above.
                this.forceRepository.StoreElementLineLoad(beam.Index, lineLoad);

                return new ForceVector[2] { from, to };
            }

            return null;
        }

        /// <summary>
        /// The first Element1D whose geometry matches the line within Model.Tolerance is returned;
        /// the line may run in either direction as far as LinesAreEqual allows.
        /// </summary>
        private Element1D GetBeamFromLine(EmuLine line)
        {
            foreach (IElement item in this.elementRepository)
            {
                Element1D element1D = item as Element1D;
                if (element1D != null)
                {
                    if (GeometryUtilities.LinesAreEqual(element1D.Geometry, line, Model.Tolerance))
                    {
                        return element1D;
                    }
                }

            }


            // This method never returns null; a line with no matching element throws instead.
            throw new ArgumentException("Cannot find a beam with the used geometry");
        }

        /// <summary>
        /// Method calculates the transformation of a force to the line coordinates
        /// the force is assumed to be based on the global coordinates.
        /// </summary>
        /// <param name="v"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        private EmuVector GetForceInLineCoords(EmuVector v, EmuPlane plane)
        {
            double x = EmuVector.DotProduct(plane.XAxis, v);
            double y = EmuVector.DotProduct(plane.YAxis, v);
            double z = EmuVector.DotProduct(plane.ZAxis, v);

            return new EmuVector(x, y, z);
        }

        /// <summary>
        /// Each force entry is qL/2 and each moment entry is qL^2/12. With L = 6 and qz = 1, entry
        /// 2 is 3 and entry 4 is 3 * -1/6 * 6 = -3, which is -qL^2/12 at the start node.
        /// </summary>
        public IFeMatrix ComputeDofLoadsFromDistributedLoadInLocalCoord(double L, double qx, double qy, double qz, double qw)
        {

            //Local coordinates
            double[,] DofLoads = new double[12, 1]; //PryLoadLength(L) PR2 2.69

            double half = L / 2;

            DofLoads[0, 0] = half * qx; ;
            DofLoads[1, 0] = half * qy; ;
            DofLoads[2, 0] = half * qz; ;
            DofLoads[3, 0] = half * qw;
            // The integer part -1 / 6 is never evaluated on its own; half * -1 is a double first,
            // so the result is not truncated to zero.
            DofLoads[4, 0] = (half) * -1 / 6 * qz * L;
            DofLoads[5, 0] = (half) * 1 / 6 * qy * L;
            DofLoads[6, 0] = half * qx; ;
            DofLoads[7, 0] = half * qy; ;
            DofLoads[8, 0] = half * qz; ;
            DofLoads[9, 0] = half * qw;
            DofLoads[10, 0] = (half) * 1 / 6 * qz * L;
            DofLoads[11, 0] = (half) * -1 / 6 * qy * L;

            return MatrixFactory.CreateDefaultMatrix(DofLoads);
        }


        /// <summary>
        /// This variant stores the end moments in entries 3, 4, 9 and 10 using qy and qx, and
        /// stores qw in entries 5 and 11.
        /// </summary>
        public double[] ComputeDofLoadsFromDistributedLoadInLocalCoordEMU(double L, double qx, double qy, double qz, double qw)
        {

            //Local coordinates
            double[] DofLoads = new double[12]; //PryLoadLength(L) PR2 2.69

            double half = L / 2;

            DofLoads[0] = half * qx; ;
            DofLoads[1] = half * qy; ;
            DofLoads[2] = half * qz; ;
            DofLoads[3] = (half) * -1 / 6 * qy * L;
            DofLoads[4] = (half) * 1 / 6 * qx * L;
            DofLoads[5] = half * qw;
            DofLoads[6] = half * qx; ;
            DofLoads[7] = half * qy; ;
            DofLoads[8] = half * qz; ;
            DofLoads[9] = (half) * 1 / 6 * qy * L;
            DofLoads[10] = (half) * -1 / 6 * qx * L;
            DofLoads[11] = half * qw;

            return DofLoads;
        }


        /// <summary>
        /// If there is a node at a distance then it assumes that this is the same node
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        private int GetClosestNodeIndex(EmuPoint location)
        {
            // The first node within Model.Tolerance wins, so the result depends on the order of
            // the repository when nodes lie closer together than the tolerance.
            foreach (Node item in this.nodeRepository)
            {
                if (item.Location.Point.DistanceTo(location) < Model.Tolerance)
                {
                    return item.Index;
                }
            }

            //Model does not contain the node we want to apply the load to.
            return -1;
        }

        public ForceVector[] ApplyMeshLoad(EmuMesh mesh, EmuVector force)
        {
            int index = this.forceRepository.Count;
            return ApplyMeshLoad(index, mesh, force);
        }

        /// <summary>
        /// Every mesh vertex must match a model node, otherwise an exception is thrown. Any loads
        /// added for earlier vertices stay in the repository.
        /// </summary>
        public ForceVector[] ApplyMeshLoad(int index, EmuMesh mesh, EmuVector force)
        {
            List<ForceVector> forces = new List<ForceVector>();

            foreach (EmuVertex vertex in mesh.GetVertices())
            {
                // The vertex area is recomputed before use, so the nodal force is the tributary
                // area times the load per area.
                vertex.CalNodeInitialArea();

                //Calculate the load on a vertex
                EmuVector finalForce = vertex.Area * force;

                ForceVector current = new ForceVector(index, vertex.Point, finalForce);

                //Find the closest node and assign it
                int closestNodeIndex = GetClosestNodeIndex(vertex.Point);

                if (closestNodeIndex == -1)
                {
                    throw new Exception($"Vertex [{vertex.ToString()}] in the [{mesh.GetType().ToString()}] does not map to any node in the model in the apply force function");
                }

                current.IndexInModel = closestNodeIndex;

                forces.Add(current);

                this.forceRepository.Add(current);
            }


            return forces.ToArray();
        }

        /// <summary>
        /// Apply the gravity load on all the elements. 
        /// We assume that the gravity load is always going into the 
        /// vector [0, 0, -1]
        /// </summary>
        /// <param name="index"></param>
        /// <param name="elements"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public ForceVector[] ApplyGravityLoad(int index, ElementRepository elements, EmuVector vector)
        {
            List<Tuple<INode, EmuVector>> nodes = new List<Tuple<INode, EmuVector>>();
            List<Tuple<INode, EmuVector>> nodalMoments = new List<Tuple<INode, EmuVector>>();

            foreach (IElement item in elements)
            {
                //Only applicable for a 1D element
                double weight = item.Weight;
                int noOfNodes = item.Nodes.Count;
                // An element with no nodes divides by zero here and gives infinite or NaN forces.
                double weightPerNode = weight / noOfNodes;

                //kN/m
                foreach (INode node in item.Nodes)
                {
                    //Get the Weight of the connected element, by default we only search for a 1D element have to be a rough estimate.
                    EmuVector weiVector = weightPerNode * vector;

                    Tuple<INode, EmuVector> tuple = new Tuple<INode, EmuVector>(node, weiVector);

                    nodes.Add(tuple);
                }


                //we calculate the gravity loads at the end of the elements

                EmuVector mom = vector;
                // Every element needs at least two nodes; for more than two, only the first two
                // are used for the moment terms.
                EmuVector dist = (item.Nodes[1].Location.Point - (item.Nodes[0].Location.Point));

                double weightElement1D = item.Weight;

                //kN/m

                double x = (weightElement1D * (-mom.Y * dist.Z + mom.Z * dist.Y)) / 12.0;
                double y = (weightElement1D * (mom.X * dist.Z - mom.Z * dist.X)) / 12.0;
                double z = (weightElement1D * (mom.Y * dist.X - mom.X * dist.Y)) / 12.0;



                //First and last node get the gravity moments: the fixed-end moments qL²/12 of a
                //beam, opposite at its two ends; pin-ended elements take none.
                INode n1 = item.Nodes[0];
                INode n2 = item.Nodes[1];

                EmuVector m0 = item is Beam ? new EmuVector(x, y, z) : new EmuVector();
                EmuVector m1 = -m0;

                nodalMoments.Add(new Tuple<INode, EmuVector>(n1, m0));
                nodalMoments.Add(new Tuple<INode, EmuVector>(n2, m1));
            }

            // Summing runs only over the forces built in this call, so loads already in the
            // repository at the same node are not merged with them.
            List<ForceVector> forces = this.ApplyGravityForce(nodes);
            this.ApplyGravityNodalMoments(forces, nodalMoments);

            foreach (ForceVector item in forces)
            {
                this.forceRepository.Add(item);
            }

            return forces.ToArray();
        }

        private void ApplyGravityNodalMoments(List<ForceVector> forces, List<Tuple<INode, EmuVector>> nodalMoments)
        {
            foreach (var nodeDef in nodalMoments)
            {
                INode node = nodeDef.Item1;
                EmuVector moment = nodeDef.Item2;

                ForceVector existing = null;
                if (NodalMomentIfExisting(forces, nodeDef, out existing))
                {
                    // Add moment to the ForceVector's Moment property
                    existing.Moment += moment;
                }
                else
                {
                    var newForce = new ForceVector(0, node.Location.Point, new EmuVector(), moment);
                    newForce.IndexInModel = node.Index;
                    forces.Add(newForce);
                }
            }
        }

        /// <summary>
        /// Combines the nodal gravity forces into one force vector per node.
        /// </summary>
        /// <param name="nodeDef"></param>
        /// <returns></returns>
        private List<ForceVector> ApplyGravityForce(List<Tuple<INode, EmuVector>> nodeDef)
        {
            List<ForceVector> forces = new List<ForceVector>();

            foreach (Tuple<INode, EmuVector> item in nodeDef)
            {

                INode node = item.Item1;
                EmuVector forceVect = item.Item2;

                //1. Check if the nodalForceVector already exists an add it accordingly
                ForceVector current = null;
                if (NodalMomentIfExisting(forces, item, out current))
                {
                    //Already existing, add the force to it
                    current.Force += forceVect;
                }
                else
                {
                    //Nothing found -> adding a new force vector
                    ForceVector tempForceVec = new ForceVector(0, node.Location.Point, forceVect);
                    tempForceVec.IndexInModel = node.Index;


                    forces.Add(tempForceVec);
                }


            }

            return forces;

        }



        /// <summary>
        /// Looks if there is a force vector defined for the index of the node
        /// </summary>
        /// <param name="forceVectors"></param>
        /// <param name="nodeDefinition"></param>
        /// <param name="resultVector"></param>
        /// <returns></returns>
        private bool NodalMomentIfExisting(List<ForceVector> forceVectors, Tuple<INode, EmuVector> nodeDefinition, out ForceVector resultVector)
        {
            foreach (ForceVector item in forceVectors)
            {
                //Two nodes are considered equal only if they have the same global index
                if (item.IndexInModel == nodeDefinition.Item1.Index)
                {
                    resultVector = item;
                    return true;
                }
            }

            resultVector = null;
            return false;
        }
    }
}
