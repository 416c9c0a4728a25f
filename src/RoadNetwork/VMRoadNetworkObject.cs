/*
 * Wraps a road network model object so a property grid can show and edit it, forwarding most grid
 * properties straight to the wrapped object. The constructor subscribes to the model's change
 * events, its list of available parents and its optional traffic object wrapper. Model change
 * events are translated into the grid's property names, so the grid refreshes the right rows. A
 * sorted list of candidate parent IDs is kept in step with the model, and it holds only roads for
 * road wrappers and only junctions for junction wrappers. Dispose removes these subscriptions and
 * disposes the traffic object wrapper, and should be called once the wrapper is no longer shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Xpf.CodeView;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.TrafficObjectManagerUI;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using DevExpress.XtraEditors.DXErrorProvider;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// VMRoadNetworkObject
    /// </summary>
    [Serializable]
    public abstract class VMRoadNetworkObject : VMPropertyReferenceContainer, IDXDataErrorInfo
    {
        /// <summary>
        /// The wrapped model object. Every grid property reads it without a null check, so a
        /// wrapper built with null can't serve them; it is also the source of the PropertyChanged
        /// events translated in EncapsulatedObject_PropertyChanged.
        /// </summary>
        private EnvironmentObject encapsulatedObject;

        /// <summary>
        /// Wrapper around the model's traffic object, or null when there is none. While set, it is
        /// subscribed so that its ImageForXGrid changes reach the grid as Image changes, and
        /// Dispose releases it.
        /// </summary>
        private VMTrafficObject trafficObject;

        /// <summary>
        /// Create new Instance of <see cref="VMRoadNetworkObject"/>
        /// </summary>
        /// <param name="encapsulatedObject">
        /// encapsulated <see cref="EnvironmentObject"/>
        /// </param>
        public VMRoadNetworkObject(EnvironmentObject encapsulatedObject)
            : base(encapsulatedObject)
        {
            // With a null object nothing is subscribed and AvailableParentIDs is never created, so
            // the collection handler and Dispose skip all model work.
            if (encapsulatedObject != null)
            {
                this.encapsulatedObject = encapsulatedObject;
                this.encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
                // The collection must be subscribed before the seeding call below so later
                // additions and removals keep AvailableParentIDs current.
                this.encapsulatedObject.AvailableParents.CollectionChanged += AvailableParentsOnCollectionChanged;
                this.AvailableParentIDs = new ObservableCollection<int>();
                // Passes the whole current AvailableParents collection as the list of new items of
                // an Add event. This reuses the sorted-insert path to seed AvailableParentIDs in
                // one pass instead of duplicating the logic.
                this.AvailableParentsOnCollectionChanged(
                    null,
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add,
                        this.encapsulatedObject.AvailableParents));

                if (this.encapsulatedObject.TrafficObject != null)
                {
                    // The traffic object wrapper is created only if the model already has a
                    // traffic object; later replacements arrive through the "TrafficObject" change
                    // in EncapsulatedObject_PropertyChanged.
                    this.trafficObject = new VMTrafficObject(this.encapsulatedObject.TrafficObject);
                    this.trafficObject.PropertyChanged += TrafficObject_PropertyChanged;
                }

                ExtendMapping("TrafficObject", "TrafficObjectPath", encapsulatedObject);
            }
        }

        /// <summary>
        /// Keeps AvailableParentIDs in step with the model's AvailableParents. Added items go to
        /// their sorted position, while a removal rebuilds the whole list from the model. A reset
        /// empties the list, and replace and move events change nothing.
        /// </summary>
        private void AvailableParentsOnCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object newItem in e.NewItems)
                    {
                        // A road wrapper accepts only road parents and a junction wrapper only
                        // junction parents, so other item types in the event are skipped.
                        // Duplicate IDs are not filtered, and each occurrence is inserted.
                        if (newItem is RoadObject roadItem && this is VMRoadObject)
                        {
                            // Counting IDs smaller than the new one gives its sorted position.
                            // With [2, 5, 9] and new ID 7, two IDs are smaller, so 7 is inserted
                            // at index 2, giving [2, 5, 7, 9]. This keeps the list ascending only
                            // if it was ascending before.
                            int insertIndex = AvailableParentIDs.Count(t => t < roadItem.ID);
                            AvailableParentIDs.Insert(insertIndex, roadItem.ID);
                        }

                        if (newItem is JunctionObject junctionItem && this is VMJunctionObject)
                        {
                            int insertIndex = AvailableParentIDs.Count(t => t < junctionItem.ID);
                            AvailableParentIDs.Insert(insertIndex, junctionItem.ID);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Instead of locating the removed IDs, the list is cleared and refilled with
                    // every ID now in the model's AvailableParents, in that collection's order.
                    this.AvailableParentIDs.Clear();
                    this.AvailableParentIDs.AddRange(
                        this.encapsulatedObject.AvailableParents.Select(x => x.ID));
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.AvailableParentIDs.Clear();
                    break;
                // Any action other than the five listed throws. Replace and Move are listed after
                // default and do nothing.
                default:
                    throw new ArgumentOutOfRangeException();
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        /// <summary>
        /// Gets the list of available IDs of the parent road network objects.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<int> AvailableParentIDs { get; set; }

        /// <summary>
        /// Gets the absolute x-coordinate of the road network object.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_PointXDescription")]
        [LocalizedDisplayName("XGrid_PointX")]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482605)]
        public virtual double AbsoluteX
        {
            get
            {
                // No change event is raised here; the grid learns of the new value when the model
                // reports "X" and EncapsulatedObject_PropertyChanged forwards it as "AbsoluteX".
                // The same holds for AbsoluteY and AbsoluteZ.
                return this.encapsulatedObject.X;
            }

            set
            {
                this.encapsulatedObject.X = value;
            }
        }

        /// <summary>
        /// Gets the absolute y-coordinate of the road network object.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_PointYDescription")]
        [LocalizedDisplayName("XGrid_PointY")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482606)]
        public virtual double AbsoluteY
        {
            get
            {
                return this.encapsulatedObject.Y;
            }

            set
            {
                this.encapsulatedObject.Y = value;
            }
        }

        /// <summary>
        /// Gets the absolute z-coordinate of the road network object.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_PointZDescription")]
        [LocalizedDisplayName("XGrid_PointZ")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482607)]
        public virtual double AbsoluteZ
        {
            get
            {
                return this.encapsulatedObject.Z;
            }

            set
            {
                this.encapsulatedObject.Z = value;
            }
        }

        /// <summary>
        /// Gets the absolute angleX of the road network object.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleXDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleX")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482608)]
        public virtual double AngleX
        {
            get
            {
                // Angles are passed straight to the model. EncapsulatedObject_PropertyChanged has
                // no case for them, so their refresh relies on whatever the base class does.
                return this.encapsulatedObject.AngleX;
            }

            set
            {
                this.encapsulatedObject.AngleX = value;
            }
        }

        /// <summary>
        /// Gets the absolute angleY of the road network object.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleYDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleY")]
        [SortOrder(20)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482609)]
        public virtual double AngleY
        {
            get
            {
                return this.encapsulatedObject.AngleY;
            }

            set
            {
                this.encapsulatedObject.AngleY = value;
            }
        }

        /// <summary>
        /// Gets the absolute angleZ of the road network object.
        /// </summary>
        [Browsable(true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleZDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleZ")]
        [SortOrder(10)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482610)]
        public virtual double AngleZ
        {
            get
            {
                return this.encapsulatedObject.AngleZ;
            }

            set
            {
                this.encapsulatedObject.AngleZ = value;
            }
        }

        /// <summary>
        /// Gets the description of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_DescriptionDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_Description")]
        [SortOrder(80)]
        [HelpID(528482611)]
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
        /// The encapsulated Object
        /// </summary>
        internal EnvironmentObject EncapsulatedObject
        {
            get
            {
                return this.encapsulatedObject;
            }
        }

        /// <summary>
        /// Gets the group name of the road network object.
        /// </summary>
        [Browsable(false)]
        public string Group
        {
            get
            {
                // Combines the owner's name with the model's type in brackets, e.g. owner "Network
                // A" and type Road give "Network A [Road]". The model must have an owner, or this
                // throws.
                return this.encapsulatedObject.Owner.Name + " [" + this.encapsulatedObject.Type + "]";
            }
        }

        /// <summary>
        /// Gets the id of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_IDDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_ID")]
        [SortOrder(100)]
        [HelpID(528482612)]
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
        /// Gets or sets the parent of the road network object.
        /// </summary>
        [DependencyInvokeBinding("IsParent", false)]
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_ParentDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_Parent")]
        [TypeConverter(typeof(AvailableParentConverter))]
        [ToolTip("DynamicParentToolTip")]
        [SortOrder(95)]
        [HelpID(503316482)]
        public string Parent
        {
            get
            {
                // A model without a parent shows an empty cell rather than a name.
                if (!this.encapsulatedObject.ParentID.HasValue)
                {
                    return string.Empty;
                }
                else if (this.encapsulatedObject.ParentID == this.encapsulatedObject.ID)
                {
                    return this.encapsulatedObject.ID + ": " + this.encapsulatedObject.Name;
                }

                // Format is "ParentID: parent name", e.g. "4: Main Road". The setter depends on
                // the ID coming before the first colon when it parses a selection back.
                return this.encapsulatedObject.ParentID + ": "
                       + this.encapsulatedObject.Parent.Name;
            }

            set
            {
                EnvironmentObject selectedParent = null;

                // The literal "<None>" is the choice that clears the parent; no lookup is done for
                // it.
                if (value == "<None>")
                {
                    this.encapsulatedObject.Parent = null;
                    return;
                }

                // Only the text before the first colon is used as the ID. For "4: Main Road",
                // splitString[0] is "4", and the rest of the text is ignored.
                string[] splitString = value.Split(':');
                foreach (EnvironmentObject parent in this.encapsulatedObject.AvailableParents)
                {
                    // When the chosen ID is the current ParentID, this check fails for every
                    // candidate, so nothing is selected and the parent stays as it is. With
                    // ParentID 4 and value "4: Main Road", no assignment happens.
                    if (this.EncapsulatedObject.ParentID.ToString() != splitString[0])
                    {
                        if (parent.ID.ToString() == splitString[0])
                        {
                            selectedParent = parent;
                            break;
                        }
                    }
                }

                // An ID that matches no available parent leaves the current parent unchanged, so
                // the setter never clears the parent except for "<None>".
                if (selectedParent is not null)
                {
                    this.encapsulatedObject.Parent = selectedParent;
                }
            }
        }

        /// <summary>
        /// Gets the tool tip of the parent property.
        /// </summary>
        [Browsable(false)]
        public string DynamicParentToolTip
        {
            get
            {
                // The tool tip text appears only for objects that are their own parent, matching
                // the IsParent binding on the Parent property.
                if (this.IsParent)
                {
                    return Resources.XGrid_RoadNetworkObjectParent_ToolTip;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the image of the road network object.
        /// </summary>
        [CellHeight(128)]
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_ImageDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_Image")]
        [OwnerDrawCell(typeof(ImageCellContent))]
        [SortOrder(-1)]
        [TypeConverter(typeof(TypeConverter))]
        [HelpID(528482613)]
        public Image Image
        {
            get
            {
                // The image comes from the traffic object wrapper; without one the cell has no
                // image. TrafficObject_PropertyChanged refreshes this row when the wrapper's
                // ImageForXGrid changes.
                if (this.TrafficObject != null)
                {
                    return this.TrafficObject.ImageForXGrid;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the name of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_NameDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_Name")]
        [SortOrder(90)]
        [HelpID(528482614)]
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
        /// Gets the orientation of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_OrientationDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_Orientation")]
        [SortOrder(75)]
        [HelpID(528482615)]
        public double Orientation
        {
            get
            {
                // Without a traffic object the orientation reads as 0, so the grid always has a
                // number to show.
                if (this.TrafficObject == null)
                {
                    return 0;
                }

                return this.TrafficObject.Orientation;
            }
        }

        /// <summary>
        /// Gets the dynamic type of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_DynamicDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_Dynamic")]
        [SortOrder(74)]
        [HelpID(528482795)]
        public bool Dynamic
        {
            get
            {
                // Without a traffic object the object counts as not dynamic, which also hides
                // StreamId through its Dynamic binding.
                if (this.TrafficObject == null)
                {
                    return false;
                }

                return this.TrafficObject.Dynamic;
            }
        }

        /// <summary>
        /// Gets the streamID of the road network object.
        /// </summary>
        [DependencyInvokeBinding("Dynamic", true)]
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_StreamIdDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_StreamId")]
        [SortOrder(73)]
        [HelpID(528482796)]
        public int StreamId
        {
            get
            {
                return this.encapsulatedObject.StreamId;
            }

            set
            {
                // Values of zero or below are dropped without any message, and the previous stream
                // ID stays. Setting 0 over 3 leaves 3.
                if (value > 0)
                {
                    this.encapsulatedObject.StreamId = value;
                }
            }
        }

        /// <summary>
        /// Gets the owner of the road network object.
        /// </summary>
        [Browsable(false)]
        public RoadNetworkElement Owner
        {
            get
            {
                // Owners of any other type give null, so callers must handle objects whose owner
                // is not a road network element.
                if (this.encapsulatedObject.Owner is RoadNetworkElement)
                {
                    return this.encapsulatedObject.Owner as RoadNetworkElement;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the parent id of the encapsulated <see cref="EnvironmentObject"/>.
        /// </summary>
        [Browsable(false)]
        public int? ParentID
        {
            get
            {
                return this.encapsulatedObject.ParentID;
            }

            set
            {
                this.encapsulatedObject.ParentID = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative AngleX of a <see cref="RoadNetworkElement"/>.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleXDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleX")]
        [SortOrder(28)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482636)]
        public virtual double RelativeAngleX
        {
            get
            {
                return this.encapsulatedObject.RelativeAngleX;
            }

            set
            {
                this.encapsulatedObject.RelativeAngleX = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative AngleY of a <see cref="RoadNetworkElement"/>.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleYDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleY")]
        [SortOrder(26)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482637)]
        public virtual double RelativeAngleY
        {
            get
            {
                return this.encapsulatedObject.RelativeAngleY;
            }

            set
            {
                this.encapsulatedObject.RelativeAngleY = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative AngleZ of a <see cref="RoadNetworkElement"/>.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleZDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleZ")]
        [SortOrder(24)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482638)]
        public virtual double RelativeAngleZ
        {
            get
            {
                return this.encapsulatedObject.RelativeAngleZ;
            }

            set
            {
                this.encapsulatedObject.RelativeAngleZ = value;
            }
        }

        /// <summary>
        /// Gets or sets the traffic object of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_ShowChangeDialogDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_ShowChangeDialog")]
        [AllowAliasSupport(true)]
        [SortOrder(70)]
        [HelpID(528482736)]
        [TypeConverter(typeof(TrafficObjectTypeConverter))]
        [Editor(typeof(TrafficObjectTypeEditorModel), typeof(System.Drawing.Design.UITypeEditor))]
        public VMTrafficObject TrafficObject
        {
            get
            {
                return this.trafficObject;
            }

            set
            {
                // The previous wrapper is unsubscribed before it is replaced, so it no longer
                // forwards image changes to this object.
                if (this.trafficObject != null)
                {
                    this.trafficObject.PropertyChanged -= this.TrafficObject_PropertyChanged;
                }

                this.trafficObject = value;

                // Assigning null only clears the field. The model's TrafficObjectGuid is kept, and
                // no Image or TrafficObjectPath change is raised.
                if (value != null)
                {
                    this.trafficObject.PropertyChanged += this.TrafficObject_PropertyChanged;
                    // The chosen wrapper's InternalID is written to the model as its traffic
                    // object reference. Image and TrafficObjectPath are then raised because both
                    // are derived from the wrapper and have no setter that would notify.
                    encapsulatedObject.TrafficObjectGuid = trafficObject.InternalID;
                    this.FirePropertyChangedEvent("Image");
                    this.FirePropertyChangedEvent("TrafficObjectPath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Traffic Object Guid
        /// </summary>
        [Browsable(false)]
        public Guid TrafficObjectGuid
        {
            get
            {
                return this.encapsulatedObject.TrafficObjectGuid;
            }

            set
            {
                this.encapsulatedObject.TrafficObjectGuid = value;
            }
        }


        /// <summary>
        /// Gets the path of the traffic object of the road network object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_TrafficObjectPathDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_TrafficObjectPath")]
        [SortOrder(-2)]
        [HelpID(528482737)]
        public string TrafficObjectPath
        {
            get
            {
                // With no traffic object wrapper the path reads as an empty string instead of
                // null.
                if (this.trafficObject == null)
                {
                    return string.Empty;
                }

                return this.trafficObject.Path;
            }
        }

        /// <summary>
        /// Gets the flag that determines whether this road network object is parent.
        /// </summary>
        [Browsable(false)]
        public bool IsParent
        {
            get
            {
                // A null ParentID never equals the ID, so objects without a parent are never
                // parents. An object with ID 7 and ParentID 7 is one.
                return this.encapsulatedObject.ParentID == this.encapsulatedObject.ID;
            }
        }

        /// <summary>
        /// Translates the model's property names into this wrapper's names so the grid refreshes
        /// the right rows. A new traffic object on the model also causes the wrapper around it to
        /// be rebuilt.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TrafficObject"))
            {
                // The old wrapper is unsubscribed and disposed before a new one is made from the
                // model's current traffic object.
                if (this.TrafficObject is not null)
                {
                    this.TrafficObject.PropertyChanged -= this.TrafficObject_PropertyChanged;
                    this.TrafficObject.Dispose();
                }

                this.TrafficObject = null;

                // If the model's traffic object was removed, the wrapper stays null, and Image,
                // Orientation and Dynamic fall back to their defaults.
                if (this.encapsulatedObject.TrafficObject is not null)
                {
                    this.TrafficObject = new VMTrafficObject(this.encapsulatedObject.TrafficObject);
                    this.TrafficObject.PropertyChanged += TrafficObject_PropertyChanged;
                }
            }

            // The model calls these X, Y and Z, while the grid shows them as AbsoluteX, AbsoluteY
            // and AbsoluteZ, so the names are mapped before raising.
            if (e.PropertyName.Equals("X"))
            {
                this.FirePropertyChangedEvent("AbsoluteX");
            }

            if (e.PropertyName.Equals("Y"))
            {
                this.FirePropertyChangedEvent("AbsoluteY");
            }

            if (e.PropertyName.Equals("Z"))
            {
                this.FirePropertyChangedEvent("AbsoluteZ");
            }

            if (e.PropertyName.Equals("Dynamic"))
            {
                this.FirePropertyChangedEvent("Dynamic");
            }

            // IsParent is derived from ParentID and ID, so a ParentID change is raised as an
            // IsParent change. That also updates the Parent row bound to it and its tool tip.
            if (e.PropertyName.Equals("ParentID"))
            {
                this.FirePropertyChangedEvent("IsParent");
            }
        }

        /// <summary>
        /// Gives the string representation of <see cref="VMRoadNetworkObject"/>.
        /// </summary>
        /// <returns>
        /// the string representation of <see cref="VMRoadNetworkObject"/>.
        /// </returns>
        public override string ToString()
        {
            return this.encapsulatedObject.ToString();
        }

        /// <summary>
        /// Only ImageForXGrid is forwarded, as Image, since that is the single grid property that
        /// reads the wrapper's image.
        /// </summary>
        private void TrafficObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ImageForXGrid"))
            {
                this.FirePropertyChangedEvent("Image");
            }
        }

        /// <summary>
        /// Overridden to exclude menu items.
        /// </summary>
        /// <param name="items">
        /// The items that should be extended by custom menu items.
        /// </param>
        /// <param name="propertyName">
        /// The name of the property item linked to the context menu.
        /// </param>
        protected override void ModifyContextMenuItems(
            CustomContextMenuItems items,
            string propertyName)
        {
            // Dynamic and Parent return before the base call, so they get none of the base class's
            // context menu items; every other property goes through the base.
            if (propertyName?.Equals("Dynamic") == true || propertyName?.Equals("Parent") == true)
            {
                return;
            }

            base.ModifyContextMenuItems(items, propertyName);
        }

        /// <summary>
        /// Gets an error description for a particular editor's value loaded from a data-aware control.
        /// </summary>
        /// <param name="info">
        /// An <see cref="DevExpress.XtraEditors.DXErrorProvider.ErrorInfo"/> object that contains
        /// information about an error.
        /// </param>
        public void GetError(ErrorInfo info)
        {
            // A missing traffic object is checked first and gives a critical error. An invalid one
            // gives a different critical error. When both checks pass, info is left as it came in.
            if (this.TrafficObject == null)
            {
                info.ErrorText = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.ErrorContent_NoTrafficObject;
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }
            else if (!this.TrafficObject.IsValid)
            {
                info.ErrorText = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources
                                       .ErrorContent_InvalidDAEPath;
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }
        }

        /// <summary>
        /// Gets an error description, specific to a given property.
        /// </summary>
        /// <param name="propertyName">
        /// The name of the property for which to get an error description.
        /// </param>
        /// <param name="info">
        /// An <see cref="DevExpress.XtraEditors.DXErrorProvider.ErrorInfo"/> object that contains
        /// information about an error.
        /// </param>
        public void GetPropertyError(
            string propertyName,
            ErrorInfo info)
        {
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            // Disposing a wrapper built with null skips the model unsubscriptions, because none
            // were made.
            if (this.encapsulatedObject != null)
            {
                this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
                this.encapsulatedObject.AvailableParents.CollectionChanged -=
                    this.AvailableParentsOnCollectionChanged;
            }

            // The traffic object wrapper belongs to this object, so it is unsubscribed and
            // disposed here before the base class disposes.
            if (this.trafficObject != null)
            {
                this.trafficObject.PropertyChanged -= this.TrafficObject_PropertyChanged;
                this.trafficObject.Dispose();
            }

            base.Dispose();
        }
    }
}
