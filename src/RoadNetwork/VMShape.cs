/*
 * Wraps a road Shape model for the property grid. Name, ID and description pass straight through,
 * while the shape's object part is held as a type-specific child view model chosen from the
 * model's ShapeObject.Type. Setting Type asks the model to change its object type, and when the
 * model then reports a change named ShapeObject, the child is disposed and rebuilt and Type is
 * re-announced. Changes on the child are re-raised under the same name. FilterModify hides action
 * buttons and ShapeZOrder depending on a settings flag and on the child's kind, and shapes sort by
 * ID.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    using torneTec.QuaraRia.RoadGenerator.GUI.Road;
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;
    using torneTec.Visualization.PropertyGrid.ContextMenu;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using MVVM = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

    /// <summary>
    /// VM for Shape object.
    /// </summary>
    [Serializable]
    public abstract class VMShape : VMPropertyReferenceContainer, IComparable<VMShape>
    {
        /// <summary>
        /// The wrapped model. Every value here is read from or written to it, and its ShapeObject
        /// decides which child view model exists.
        /// </summary>
        private Shape encapsulatedObject;

        /// <summary>
        /// Child view model owned by this wrapper: it is replaced and disposed in CreateShapeObject
        /// and disposed in Dispose.
        /// </summary>
        private VMShapeObject shapeObject;

        /// <summary>
        /// Creates a new instance of type VMShape.
        /// </summary>
        /// <param name="shape"></param>
        public VMShape(Shape shape)
            : base(shape)
        {
            this.encapsulatedObject = shape;
            // Subscribed before CreateShapeObject runs, so the child is built once now and again
            // on each later ShapeObject change.
            this.encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
            this.CreateShapeObject();
        }

        /// <summary>
        /// Gets or sets the description of road object.
        /// </summary>
        [Editor(typeof(MultiLineStringUITypeEditor), typeof(UITypeEditor))]
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_Shape_DescriptionDescription")]
        [LocalizedDisplayName("XGrid_Shape_Description")]
        [SortOrder(95)]
        [HelpID(528482641)]
        public string Description
        {
            get
            {
                return this.encapsulatedObject.Description;
            }

            set
            {
                this.encapsulatedObject.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the object. The ID is unique among levels of this object type.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_Shape_IDDescription")]
        [LocalizedDisplayName("XGrid_Shape_ID")]
        [SortOrder(90)]
        [HelpID(528482642)]
        public int ID
        {
            get
            {
                return this.encapsulatedObject.ID;
            }

            set
            {
                this.encapsulatedObject.ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_Shape_NameDescription")]
        [LocalizedDisplayName("XGrid_Shape_Name")]
        [SortOrder(100)]
        [HelpID(528482643)]
        public string Name
        {
            get
            {
                return this.encapsulatedObject.Name;
            }

            set
            {
                this.encapsulatedObject.Name = value;
            }
        }

        /// <summary>
        /// Gets the owner of the shape object.
        /// </summary>
        internal torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadNetworkElement Owner
        {
            get
            {
                // Cast with as, so the result is null when the owner is not a RoadNetworkElement.
                return this.encapsulatedObject.Owner as RoadNetworkElement;
            }
        }

        /// <summary>
        /// Gets the shape object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_ShapeObject")]
        [LocalizedDescription("XGrid_Shape_ShapeObjectDescription")]
        [LocalizedDisplayName("XGrid_Shape_ShapeObject")]
        [SortOrder(80)]
        [HelpID(528482644)]
        public VMShapeObject ShapeObject
        {
            get
            {
                return this.shapeObject;
            }
        }

        /// <summary>
        /// Gets or sets the type of shape object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_Shape_TypeDescription")]
        [LocalizedDisplayName("XGrid_Shape_Type")]
        [SortOrder(80)]
        [HelpID(528482645)]
        public ShapeTypes Type
        {
            get
            {
                // Read from the child rather than from the model, so it reflects the child view
                // model built most recently.
                return this.shapeObject.Type;
            }

            set
            {
                // Maps each grid enum value to the model's enum, with Line mapping to FreeLine;
                // values not listed do nothing. The child view model is not touched here; it is
                // rebuilt when the model raises ShapeObject.
                switch (value)
                {
                    case ShapeTypes.Continuous:
                        this.encapsulatedObject.ChangeShapeObjectType(ShapeObjectTypes.Continuous);
                        break;
                    case ShapeTypes.Line:
                        this.encapsulatedObject.ChangeShapeObjectType(ShapeObjectTypes.FreeLine);
                        break;
                    case ShapeTypes.Repeating:
                        this.encapsulatedObject.ChangeShapeObjectType(ShapeObjectTypes.Repeating);
                        break;
                    case ShapeTypes.Trajectory:
                        this.encapsulatedObject.ChangeShapeObjectType(ShapeObjectTypes.Trajectory);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the the vertical aligment of an entire shape.
        /// It is used as long as the vertical aligment of a single shape point is set to UsingEntireShape.
        /// </summary>
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_ShapeZOrderDescription")]
        [LocalizedDisplayName("XGrid_ShapeZOrder")]
        [SortOrder(70)]
        [HelpID(528482646)]
        public VMShapeZOrderTypes ShapeZOrder
        {
            get
            {
                // Only free-line objects carry a z-order. For any other kind the getter reports
                // Level1 and the setter ignores the value, and FilterModify hides the row.
                if (this.shapeObject is VMFreeLineShapeObject)
                {
                    return (this.shapeObject as VMFreeLineShapeObject).ShapeZOrder;
                }

                return torneTec.QuaraRia.RoadGenerator.GUI.Road.VMShapeZOrderTypes.Level1;
            }

            set
            {
                if (this.shapeObject is VMFreeLineShapeObject)
                {
                    (this.shapeObject as VMFreeLineShapeObject).ShapeZOrder = value;
                }
            }
        }

        /// <summary>
        /// Converts a continuous shape to a repeating shape.
        /// </summary>
        [ActionButton("Convert To Repeating Shape", ActionButtonType.DescriptionButton)]
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_Shape_ConvertContinuousToRepeatingDescription")]
        [LocalizedDisplayName("XGrid_Shape_ConvertContinuousToRepeating")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482819)]
        public bool ConvertContinuousShapeToRepeatingShape
        {
            get
            {
                // Action-button property: the getter's value carries no meaning, and assigning any
                // value from the grid runs the conversion.
                return true;
            }
            
            set
            {
                this.encapsulatedObject.ConvertContinuousShapeToRepeatingShape();
            }
        }

        /// <summary>
        /// Converts a repeating shape into individual objects.
        /// </summary>
        [ActionButton("Convert To Individual Objects", ActionButtonType.DescriptionButton)]
        [LocalizedCategory("XGrid_Category_Shape")]
        [LocalizedDescription("XGrid_Shape_ConvertRepeatingShapeToIndividualObjectsDescription")]
        [LocalizedDisplayName("XGrid_Shape_ConvertRepeatingShapeToIndividualObjects")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482820)]
        public bool ConvertRepeatingShapeToIndividualObjects
        {
            get
            {
                return true;
            }
            
            set
            {
                // After the repeating shape has been converted to individual objects, the shape
                // itself is removed from its owner through Owner.
                this.encapsulatedObject.ConvertRepeatingShapeToIndividualObjects();
                this.Owner.DeleteShape(this.encapsulatedObject);
            }
        }
        
        private void CreateShapeObject()
        {
            // The previous child is unsubscribed before disposal, so a late event from it cannot
            // reach this wrapper.
            if (this.shapeObject != null)
            {
                this.shapeObject.PropertyChanged -= new PropertyChangedEventHandler(this.ShapeObject_PropertyChanged);
                this.shapeObject.Dispose();
            }

            // Example: a model whose ShapeObject.Type is Repeating gets a VMRepeatingShapeObject
            // built on the same RepeatingObject instance.
            switch (this.encapsulatedObject.ShapeObject.Type)
            {
                case ShapeObjectTypes.Continuous:
                    this.shapeObject = new VMContinuousShapeObject(this.encapsulatedObject.ShapeObject as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ContinuousObject);
                    break;
                case ShapeObjectTypes.FreeLine:
                    this.shapeObject = new VMFreeLineShapeObject(this.encapsulatedObject.ShapeObject as FreeLineObject);
                    break;
                case ShapeObjectTypes.Repeating:
                    this.shapeObject = new VMRepeatingShapeObject(this.encapsulatedObject.ShapeObject as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RepeatingObject);
                    break;
                case ShapeObjectTypes.Trajectory:
                    this.shapeObject = new VMTrajectoryShapeObject(this.encapsulatedObject.ShapeObject as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.TrajectoryObject);
                    break;
            }

            // Subscribes the new child so its changes are re-raised by
            // ShapeObject_PropertyChanged.
            if (this.shapeObject != null)
            {
                this.shapeObject.PropertyChanged += new PropertyChangedEventHandler(this.ShapeObject_PropertyChanged);
            }
        }

        /// <summary>
        /// Rotates a shape around its first's point.
        /// </summary>
        /// <param name="angle"></param>
        public void Rotate(double angle)
        {
            // Delegates to the model's RotateShape with the angle as given.
            this.encapsulatedObject.RotateShape(angle);
        }

        private void ShapeObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Child property names are passed on unchanged, so a change of, say, Distance on a
            // repeating child is also raised under that name on this shape.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replaced ShapeObject matters here; other model changes are not re-raised by
            // this handler. Rebuilding first ensures that Type already reads the new child when
            // listeners react.
            if (e.PropertyName.Equals("ShapeObject"))
            {
                this.CreateShapeObject();
                this.FirePropertyChangedEvent("Type");
                // Also signals a change of the whole object, because the child's kind decides
                // which rows FilterModify shows.
                this.FireObjectChangedEvent();
            }
        }

        /// <summary>
        /// This method will be called to check if a property inside the grid should be displayed
        /// </summary>
        /// <param name="originalPropertydescriptor">Describes the original property</param>
        /// <returns></returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // The conversion buttons stay hidden unless the settings value ShapeConversion under
            // RoadGenerator\\Features reads exactly 1; the default passed to ReadInt32 is 0.
            bool convertShapeFeature = false;

            // Any exception while reading settings is swallowed and leaves the feature off.
            try
            {
                torneTec.Common.Configuration.IReadSettings readSettings = ServiceProviderAdapter.EnvironmentAccessor.ReadSettings;

                if (readSettings.ReadInt32("RoadGenerator\\Features", "ShapeConversion", 0).Equals(1))
                {
                    convertShapeFeature = true;
                }
            }
            catch (Exception)
            {
            }

            if (!convertShapeFeature)
            {
                string[] internalProperties = new string[] {
                    "ConvertContinuousShapeToRepeatingShape",
                    "ConvertRepeatingShapeToIndividualObjects"
                };

                // Returning null removes the row from the grid.
                if (internalProperties.Contains(originalPropertydescriptor.Name))
                {
                    return null;
                }
            }

            // Example: with the feature on and a continuous child, ShapeZOrder and the repeating
            // conversion are hidden, and only the continuous-to-repeating button remains.
            if (originalPropertydescriptor.Name.Equals("ShapeZOrder") && !(this.shapeObject is VMFreeLineShapeObject))
            {
                return null;
            }

            if (originalPropertydescriptor.Name.Equals("ConvertContinuousShapeToRepeatingShape") && !(this.shapeObject is VMContinuousShapeObject))
            {
                return null;
            }

            if (originalPropertydescriptor.Name.Equals("ConvertRepeatingShapeToIndividualObjects") && !(this.shapeObject is VMRepeatingShapeObject))
            {
                return null;
            }
            
            // Rows not filtered here go through the base class's own filtering.
            return base.FilterModify(originalPropertydescriptor);
        }
        
        /// <summary>
        /// Modifies the context menu items
        /// </summary>
        /// <param name="items">The context menu</param>
        /// <param name="propertyName">The item's name</param>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            // Type and ShapeZOrder keep the context menu unmodified; a null property name still
            // reaches the base class.
            if (propertyName?.Equals("Type") == true ||
                propertyName?.Equals("ShapeZOrder") == true)
            {
                return;
            }

            base.ModifyContextMenuItems(items, propertyName);
        }

        /// <summary>
        /// Execute application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public override void Dispose()
        {
            // The model subscription is removed first, so a late ShapeObject change cannot rebuild
            // a child during disposal.
            if (this.encapsulatedObject != null)
            {
                this.encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
            }

            // The owned child is then detached and disposed before the base class is disposed.
            if (this.shapeObject != null)
            {
                this.shapeObject.PropertyChanged -= new PropertyChangedEventHandler(this.ShapeObject_PropertyChanged);
                this.shapeObject.Dispose();
            }

            base.Dispose();
        }

        public int CompareTo(VMShape other)
        {
            // Orders shapes by ID in ascending order; equal IDs compare as equal.
            return this.ID.CompareTo(other.ID);
        }
    }
}
