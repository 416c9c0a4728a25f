using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System;
using System.ComponentModel;
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork

{
    /// <summary>
    /// Represents a network node.
    /// </summary>
    [Serializable]
    public abstract class VMNode : VMPropertyReferenceContainer
    {
        /// <summary>
        /// The node that is encapsulated by this Node.
        /// </summary>
        private readonly Node encapsulatedObject;

        /// <summary>
        /// Construces a new GUINode.
        /// </summary>
        /// <param name="node">The node that should be encapsulated by this GUINode.</param>
        public VMNode(Node node) : base(node)
        {
            // Stored with its concrete Node type. EncapsulatedObject returns this same instance,
            // not a copy.
            this.encapsulatedObject = node;
        }

        /// <summary>
        /// Gets the node that is encapulated by this GUINode
        /// </summary>
        [Browsable(false)]
        public Node EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }
    }
}
