/*
 * Keeps the selection state of a junction editor view in ten observable collections, each holding
 * selected elements of one kind. A change to any of them goes through its handler to
 * ChangeSelection. ChangeSelection empties the other kinds, puts the selected elements (or the
 * junction itself when there are none) into the property grid, records the new SelectedType and
 * raises SelectionChanged. Collection handlers are detached for the length of ChangeSelection and
 * attached again at its end, so its own Clear calls do not re-enter it. The junction's
 * UserInterfaceUpdate is forwarded to the base class update unless a long-run operation is active
 * or the property name is filtered out, and InsertRoad uses that flag to send a single update
 * after inserting a road.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// Serializable; the event's backing field is marked NonSerialized, so subscribers of
    /// SelectionChanged are left out when an instance is serialized.
    /// </summary>
    [Serializable]
    public class JunctionViewManager : BaseViewManager
    {
        /// <summary>
        /// The field: target applies NonSerialized to the compiler-generated delegate field behind
        /// the event, which the Serializable class would otherwise include.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<JunctionSelectionChangedEventArgs> SelectionChanged;

        public JunctionViewManager(VMJunction junction, VMRoadNetwork roadNetwork)
        {
            // This subscription is removed in Dispose, which detaches from whatever instance the
            // Junction property holds at that time.
            Junction = junction;
            Junction.UserInterfaceUpdate += VmJunction_UserInterfaceUpdate;

            RoadNetwork = roadNetwork;

            // Every collection must be created before RegisterForCollectionEvents below, because
            // it subscribes to each one and would throw on a null.
            SelectedBorders = new();
            SelectedConnectionPoints = new();
            SelectedJunctionLanes = new();
            SelectedRoadLanes = new();
            SelectedNodes = new();
            SelectedPositionMarkers = new();
            SelectedShapes = new();
            SelectedSurfaces = new();
            SelectedTrafficObjects = new();
            SelectedLaneLinks = new();

            this.RegisterForCollectionEvents();

            // XGrid can be null, and every access to it in this class is guarded the same way;
            // with a grid, the junction is shown until something is selected.
            if (ServiceProviderAdapter.XGrid != null)
            {
                ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { Junction }; 
            }
        }

        public VMJunction Junction { get; set; }

        public VMRoadNetwork RoadNetwork { get; }

        /// <summary>
        /// After each ChangeSelection at most one Selected* collection holds elements, except that
        /// shapes are kept when nodes change, so nodes and shapes can be selected together.
        /// </summary>
        public DevExpress.Xpf.Core.ObservableCollectionCore<VMJunctionBorder> SelectedBorders { get; set; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMConnectionPoint> SelectedConnectionPoints { get; set; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMJunctionLane> SelectedJunctionLanes { get; set; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMBasicLane> SelectedRoadLanes { get; set; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMNode> SelectedNodes { get; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMJunctionPositionMarker> SelectedPositionMarkers { get; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMJunctionShape> SelectedShapes { get; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMLaneLink> SelectedLaneLinks { get; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMJunctionSurface> SelectedSurfaces { get; }

        public DevExpress.Xpf.Core.ObservableCollectionCore<VMJunctionObject> SelectedTrafficObjects { get; }

        /// <summary>
        /// Written only in ChangeSelection; RefreshProperties and ShowProperties read it to decide
        /// which collection they work on.
        /// </summary>
        public JunctionSelectionTypes SelectedType { get; private set; }

        public bool IsTrafficLightPreviewRunning { get; set; } = false;

        /// <summary>
        ///     Updates the selection collections: SelectedBorders, SelectedConnectionPoints,
        ///     SelectedJunctionLanes, SelectedRoadLanes, SelectedNodes, SelectedPositionMarkers,
        ///     SelectedShapes, SelectedSurfaces, SelectedTrafficObjects, SelectedLaneLinks
        /// </summary>
        /// <param name="sender">
        ///     The collection of the selected elements.
        /// </param>
        /// <param name="selectionType">
        ///     The type of the selected elements; all collections of other types are cleared.
        /// </param>
        private void ChangeSelection(object sender, JunctionSelectionTypes selectionType)
        {
            // Handlers must be off before the Clear calls below; otherwise each Clear raises
            // CollectionChanged and re-enters ChangeSelection with another type, overwriting this
            // selection. They are attached again at the end.
            UnsubscribeFromCollectionEvents();

            // Collects the elements to show in the property grid; left empty means the junction is
            // shown instead.
            List<object> selectedElements = new();

            #region Border/Collection/VMJunctionBorder
            // Each region follows the same rule: a collection that is not of the requested type is
            // cleared, while the requested one keeps its content and is read through sender. If
            // sender is not the matching Collection<T>, the as cast gives null and nothing is
            // added.
            if (selectionType != JunctionSelectionTypes.Border)
            {
                SelectedBorders.Clear();
            }
            else
            {
                var newBorders = sender as System.Collections.ObjectModel.Collection<VMJunctionBorder>;
                if (newBorders != null)
                {
                    selectedElements.AddRange(newBorders);
                }
            }
            #endregion

            #region ConnectionPoint/Collection/VMConnectionPoint
            if (selectionType != JunctionSelectionTypes.ConnectionPoint)
            {
                SelectedConnectionPoints.Clear();
            }
            else
            {
                var newConnPoints = sender as System.Collections.ObjectModel.Collection<VMConnectionPoint>;
                if (newConnPoints != null)
                {
                    selectedElements.AddRange(newConnPoints);
                }
            }
            #endregion

            #region Lane/Collection/VMJunctionLane
            if (selectionType != JunctionSelectionTypes.Lane)
            {
                SelectedJunctionLanes.Clear();
            }
            else
            {
                var newLanes = sender as System.Collections.ObjectModel.Collection<VMJunctionLane>;
                if (newLanes != null)
                {
                    selectedElements.AddRange(newLanes);
                }
            }
            #endregion

            #region RoadLane/Collection/VMBasicLane
            if (selectionType != JunctionSelectionTypes.RoadLane)
            {
                SelectedRoadLanes.Clear();
            }
            else
            {
                var newLanes = sender as System.Collections.ObjectModel.Collection<VMBasicLane>;
                if (newLanes != null)
                {
                    selectedElements.AddRange(newLanes);
                }
            }
            #endregion

            #region Node/Collection/VMNode
            // The node region runs before the shape region on purpose: it may switch selectionType
            // to Shape, and the later regions then act on that type.
            if (selectionType != JunctionSelectionTypes.Node)
            {
                SelectedNodes.Clear();
            }
            else
            {
                var newNodes = sender as System.Collections.ObjectModel.Collection<VMNode>;
                if (newNodes != null)
                {
                    if (newNodes.Count > 0)
                    {
                        selectedElements.AddRange(newNodes);
                    }
                    else if (SelectedShapes.Count > 0)
                    {
                        // If the node selection is empty while shapes are selected,
                        // the selected shapes are kept and processed as the current selection.
                        selectedElements.AddRange(SelectedShapes);
                        // Example: nodes go from one element to none while two shapes are
                        // selected. selectionType becomes Shape and both shapes are collected. The
                        // shape region then casts sender (the node collection) to
                        // Collection<VMJunctionShape>, gets null and adds nothing twice.
                        // SelectedType ends as Shape and SelectionChanged reports Shape.
                        selectionType = JunctionSelectionTypes.Shape;
                    }
                }
            }
            #endregion

            #region PositionMarker/Collection/VMJunctionPositionMarker
            if (selectionType != JunctionSelectionTypes.PositionMarker)
            {
                SelectedPositionMarkers.Clear();
            }
            else
            {
                var newMarkers = sender as System.Collections.ObjectModel.Collection<VMJunctionPositionMarker>;
                if (newMarkers != null)
                {
                    selectedElements.AddRange(newMarkers);
                }
            }
            #endregion
            #region Shape/Collection/VMJunctionShape
            // Shapes are cleared for every type except Shape and Node; keeping them on Node is
            // what lets the empty-node case above fall back to them.
            if (selectionType != JunctionSelectionTypes.Shape)
            {
                if (selectionType != JunctionSelectionTypes.Node)
                {
                    SelectedShapes.Clear();   
                }
            }
            else
            {
                var newShapes = sender as System.Collections.ObjectModel.Collection<VMJunctionShape>;
                if (newShapes != null)
                {
                    selectedElements.AddRange(newShapes);
                }
            }
            #endregion

            #region Surface/Collection/VMJunctionSurface
            if (selectionType != JunctionSelectionTypes.Surface)
            {
                SelectedSurfaces.Clear();
            }
            else
            {
                var newSurfaces = sender as System.Collections.ObjectModel.Collection<VMJunctionSurface>;
                if (newSurfaces != null)
                {
                    selectedElements.AddRange(newSurfaces);
                }
            }
            #endregion

            #region Object/Collection/VMJunctionObject
            if (selectionType != JunctionSelectionTypes.Object)
            {
                SelectedTrafficObjects.Clear();
            }
            else
            {
                var newObjects = sender as System.Collections.ObjectModel.Collection<VMJunctionObject>;
                if (newObjects != null)
                {
                    selectedElements.AddRange(newObjects);
                }
            }
            #endregion

            #region Lane Link
            if (selectionType != JunctionSelectionTypes.LaneLink)
            {
                SelectedLaneLinks.Clear();
            }
            else
            {
                var newLinks = sender as System.Collections.ObjectModel.Collection<VMLaneLink>;
                if (newLinks != null)
                {
                    selectedElements.AddRange(newLinks);
                }
            }
            #endregion

            // The junction is shown when nothing was collected, and also when the grid's
            // SelectedObjects is currently null, even if elements were collected.
            if (ServiceProviderAdapter.XGrid != null)
            {
                if (ServiceProviderAdapter.XGrid.SelectedObjects == null ||
                    (selectedElements.Count == 0))
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { Junction };
                }
                else
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = selectedElements.ToArray();
                }
            }

            // The args are built before SelectedType is overwritten, so OldSelection holds the
            // previous type; when the type doesn't change, both values are equal.
            JunctionSelectionChangedEventArgs args = new()
            {
                OldSelection = SelectedType,
                NewSelection = selectionType
            };
            SelectedType = selectionType;

            // While a long-run operation is active, SelectionChanged is not raised, but
            // SelectedType and the grid are still updated.
            if (!IsLongRunOperationActive)
            {
                SelectionChanged?.Invoke(this, args);
            }

            // Re-attaches the handlers removed at the start; the detach and attach pair keeps
            // exactly one subscription per collection.
            this.RegisterForCollectionEvents();
        }

        public override void Dispose()
        {
            // Handlers go first, so the Clear inside ShowProperties does not run ChangeSelection
            // and raise SelectionChanged during disposal.
            UnsubscribeFromCollectionEvents();
            // Brings the grid to the front and clears the collection of the current SelectedType.
            ShowProperties();

            if (Junction != null)
            {
                Junction.UserInterfaceUpdate -= VmJunction_UserInterfaceUpdate;
            }
        }

        /// <summary>
        /// Indicates that view should be updated independent on if junction is changed or not
        /// </summary>
        public void FireUserInterfaceUpdate()
        {
            // Calls the base overload directly with this as sender, so the property-name filter in
            // VmJunction_UserInterfaceUpdate is not applied.
            FireUserInterfaceUpdate(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Shows the currently selected elements in the property grid again, or the junction if nothing is selected.
        /// </summary>
        public void RefreshProperties()
        {
            // Only the collection matching SelectedType is read. If nodes and shapes are both
            // selected with SelectedType Node, only the nodes are shown; an empty collection or an
            // unmatched type shows the junction.
            List<object> refreshedElements = new();

            switch (SelectedType)
            {
                case JunctionSelectionTypes.Border:
                    foreach (VMJunctionBorder border in SelectedBorders)
                    {
                        refreshedElements.Add(border);
                    }

                    break;
                case JunctionSelectionTypes.ConnectionPoint:
                    foreach (VMConnectionPoint connectionPoint in SelectedConnectionPoints)
                    {
                        refreshedElements.Add(connectionPoint);
                    }

                    break;
                case JunctionSelectionTypes.Lane:
                    foreach (VMJunctionLane lane in SelectedJunctionLanes)
                    {
                        refreshedElements.Add(lane);
                    }

                    break;
                case JunctionSelectionTypes.RoadLane:
                    foreach (var lane in SelectedRoadLanes)
                    {
                        refreshedElements.Add(lane);
                    }

                    break;
                case JunctionSelectionTypes.Node:
                    foreach (VMNode node in SelectedNodes)
                    {
                        refreshedElements.Add(node);
                    }

                    break;
                case JunctionSelectionTypes.Object:
                    foreach (VMJunctionObject trafficObject in SelectedTrafficObjects)
                    {
                        refreshedElements.Add(trafficObject);
                    }

                    break;
                case JunctionSelectionTypes.PositionMarker:
                    foreach (VMJunctionPositionMarker marker in SelectedPositionMarkers)
                    {
                        refreshedElements.Add(marker);
                    }

                    break;
                case JunctionSelectionTypes.Shape:
                    foreach (VMJunctionShape shape in SelectedShapes)
                    {
                        refreshedElements.Add(shape);
                    }

                    break;
                case JunctionSelectionTypes.Surface:
                    foreach (VMJunctionSurface surface in SelectedSurfaces)
                    {
                        refreshedElements.Add(surface);
                    }

                    break;
                case JunctionSelectionTypes.LaneLink:
                    foreach (VMLaneLink laneLink in SelectedLaneLinks)
                    {
                        refreshedElements.Add(laneLink);
                    }

                    break;
            }

            // Unlike ChangeSelection, this does not check whether SelectedObjects is null; it
            // always replaces it when a grid exists.
            if (ServiceProviderAdapter.XGrid != null)
            {
                if (refreshedElements.Count > 0)
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = refreshedElements.ToArray();
                }
                else
                {
                    ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { Junction }; 
                }
            }
        }

        private void RegisterForCollectionEvents()
        {
            // Every += here must have a matching -= in UnsubscribeFromCollectionEvents. A
            // collection added to one and not the other would either miss ChangeSelection or run
            // it twice per change, since C# events attach the same handler again if added again.
            SelectedBorders.CollectionChanged += SelectedBorders_CollectionChanged;
            SelectedConnectionPoints.CollectionChanged += SelectedConnectionPoints_CollectionChanged;
            SelectedJunctionLanes.CollectionChanged += SelectedLanes_CollectionChanged;
            SelectedRoadLanes.CollectionChanged += SelectedRoadLanesOnCollectionChanged;
            SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;
            SelectedPositionMarkers.CollectionChanged += SelectedPositionMarkers_CollectionChanged;
            SelectedShapes.CollectionChanged += SelectedShapes_CollectionChanged;
            SelectedSurfaces.CollectionChanged += SelectedSurfaces_CollectionChanged;
            SelectedTrafficObjects.CollectionChanged += SelectedTrafficObjects_CollectionChanged;
            SelectedLaneLinks.CollectionChanged += SelectedLaneLinks_CollectionChanged;
        }

        private void SelectedBorders_CollectionChanged(object sender,
                                                       System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each handler ignores the change details and passes the collection itself as sender,
            // tagged with the selection type it stands for.
            ChangeSelection(sender, JunctionSelectionTypes.Border);
        }

        private void SelectedConnectionPoints_CollectionChanged(object sender,
                                                                System.Collections.Specialized.
                                                                NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.ConnectionPoint);
        }

        private void SelectedLanes_CollectionChanged(object sender,
                                                     System.Collections.Specialized.
                                                     NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.Lane);
        }

        private void SelectedRoadLanesOnCollectionChanged(object sender,
                                                          System.Collections.Specialized.
                                                          NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.RoadLane);
        }

        private void SelectedNodes_CollectionChanged(System.Object sender,
                                                     System.Collections.Specialized.
                                                     NotifyCollectionChangedEventArgs e)
        {
            // Node changes take the special path in ChangeSelection that can fall back to the
            // selected shapes.
            ChangeSelection(sender, JunctionSelectionTypes.Node);
        }

        private void SelectedPositionMarkers_CollectionChanged(object sender,
                                                               System.Collections.Specialized.
                                                               NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.PositionMarker);
        }

        private void SelectedShapes_CollectionChanged(object sender,
                                                      System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.Shape);
        }

        private void SelectedSurfaces_CollectionChanged(object sender,
                                                        System.Collections.Specialized.
                                                        NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.Surface);
        }

        private void SelectedTrafficObjects_CollectionChanged(object sender,
                                                              System.Collections.Specialized.
                                                              NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.Object);
        }

        private void SelectedLaneLinks_CollectionChanged(object sender,
                                                         System.Collections.Specialized.
                                                         NotifyCollectionChangedEventArgs e)
        {
            ChangeSelection(sender, JunctionSelectionTypes.LaneLink);
        }

        /// <summary>
        ///     Shows the properties associated with the object(s) selected.
        /// </summary>
        /// <remarks>
        /// Brings the property grid to the front and clears the selection collection belonging to the current SelectedType value.
        /// </remarks>
        public void ShowProperties()
        {
            // With handlers attached, each Clear below raises ChangeSelection with the same type.
            // Example: SelectedType is Border; clearing the borders runs ChangeSelection(Border),
            // which collects nothing, shows the junction and raises SelectionChanged with Border
            // as both old and new.
            if (ServiceProviderAdapter.XGrid != null)
            {
                ServiceProviderAdapter.XGrid.BringToFront();
            }

            // LaneLink has no case here, so a lane-link selection is left as it is, the same as
            // Unspecified.
            switch (SelectedType)
            {
                case JunctionSelectionTypes.Unspecified:
                    break;
                case JunctionSelectionTypes.Border:
                    SelectedBorders.Clear();
                    break;
                case JunctionSelectionTypes.ConnectionPoint:
                    SelectedConnectionPoints.Clear();
                    break;
                case JunctionSelectionTypes.Lane:
                    SelectedJunctionLanes.Clear();
                    break;
                case JunctionSelectionTypes.RoadLane:
                    SelectedRoadLanes.Clear();
                    break;
                case JunctionSelectionTypes.Node:
                    SelectedNodes.Clear();
                    break;
                case JunctionSelectionTypes.Object:
                    SelectedTrafficObjects.Clear();
                    break;
                case JunctionSelectionTypes.PositionMarker:
                    SelectedPositionMarkers.Clear();
                    break;
                case JunctionSelectionTypes.Shape:
                    SelectedShapes.Clear();
                    break;
                case JunctionSelectionTypes.Surface:
                    SelectedSurfaces.Clear();
                    break;
            }
        }

        private void UnsubscribeFromCollectionEvents()
        {
            // Removing a handler that is not attached does nothing for C# events, so calling this
            // while already unsubscribed, as Dispose may, is harmless.
            SelectedBorders.CollectionChanged -= SelectedBorders_CollectionChanged;
            SelectedConnectionPoints.CollectionChanged -= SelectedConnectionPoints_CollectionChanged;
            SelectedJunctionLanes.CollectionChanged -= SelectedLanes_CollectionChanged;
            SelectedRoadLanes.CollectionChanged -= SelectedRoadLanesOnCollectionChanged;
            SelectedNodes.CollectionChanged -= SelectedNodes_CollectionChanged;
            SelectedPositionMarkers.CollectionChanged -= SelectedPositionMarkers_CollectionChanged;
            SelectedShapes.CollectionChanged -= SelectedShapes_CollectionChanged;
            SelectedSurfaces.CollectionChanged -= SelectedSurfaces_CollectionChanged;
            SelectedTrafficObjects.CollectionChanged -= SelectedTrafficObjects_CollectionChanged;
            SelectedLaneLinks.CollectionChanged -= SelectedLaneLinks_CollectionChanged;

        }

        /// <summary>
        /// Check if the event of base object (e.g VMJunctionLane) is in the list that should not cause any updates of the 
        /// view control.
        /// The list is needed since the View class will subscribe on all changes and most of the properties of the base class object
        /// class should not cause any visual update.
        /// Since all base class object should fire UserInterfaceUpdate they will be checked automatically if they are in the list
        /// </summary>
        /// <param name="sender">Base class object</param>
        /// <param name="e">Arguments</param>
        private void VmJunction_UserInterfaceUpdate(object sender, EventArgs e)
        {
            // While a long-run operation such as InsertRoad runs, every junction update is
            // dropped; InsertRoad sends one update afterwards instead.
            if (IsLongRunOperationActive)
            {
                return;
            }

            // Null args are dropped, but EventArgs that are not PropertyChangedEventArgs, such as
            // EventArgs.Empty, pass straight through to the update.
            if (e == null)
            {
                return;
            }

            if (e is System.ComponentModel.PropertyChangedEventArgs eventArgs)
            {
                // Matching is exact and case-sensitive through List<string>.Contains. Example:
                // PropertyName "Tangent" returns without an update, while any other name, or a
                // null PropertyName, is forwarded.
                List<string> doNotUpdateView = new List<string>()
                {
                    "Name",
                    "Tangent",
                    "StartAngle"
                }; 
                if (doNotUpdateView.Contains(eventArgs.PropertyName))
                {
                    return;
                }
            }

            // Forwards the original sender and args, so subscribers of the base update still see
            // which object and property changed.
            FireUserInterfaceUpdate(sender, e);
        }

        /// <summary>
        /// Creates a new road in the road network and updates the view.
        /// </summary>
        /// <param name="position">Optional, position in world coordinates.</param>
        /// <returns>The created road.</returns>
        public VMRoad InsertRoad(Point position = new())
        {
            // The flag makes VmJunction_UserInterfaceUpdate drop the updates raised during
            // insertion and holds back SelectionChanged. With the default argument, position is
            // (0,0).
            IsLongRunOperationActive = true;
            var road = RoadNetwork.InsertRoad(position);
            IsLongRunOperationActive = false;
            // One update after the flag is reset replaces all the updates dropped during
            // insertion.
            FireUserInterfaceUpdate();
            return road;
        }
    }
}
