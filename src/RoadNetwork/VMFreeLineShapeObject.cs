/*
 * Wraps a FreeLineObject as a view model. It relays the model's PropertyChanged notifications by
 * name and exposes the line settings through a separate VMShapeLineProperty wrapper built in the
 * constructor. The model's integer ZOrder is translated to and from VMShapeZOrderTypes, and
 * GetZIndex turns that level into a signed drawing index. Dispose releases the line wrapper and
 * unsubscribes from the model before the base cleanup.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    [Serializable]
    public class VMFreeLineShapeObject : VMShapeObject
    {
        private FreeLineObject encapsulatedObject;
        /// <summary>
        /// Owned by this view model: it is created in SetLineProperty and disposed in Dispose.
        /// </summary>
        private VMShapeLineProperty lineProperty;

        public VMFreeLineShapeObject(FreeLineObject shapeObject)
            : base(shapeObject)
        {
            encapsulatedObject = shapeObject;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            // Runs after the field assignment because the wrapper is built from
            // encapsulatedObject.LineProperty.
            SetLineProperty();
        }

        /// <summary>
        /// Gets the line property of the line shape object.
        /// </summary>
        [LocalizedDescription("XGrid_FreeLineShapeObject_LinePropertyDescription")]
        [LocalizedDisplayName("XGrid_FreeLineShapeObject_LineProperty")]
        [torneTec.Visualization.PropertyGrid.SortOrderAttribute(100)]
        [torneTec.Visualization.HelpID(528482688)]
        public VMShapeLineProperty LineProperty
        {
            get { return lineProperty; }
        }

        /// <summary>
        /// Gets or sets the zorder level of the line shape object.
        /// </summary>
        [Browsable(false)]
        public VMShapeZOrderTypes ShapeZOrder
        {
            get
            {
                VMShapeZOrderTypes zOrder;
                // Values 1 to 4 map to Level1 to Level4, and any other stored integer, such as 0
                // or 7, reads as Level1.
                switch (encapsulatedObject.ZOrder)
                {
                    case 1:
                        zOrder = VMShapeZOrderTypes.Level1;
                        break;
                    case 2:
                        zOrder = VMShapeZOrderTypes.Level2;
                        break;
                    case 3:
                        zOrder = VMShapeZOrderTypes.Level3;
                        break;
                    case 4:
                        zOrder = VMShapeZOrderTypes.Level4;
                        break;
                    default:
                        zOrder = VMShapeZOrderTypes.Level1;
                        break;
                }
                return zOrder;
            }
            set
            {
                int zOrder;
                // The reverse of the getter; an enum value outside the four levels is written as
                // 1. A model holding 7 reads as Level1 and, if set back, is stored as 1.
                switch (value)
                {
                    case VMShapeZOrderTypes.Level1:
                        zOrder = 1;
                        break;
                    case VMShapeZOrderTypes.Level2:
                        zOrder = 2;
                        break;
                    case VMShapeZOrderTypes.Level3:
                        zOrder = 3;
                        break;
                    case VMShapeZOrderTypes.Level4:
                        zOrder = 4;
                        break;
                    default:
                        zOrder = 1;
                        break;
                }

                encapsulatedObject.ZOrder = zOrder;
                // Raised here directly, in addition to any notification the model raises for its
                // own ZOrder.
                FirePropertyChangedEvent(nameof(ShapeZOrder));
            }
        }

        /// <summary>
        /// Gets the type of the shape object.
        /// </summary>
        internal override ShapeTypes Type
        {
            get { return ShapeTypes.Line; }
        }

        public override void Dispose()
        {
            // The line wrapper is released before unsubscribing from the model and before the base
            // cleanup.
            lineProperty?.Dispose();

            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        public int GetZIndex()
        {
            int zIndex = 0;
            // Levels 1 and 2 give the negative indexes -2 and -1, and levels 3 and 4 give 1 and 2,
            // so no level yields 0.
            switch (ShapeZOrder)
            {
                case VMShapeZOrderTypes.Level1:
                    zIndex = -2;
                    break;
                case VMShapeZOrderTypes.Level2:
                    zIndex = -1;
                    break;
                case VMShapeZOrderTypes.Level3:
                    zIndex = 1;
                    break;
                case VMShapeZOrderTypes.Level4:
                    zIndex = 2;
                    break;
                default:
                    break;
            }
            return zIndex;
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        private void SetLineProperty()
        {
            if(lineProperty != null)
            {
                // The previous wrapper is disposed before a new one replaces it, so at most one
                // wrapper is held at a time.
                lineProperty.Dispose();
            }
            lineProperty = new VMShapeLineProperty(encapsulatedObject.LineProperty);
        }
    }
}
