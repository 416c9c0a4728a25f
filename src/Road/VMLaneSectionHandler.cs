using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// The view model used for the encapsulated LaneSectionHandler.
    /// </summary>
    [Serializable]
    public class VMLaneSectionHandler : VMBase
    {
        #region properties

        /// <summary>
        /// A list of the view models for the lane sections.
        /// </summary>
        public ObservableCollection<VMRoadLaneSection> LaneSections
        {
            get
            {
                return laneSections;
            }
        }
        #endregion

        #region fields

        /// <summary>
        /// The data model object encapsulated in this view model.
        /// </summary>
        private AppendableItemHandler<LaneSection> encapsulatedObject;

        /// <summary>
        /// Interpretation of road markings (at the right of lane.)
        /// </summary>
        private VMLineInterpretationTypes lineInterpretation;

        /// <summary>
        /// A list of the view models for the lane sections.
        /// </summary>
        private ObservableCollection<VMRoadLaneSection> laneSections;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a view model from the given lane section handler.
        /// </summary>
        /// <param name="handler">The lane section handler that is encapsulated.</param>
        /// <param name="lineInterpretation">Interpretation of road markings (at the right of lane.)</param>
        public VMLaneSectionHandler(AppendableItemHandler<LaneSection> handler, VMLineInterpretationTypes lineInterpretation)
        {
            this.encapsulatedObject = handler;
            laneSections = new ObservableCollection <VMRoadLaneSection>();
            // View models are built in the handler's enumeration order, which the index-based Add
            // and Move handling rely on.
            foreach (LaneSection laneSection in handler)
            {
                VMRoadLaneSection roadLaneSection = new VMRoadLaneSection(laneSection, lineInterpretation);
                laneSections.Add(roadLaneSection);
            }
            // The field is set after the loop, which uses the parameter directly. The subscription
            // comes after the initial fill, so the list starts in step with the handler.
            this.lineInterpretation = lineInterpretation;
            this.encapsulatedObject.CollectionChanged += new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);
        }

        /// <summary>
        /// Called when the encapsulated object has changed.
        /// </summary>
        /// <param name="sender">The encapsulated object.</param>
        /// <param name="e">The event argument.</param>
        void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps laneSections in the same order as the data-model handler, so the indices in an
            // event address both lists alike. Replace and any other action fall through to default
            // and change nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (var item in e.NewItems)
                        {
                            LaneSection laneSection = item as LaneSection;
                            VMRoadLaneSection roadLaneSection = new VMRoadLaneSection(laneSection, lineInterpretation);
                            // An index past the end would make Insert throw, so such items are
                            // appended instead.
                            if (e.NewStartingIndex < LaneSections.Count)
                            {
                                LaneSections.Insert(e.NewStartingIndex, roadLaneSection);
                            }
                            else
                            {
                                LaneSections.Add(roadLaneSection);
                            }                            
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    LaneSections.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                // A reset carries no item lists, so all view models are disposed and rebuilt from
                // the handler's current contents.
                case NotifyCollectionChangedAction.Reset:
                    foreach (VMRoadLaneSection sectionViewModel in laneSections)
                    {
                        sectionViewModel.Dispose();
                    }
                    laneSections.Clear();
                    foreach (LaneSection section in encapsulatedObject)
                    {
                        laneSections.Add(new VMRoadLaneSection(section, lineInterpretation));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (var item in e.OldItems)
                        {
                            LaneSection laneSection = item as LaneSection;
                            VMRoadLaneSection roadLaneSection = null;
                            // The match is by reference to the data object; a section without a
                            // view model is skipped.
                            foreach (VMRoadLaneSection viewModel in laneSections)
                            {
                                if (viewModel.EncapsulatedObject == laneSection)
                                {
                                    roadLaneSection = viewModel;
                                    break;
                                }
                            }
                            if (roadLaneSection != null)
                            {
                                // Disposed before removal so the view model's own subscriptions
                                // are released.
                                roadLaneSection.Dispose();
                                LaneSections.Remove(roadLaneSection);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Disposes the VM lane section handler.
        /// </summary>
        public override void Dispose()
        {
            // Children are disposed before the list is cleared. The handler is then detached, so
            // later data-model changes no longer create view models.
            if (laneSections != null)
            {
                foreach (VMRoadLaneSection laneSection in laneSections)
                {
                    laneSection.Dispose();
                }
                laneSections.Clear();
            }
            if (this.encapsulatedObject != null)
            {
                this.encapsulatedObject.CollectionChanged -= new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);
            }
        }

        /// <summary>
        /// Gets the view model of the lane section that corresponds to the given data model object.
        /// </summary>
        /// <param name="encapsulatedObject">The encapsulated data model object.</param>
        /// <returns>The view model that corresponds to the given data model object.</returns>
        public VMRoadLaneSection GetViewModelForDataObject(LaneSection encapsulatedObject)
        {
            // Linear search by reference; returns null when the section has no view model.
            VMRoadLaneSection roadLaneSection = null;
            foreach (VMRoadLaneSection viewModel in LaneSections)
            {
                if (viewModel.EncapsulatedObject == encapsulatedObject)
                {
                    roadLaneSection = viewModel;
                    break;
                }
            }
            return roadLaneSection;
        }
        /// <summary>
        /// Gets the VMBasicLane of the VMRoadLaneSection, which contains the specific data model object.
        /// </summary>
        /// <param name="encapsulatedObject">BasicLane as encapsulated object of the search item.</param>
        /// <returns>The VMBasicLane that contains the given data model object, else null.</returns>
        public VMBasicLane GetLaneViewModelForDataObject(BasicLane encapsulatedObject)
        {
            VMBasicLane searchResult = null;
            foreach (VMRoadLaneSection viewModel in LaneSections)
            {
                // Lanes of all sections are searched in left-to-right order; the result is null
                // when no lane wraps the object.
                foreach (VMBasicLane basicLane in viewModel.AllLanesLeftToRight)
                {
                    if (basicLane.EncapsulatedObject == encapsulatedObject)
                    {
                        searchResult = basicLane;
                        break;
                    }
                }
            }
            return searchResult;
        }

        /// <summary>
        /// Gets the VMBasicLane of the VMRoadLaneSection, which contains the lane bounding line as specific data model object.
        /// </summary>
        /// <param name="encapsulatedObject">BasicLine as encapsulated object of the search item.</param>
        /// <returns>The VMBasicLane that contains the given data model object, else null.</returns>
        public VMBasicLane GetLaneViewModelForDataObject(BasicLine encapsulatedObject)
        {
            VMBasicLane searchResult = null;
            foreach (VMRoadLaneSection viewModel in LaneSections)
            {
                foreach (VMBasicLane basicLane in viewModel.AllLanesLeftToRight)
                {
                    // A centre lane matches on either of its bounding lines; other lanes match
                    // only on their outer line.
                    if (basicLane is VMCenterLane)
                    {
                        if ((basicLane as VMCenterLane).LeftLine.EncapsulatedObject == encapsulatedObject)
                        {
                            searchResult = basicLane;
                            break;
                        }
                        else if ((basicLane as VMCenterLane).RightLine.EncapsulatedObject == encapsulatedObject)
                        {
                            searchResult = basicLane;
                            break;
                        }
                    }
                    else if (basicLane is VMLane)
                    {
                        if ((basicLane as VMLane).OuterLine.EncapsulatedObject == encapsulatedObject)
                        {
                            searchResult = basicLane;
                            break;
                        }
                    }
                    if (searchResult != null) break;
                }
            }
            return searchResult;
        }

        /// <summary>
        /// Inserts a view model of a lane section at the given index to the lanes handler.
        /// </summary>
        /// <param name="index">The index at which the lane section should be inserted.</param>
        /// <param name="laneSection">The lane section view model to be inserted.</param>
        /// <returns>Whether the insertion was successful or not.</returns>
        public bool Insert(int index, VMRoadLaneSection laneSection)
        {
            // Only the data model is changed. The Add case of the change handler then builds a new
            // view model for the section; the passed view model itself is never put into
            // LaneSections.
            return this.encapsulatedObject.Insert(index, laneSection.EncapsulatedObject);
        }

        /// <summary>
        /// Removes the item at the given index from the lane section handler.
        /// </summary>
        /// <param name="index">The index of the lane section view model that should be removed.</param>
        /// <returns>Whether the removal was successful or not.</returns>
        public bool RemoveAt(int index)
        {
             // Remove returns the removed section, or null if it failed. The matching view model
             // is disposed by the Remove case of the change handler.
             return this.encapsulatedObject.Remove(index) != null;
        }
        #endregion
    }
}
