/*
 * Wraps a `SimpleLineProperty` model for property-grid editing of a line's color and width, with
 * line type and line width shown as read-only. Values are read and written on the model directly.
 * Each model `PropertyChanged` event is relayed both as a property change and as a general object
 * change.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.QuaraRia.RoadGenerator.Data.Environment;
using torneTec.QuaraRia.RoadGenerator.Data.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.Environment;
using torneTec.Visualization.PropertyGrid;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Utilities;
using PropertyGrid = torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMSimpleLineProperty : VMLineProperty
    {
        private SimpleLineProperty m_encapsulatedObject;

        public VMSimpleLineProperty(SimpleLineProperty simpleLineProperty)
        {
            this.m_encapsulatedObject = simpleLineProperty;       
            this.m_encapsulatedObject.PropertyChanged +=
                new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        /// <summary>
        /// Hidden from the grid, but the `Width` row binds to it through `DependencyInvokeBinding`,
        /// so editing of `Width` depends on this flag being true.
        /// </summary>
        [Browsable(false)]
        public bool IsWidthAndLineColorEditable
        {
            get { return this.m_encapsulatedObject.IsWidthAndLineColorEditable; }
        }

        public override LineColors LineColor
        {
            get { return this.m_encapsulatedObject.LineColor; }
            set { this.m_encapsulatedObject.LineColor = value; }
        }

        public override LineTypes Type
        {
            get { return ((LineProperty)this.m_encapsulatedObject).Type; }
        }

        /// <summary>
        /// `RangeCheck` limits grid input to 0 through 1000000 metres; the value is then written
        /// straight to the model.
        /// </summary>
        [PropertyGrid.SortOrder(60), PropertyGrid.Unit("m"), PropertyGrid.StringFormat("{0:0.##}"),
         PropertyGrid.DependencyInvokeBinding("IsWidthAndLineColorEditable", true),
         HelpID(528482364),
         LocalizedCategory("XGrid_LinesCategory"), LocalizedDescription("XGrid_LinesWidthDescription"),
         LocalizedDisplayName("XGrid_LinesWidth"), PropertyGrid.RangeCheck(0, 1000000.0)]
        public double Width
        {
            get { return this.m_encapsulatedObject.Width; }
            set { this.m_encapsulatedObject.Width = value; }
        }

        public override double WidthOfLine
        {
            get { return ((LineProperty)this.m_encapsulatedObject).WidthOfLine; }
        }


        /// <summary>
        /// Fires the named property change first and then the object-level change, so listeners to
        /// either event learn of every model edit.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.FirePropertyChangedEvent(e.PropertyName);
            this.FireObjectChangedEvent();               
        }
    }  
}
