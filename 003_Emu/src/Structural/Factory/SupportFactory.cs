using Emu.Geometry.Base;
using Emu.Geometry.Structs;
using Emu.Structural.Elements;
using Emu.Structural.Repositories;
using Emu.Structural.Support;
using System;

namespace Emu.Structural.Factory
{
    public class SupportFactory
    {
        private SupportRepository supRep;
        private NodeRepository nodRep;

        internal SupportFactory( SupportRepository supportRepository, NodeRepository nodeRepository)
        {
           this.supRep = supportRepository;
           this.nodRep = nodeRepository;
        }

        public NodalSupport CreateNodalSupport(INode node, bool tX, bool tY, bool tZ, bool rX, bool rY, bool rZ)
        {
            return CreateNodalSupport(node.Location, tX, tY, tZ, rX, rY, rZ);
        }

        /// <summary>
        /// The support index comes from the current support count and is only passed along; a
        /// support that is merged into an existing one does not consume it.
        /// </summary>
        public NodalSupport CreateNodalSupport(EmuVertex location,
                                               bool tX, bool tY, bool tZ, bool rX, bool rY, bool rZ)
        {
            //Check if the Support is already in this repository.
            //Only point coordinates need to be cheked
            int index = this.supRep.Count;

            try
            {
                return CreateNodalSupport(index, location, tX, tY, tZ, rX, rY, rZ);
            }
            catch (Exception e)
            {
                // Rethrowing with throw e replaces the stack trace of the original exception.
                throw e;
            }
        }

        public NodalSupport CreateNodalPinnedSupport(EmuVertex location)
        {
            //Check if the Support is already in this repository.
            //Only point coordinates need to be cheked
            int index = this.supRep.Count;
            
            try
            {
                return CreateNodalSupport(index, location, true, true, true, false, false, false);
            }
            catch (Exception e)
            {
                    throw e;
            }
        }

        /// <summary>
        /// Creates a clamped support. The rotational and the translation degrees of freedom
        /// are restringed.
        /// </summary>
        /// <param name="nodeIndex"></param>
        /// <returns></returns>
        public NodalSupport CreateClampedSupport(int nodeIndex)
        {
  
            INode node = this.nodRep.GetItem(nodeIndex);

            return CreateClampedSupport(node);
        }

        public NodalSupport CreateClampedSupport(INode node)
        {
            //Check if the Support is already in this repository.
            //Only point coordinates need to be cheked
            try
            {
                return CreateNodalSupport(node, true, true, true, true, true, true);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public NodalSupport CreateNodalPinnedSupport(EmuPoint location)
        {
            int index = this.supRep.Count;

            try
            {
                // The vertex is created with the support count as its index, not a node index.
                return CreateNodalSupport(index, new EmuVertex(location, index), true, true, true, false, false, false);
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// When using this method it will add the displacements to any of the existing support located 
        /// at this particular point. 
        /// PR1 4.54 a) b) c) d)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="location"></param>
        /// <param name="tX"></param>
        /// <param name="tY"></param>
        /// <param name="tZ"></param>
        /// <param name="rX"></param>
        /// <param name="rY"></param>
        /// <param name="rZ"></param>
        /// <returns></returns>
        public NodalSupport CreateNodalSupport(int index, EmuVertex location,
                                               bool tX, bool tY, bool tZ, bool rX, bool rY, bool rZ)
        {
            //1. Check duplicated supports
            NodalSupport duppliSup = GetExistingSupportByGlobalIndex(location.Point);

            if (duppliSup == null)
            {
                //Need to create a new Support in that case
                NodalSupport support = new NodalSupport(location, tX, tY, tZ, rX, rY, rZ);
                support.IndexInModel = GetModelIndex(support.InternalPoint.Point);

                // A support must sit on an existing node within Model.Tolerance; otherwise it is
                // rejected and never stored.
                if (support.IndexInModel == -1)
                {
                    throw new Exceptions.NodalSupportNotFoundException(support.InternalPoint.Point);
                }

                this.supRep.Add(support);

                return support;
            }
            else
            {

                if (!duppliSup.Tx)
                {
                    duppliSup.Tx = tX;
                }
                if (!duppliSup.Ty)
                {
                    duppliSup.Ty = tY;
                }
                if (!duppliSup.Tz)
                {
                    duppliSup.Tz = tZ;
                }
                if (!duppliSup.Rx)
                {
                    duppliSup.Rx = rX;
                }
                if (!duppliSup.Ry)
                {
                    duppliSup.Ry = rY;
                }
                if (!duppliSup.Rz)
                {
                    duppliSup.Rz = rZ;
                }

                return duppliSup;
            }
        }

        /// <summary>
        /// Returns the first existing support located at the given point, or null if there is none.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private NodalSupport GetExistingSupportByGlobalIndex(EmuPoint point)
        {
            foreach (NodalSupport item in supRep)
            {
                if (item.InternalPoint.Point.DistanceTo(point) < Model.Tolerance)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// If the node does not exist then it returns -1
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private int GetModelIndex(EmuPoint point )
        {
            foreach (Node item in nodRep)
            {
                if (item.Location.Point.DistanceTo(point) < Model.Tolerance)
                {
                    return item.Index;
                }
            }

            return -1;
        }
    }
}
