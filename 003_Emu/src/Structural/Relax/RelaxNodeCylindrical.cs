using System;
using System.Collections.Generic;
using Emu.Structural.Elements;
using Emu.Structural.Relax.Integration;
using Emu.Geometry.Structs;
using System.Linq;
using Emu.Structural.Relax.Elements;
using Emu.Mathematics;

namespace Emu.Structural.Relax
{
    public abstract class Dofs
    {
        protected Dofs()
        {

        }
    }

    /// <summary>
    /// A node that keeps a separate set of rotational dofs for each beam group, so beams in
    /// different groups can rotate independently at the same node.
    /// </summary>
    public class RelaxNodeCylindrical : RelaxNode6Dof
    {

        private Dictionary<int, RotationalDofs> rotationalDofs;

        public RelaxNodeCylindrical(Node innerNode)
            : base(innerNode)
        {

            this.rotationalDofs = new Dictionary<int, RotationalDofs>();
        }

        /// <summary>
        /// Add rotational degrees of freedom mapping to the a particular group.
        /// </summary>
        /// <param name="key"></param>
        public void AddRotationDof(int key)
        {
            // Registering the same group key twice is ignored; the existing dofs are kept.
            if (!this.rotationalDofs.ContainsKey(key))
            {
                RotationalDofs currRotDof = new RotationalDofs(key);
                this.rotationalDofs.Add(key, currRotDof);
            }
        }

        public override void PreProcess(double dt)
        {


            // The coordinate systems of all groups are set up before base.PreProcess runs.
            foreach (KeyValuePair<int, RotationalDofs> item in rotationalDofs)
            {
                RotationalDofs rot = item.Value;
                //Initalise the initialCS of the rotational joint dofs
                this.InitialiseCoordSystem(rot);

            }


            //Base method will calcualate the Gsa masses from 
            //all the element
            base.PreProcess(dt);

            // The fictitious masses and the stability limit are computed after the base step,
            // which gathers the masses from the elements.
            this.CalcGsaFictiousMasses();
            this.CalcStabilityLimit();
        }

        public override void IntegrateTimeStep(IIntegrator integrator)
        {
            integrator.IntegrateTranslationalDofs(this);

            // Translations are integrated once per node; rotations are integrated once for each
            // group.
            foreach (KeyValuePair<int, RotationalDofs> item in rotationalDofs)
            {
                RotationalDofs rot = item.Value;
                integrator.IntegrateRotationalDofs(rot, this);
            }
        }

        public override void PostProcess()
        {
            // The base PostProcess is not called here; only the coordinate systems of each group
            // are rotated.
            foreach (KeyValuePair<int, RotationalDofs> item in rotationalDofs)
            {
                RotationalDofs rot = item.Value;
                this.RotateCS(rot);           
            }
        }

        protected override void ResetRotational()
        {
            foreach (KeyValuePair<int, RotationalDofs> item in rotationalDofs)
            {
                RotationalDofs rot = item.Value;
                this.ResetRotational(rot);
            }
        }

        public override void RotateCS(RotationalDofs rotDofs)
        {
            EmuVector xAxis = new EmuVector(1, 0, 0);
            EmuVector yAxis = new EmuVector(0, 1, 0);
            EmuVector zAxis = new EmuVector(0, 0, 1);

            EmuVector resRot = CalcRotationVector(xAxis, yAxis, zAxis,
                                              rotDofs.NewRot[0],
                                              rotDofs.NewRot[1],
                                              rotDofs.NewRot[2]);

            // A near-zero rotation is skipped, so neither the node nor the beam coordinate systems
            // change.
            if (!resRot.IsTiny())
            {
                //Convert The rotation of a node to a transformation matrix
                var transformation = EmuMath.CalcTransformationMatrix(resRot);

                //Set the node's rotational cs
                rotDofs.TransformCoordSystem(transformation);

                //Check the adjacent elements and set all the corresponding beams with the given rotational dof
                //to the new CS
                foreach (RelaxElement item in this.AdjacentElements)
                {

                    //Cast makes sense only to relax beam otherwise no cs
                    if (item is RelaxBeam && ((RelaxBeam)item).Group == rotDofs.Group)
                    {
                        RelaxBeam currBeam = (RelaxBeam)item;

                        // A beam whose first node is this node gets its start system transformed;
                        // any other beam gets its end system.
                        if (currBeam.Nodes[0].Equals(this))
                        {
                            //set the transformatio for the beam that is attached to the node so all the other elements can use this rotated new CS, once a rotation has been obtained.
                            currBeam.TransformStartCoordinateSystem(transformation);
                        }
                        else
                        {
                            currBeam.TransformEndCoordinateSystem(transformation);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// The same value is written to every group, so setting it overrides each group's own X
        /// rotation.
        /// </summary>
        public override void SetRotationX(double x)
        {
            foreach (KeyValuePair<int, RotationalDofs> item in this.rotationalDofs)
            {
                item.Value.NewRot[0] = x;
            }
        }


        public override void SetRotationY(double y)
        {
            foreach (KeyValuePair<int, RotationalDofs> item in this.rotationalDofs)
            {
                item.Value.NewRot[1] = y;
            }
        }


        public override void SetRotationZ(double z)
        {
            foreach (KeyValuePair<int, RotationalDofs> item in this.rotationalDofs)
            {
                item.Value.NewRot[2] = z;
            }
        }
        /// <summary>
        /// Returns the rotational degrees of fredom
        /// </summary>
        /// <param name="index">The key of the rotational dofs group in the underlying Dictionary.</param>
        /// <returns></returns>
        public RotationalDofs GetRotDofFromIndex(int index)
        {
            // An unregistered key throws KeyNotFoundException; AddRotationDof must be called
            // first.
            return this.rotationalDofs[index];
        }
    }
}
