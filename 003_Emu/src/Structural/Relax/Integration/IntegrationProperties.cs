/*
 * Holds the dynamic-relaxation settings (mass, damping, equilibrium threshold, and translational
 * and rotational time steps) and can derive the time steps from the model. Both estimates use the
 * step sqrt(2m/k) and try two pairings: the lightest node with the stiffest element touching it,
 * and the stiffest element with the heavier of its two end nodes. The smaller of the two steps is
 * kept. Private helpers scan the node and element dictionaries for these extremes. The public
 * methods need non-empty dictionaries and at least one two-node element with positive
 * translational stiffness.
 */
using System;
using System.Collections.Generic;
using Emu.Structural.Relax.Elements;

namespace Emu.Structural.Relax.Integration
{
    public class IntegrationProperties
    {
        /// <summary>
        /// The three-argument constructor sets this to true, and the parameterless one chains to
        /// it, so the guard in CalcSafeDynamicTimeStep passes for every instance.
        /// </summary>
        private bool userDefinedTimeStep;

        /// <summary>
        /// The parameterless form passes -1 for mass, time step and damping. TimeStepRot and
        /// EquilibriumThreshold stay at 0.
        /// </summary>
        public IntegrationProperties()
            : this(-1, -1, -1)
        {
        }
        public IntegrationProperties(double mass, double timeStep, double damping)
        {
            Mass = mass;
            TimeStepTrans = timeStep;
            Damping = damping;
            userDefinedTimeStep = true;
        }
        public double Mass { get; set; }
        public double TimeStepTrans { get; set; }
        public double TimeStepRot { get; set; }
        public double Damping { get; set; }
        public double EquilibriumThreshold { get; set; }

        /// <summary>
        /// Gets the worst case stiffness for elements.
        /// </summary>
        /// <param name="elemntDictionary">All elements.</param>
        /// <param name="maxStiffTran">Max translational stiffness.</param>
        /// <param name="maxStiffRot">Max rotational stiffness.</param>
        private void GetMaxStiffness(Dictionary<int, RelaxElement> elemntDictionary, out RelaxElement maxStiffTran, out RelaxElement maxStiffRot)
        {
            // Starting at 0 means only strictly positive stiffness can be chosen. Elements
            // reporting 0 or -1 are never picked, an out value is null when no element qualifies,
            // and on ties the first element seen wins.
            double maxStiffnessTran = 0;
            double maxStiffnessRot = 0;
            RelaxElement tranElem = null;
            RelaxElement rotElem = null;
            foreach (var item in elemntDictionary)
            {
                RelaxElement elem = item.Value;
                double stifftra = elem.StiffnessTranslational;
                double stiffrot = elem.StiffnessRotational;
                if (stifftra > maxStiffnessTran)
                {
                    maxStiffnessTran = stifftra;
                    tranElem = elem;
                }
                if (stiffrot > maxStiffnessRot)
                {
                    maxStiffnessRot = stiffrot;
                    rotElem = elem;
                }
            }
            maxStiffTran = tranElem;
            maxStiffRot = rotElem;
        }
        /// <summary>
        /// Gets all fictitius masses and angular fictitious masses.
        /// </summary>
        /// <param name="nodeDictionary">All nodes.</param>
        /// <param name="minMassTran">Min translational fictitious mass.</param>
        /// <param name="minMassRot">Min rotational fictitious mass.</param>
        private void GetMinMass(Dictionary<int, RelaxNode> nodeDictionary, out RelaxNode minMassTran, out RelaxNode minMassRot)
        {
            double minFicTraMass = double.MaxValue;
            double minFictRotMass = double.MaxValue;
            RelaxNode minTranNode = null;
            RelaxNode minRotNode = null;
            foreach (var item in nodeDictionary)
            {
                RelaxNode node = item.Value;
                double nodFicMass = node.MassFictTrans;
                if (nodFicMass < minFicTraMass)
                {
                    minFicTraMass = nodFicMass;
                    minTranNode = node;
                }
                // This is an exact type test, so subclasses of RelaxNode6Dof do not count.
                // minMassRot stays null unless a plain RelaxNode6Dof is present.
                if (node.GetType() == typeof(RelaxNode6Dof))
                {
                    if (node.MassFictRot < minFictRotMass)
                    {
                        minFictRotMass = node.MassFictRot;
                        minRotNode = node;
                    }
                }
            }
            minMassTran = minTranNode;
            minMassRot = minRotNode;
        }
        /// <summary>
        /// Gets the worst case stiffness for elements.
        /// </summary>
        /// <param name="elemntDictionary">All elements.</param>        
        /// <returns>Max translational stiffness.</returns>
        private RelaxElement GetMaxStiffness(Dictionary<int, RelaxElement> elemntDictionary)
        {
            // Same rule as the two-output overload, tracking translational stiffness only.
            double maxStiffnessTran = 0;
            RelaxElement tranElem = null;
            foreach (var item in elemntDictionary)
            {
                RelaxElement elem = item.Value;
                double stifftra = elem.StiffnessTranslational;
                if (stifftra > maxStiffnessTran)
                {
                    maxStiffnessTran = stifftra;
                    tranElem = elem;
                }
            }
            return tranElem;
        }
        /// <summary>
        /// Gets all fictitius masses and angular fictitious masses.
        /// </summary>
        /// <param name="nodeDictionary">All nodes.</param>
        /// <returns>Min translational fictitious mass.</returns>
        private RelaxNode GetMinMass(Dictionary<int, RelaxNode> nodeDictionary)
        {
            // Starting from double.MaxValue lets the first node win at once. An empty dictionary
            // returns null.
            double minFicTraMass = double.MaxValue;
            RelaxNode minTranNode = null;
            foreach (var item in nodeDictionary)
            {
                RelaxNode node = item.Value;
                double nodFicMass = node.MassFictTrans;
                if (nodFicMass < minFicTraMass)
                {
                    minFicTraMass = nodFicMass;
                    minTranNode = node;
                }
            }
            return minTranNode;
        }
        /// <summary>
        /// Calculates the time step.
        /// </summary>
        /// <param name="nodeDictionary">All Nodes.</param>
        /// <param name="elemntDictionary">All Elements.</param>
        public void CalcTimeStep(Dictionary<int, RelaxNode> nodeDictionary, Dictionary<int, RelaxElement> elemntDictionary)
        {
            RelaxElement maxStiffnessSpring = GetMaxStiffness(elemntDictionary);

            RelaxNode minMassNode = GetMinMass(nodeDictionary);

            double maxStiffnessTranslational = 0;
            double currentStifness = 0;
            // Only elements touching the lightest node count here. If none has positive stiffness,
            // the divisor stays 0 and, with a positive mass, the step becomes infinity in double
            // arithmetic, so the second estimate decides.
            foreach (RelaxElement relaxElement in minMassNode.AdjacentElements)
            {
                currentStifness = relaxElement.StiffnessTranslational;
                if (currentStifness > maxStiffnessTranslational)
                {
                    maxStiffnessTranslational = currentStifness;
                }
            }
            // Safety factor on the step. For a mass of 2 and a stiffness of 100, sqrt(4/100) =
            // 0.2, which becomes 0.16.
            var c = 0.8;
            var timeStepTrans1 = c * Math.Sqrt((2 * minMassNode.MassFictTrans) / maxStiffnessTranslational);

            double maxMassFictiusSpring = 0f;
            // Takes the heavier end node of the stiffest element. On equal masses the end node is
            // used, which gives the same value.
            if (maxStiffnessSpring.Nodes[0].MassFictTrans > maxStiffnessSpring.Nodes[1].MassFictTrans)
            {
                maxMassFictiusSpring = maxStiffnessSpring.Nodes[0].MassFictTrans;
            }
            else
            {
                maxMassFictiusSpring = maxStiffnessSpring.Nodes[1].MassFictTrans;
            }
            double timeStepTrans2 = c * Math.Sqrt(maxMassFictiusSpring * 2 / maxStiffnessSpring.StiffnessTranslational);

            double timeStepTrans = Math.Min(timeStepTrans1, timeStepTrans2);
            TimeStepTrans = timeStepTrans;
            // The rotational step simply copies the translational one here. Only
            // CalcSafeDynamicTimeStep derives it separately.
            TimeStepRot = timeStepTrans;

        }
        /// <summary>
        /// Calculates the time step.
        /// </summary>
        /// <param name="nodeDictionary">All Nodes.</param>
        /// <param name="elemntDictionary">All Elements.</param>
        public void CalcSafeDynamicTimeStep(Dictionary<int, RelaxNode> nodeDictionary, Dictionary<int, RelaxElement> elemntDictionary)
        {
            // 1) get max stiffness for each entity
            double currentStifnessTrans = 0;
            double maxStiffnessTranslational = 0;

            double currentStifnessRot = 0;
            double maxStiffnessRotationl = 0;

            double timeStepTrans1;
            double timeStepTrans2;
            double maxFictMassTranslationSpring = 0;

            double timeStepRot1 = 0;
            double timeStepRot2;
            double maxFictMassAngularSpring = 0;

            RelaxNode minTraRelaxNode = null;
            RelaxNode minRotRelaxNode = null;

            RelaxElement maxTraStiffElement = null;
            RelaxElement maxRotStiffElement = null;

            GetMaxStiffness(elemntDictionary, out maxTraStiffElement, out maxRotStiffElement);
            GetMinMass(nodeDictionary, out minTraRelaxNode, out minRotRelaxNode);



            foreach (RelaxElement relaxElement in minTraRelaxNode.AdjacentElements)
            {
                currentStifnessTrans = relaxElement.StiffnessTranslational;
                if (currentStifnessTrans > maxStiffnessTranslational)
                {
                    maxStiffnessTranslational = currentStifnessTrans;
                }
            }
            // Same pairing as CalcTimeStep, but without the 0.8 factor.
            timeStepTrans1 = Math.Sqrt((2 * minTraRelaxNode.MassFictTrans) / maxStiffnessTranslational);
            // This runs only when a RelaxNode6Dof exists. Otherwise timeStepRot1 stays 0, and the
            // smaller-of choice below makes the rotational step 0. The rotational stiffness is
            // taken from the elements at the lightest rotational node.
            if (minRotRelaxNode != null)
            {
                foreach (RelaxElement relaxElement in minRotRelaxNode.AdjacentElements)
                {
                    currentStifnessRot = relaxElement.StiffnessRotational;
                    if (currentStifnessRot > maxStiffnessRotationl)
                    {
                        maxStiffnessRotationl = currentStifnessRot;
                    }
                }
                timeStepRot1 = Math.Sqrt((2 * minRotRelaxNode.MassFictRot) / maxStiffnessRotationl);
            }



            if (maxTraStiffElement.Nodes[0].MassFictTrans > maxTraStiffElement.Nodes[1].MassFictTrans)
            {
                maxFictMassTranslationSpring = maxTraStiffElement.Nodes[0].MassFictTrans;
            }
            else
            {
                maxFictMassTranslationSpring = maxTraStiffElement.Nodes[1].MassFictTrans;
            }
            // With no element of positive rotational stiffness, the angular mass stays 0.
            if (maxRotStiffElement != null)
            {
                if (maxRotStiffElement.Nodes[0].MassFictRot > maxRotStiffElement.Nodes[1].MassFictRot)
                {
                    maxFictMassAngularSpring = maxRotStiffElement.Nodes[0].MassFictRot;
                }
                else
                {
                    maxFictMassAngularSpring = maxRotStiffElement.Nodes[1].MassFictRot;
                }
            }
            timeStepTrans2 = Math.Sqrt(maxFictMassTranslationSpring * 2 / maxTraStiffElement.StiffnessTranslational);
            // When no rotational element was found, the stiffest translational element's
            // rotational stiffness stands in, paired with the zero angular mass.
            timeStepRot2 = Math.Sqrt(maxFictMassAngularSpring * 2 / (maxRotStiffElement ?? maxTraStiffElement).StiffnessRotational);

            double timeStepTrans;
            double timeStepRot;
            if (timeStepTrans1 < timeStepTrans2)
            {
                timeStepTrans = timeStepTrans1;
            }
            else
            {
                timeStepTrans = timeStepTrans2;
            }

            if (timeStepRot1 < timeStepRot2)
            {
                timeStepRot = timeStepRot1;
            }
            else
            {
                timeStepRot = timeStepRot2;
            }

            if (userDefinedTimeStep == true)
            {
                TimeStepTrans = timeStepTrans;
                TimeStepRot = timeStepRot;
            }
        }
        /// <summary>
        /// Gets all properties as string.
        /// </summary>
        public override string ToString()
        {
            // Lists mass, translational step, damping and threshold on separate lines. TimeStepRot
            // is not included.
            return "Mass: " + Mass + Environment.NewLine +
                   "TimeStepTrans: " + TimeStepTrans + Environment.NewLine +
                   "Damping: " + Damping + Environment.NewLine +
                   "EquilibriumThreshold" + EquilibriumThreshold + Environment.NewLine;
        }
    }
}
