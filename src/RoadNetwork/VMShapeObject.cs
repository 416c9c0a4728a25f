namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.Visualization.PropertyGrid;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Describes the VM for shape objects
    /// </summary>
    [Serializable]
    [TypeConverterAttribute(typeof(ShapeObjectTypeConverter))]
    public abstract class VMShapeObject : VMPropertyReferenceContainer
    {
        /// <summary>
        /// Readonly and assigned only in the constructor, so EncapsulatedObject always returns the
        /// instance given at construction.
        /// </summary>
        private readonly ShapeObject encapsulatedObject;

        /// <summary>
        /// Creates a new instance of type VMShapeObject
        /// </summary>
        /// <param name="shapeObject"></param>
        public VMShapeObject(ShapeObject shapeObject)
            : base(shapeObject)
        {
            // The same instance also goes to the base constructor, so this view model and its base
            // refer to one shape object.
            this.encapsulatedObject = shapeObject;
        }

        /// <summary>
        /// Gets the type of shape object.
        /// </summary>
        internal abstract torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork.ShapeTypes Type
        {
            // Each concrete subclass supplies its own shape kind, and with no setter it cannot be
            // changed from outside.
            get;
        }

        /// <summary>
        /// Gets the encapsulated object.
        /// </summary>
        internal ShapeObject EncapsulatedObject
        {
            get
            {
                return this.encapsulatedObject;
            }
        }
    }
}
