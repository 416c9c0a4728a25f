using DevExpress.Xpf.Core;
using torneTec.QuaraRia.BaseLibraries.CommonUtils;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Point = System.Windows.Point;
using RoadPoint = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Point;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
	/// <summary>
	/// Holds one selection collection per selectable kind. ChangeSelection keeps only one kind
	/// selected at a time, with routes and route sections as the exception, and passes the result
	/// on to the property grid. The events are not serialized.
	/// </summary>
	[Serializable]
	public class RoadNetworkViewManager : BaseViewManager
	{

		/// <summary>
		/// The position where the last element has been pasted to.
		/// If CenterPoint is different to this position, pasteCounter will be set to zero.
		/// </summary>
		private Point lastPastePosition;

		/// <summary>
		/// The number of times the given paste position has been used.
		/// </summary>
		private int pasteCounter;

		/// <summary>
		/// The current selection type.
		/// </summary>
		private RoadNetworkSelectionTypes selectedType;

		/// <summary>
		/// Gets or sets the Center Point
		/// </summary>
		public Point CenterPoint { get; set; }

		/// <summary>
		/// Gets the collection of selected connection points.
		/// </summary>
		public ObservableCollectionCore<VMConnectionPoint> SelectedConnectionPoints { get; } = new ObservableCollectionCore<VMConnectionPoint>();

		/// <summary>
		/// Gets the collection of selected position markers.
		/// </summary>
		public ObservableCollectionCore<VMPositionMarker> SelectedPositionMarkers { get; } = new ObservableCollectionCore<VMPositionMarker>();

		/// <summary>
		/// Gets the collection of selected signal groups.
		/// </summary>
		public ObservableCollectionCore<VMJunctionSignalGroup> SelectedSignalGroups { get; } = new ObservableCollectionCore<VMJunctionSignalGroup>();

		/// <summary>
		/// Gets the collection of selected roads or junctions.
		/// </summary>
		public ObservableCollectionCore<VMRoadNetworkElement> SelectedRoadsOrJunctions { get; } = new ObservableCollectionCore<VMRoadNetworkElement>();

		/// <summary>
		/// Gets the collection of selected routes.
		/// </summary>
		public ObservableCollectionCore<VMRoute> SelectedRoutes { get; } = new ObservableCollectionCore<VMRoute>();

		/// <summary>
		/// Gets the collection of selected route sections.
		/// </summary>
		public ObservableCollectionCore<VMRouteSection> SelectedRouteSections { get; } = new ObservableCollectionCore<VMRouteSection>();

		/// <summary>
		/// Gets or sets the RoadNetwork
		/// </summary>
		public VMRoadNetwork RoadNetwork { get; private set; }

		/// <summary>
		/// Gets the collection of selected road network objects.
		/// </summary>
		public ObservableCollectionCore<VMRoadNetworkObject> SelectedTrafficObjects { get; } = new ObservableCollectionCore<VMRoadNetworkObject>();

		/// <summary>
		/// Resolved from the factory on every access.
		/// </summary>
		private IMessageHandling<RoadMessages> MessageHandling => FactoryManager.Instance.GetFactory<IMessageHandlingHolder<RoadMessages>>().Instance;

		/// <summary>
		/// Initializes a new instance of the <see cref="RoadNetworkViewManager"/> class.
		/// </summary>
		/// <param name="roadNetwork">The road network.</param>
		public RoadNetworkViewManager(torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadNetwork roadNetwork)
		{
			RoadNetwork = new VMRoadNetwork(roadNetwork);
			RoadNetwork.ShowPropertyReference += VmRoadNetwork_ShowPropertyReference;
			RoadNetwork.UserInterfaceUpdate += VmRoadNetwork_UserInterfaceUpdate;

			RegisterForCollectionEvents();
			IsEditable = true;
			// The property grid starts out showing the road network itself.
			if (ServiceProviderAdapter.XGrid != null)
			{
				ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { RoadNetwork };
			}
		}

		public bool IsEditable { get; set; }

		/// <summary>
		/// Notify for selection changed
		/// </summary>
		[field:NonSerialized]
		public event EventHandler<RoadNetworkSelectionChangedEventArgs> SelectionChanged;

		/// <summary>
		/// The event handler for a route request.
		/// </summary>
		[field:NonSerialized]
		public event RouteRequestEventArgs RouteRequest;

		/// <summary>
		/// Changes the angle of the x and y orientation of the selected roads or junctions.
		/// </summary>
		/// <param name="offsetAngle">Angle offset.</param>
		/// <param name="referencePoint">The rotation point.</param>
		public void ChangeAngle(double offsetAngle, RoadPoint referencePoint)
		{
			Mouse.OverrideCursor = Cursors.Wait;

			foreach (VMRoadNetworkElement item in SelectedRoadsOrJunctions)
			{
				// The flag is held only around SetPosition and is cleared before reconnecting.
				item.IsMoveOrConnectionInProgress = true;

				RoadPoint newPosition = new RoadPoint(item.Position.X, item.Position.Y);
				// Central controlling check for new offset angles as the geometry is calculated with these angles
				if (offsetAngle != 0)
				{
					// Rotation about referencePoint happens only for a non-zero offset. The same
					// offset is added to AngleZ, so a zero offset leaves the element in place
					// before it is reconnected.
					newPosition = RoadPoint.RotatePoint(referencePoint, newPosition, offsetAngle) as RoadPoint;
				}

				item.SetPosition(newPosition.X, newPosition.Y, item.Position.AngleZ + offsetAngle);
				item.IsMoveOrConnectionInProgress = false;

				VMRoad vmRoad = item as VMRoad;
				if (vmRoad != null)
				{
					// After moving, the element is reconnected to connection points within a
					// tolerance of 0.01.
					RoadNetwork.ConnectRoadToNearPoints(vmRoad, 0.01, true);
				}
				else
				{
					VMJunction vmJunction = item as VMJunction;
					if (vmJunction != null)
					{
						RoadNetwork.ConnectJunctionToNearPoints(vmJunction, 0.01, true);
					}
				}
			}

			Mouse.OverrideCursor = null;
		}

		/// <summary>
		/// Inserts a road.
		/// </summary>
		/// <param name="position">The position where the new road is inserted.</param>
		/// <returns>The new road.</returns>
		public VMRoad InsertRoad(Point position = new Point())
		{
			// While this flag is set, SelectionChanged and forwarded network user interface
			// updates are suppressed. A single update is fired after the flag is reset.
			IsLongRunOperationActive = true;
			VMRoad road = RoadNetwork.InsertRoad(position);
			// Both calls go through ChangeSelection, which clears every other selection kind, so
			// only the new road stays selected.
			SelectedRoadsOrJunctions.Clear();
			SelectedRoadsOrJunctions.Add(road);
			IsLongRunOperationActive = false;

			FireUserInterfaceUpdate();
			return road;
		}

		/// <summary>
		/// Inserts a junction.
		/// </summary>
		/// <param name="parameter">Additional parmaters for the junction configuration.</param>
		/// <param name="position">The position where the new junction is inserted.</param>
		/// <returns>The new junction.</returns>
		public VMJunction InsertJunction(object parameter, Point position = new Point())
		{
			IsLongRunOperationActive = true;
			VMJunction junction = RoadNetwork.InsertJunction(parameter, position);
			// Both calls go through ChangeSelection, so only the new junction stays selected.
			SelectedRoadsOrJunctions.Clear();
			SelectedRoadsOrJunctions.Add(junction);
			IsLongRunOperationActive = false;

			FireUserInterfaceUpdate();
			return junction;
		}

		/// <summary>
		/// Executes the cut command.
		/// </summary>
		public void ExecuteCut()
		{
			if (CanExecuteCutOrDelete())
			{
				// Copying reads SelectedRoadsOrJunctions, so it must run before the elements are
				// removed.
				CopyRoadsAndJunctionsToClipboard();
				ExecuteDelete();
			}
		}

		/// <summary>
		/// Checks if the cut or delete command can be executed.
		/// </summary>
		/// <returns>True if it can be executed, otherwise false.</returns>
		public bool CanExecuteCutOrDelete()
		{
			return SelectedRoadsOrJunctions.Count > 0;
		}

		/// <summary>
		/// Executes the delete command.
		/// </summary>
		public void ExecuteDelete()
		{
			if (CanExecuteCutOrDelete())
			{
				// Iterates over a snapshot, since removing elements may change
				// SelectedRoadsOrJunctions while the loop runs.
				List<VMRoadNetworkElement> collectionToRemove = SelectedRoadsOrJunctions.ToList();
				IsLongRunOperationActive = true;
				// if the user selects all roads and deletes them then report possibly deleted reusable elements
				int numberOfRoads = SelectedRoadsOrJunctions.Count((item) => item.Type == RoadNetworkElementTypes.Road);
				if (numberOfRoads == RoadNetwork.RoadHandler.Count)
				{
					MessageHandling.Submit(RoadMessages.PossiblyUsedReferenceDeleted);
				}

				VMRoadNetwork roadNetwork = RoadNetwork;
				foreach (VMRoadNetworkElement element in collectionToRemove)
				{
					roadNetwork.RemoveRoadNetworkElement(element);
				}
				IsLongRunOperationActive = false;

				FireUserInterfaceUpdate();
			}
		}

		/// <summary>
		/// Checks if the copy command can be executed.
		/// </summary>
		/// <returns>True if it can be executed, otherwise false.</returns>
		public bool CanExecuteCopy()
		{
			return SelectedRoadsOrJunctions.Count > 0;
		}

		/// <summary>
		/// Copies the selected road or junction to the clipboard.
		/// </summary>
		public void CopyRoadsAndJunctionsToClipboard()
		{
			if (CanExecuteCopy())
			{
				// Each selected road or junction is stored as its own byte array, and other
				// element types are skipped. The format name must match the one read by
				// CanExecutePaste and ExecutePaste. The list order decides which element anchors a
				// paste.
				Clipboard.Clear();
				List<byte[]> serializedElements = new List<byte[]>();
				foreach (VMRoadNetworkElement item in SelectedRoadsOrJunctions)
				{
					if (item is VMJunction junction)
					{
						serializedElements.Add(VMJunction.Serialize(junction).ToArray());
					}
					else if (item is VMRoad road)
					{
						serializedElements.Add(VMRoad.Serialize(road).ToArray());
					}
				}
				Clipboard.SetData("VMRoadNetworkElement", serializedElements);
			}
		}

		/// <summary>
		/// Checks if the paste operation can be executed.
		/// </summary>
		/// <returns>True if it can be executed, otherwise false.</returns>
		public bool CanExecutePaste()
		{
			return Clipboard.ContainsData("VMRoadNetworkElement");
		}

		/// <summary>
		/// Executes the paste operation.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public void ExecutePaste(object parameter)
		{
			if (!CanExecutePaste())
			{
				return;
			}
			// The parameter selects the target. A Point pastes there, the string "True" keeps the
			// copied coordinates, and anything else uses the cascading paste position.
			Point insertPosition = new Point();
			bool isRealInsertPosition = false;
			if (parameter is Point point)
			{
				insertPosition = point;
			}
			else if (parameter is string s && s.Equals(bool.TrueString))
			{
				isRealInsertPosition = true;
			}
			else
			{
				insertPosition = GetPastePositionPoint();
			}

			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				IsLongRunOperationActive = true;
				if (ClipboardExtensions.GetMemoryStreamListData("VMRoadNetworkElement", out IList<MemoryStream> elements))
				{
					// The pasted elements become the new selection; SetPositionAndAddToRoadNetwork
					// adds them one by one.
					SelectedRoadsOrJunctions.Clear();
					if (elements != null && elements.Count > 0)
					{
						// The first element anchors the paste, and every later element is shifted
						// by subtracting the same referencePoint. If the first element cannot be
						// read, referencePoint stays (0, 0) and the rest keep their copied
						// coordinates.
						RoadPoint referencePoint = new RoadPoint(0, 0);
						MemoryStream firstStream = elements.FirstOrDefault();
						VMRoadNetworkElement roadNetworkElement = GetVmRoadNetworkElementFromMemoryStream(firstStream);
						if (roadNetworkElement != null)
						{
							if (isRealInsertPosition)
							{
								insertPosition = new Point(roadNetworkElement.Position.X, roadNetworkElement.Position.Y);
								// A referencePoint of (0, 0) leaves every later element at its
								// copied coordinates.
								referencePoint = new RoadPoint(0, 0);
							}
							else
							{
								referencePoint = RoadPoint.CalculateRelativeCoordinates(new RoadPoint(roadNetworkElement.Position.X, roadNetworkElement.Position.Y), new RoadPoint(insertPosition.X, insertPosition.Y), 0) as RoadPoint;
							}
							SetPositionAndAddToRoadNetwork(roadNetworkElement, insertPosition);
						}

						for (int i = 1; i < elements.Count; i++)
						{
							MemoryStream vmRoadNetworkElement = elements[i];
							roadNetworkElement = GetVmRoadNetworkElementFromMemoryStream(vmRoadNetworkElement);
							if (roadNetworkElement != null)
							{
								Point newPoints = new Point(roadNetworkElement.Position.X - referencePoint.X, roadNetworkElement.Position.Y - referencePoint.Y);
								SetPositionAndAddToRoadNetwork(roadNetworkElement, newPoints);
							}
						}
					}
				}

				IsLongRunOperationActive = false;
				FireUserInterfaceUpdate();
			}
			catch (Exception)
			{
				// Any failure drops the clipboard content, so CanExecutePaste stays false until
				// something is copied again. No user interface update is raised in this case.
				Clipboard.Clear();
				IsLongRunOperationActive = false;
			}
			finally
			{
				// The wait cursor is reset on success and failure alike.
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// Tries a road first, then a junction. Returns null when neither can be read from the
		/// stream, and callers skip null elements.
		/// </summary>
		private VMRoadNetworkElement GetVmRoadNetworkElementFromMemoryStream(MemoryStream memoryStream)
		{
			VMRoadNetworkElement item = null;
			try
			{
				item = VMRoad.Deserialize(memoryStream);
			}
			catch (Exception)
			{
				try
				{
					item = VMJunction.Deserialize(memoryStream);
				}
				catch (Exception) { }
			}

			return item;
		}

		private void SetPositionAndAddToRoadNetwork(VMRoadNetworkElement roadNetworkElement, Point point)
		{
			// The unique name is computed before the element is added, so its own name is not yet
			// in the list it is compared against.
			roadNetworkElement.Name = GetUniqueName(roadNetworkElement.Name);
			roadNetworkElement.Position.X = point.X;
			roadNetworkElement.Position.Y = point.Y;
			VMRoadNetwork vmRoadNetwork = RoadNetwork;
			vmRoadNetwork.AddRoadNetworkElement(roadNetworkElement.EncapsulatedObject as RoadNetworkElement);

			switch (roadNetworkElement.Type)
			{
				case RoadNetworkElementTypes.Road:
					// Selects the handler's last entry, not the deserialized object. This relies
					// on the newly added element being at the end of its handler.
					SelectedRoadsOrJunctions.Add(vmRoadNetwork.RoadHandler[vmRoadNetwork.RoadHandler.Count - 1]);
					break;
				case RoadNetworkElementTypes.Junction:
					SelectedRoadsOrJunctions.Add(vmRoadNetwork.JunctionHandler[vmRoadNetwork.JunctionHandler.Count - 1]);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// With "A" and "A - Copy" present, "A - Copy (2)" is returned; with "A - Copy (2)" also
		/// present, "A - Copy (3)". Numbering starts at 2. Once "A - Copy" exists, a numbered name
		/// is returned even when "A" itself is free.
		/// </summary>
		private string GetUniqueName(string s)
		{
			var itemNames = RoadNetwork.RoadNetworkItems.Select((item) => item.Name).ToList();
			if (itemNames.Contains(s + " - Copy"))
			{
				int index = 2;
				while (itemNames.Contains(s + " - Copy (" + index + ")"))
				{
					index++;
				}

				return s + " - Copy (" + index + ")";
			}

			if (itemNames.Contains(s))
			{
				return s + " - Copy";
			}

			return s;
		}

		/// <summary>
		/// Calculates the paste position point.
		/// </summary>
		/// <returns>The wished paste position.</returns>
		public Point GetPastePositionPoint()
		{
			// Repeated pastes at an unchanged CenterPoint cascade by (+10, -10) per paste. With
			// CenterPoint (50, 50) the pastes land at (50, 50), then (60, 40), then (70, 30).
			// lastPastePosition starts at (0, 0), so with CenterPoint (0, 0) the very first paste
			// already lands at (10, -10).
			Point pastePosition = CenterPoint;
			if (lastPastePosition == CenterPoint)
			{
				pasteCounter++;
				for (int i = 0; i < pasteCounter; i++)
				{
					pastePosition.X = pastePosition.X + 10;
					pastePosition.Y = pastePosition.Y - 10;
				}
			}
			else
			{
				pasteCounter = 0;
			}
			lastPastePosition = CenterPoint;
			return pastePosition;
		}

		/// <summary>
		/// Changes the selection mode to one of the defined selection ones.
		/// </summary>
		/// <param name="sender">The object that has send the selection changed.</param>
		/// <param name="selectionType">The new selection type.</param>
		private void ChangeSelection(object sender, RoadNetworkSelectionTypes selectionType)
		{
			// Handlers are detached while the other selection collections are cleared. Each Clear
			// raises CollectionChanged, which would call back into this method;
			// RegisterForCollectionEvents at the end reattaches them.
			UnsubscribeFromCollectionEvents();
			List<object> selectedObjects = new List<object>();

			// clear all selections
			if (RoadNetworkSelectionTypes.ConnectionPoint != selectionType)
			{
				SelectedConnectionPoints.Clear();
			}
			else
			{
				if (sender is ObservableCollection<VMConnectionPoint> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}

			if (RoadNetworkSelectionTypes.PositionMarker != selectionType)
			{
				SelectedPositionMarkers.Clear();
			}
			else
			{
				if (sender is ObservableCollection<VMPositionMarker> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}

			if (RoadNetworkSelectionTypes.SignalGroup != selectionType)
			{
				SelectedSignalGroups.Clear();
			}
			else
			{
				if (sender is ObservableCollection<VMJunctionSignalGroup> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}

			if (RoadNetworkSelectionTypes.RoadOrJunction != selectionType)
			{
				SelectedRoadsOrJunctions.Clear();
			}
			else
			{
				if (sender is ObservableCollection<VMRoadNetworkElement> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}

			// Routes and route sections form one group. Selecting sections keeps the selected
			// routes, and SelectedRouteSections is never cleared in this method.
			if (RoadNetworkSelectionTypes.Route != selectionType && RoadNetworkSelectionTypes.RouteSection != selectionType)
			{
				SelectedRoutes.Clear();
			}
			else if (RoadNetworkSelectionTypes.Route == selectionType)
			{
				if (sender is ObservableCollection<VMRoute> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}
			if (RoadNetworkSelectionTypes.RouteSection == selectionType)
			{
				if (sender is ObservableCollection<VMRouteSection> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}

			if (RoadNetworkSelectionTypes.Object != selectionType)
			{
				SelectedTrafficObjects.Clear();
			}
			else
			{
				if (sender is ObservableCollection<VMRoadNetworkObject> collection)
				{
					selectedObjects.AddRange(collection);
				}
			}

			// With nothing selected the grid shows the road network. With more than one object it
			// keeps what it currently shows.
			if (ServiceProviderAdapter.XGrid != null)
			{
				if (selectedObjects.Count == 0)
				{
					ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { RoadNetwork };
				}
				else if (selectedObjects.Count == 1)
				{
					ServiceProviderAdapter.XGrid.SelectedObjects = selectedObjects.ToArray();
				}
			}

			// The old type is captured here, before selectedType is overwritten below.
			RoadNetworkSelectionChangedEventArgs eventArgs = new RoadNetworkSelectionChangedEventArgs
			{
				OldSelection = selectedType,
				NewSelection = selectionType
			};

			selectedType = selectionType;

			// No SelectionChanged is raised during insert, delete or paste, nor for a route
			// section selection.
			if (!IsLongRunOperationActive && RoadNetworkSelectionTypes.RouteSection != selectionType)
			{
				SelectionChanged?.Invoke(this, eventArgs);
			}

			RegisterForCollectionEvents();
		}

		public void ClearProperties()
		{
			if (ServiceProviderAdapter.XGrid != null && (object[])ServiceProviderAdapter.XGrid.SelectedObjects != null)
			{
				// A copy is edited because the grid's array is enumerated in the loop. Objects
				// that are not VMBase stay in the grid.
				List<object> selectedObjects = new List<object>((object[])ServiceProviderAdapter.XGrid.SelectedObjects);
				foreach (object item in (object[])ServiceProviderAdapter.XGrid.SelectedObjects)
				{
					if (item is VMBase)
					{
						selectedObjects.Remove(item);
					}
				}

				ServiceProviderAdapter.XGrid.SelectedObjects = selectedObjects.ToArray();
			}
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public override void Dispose()
		{
			// Handlers are detached and view models are taken out of the property grid while
			// RoadNetwork still exists. The network itself is disposed and released last.
			UnsubscribeFromCollectionEvents();
			ClearProperties();

			if (RoadNetwork != null)
			{
				RoadNetwork.ShowPropertyReference -= VmRoadNetwork_ShowPropertyReference;
				RoadNetwork.UserInterfaceUpdate -= VmRoadNetwork_UserInterfaceUpdate;
				RoadNetwork.Dispose();
				RoadNetwork = null;
			}
		}

		public void FireRouteRequest(VMRoute route)
		{
			// IsEdit is set only when a handler is attached.
			if (RouteRequest != null)
			{
				route.IsEdit = true;
				RouteRequest(this, route);
			}
		}

		public void FireUserInterfaceUpdate()
		{
			FireUserInterfaceUpdate(this, EventArgs.Empty);
		}

		/// <summary>
		/// Refreshes the properties.
		/// </summary>
		public void RefreshProperties()
		{
			// Unlike ChangeSelection, this shows all selected objects of the current type. An
			// empty selection shows the road network.
			List<object> selectedObjects = new List<object>();
			switch (selectedType)
			{
				case RoadNetworkSelectionTypes.ConnectionPoint:
					foreach (VMConnectionPoint item in SelectedConnectionPoints)
					{
						selectedObjects.Add(item);
					}
					break;
				case RoadNetworkSelectionTypes.Object:
					foreach (VMRoadNetworkObject item in SelectedTrafficObjects)
					{
						selectedObjects.Add(item);
					}
					break;
				case RoadNetworkSelectionTypes.PositionMarker:
					foreach (VMPositionMarker item in SelectedPositionMarkers)
					{
						selectedObjects.Add(item);
					}
					break;
				case RoadNetworkSelectionTypes.RoadOrJunction:
					foreach (VMRoadNetworkElement item in SelectedRoadsOrJunctions)
					{
						selectedObjects.Add(item);
					}
					break;
				case RoadNetworkSelectionTypes.Route:
					foreach (VMRoute item in SelectedRoutes)
					{
						selectedObjects.Add(item);
					}
					break;
				case RoadNetworkSelectionTypes.RouteSection:
					foreach (VMRouteSection item in SelectedRouteSections)
					{
						selectedObjects.Add(item);
					}
					break;
				case RoadNetworkSelectionTypes.SignalGroup:
					foreach (VMJunctionSignalGroup item in SelectedSignalGroups)
					{
						selectedObjects.Add(item);
					}
					break;
			}

			if (ServiceProviderAdapter.XGrid != null)
			{
				if (selectedObjects.Count > 0)
				{
					ServiceProviderAdapter.XGrid.SelectedObjects = selectedObjects.ToArray();
					return;
				}
				ServiceProviderAdapter.XGrid.SelectedObjects = new object[] { RoadNetwork };
			}
		}

		/// <summary>
		/// Every call must follow an unsubscribe, or run on fresh collections as in the
		/// constructor. A second += without a -= would run ChangeSelection twice for each selection
		/// change.
		/// </summary>
		private void RegisterForCollectionEvents()
		{
			SelectedConnectionPoints.CollectionChanged += SelectedConnectionPoints_CollectionChanged;
			SelectedPositionMarkers.CollectionChanged += SelectedPositionMarkers_CollectionChanged;
			SelectedSignalGroups.CollectionChanged += SelectedSignalGroups_CollectionChanged;
			SelectedRoadsOrJunctions.CollectionChanged += SelectedRoadsOrJunctions_CollectionChanged;
			SelectedRoutes.CollectionChanged += SelectedRoutes_CollectionChanged;
			SelectedRouteSections.CollectionChanged += SelectedRouteSections_CollectionChanged;
			SelectedTrafficObjects.CollectionChanged += SelectedTrafficObjects_CollectionChanged;
		}

		/// <summary>
		/// Removes the position marker.
		/// </summary>
		/// <param name="marker">The marker.</param>
		public void RemovePositionMarker(VMPositionMarker marker)
		{
			// A null marker does nothing.
			marker?.Owner.DeletePositionMarker((IPositionMarker)marker.EncapsulatedObject);
		}

		/// <summary>
		/// Removes the signal group.
		/// </summary>
		/// <param name="signalGroup">The signal group.</param>
		public void RemoveSignalGroup(VMJunctionSignalGroup signalGroup)
		{
			((signalGroup?.EncapsulatedObject.Owner) as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Junction)?.TrafficLightController.RemoveSignalGroup(signalGroup.ID);
		}

		/// <summary>
		/// Removes the traffic object.
		/// </summary>
		/// <param name="item">The item.</param>
		public void RemoveTrafficObject(VMRoadNetworkObject item)
		{
			// A null item does nothing.
			item?.Owner.DeleteEnvironmentObject((IEnvironmentObject)item.EncapsulatedObject);
		}

		private void SelectedConnectionPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChangeSelection(sender, RoadNetworkSelectionTypes.ConnectionPoint);
		}

		private void SelectedPositionMarkers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChangeSelection(sender, RoadNetworkSelectionTypes.PositionMarker);
		}

		private void SelectedSignalGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChangeSelection(sender, RoadNetworkSelectionTypes.SignalGroup);
		}

		private void SelectedRoadsOrJunctions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChangeSelection(sender, RoadNetworkSelectionTypes.RoadOrJunction);
		}

		private void SelectedRoutes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				// When the user makes a multi-selection of a route and route sections 
				// and then deselects the route sections, although the IDE changes the 
				// selection to the route only, in certain cases sometimes sets a
				// selection of th route sections too.
				// Therefor clear the selected route sections here as well.
				SelectedRouteSections.Clear();
			}
			// Runs after the section clear above, so Route ends up as the selected type.
			ChangeSelection(sender, RoadNetworkSelectionTypes.Route);
		}

		private void SelectedRouteSections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChangeSelection(sender, RoadNetworkSelectionTypes.RouteSection);
		}

		private void SelectedTrafficObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChangeSelection(sender, RoadNetworkSelectionTypes.Object);
		}

		/// <summary>
		/// When the user triggers the "show properties" command from the designer, depending on the selection type the selection needs to be cleared.
		/// For example when the user select a connection point and presses the "Properties" button directly and then multiple times on
		/// the road network surface it will always result in the propertygrid shows the connectionpoints properties, because we
		/// must allow only one selected connection points to be in the selection.
		/// </summary>
		public void ShowProperties()
		{
			if (ServiceProviderAdapter.XGrid != null)
			{
				((IXGrid)ServiceProviderAdapter.XGrid).BringToFront();
			}
			// Clearing the collection of the current type makes ChangeSelection see an empty
			// selection, so the grid falls back to the road network. Route sections are left as
			// they are.
			switch (selectedType)
			{
				case RoadNetworkSelectionTypes.ConnectionPoint:
					SelectedConnectionPoints.Clear();
					break;
				case RoadNetworkSelectionTypes.PositionMarker:
					SelectedPositionMarkers.Clear();
					break;
				case RoadNetworkSelectionTypes.RoadOrJunction:
					SelectedRoadsOrJunctions.Clear();
					break;
				case RoadNetworkSelectionTypes.Route:
					SelectedRoutes.Clear();
					break;
				case RoadNetworkSelectionTypes.Object:
					SelectedTrafficObjects.Clear();
					break;
				case RoadNetworkSelectionTypes.SignalGroup:
					SelectedSignalGroups.Clear();
					break;
				case RoadNetworkSelectionTypes.RouteSection:
					break;
			}
		}

		private void UnsubscribeFromCollectionEvents()
		{
			SelectedConnectionPoints.CollectionChanged -= SelectedConnectionPoints_CollectionChanged;
			SelectedPositionMarkers.CollectionChanged -= SelectedPositionMarkers_CollectionChanged;
			SelectedSignalGroups.CollectionChanged -= SelectedSignalGroups_CollectionChanged;
			SelectedRoadsOrJunctions.CollectionChanged -= SelectedRoadsOrJunctions_CollectionChanged;
			SelectedRoutes.CollectionChanged -= SelectedRoutes_CollectionChanged;
			SelectedRouteSections.CollectionChanged -= SelectedRouteSections_CollectionChanged;
			SelectedTrafficObjects.CollectionChanged -= SelectedTrafficObjects_CollectionChanged;
		}

		/// <summary>
		///  This event handler is required if a resource needs to be added to the propertygrid
		/// </summary>
		private void VmRoadNetwork_ShowPropertyReference(object sender, RoadNetworkShowPropertyReferenceEventArgs e)
		{
			FireShowPropertyReference(e.ViewModel, e.Owner);
		}

		private void VmRoadNetwork_UserInterfaceUpdate(object sender, EventArgs e)
		{
			// Updates during insert, delete or paste are dropped, because those methods fire a
			// single update themselves.
			if (!IsLongRunOperationActive)
			{
				// Null arguments and changes of the Name property are not forwarded.
				if (e == null || e is PropertyChangedEventArgs args && args.PropertyName.Equals("Name"))
				{
					return;
				}
				FireUserInterfaceUpdate(sender, e);
			}
		}

		/// <summary>
		/// Handler type for RouteRequest. It receives the route itself, not an event-argument
		/// object.
		/// </summary>
		public delegate void RouteRequestEventArgs(object sender, VMRoute route);
	}
}
