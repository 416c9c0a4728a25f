/*
 * Wraps a ContinuousObject from the road data model for the property grid. Each editable value is
 * read from and written straight to the wrapped object, and the object's PropertyChanged
 * notifications are relayed under the same name. GeometryType drives the rest: it decides
 * IsHeightEditable, which preview and tooltip images are built, and which descriptors FilterModify
 * hands on to the base class or drops as null. The constructor subscribes to the wrapped object
 * and Dispose unsubscribes, so Dispose is what detaches this view model from the model.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.TrafficObjectManagerUI;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using GeometryTypes = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.GeometryTypes;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// View model for a continuous road shape; its Type always reports ShapeTypes.Continuous.
    /// </summary>
    [Serializable]
    public class VMContinuousShapeObject : VMShapeObject
    {
        /// <summary>
        /// Same instance that is passed to the base constructor, kept with its concrete type so
        /// ContinuousObject members such as GeometryType, Interval or TypeID can be reached without
        /// casts.
        /// </summary>
        private ContinuousObject encapsulatedObject;

        public VMContinuousShapeObject(ContinuousObject shapeObject)
            : base(shapeObject)
        {
            encapsulatedObject = shapeObject;
            // The handler registered here is removed again in Dispose; until then the wrapped
            // object holds a reference to this view model through the event.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        /// <summary>
        /// Get or sets the type of the continuous shape of the road.
        /// </summary>
        [LocalizedDescription("XGrid_ContinuousShapeObject_GeometryTypeDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_GeometryType")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(100)]
        [torneTec.Visualization.HelpID(528482682)]
        public GeometryTypes GeometryType
        {
            get { return encapsulatedObject.GeometryType; }
            // IsHeightEditable has no setter and is derived from the geometry type, so its change
            // is raised here by name before FireObjectChangedEvent. For example, switching from
            // Walkway to Guardrail turns IsHeightEditable from false to true.
            set { encapsulatedObject.GeometryType = value; FirePropertyChangedEvent(nameof(IsHeightEditable)); FireObjectChangedEvent(); }
        }

        /// <summary>
        /// Get or sets if the direction of the continuous object should be flipped.
        /// </summary>
        [LocalizedDescription("XGrid_ContinuousShapeObject_FlipFrontDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_FlipFront")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(90)]
        [torneTec.Visualization.HelpID(528482681)]
        public bool FlipFront
        {
            get { return encapsulatedObject.FlipFront; }
            // Like the other plain setters, this writes only to the wrapped object; any
            // notification for it has to come from that object's PropertyChanged, which
            // EncapsulatedObject_PropertyChanged relays.
            set { encapsulatedObject.FlipFront = value; }
        }

        /// <summary>
        /// Gets or sets the position of the initial reference point in m relative to the boundaries of the road.
        /// </summary>
        [LocalizedDescription("XGrid_ContinuousShapeObject_InitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_InitialOffset")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(80)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482684)]
        public double InitialOffset
        {
            get { return encapsulatedObject.InitialOffset; }
            set { encapsulatedObject.InitialOffset = value; }
        }

        /// <summary>
        /// Gets or sets the interval in m of the continuous object.
        /// </summary>
        [LocalizedDescription("XGrid_ContinuousShapeObject_IntervalDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_Interval")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(70)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482685)]
        public double Interval
        {
            get { return encapsulatedObject.Interval; }
            set { encapsulatedObject.Interval = value; }
        }

        /// <summary>
        /// Gets wether the height of the continuous shape is editable.
        /// </summary>
        [Browsable(false)]
        public bool IsHeightEditable
        {
            // True only for Hedge and Guardrail. Height is tied to this value through its
            // DependencyInvokeBinding attribute, and the GeometryType setter raises its change.
            get { return this.GeometryType == GeometryTypes.Hedge || this.GeometryType == GeometryTypes.Guardrail; }
        }

        /// <summary>
        /// Gets or sets the height in m of the continuous object.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding(nameof(IsHeightEditable), true)]
        [LocalizedDescription("XGrid_ContinuousShapeObject_HeightDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_Height")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(65)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482683)]
        public double Height
        {
            get { return encapsulatedObject.Height; }
            // The value is handed to the model whatever the geometry type, even while
            // IsHeightEditable is false.
            set { encapsulatedObject.Height = value; }
        }

        /// <summary>
        /// Gets or sets the width in m of the continuous object.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding(nameof(GeometryType), GeometryTypes.Hedge)]
        [LocalizedDescription("XGrid_ContinuousShapeObject_WidthDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_Width")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(60)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482687)]
        public double Width
        {
            get { return encapsulatedObject.Width; }
            set { encapsulatedObject.Width = value; }
        }

        /// <summary>
        /// Gets or sets the type id of the continuous object.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding(nameof(GeometryType), GeometryTypes.Hedge)]
        [LocalizedDescription("XGrid_ContinuousShapeObject_TypeIDDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_TypeID")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(55)]
        [torneTec.Visualization.HelpID(503316480)]
        public int TypeID
        {
            get { return encapsulatedObject.TypeID; }
            set { encapsulatedObject.TypeID = value; }
        }

        /// <summary>
        /// Gets or sets the color id of the continuous object.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding(nameof(GeometryType), GeometryTypes.Hedge)]
        [LocalizedDescription("XGrid_ContinuousShapeObject_ColorIDDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_ColorID")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(50)]
        [torneTec.Visualization.HelpID(503316481)]
        public int ColorID
        {
            get { return encapsulatedObject.ColorID; }
            set { encapsulatedObject.ColorID = value; }
        }

        /// <summary>
        /// Gets or sets the length in m of the start terminal of the continuous object.
        /// </summary>
        [LocalizedDescription("XGrid_ContinuousShapeObject_StartTerminalDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_StartTerminalLength")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(45)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482793)]
        public double StartTerminal
        {
            get { return encapsulatedObject.StartTerminal; }
            set { encapsulatedObject.StartTerminal = value; }
        }

        /// <summary>
        /// Gets or sets the length in m of the end terminal of the continuous object.
        /// </summary>
        [LocalizedDescription("XGrid_ContinuousShapeObject_EndTerminalDescription")]
        [LocalizedDisplayName("XGrid_ContinuousShapeObject_EndTerminalLength")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(40)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482794)]
        public double EndTerminal
        {
            get { return encapsulatedObject.EndTerminal; }
            set { encapsulatedObject.EndTerminal = value; }
        }

        /// <summary>
        /// Gets the preview image for the object.
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Bitmap PreviewImage
        {
            get
            {
                // A new Bitmap is built from the resource on every read, so each caller gets its
                // own instance. Geometry types without a case, such as Hedge, give null.
                switch (this.GeometryType)
                {
                    case GeometryTypes.LeftBorder:
                        return new System.Drawing.Bitmap(Resources.IMG_Road_Divider_Concrete_Preview);
                    case GeometryTypes.RightBorder:
                        return new System.Drawing.Bitmap(Resources.IMG_Road_Divider_Red_Preview);
                    case GeometryTypes.Walkway:
                        return new System.Drawing.Bitmap(Resources.IMG_Guide_Curb_Preview);
                    case GeometryTypes.Guardrail:
                        return new System.Drawing.Bitmap(Resources.IMG_Guardrail_Mid_Preview);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Gets the tool tip image for the object.
        /// </summary>
        [Browsable(false)]
        public Image ToolTipImage
        {
            get
            {
                BitmapSource image;
                // Uses the same geometry-to-resource mapping as PreviewImage, but converts the
                // bitmap to a BitmapSource with ToBitmapSource and wraps it in a new WPF Image
                // control on every read.
                switch (this.GeometryType)
                {
                    case GeometryTypes.LeftBorder:
                        image = new System.Drawing.Bitmap(Resources.IMG_Road_Divider_Concrete_ToolTip).ToBitmapSource();
                        break;
                    case GeometryTypes.RightBorder:
                        image = new System.Drawing.Bitmap(Resources.IMG_Road_Divider_Red_ToolTip).ToBitmapSource();
                        break;
                    case GeometryTypes.Walkway:
                        image = new System.Drawing.Bitmap(Resources.IMG_Guide_Curb_ToolTip).ToBitmapSource();
                        break;
                    case GeometryTypes.Guardrail:
                        image = new System.Drawing.Bitmap(Resources.IMG_Guardrail_Mid_ToolTip).ToBitmapSource();
                        break;
                    default:
                        // Returns null directly, not an Image with an empty Source, so callers
                        // must handle null for types such as Hedge.
                        return null;
                }

                return new Image { Source = image };
            }
        }

        /// <summary>
        /// Gets the type of the shape object.
        /// </summary>
        internal override ShapeTypes Type
        {
            get { return ShapeTypes.Continuous; }
        }

        public override void Dispose()
        {
            // The null check skips unsubscribing when no wrapped object was stored. Unsubscribing
            // comes before base.Dispose, so no model changes are relayed once disposal has begun.
            if(encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model's property name is passed on unchanged, so a change to Height on the model
            // is raised as Height on this view model.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // Interval, StartTerminal, EndTerminal and FlipFront are kept only while the geometry
            // type is Guardrail. For any other type the method returns null at once for these
            // names and never reaches the base filter.
            var parametes = new string[] { nameof(Interval), nameof(StartTerminal), nameof(EndTerminal), nameof(FlipFront) };
            foreach (var element in parametes)
            {
                //'Guardrail' parameters
                if (originalPropertydescriptor.Name.Equals(element))
                {
                    if (encapsulatedObject.GeometryType != GeometryTypes.Guardrail)
                    {
                        return null;
                    }
                }
            }

            //remove 'GeometryType' properties which are not used at the moment
            if (originalPropertydescriptor.Name.Equals(nameof(TypeID)) || originalPropertydescriptor.Name.Equals(nameof(ColorID)))
            {
                // TypeID and ColorID pass only for Hedge. Example with Walkway: a descriptor named
                // Interval returns null in the loop, TypeID returns null here, and Height reaches
                // base.FilterModify.
                if (encapsulatedObject.GeometryType != GeometryTypes.Hedge)
                {
                    return null;
                }
            }

            // Descriptors not removed above go to the base implementation, and its result is
            // returned as is.
            return base.FilterModify(originalPropertydescriptor);
        }
    }
}
