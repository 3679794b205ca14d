/*
 * Builds the relaxation form of a structural model: each model node becomes a RelaxNode and each
 * element a RelaxElement, keyed by its original index. The constructor runs the whole setup, so
 * the object is ready when it returns. Order matters here. Nodes are created before elements,
 * element topology and initialisation run before nodes are pre-processed, and that last step uses
 * the integrator's current time step.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Emu.Structural;
using Emu.Structural.Elements;
using Emu.Structural.Relax.Elements;
using Emu.Structural.Relax.Integration;


namespace Emu.Structural.Relax
{
    public class RelaxModel : IHasInnerModel
    {
        private Dictionary<int, RelaxNode> _nodeDictionary;
        private Dictionary<int, RelaxElement> _elementDictionary;
        private Model _model;
        private IIntegrator _integrator;

        public RelaxModel(Emu.Structural.Elements.Model model, Emu.Structural.Relax.Integration.IIntegrator integrator)
        {
            _model = model;
            _nodeDictionary = new Dictionary<int, RelaxNode>();
            _elementDictionary = new Dictionary<int, RelaxElement>();
            _integrator = integrator;
            ProcessModel();
        }

        public Dictionary<int, RelaxNode> NodeDict
        {
            get { return _nodeDictionary; }
        }

        public Dictionary<int, RelaxElement> ElemDict
        {
            get { return _elementDictionary; }
        }

        public Emu.Structural.Elements.Model InnerModel
        {
            get
            {
                return _model;
            }
        }


        #region Private Methods

        /// <summary>
        /// Node pre-processing runs last because RelaxNode.PreProcess reads each node's adjacent
        /// elements and their lengths and stiffnesses.
        /// </summary>
        private void ProcessModel()
        {
            InitializeNodes();
            InitializeElements();
            //calc topology of elements
            CalcTopology();

            preProcessNodes();
        }

        private void preProcessNodes()
        {
            foreach (KeyValuePair<int, RelaxNode> n in NodeDict)
            {
                n.Value.PreProcess(this._integrator.TimeStep);
            }
        }

        private void InitializeElements()
        {
            //process all elements of the model
            foreach (Emu.Structural.Elements.IElement el in _model.Elements)
            {
                RelaxElement relaxElement = el.GetRelaxElement(_model);
                // Dictionary.Add throws on a repeated key, so element indices must be unique; the
                // same holds for node indices below.
                this.ElemDict.Add(el.Index, relaxElement);
            }

        }

        private void CalcTopology()
        {
            //calc topology of elements
            foreach (KeyValuePair<int, RelaxElement> kvp in ElemDict)
            {
                RelaxElement relaxElement = kvp.Value;
                // SetTopology receives both dictionaries, which is why every node is built before
                // this loop.
                relaxElement.SetTopology(this.NodeDict, ElemDict);
                relaxElement.Initialize();
            }
        }

        private void InitializeNodes()
        {
            //initialize nodes
            foreach (Emu.Structural.Elements.Node n in this._model.Nodes)
            {
                RelaxNode relaxNode;
                // The cylindrical test comes first, so a node that is both cylindrical and
                // rotatable becomes a RelaxNodeCylindrical; a node that is neither gets only
                // translational freedom.
                if (n.IsCylidrical)
                {
                    relaxNode = new RelaxNodeCylindrical(n);
                }
                else if (n.IsRotatable)
                {
                    relaxNode = new RelaxNode6Dof(n);
                }
                else
                {
                    relaxNode = new RelaxNode3Dof(n);
                }
                NodeDict.Add(n.Index, relaxNode);
            }
        }
        #endregion
    }
}
