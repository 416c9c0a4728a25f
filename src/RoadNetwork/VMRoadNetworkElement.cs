using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

/// <summary>
/// Base class for all RoadNetwork ViewModels (e.g. Segments, Junctions, PositionMarker).
/// </summary>
[Serializable]
public abstract class VMRoadNetworkElement : VMPropertyReferenceContainer
{

    #region Abstract properties

    /// <summary>
    /// If true, the element is currently moved or connecting is shown.
    /// </summary>
    public abstract bool IsMoveOrConnectionInProgress { get; set; }

    /// <summary>
    /// <para>Author of the element.</para>
    /// <para>(e.g. an importer's name, an author's name, ...)</para>
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementAuthorDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementAuthor")]
    [HelpID(528482689)]
    public abstract string Author { get; set; }

    /// <summary>
    /// Date and time the element was created.
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementCreationDateDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementCreationDate")]
    [HelpID(528482690)]
    public abstract DateTime CreationDate { get; }

    /// <summary>
    /// Description of the element.
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementDescriptionDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementDescription")]
    [HelpID(528482691)]
    public abstract string Description { get; set; }

    /// <summary>
    /// Returns the unique ID of the element.
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementIDDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementID")]
    [HelpID(528482692)]
    public abstract int ID { get; }

    /// <summary>
    /// Indicates wether the element is planned to be removed.
    /// </summary>
    [Browsable(false)]
    public abstract bool IsRemoved { get; }

    /// <summary>
    /// Name of the element.
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementNameDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementName")]
    [HelpID(528482693)]
    public abstract string Name { get; set; }

    /// <summary>
    /// Position of the element.
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementPositionDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementPosition")]
    [HelpID(528482694)]
    public abstract IVMRoadNetworkElementPosition Position { get; }

    /// <summary>
    /// Returns the surface condition of the element.
    /// </summary>
    [LocalizedCategory("XGrid_RoadNetworkElementCategory", 1000)]
    [LocalizedDescription("XGrid_RoadNetworkElementSurfaceConditionDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkElementSurfaceCondition")]
    [HelpID(528482695)]
    public abstract VMSurfaceCondition SurfaceCondition{ get; }

    /// <summary>
    /// Type of the element.
    /// </summary>
    [Browsable(false)]
    public abstract RoadNetworkElementTypes Type { get; }

    #endregion


    #region Methods

    /// <summary>
    /// Offers the possibility to add a position marker to a specified element.
    /// </summary>
    /// <returns>true if the position marker could be added, otherwise false</returns>
    public abstract bool AddPositionMarker();

    /// <summary>
    /// Removes a position marker from an element.
    /// </summary>
    /// <param name="value">The position marker that should be removed.</param>
    public abstract void RemovePositionMarker(VMPositionMarker value);

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="encapsulatedObject">Segment, Junction or PositionMarker object that holds the data of the corresponding object.</param>
    public VMRoadNetworkElement(IPropertyReferenceContainer encapsulatedObject)
        : base(encapsulatedObject)
    {
        // Both collections exist from construction on. The handlers are attached after they are
        // created.
        UserDataCollection = new ObservableCollection<VMUserData>();
        LaneTypeCollection = new ObservableCollection<VMLaneType>();

        UserDataCollection.CollectionChanged += UserDataCollectionOnCollectionChanged;
        LaneTypeCollection.CollectionChanged += LaneTypeCollectionOnCollectionChanged;
    }


    #region Properties for OpenDRIVE user data

    private string roadType;
    /// <summary>
    /// openDRIVE specific user data: Type of road.
    /// </summary>
    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveRoadTypeDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveRoadType")]
    [SortOrder(100)]
    [TypeConverter(typeof(RoadTypesConverter))]
    [HelpID(528482835)]
    public String RoadType
    {
        get { return roadType; }
        set
        {
            // Each change rebuilds Description before listeners are notified.
            roadType = value;
            UpdateDescriptionFromOpenDriveUserData();
            FirePropertyChangedEvent("RoadType");
        }
    }

    private string country;
    /// <summary>
    /// openDRIVE specific user data: Country where the road is located.
    /// </summary>
    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveCountryValueDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveCountryValue")]
    [SortOrder(90)]
    [HelpID(528482836)]
    public String Country
    {
        get { return country; }
        set
        {
            // Each change rebuilds Description before listeners are notified.
            country = value;
            UpdateDescriptionFromOpenDriveUserData();
            FirePropertyChangedEvent("Country");
        }
    }

    private string unitSpeed;
    /// <summary>
    /// openDRIVE specific user data: Unit of the lane speed.
    /// </summary>
    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveUnitSpeedTypeDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveUnitSpeedType")]
    [SortOrder(80)]
    [TypeConverter(typeof(SpeedUnitTypesConverter))]
    [HelpID(528482837)]
    public String UnitSpeed
    {
        get { return unitSpeed; }
        set
        {
            // Each change rebuilds Description before listeners are notified.
            unitSpeed = value;
            UpdateDescriptionFromOpenDriveUserData();
            FirePropertyChangedEvent("UnitSpeed");
        }
    }

    /// <summary>
    /// openDRIVE specific user data: User data collection.
    /// </summary>
    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveUserDataDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveUserData")]
    [SortOrder(70)]
    [global::torneTec.Visualization.PropertyGrid.Collection(typeof (CollectionRowWidthDescriptor))]
    [Expanded]
    [HelpID(528482838)]
    public ObservableCollection<VMUserData> UserDataCollection { get; private set; }

    /// <summary>
    /// openDRIVE specific user data: Lane type collection.
    /// </summary>
    [LocalizedCategory("XGrid_OpenDriveCategory", -1)]
    [LocalizedDescription("XGrid_OpenDriveLaneTypeDescription")]
    [LocalizedDisplayName("XGrid_OpenDriveLaneType")]
    [SortOrder(60)]
    [global::torneTec.Visualization.PropertyGrid.Collection(typeof (CollectionRowWidthDescriptor))]
    [Expanded]
    [HelpID(528482839)]
    public ObservableCollection<VMLaneType> LaneTypeCollection { get; private set; }

    #endregion User data for OpenDRIVE export

    /// <summary>
    /// Keeps item subscriptions in step with the collection, so edits inside an item also rebuild
    /// Description. Events from Clear carry no OldItems, so callers that clear must detach items
    /// themselves.
    /// </summary>
    private void UserDataCollectionOnCollectionChanged(
        object sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
        if (notifyCollectionChangedEventArgs.NewItems != null)
        {
            foreach (VMUserData data in notifyCollectionChangedEventArgs.NewItems)
            {
                data.PropertyChanged += UserDataOnPropertyChanged;
            }
        }
        if (notifyCollectionChangedEventArgs.OldItems != null)
        {
            foreach (VMUserData data in notifyCollectionChangedEventArgs.OldItems)
            {
                data.PropertyChanged -= UserDataOnPropertyChanged;
            }
        }

        UpdateDescriptionFromOpenDriveUserData();
    }

    private void LaneTypeCollectionOnCollectionChanged(
        object sender,
        System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
        if (notifyCollectionChangedEventArgs.NewItems != null)
        {
            foreach (VMLaneType data in notifyCollectionChangedEventArgs.NewItems)
            {
                data.PropertyChanged += LaneTypeOnPropertyChanged;
            }
        }
        if (notifyCollectionChangedEventArgs.OldItems != null)
        {
            foreach (VMLaneType data in notifyCollectionChangedEventArgs.OldItems)
            {
                data.PropertyChanged -= LaneTypeOnPropertyChanged;
            }
        }

        UpdateDescriptionFromOpenDriveUserData();
    }

    void UserDataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        UpdateDescriptionFromOpenDriveUserData();
    }

    void LaneTypeOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        UpdateDescriptionFromOpenDriveUserData();
    }

    /// <summary>
    ///     Calls to update the OpenDRIVE user data properties from the description.
    /// </summary>
    protected void UpdateOpenDriveUserDataFromDescription()
    {
        // Detach the collection handlers first, because Clear and Add would otherwise call
        // UpdateDescriptionFromOpenDriveUserData and rewrite Description while it is still being
        // parsed.
        UserDataCollection.CollectionChanged -= UserDataCollectionOnCollectionChanged;
        LaneTypeCollection.CollectionChanged -= LaneTypeCollectionOnCollectionChanged;

        // Clear raises a Reset event with no OldItems, so the collection handler could not detach
        // item handlers here; they are removed by hand before clearing.
        foreach (VMUserData item in this.UserDataCollection)
        {
            item.PropertyChanged -= this.UserDataOnPropertyChanged;
        }
        UserDataCollection.Clear();

        foreach (VMLaneType item in this.LaneTypeCollection)
        {
            item.PropertyChanged -= this.LaneTypeOnPropertyChanged;
        }
        LaneTypeCollection.Clear();

        // Backing fields are set directly, since the property setters would rebuild Description
        // from half-parsed state; listeners are notified at the end instead.
        this.roadType = string.Empty;
        this.country = string.Empty;
        this.unitSpeed = string.Empty;

        if (Description != null)
        {
            // Entries are separated by '%'. The text before the first '%' has no '=', so it is
            // dropped by the length check below. For example, '%Country="DE" %UserData="c;v"'
            // yields an empty entry, 'Country="DE" ' and 'UserData="c;v"'.
            var descriptionEntryNames = Description.Split('%');
            foreach (var descriptionEntryName in descriptionEntryNames)
            {
                // A typographic opening quote is treated like a straight quote. Only the parts
                // before the second '=' are read.
                var description = descriptionEntryName.Replace('“', '"').Split('=');

                if (description.Length >= 2)
                {
                    // Names are lower-cased so that the capitalised names written by
                    // UpdateDescriptionFromOpenDriveUserData match the cases below. Unknown names
                    // are skipped.
                    var valueName = description[0].ToLower();

                    var valueContent = string.Empty;
                    // Without a quote, IndexOf gives -1, so start is 0 and end is -1, and the
                    // value stays empty. For '"DE" ', start is 1, end is 3 and the value is "DE".
                    // Text outside the outer quotes, such as separator spaces, is ignored.
                    var indexStart = description[1].IndexOf("\"", StringComparison.Ordinal) + 1;
                    var indexEnd = description[1].LastIndexOf("\"", StringComparison.Ordinal);
                    if (indexStart < indexEnd)
                    {
                        // get content betweem Quotes
                        valueContent = description[1].Substring(indexStart, indexEnd - indexStart);
                    }

                    switch (valueName)
                    {
                        case "country":
                            this.country = valueContent;
                            break;

                        case "userdata":
                            var userDataParts = valueContent.Split(';');
                            // A user data entry needs at least a code and a value. Parts after the
                            // second are ignored, and entries with fewer parts are dropped.
                            if (userDataParts.Length > 1)
                            {
                                var newUserData = new VMUserData
                                {
                                    Code = userDataParts[0],
                                    Value = userDataParts[1]
                                };
                                // The item handler is attached here because the collection handler
                                // that normally does this is detached during parsing.
                                newUserData.PropertyChanged += UserDataOnPropertyChanged;
                                UserDataCollection.Add(newUserData);
                            }
                            break;

                        case "unitspeed":
                            SpeedUnitTypes speedUnitType;
                            // The stored value is the enum's display text, which
                            // UpdateDescriptionFromOpenDriveUserData maps back to the enum name.
                            // Names that don't parse leave the field empty.
                            if (Enum.TryParse(valueContent, true, out speedUnitType))
                            {
                                this.unitSpeed = EnumUtil.GetEnumDisplayValue(speedUnitType);
                            }
                            break;

                        case "roadtype":
                            RoadTypes roadType;
                            if (Enum.TryParse(valueContent, true, out roadType))
                            {
                                this.roadType = EnumUtil.GetEnumDisplayValue(roadType);
                            }
                            break;

                        case "lanetype":
                            var laneTypeParts = valueContent.Split(';');
                            
                            int index;
                            LaneTypes laneType;
                            double speed;
                            
                            // A lane type entry is kept only if index, type and speed all parse.
                            // Speed is parsed with the current culture, as is the interpolation
                            // that writes it.
                            if (laneTypeParts.Length > 2
                                && int.TryParse(laneTypeParts[0], out index)
                                && Enum.TryParse(laneTypeParts[1], true, out laneType)
                                && double.TryParse(laneTypeParts[2], out speed))
                            {
                                var newLaneType = new VMLaneType
                                {
                                    Index = index,
                                    Type = EnumUtil.GetEnumDisplayValue(laneType),
                                    Speed = speed
                                };
                                newLaneType.PropertyChanged += LaneTypeOnPropertyChanged;
                                LaneTypeCollection.Add(newLaneType);
                            }
                            break;
                    }
                }
            }
        }

        // Reattach only after parsing, so later user edits rewrite Description again.
        UserDataCollection.CollectionChanged += UserDataCollectionOnCollectionChanged;
        LaneTypeCollection.CollectionChanged += LaneTypeCollectionOnCollectionChanged;

        // Needed because the setters were bypassed above.
        FirePropertyChangedEvent("RoadType");
        FirePropertyChangedEvent("Country");
        FirePropertyChangedEvent("UnitSpeed");
    }

    /// <summary>
    ///     Calls to update the description from the OpenDRIVE user data properties.
    /// </summary>
    protected internal void UpdateDescriptionFromOpenDriveUserData()
    {
        // Output order is road type, country, unit speed, user data, then lane types. Names come
        // from nameof so they match the lower-cased parse keys. For example, one user data ("c",
        // "v") alone gives '%UserData="c;v"'.
        var description = String.Empty;
        if (!string.IsNullOrEmpty(RoadType))
        {
             // The display text is converted back to the enum name so that Enum.TryParse can read
             // it when parsing.
             description += $"%{nameof(RoadType)}=\"{EnumUtil.GetEnumValueByDisplayValue<RoadTypes>(RoadType)}\"";
            description += string.IsNullOrEmpty(description) ? "" : " ";
        }

        if (!string.IsNullOrEmpty(Country))
        {
            description += $"%{nameof(Country)}=\"{Country}\"";
            description += string.IsNullOrEmpty(description) ? "" : " ";
        }

        if (!string.IsNullOrEmpty(UnitSpeed))
        {
            description += 
                $"%{nameof(UnitSpeed)}=\"{EnumUtil.GetEnumValueByDisplayValue<SpeedUnitTypes>(UnitSpeed)}\"";
        }

        foreach (var userData in UserDataCollection)
        {
            description += string.IsNullOrEmpty(description) ? "" : " ";
            description += $"%UserData=\"{userData.Code};{userData.Value}\"";
        }

        foreach (var laneType in LaneTypeCollection)
        {
            description += string.IsNullOrEmpty(description) ? "" : " ";
            description += $"%LaneType=\"{laneType.Index};{EnumUtil.GetEnumValueByDisplayValue<LaneTypes>(laneType.Type)};{laneType.Speed}\"";
        }

        // This replaces the whole Description, so any text in it other than these entries is lost.
        // It runs on every property, collection or item change.
        Description = description;
    }

    /// <summary>
    ///     Method for filtering the floating properties.
    /// </summary>
    /// <param name="originalPropertydescriptor">
    ///     original property descriptor.
    /// </param>
    /// <returns>
    ///     Null if this property shouldn't be added (the lane type collection of a junction), 
    ///     otherwise the descriptor returned by the base implementation.
    /// </returns>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
        // ignore lane type property as it is not used in Junction
        if (originalPropertydescriptor.Name.Equals("LaneTypeCollection") && this is VMJunction)
        {
            // Returning null hides the lane type collection for junctions only. All other elements
            // use the base descriptor.
            return null;
        }

        return base.FilterModify(originalPropertydescriptor);
    }
    
    /// <summary>
    ///     method called before the context menu is open so it can be modified.
    /// </summary>
    /// <param name="items">Contextmenu items. Can be manipulated freely.</param>
    /// <param name="propertyName">Name of the property</param>
    protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
    {
        // ignore these properties as we don't want to have command to load them into Properties and Methods view
        if (propertyName?.Equals("RoadType") == true || propertyName?.Equals("Country") == true || propertyName?.Equals("UnitSpeed") == true)
        {
            // The base items are skipped, so these three properties get no context menu commands.
            return;
        }
        
        base.ModifyContextMenuItems(items, propertyName);
    }

    /// <summary>
    /// Sets the x and y position offset of the element.
    /// </summary>
    /// <param name="x">Position offset on the x-axis in [m].</param>
    /// <param name="y">Position offset on the y-axis in [m].</param>
    public void SetPositionOffset(double x, double y)
    {
        // Adds to the current position. AngleZ is left as it is.
        this.Position.X += x;
        this.Position.Y += y;
    }

    /// <summary>
    /// Sets the position (x, y and angleZ) of the element.
    /// </summary>
    /// <param name="x">Position on the x-axis in [m].</param>
    /// <param name="y">Position on the y-axis in [m].</param>
    /// <param name="angleZ">Position on the z-axis as an angle [°].</param>
    public void SetPosition(double x, double y, double angleZ)
    {
        // Overwrites the position instead of offsetting it.
        this.Position.X = x;
        this.Position.Y = y;
        this.Position.AngleZ = angleZ;
    }

    /// <summary>
    /// Disposes the view model
    /// </summary>
    public override void Dispose()
    {
        // Item handlers are detached and the items disposed, but the collections themselves are
        // not cleared.
        if (UserDataCollection != null)
        {
            UserDataCollection.CollectionChanged -= UserDataCollectionOnCollectionChanged;

            foreach (var userData in this.UserDataCollection)
            {
                userData.PropertyChanged -= this.UserDataOnPropertyChanged;
                userData.Dispose();
            }
        }

        if (LaneTypeCollection != null)
        {
            LaneTypeCollection.CollectionChanged -= LaneTypeCollectionOnCollectionChanged;

            foreach (var laneType in LaneTypeCollection)
            {
                laneType.PropertyChanged -= LaneTypeOnPropertyChanged;
                laneType.Dispose();
            }
        }

        base.Dispose();
    }

    #endregion /// Methods

}
