/*
 * Wraps a `TireMap` model so its region size, start point, name and tire parameter can be edited
 * in a property grid under the tire-map category. Every property reads and writes the wrapped map,
 * and model `PropertyChanged` events are relayed by property name. `Create` builds a view model
 * around a fresh `TireMap`. `Copy` fills a new `TireMap` from the current one through `CopyFrom`
 * and wraps it. `FilterModify` adds the tire-map category to the inherited `Name` and `StartPoint`
 * rows.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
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
    public class VMTireMap : VMSurface
    {
        /// <summary>
        /// The only model behind this view model; no property value is stored here.
        /// </summary>
        private TireMap m_encapsulatedObject;

        /// <summary>
        /// The handler subscription makes the model hold a reference to this view model; a null
        /// argument throws at the `+=` line.
        /// </summary>
        public VMTireMap(TireMap tireMap)
        {
            this.m_encapsulatedObject = tireMap;
            this.m_encapsulatedObject.PropertyChanged +=
                new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        internal override BaseMap EncapsulatedObject
        {
            get { return this.m_encapsulatedObject; }
        }

        public override string Group
        {
            get { return "Friction"; }
        }

        [LocalizedCategory("XGrid_TireMapCategory")]
        [ReadOnly(false)]
        public override double Length
        {
            // Reads and writes the `RegionMap`-level `Length` of the wrapped map;
            // `ReadOnly(false)` keeps it editable in the grid.
            get { return ((RegionMap)this.m_encapsulatedObject).Length; }
            set { ((RegionMap)this.m_encapsulatedObject).Length = value; }
        }

        public override string MapType
        {
            get { return Properties.Resources.Surface_Type_TireMap; }
        }

        public override string Name
        {
            get { return ((NamedElement)this.m_encapsulatedObject).Name; }
            set { ((NamedElement)this.m_encapsulatedObject).Name = value; }
        }

        public override VMSurfacePoint StartPoint
        {
            get { return new VMSurfacePoint(this.EncapsulatedObject.StartPoint); }
            set { ((BaseMap)this.m_encapsulatedObject).StartPoint = value.EncapsulatedObject; }
        }

        /// <summary>
        /// The property edits the model's `Tireparameter` through `RestrictedEnumUITypeEditor`, so
        /// the grid offers the enum values through that editor rather than the default drop-down.
        /// </summary>
        [Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor)),
        LocalizedDescription("XGrid_TireMapTireParameterDescription"),
         PropertyGrid.SortOrder(30),
         LocalizedDisplayName("XGrid_TireMapTireParameter"),
         HelpID(528482408), LocalizedCategory("XGrid_TireMapCategory")]
        public SurfaceConditionTypes TireParameter
        {
            get { return this.m_encapsulatedObject.Tireparameter; }
            set { this.m_encapsulatedObject.Tireparameter = value; }
        }

        [LocalizedCategory("XGrid_TireMapCategory")]
        public override MapTypes Type
        {
            get { return MapTypes.TireMap; }
        }

        [LocalizedCategory("XGrid_TireMapCategory")]
        [ReadOnly(false)]
        public override double Width
        {
            get { return ((RegionMap)this.m_encapsulatedObject).Width; }
            set { ((RegionMap)this.m_encapsulatedObject).Width = value; }
        }

        public static VMTireMap Create()
        {
            TireMap tireMap = new TireMap();
            return new VMTireMap(tireMap);
        }

        /// <summary>
        /// The result owns its own `TireMap`, so later edits on the copy are written to that model,
        /// not to this one.
        /// </summary>
        public override VMSurface Copy()
        {
            TireMap tireMap = new TireMap();
            tireMap.CopyFrom(this.m_encapsulatedObject);
            return new VMTireMap(tireMap);
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            // A null descriptor is passed back unchanged before any name is read.
            if (OriginalPropertydescriptor == null)
                return OriginalPropertydescriptor;

            // Only these two inherited rows get the extra category; every other descriptor is left
            // to the base filter.
            if (OriginalPropertydescriptor.Name.Equals("Name") || OriginalPropertydescriptor.Name.Equals("StartPoint"))
            {
                AddAttributePropertyDescriptor newPropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                newPropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("XGrid_TireMapCategory"));
                return newPropertyDescriptor;
            }
            return base.FilterModify(OriginalPropertydescriptor);
        }


        /// <summary>
        /// Returns the wrapped `TireMap`'s runtime type instead of this view model's type for calls
        /// made through this member.
        /// </summary>
        public override Type GetType()
        {
            return this.m_encapsulatedObject.GetType();
        }
    }   
}
