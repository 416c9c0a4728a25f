/*
 * Wraps a `HeightSineMap` model so its values can be edited in a property grid. Each property
 * reads and writes the wrapped map directly, so the view model stores no values of its own. The
 * grid attributes set each property's category, display text, unit, format and order. Model
 * `PropertyChanged` events are relayed through the base class's `FirePropertyChangedEvent`.
 * `Create` and `Copy` each build a new model and wrap it, and `FilterModify` moves the inherited
 * `Name` and `StartPoint` rows into the height-sine category.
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
    public class VMHeightSineMap : VMSurface
    {
        /// <summary>
        /// The single model behind every property of this view model; all getters and setters below
        /// go straight to it.
        /// </summary>
        private HeightSineMap m_encapsulatedObject;

        /// <summary>
        /// The subscription lets edits made on the model itself reach the grid. After it, the model
        /// holds a reference to this view model through the handler. A null argument throws
        /// `NullReferenceException` at the subscription.
        /// </summary>
        public VMHeightSineMap(HeightSineMap heightSineMap)
        {
            this.m_encapsulatedObject = heightSineMap;
            this.m_encapsulatedObject.PropertyChanged +=
                new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        /// <summary>
        /// `SortOrder` values order the rows inside the category: `ShowInformation` 5,
        /// `MaxProfileCount` 10, `Distance` 15, `ProfileCount` 20, `ProfileLength` 30, `Height` 40.
        /// A new property must pick a free value to land between two of these.
        /// </summary>
        [PropertyGrid.SortOrder(15),
         PropertyGrid.StringFormat("{0:0.##}"),
         PropertyGrid.Unit("m"), HelpID(528482401), LocalizedCategory("XGrid_HeightSineMapCategory"),
         LocalizedDescription("XGrid_HeightSineMapDistanceDescription"),
         LocalizedDisplayName("XGrid_HeightSineMapDistance")]
        public double Distance
        {
            get { return this.m_encapsulatedObject.Distance; }
            set { this.m_encapsulatedObject.Distance = value; }
        }

        /// <summary>
        /// Hands the wrapped map to the base class typed as `BaseMap`; the `StartPoint` getter
        /// below reads the model through this property.
        /// </summary>
        internal override BaseMap EncapsulatedObject
        {
            get { return this.m_encapsulatedObject; }
        }

        public override string Group
        {
            get { return "Additional Height Profile"; }
        }

        [PropertyGrid.SortOrder(40),
         PropertyGrid.StringFormat("{0:0.##}"),
         PropertyGrid.Unit("m"), HelpID(528482402), LocalizedCategory("XGrid_HeightSineMapCategory"),
         LocalizedDescription("XGrid_HeightSineMapHeightDescription"),
         LocalizedDisplayName("XGrid_HeightSineMapHeight")]
        public double Height
        {
            get { return this.m_encapsulatedObject.Height; }
            set { this.m_encapsulatedObject.Height = value; }
        }

        [LocalizedCategory("XGrid_HeightSineMapCategory"), 
        LocalizedDescription("XGrid_HeightSineMapLengthDescription"),
        LocalizedDisplayName("XGrid_HeightSineMapLength"), ReadOnly(false), HelpID(528482403)]
        public override double Length
        {
            // The cast reads and writes the `Length` declared at the `RegionMap` level of the
            // wrapped map; `ReadOnly(false)` keeps the row editable in the grid.
            get { return ((RegionMap)this.m_encapsulatedObject).Length; }
            set { ((RegionMap)this.m_encapsulatedObject).Length = value; }
        }

        public override string MapType
        {
            get { return Properties.Resources.Surface_Type_HeightSineMap; }
        }

        /// <summary>
        /// There is no setter, so the grid can only display this count as the model reports it.
        /// </summary>
        [PropertyGrid.SortOrder(10),
         PropertyGrid.StringFormat("{0:0.##}"),
         HelpID(528482404), LocalizedCategory("XGrid_HeightSineMapCategory"),
         LocalizedDescription("XGrid_HeightSineMapMaxProfileCountDescription"),
         LocalizedDisplayName("XGrid_HeightSineMapMaxProfileCount")]
        public int MaxProfileCount
        {
            get { return this.m_encapsulatedObject.MaxProfileCount; }
        }

        public override string Name
        {
            get { return ((NamedElement)this.m_encapsulatedObject).Name; }
            set { ((NamedElement)this.m_encapsulatedObject).Name = value; }
        }

        [PropertyGrid.SortOrder(20),
         PropertyGrid.StringFormat("{0:0.##}"),
         HelpID(528482405), LocalizedCategory("XGrid_HeightSineMapCategory"),
         LocalizedDescription("XGrid_HeightSineMapProfileCountDescription"),
         LocalizedDisplayName("XGrid_HeightSineMapProfileCount")]
        public int ProfileCount
        {
            get { return this.m_encapsulatedObject.ProfileCount; }
            set { this.m_encapsulatedObject.ProfileCount = value; }
        }

        [PropertyGrid.SortOrder(30),
         PropertyGrid.StringFormat("{0:0.##}"),
         PropertyGrid.Unit("m"), HelpID(528482406), LocalizedCategory("XGrid_HeightSineMapCategory"),
         LocalizedDescription("XGrid_HeightSineMapProfileLengthDescription"),
         LocalizedDisplayName("XGrid_HeightSineMapProfileLength")]
        public double ProfileLength
        {
            get { return this.m_encapsulatedObject.ProfileLength; }
            set { this.m_encapsulatedObject.ProfileLength = value; }
        }

        [PropertyGrid.SortOrder(5), HelpID(528482407),
         LocalizedCategory("XGrid_HeightSineMapCategory"), LocalizedDescription("XGrid_HeightSineMapShowInformationDescription"),
         LocalizedDisplayName("XGrid_HeightSineMapShowInformation")]
        public virtual VMInformationImage ShowInformation
        {
            get
            {
                // Each read builds a new `VMInformationImage` around the model's current value, so
                // two reads never return the same wrapper instance.
                return new VMInformationImage(this.m_encapsulatedObject.ShowInformation);
            }
        }

        /// <summary>
        /// The getter wraps the model's point in a new `VMSurfacePoint` on each read. The setter
        /// stores the point that the given wrapper holds, so a null value throws.
        /// </summary>
        public override VMSurfacePoint StartPoint
        {
            get { return new VMSurfacePoint(this.EncapsulatedObject.StartPoint); }
            set { ((BaseMap)this.m_encapsulatedObject).StartPoint = value.EncapsulatedObject; }
        }

        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        public override MapTypes Type
        {
            get { return MapTypes.HeightSineMap; }
        }

        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [ReadOnly(false)]
        public override double Width
        {
            get { return ((RegionMap)this.m_encapsulatedObject).Width; }
            set { ((RegionMap)this.m_encapsulatedObject).Width = value; }
        }

        public static VMHeightSineMap Create()
        {
            HeightSineMap heightSineMap = new HeightSineMap();
            return new VMHeightSineMap(heightSineMap);
        }

        /// <summary>
        /// The copy wraps a separate `HeightSineMap` filled by `CopyFrom`, so setting properties on
        /// the copy goes to that new model rather than the original.
        /// </summary>
        public override VMSurface Copy()
        {
            HeightSineMap heightSineMap = new HeightSineMap();
            heightSineMap.CopyFrom(m_encapsulatedObject);
            return new VMHeightSineMap(heightSineMap);

        }

        /// <summary>
        /// Relays the model's property name unchanged, so the grid refreshes the row whose name
        /// matches.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// `Name` and `StartPoint` come from the base class without this category. Wrapping their
        /// descriptors adds `XGrid_HeightSineMapCategory` so they are grouped with the map's own
        /// rows; every other descriptor goes to the base filter.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            if (OriginalPropertydescriptor.Name.Equals("Name") || OriginalPropertydescriptor.Name.Equals("StartPoint"))
            {
                AddAttributePropertyDescriptor newPropertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                newPropertyDescriptor.AddAttribute(new LocalizedCategoryAttribute("XGrid_HeightSineMapCategory"));
                return newPropertyDescriptor;
            }
            return base.FilterModify(OriginalPropertydescriptor);
        }


        /// <summary>
        /// Reports the wrapped model's runtime type instead of this view model's type for calls
        /// made through this member.
        /// </summary>
        public override Type GetType()
        {
            return this.m_encapsulatedObject.GetType();
        }
    }
}
