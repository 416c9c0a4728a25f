/*
 * Keeps an observable list of scenery view models matched to a road's environment sections. The
 * constructor wraps each existing section in a view model chosen by its section type, then
 * subscribes to the section collection's change notifications. After that, the event handler is
 * the only code here that changes Sceneries, mirroring each add, move, replace, remove and reset.
 * ChangeType, Insert and RemoveAt pass edits to the section collection and leave Sceneries alone.
 * Dispose disposes every view model and unsubscribes, so the section collection no longer holds
 * this object through the delegate.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMSceneryHandler : VMBase
    {
        #region fields
        /// <summary>
        /// The road's section collection; its CollectionChanged event is how Sceneries is kept in
        /// step once the constructor has run.
        /// </summary>
        private EnvironmentSectionHandler encapsulatedObject;
        /// <summary>
        /// Kept so that the alley, country, city and highway view models built later in the event
        /// handler receive the same road by ref as those built in the constructor.
        /// </summary>
        private torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road road;
        #endregion

        #region constructor
        public VMSceneryHandler(ref torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road road)
        {
            this.encapsulatedObject = road.EnvironmentSections;
            this.Sceneries = new ObservableCollection<VMScenery>();
            this.road = road;
            foreach (var environment in road.EnvironmentSections)
            {
                VMScenery scenery = null;
                // Bridge and any type not listed fall to the default case and get a bridge view
                // model, so every section yields one entry. The `as` cast gives null when the
                // section is not of the expected class.
                switch (environment.Type)
                {
                    default: scenery = new VMESBridge(environment as ESBridge); break;
                    case EnvironmentSectionTypes.Batter: scenery = new VMESBatter(environment as ESBatter); break;
                    case EnvironmentSectionTypes.Alley: scenery = new VMESAlley(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedAlley, ref road); break;
                    case EnvironmentSectionTypes.Country: scenery = new VMESCountryRoad(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedCountryRoad, ref road); break;
                    case EnvironmentSectionTypes.City: scenery = new VMESCity(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement, ref road); break;
                    case EnvironmentSectionTypes.Highway: scenery = new VMESHighway(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedHighway, ref road); break;
                }
                // Adding in enumeration order keeps Sceneries index-aligned with the sections,
                // which the Move branch of the handler relies on.
                Sceneries.Add(scenery);
            }
            // Subscribed only once the initial list is built; from here on, Sceneries follows the
            // sections only through this handler.
            this.encapsulatedObject.CollectionChanged += EncapsulatedObject_CollectionChanged;
        }
        #endregion

        #region properties
        public ObservableCollection<VMScenery> Sceneries { get; }
        #endregion

        #region public methods

        /// <summary>
        /// Maps the UI scenery type to the section type and delegates to the section collection by
        /// index. For example, ChangeType(2, SceneryTypes.City) calls ChangeType(2,
        /// EnvironmentSectionTypes.City). Any value without its own case becomes Bridge.
        /// </summary>
        public void ChangeType(int index,SceneryTypes type)
        {
            switch (type)
            {
                case SceneryTypes.Alley:
                    this.encapsulatedObject.ChangeType(index, EnvironmentSectionTypes.Alley);
                    break;
                case SceneryTypes.Batter:
                    this.encapsulatedObject.ChangeType(index, EnvironmentSectionTypes.Batter);
                    break;
                default:
                    this.encapsulatedObject.ChangeType(index, EnvironmentSectionTypes.Bridge);
                    break;
                case SceneryTypes.City:
                    this.encapsulatedObject.ChangeType(index, EnvironmentSectionTypes.City);
                    break;
                case SceneryTypes.CountryRoad:
                    this.encapsulatedObject.ChangeType(index, EnvironmentSectionTypes.Country);
                    break;
                case SceneryTypes.Highway:
                    this.encapsulatedObject.ChangeType(index, EnvironmentSectionTypes.Highway);
                    break;
            }
        }
        /// <summary>
        /// Each view model is disposed before the list is cleared. Unsubscribing removes the
        /// delegate, so the section collection stops calling into this object.
        /// </summary>
        public override void Dispose()
        {
            if(this.Sceneries!=null)
            {
                foreach (var item in Sceneries)
                {
                    item.Dispose();
                }
                this.Sceneries.Clear();
            }
            if(this.encapsulatedObject!=null)
            {
                this.encapsulatedObject.CollectionChanged -= EncapsulatedObject_CollectionChanged;
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Translates a change in the section collection into the matching change in Sceneries. Old
        /// items are matched to view models by the section they wrap, and new items get fresh view
        /// models.
        /// </summary>
        private void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (var environment in e.NewItems)
                        {
                            VMScenery scenery = null;
                            // Unlike the constructor, there is no default case here. A type not
                            // listed leaves scenery null, and that null is still inserted.
                            switch ((environment as EnvironmentSection).Type)
                            {
                                case EnvironmentSectionTypes.Batter: scenery = new VMESBatter(environment as ESBatter); break;
                                case EnvironmentSectionTypes.Bridge: scenery = new VMESBridge(environment as ESBridge); break;
                                case EnvironmentSectionTypes.Alley: scenery = new VMESAlley(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedAlley, ref road); break;
                                case EnvironmentSectionTypes.Country: scenery = new VMESCountryRoad(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedCountryRoad, ref road); break;
                                case EnvironmentSectionTypes.City: scenery = new VMESCity(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement, ref road); break;
                                case EnvironmentSectionTypes.Highway: scenery = new VMESHighway(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedHighway, ref road); break;
                            }
                            // An index inside the list inserts there, and anything at or past the
                            // end appends. With 3 entries, NewStartingIndex 1 inserts at position
                            // 1, and NewStartingIndex 3 appends.
                            if (e.NewStartingIndex < this.Sceneries.Count)
                            {
                                this.Sceneries.Insert(e.NewStartingIndex, scenery);
                            }
                            else
                            {
                                this.Sceneries.Add(scenery);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // Relies on Sceneries having the same order as the sections, so the old index
                    // refers to the view model of the moved section.
                    this.Sceneries.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is handled as a remove of the old items followed by an add of the
                    // new ones. Each old view model is disposed before it leaves the list.
                    if (e.OldItems.Count > 0)
                    {
                        foreach (var environment in e.OldItems)
                        {
                            VMScenery scenery = null;
                            foreach (VMScenery item in this.Sceneries)
                            {
                                // The section from the event is typed as object, so this compares
                                // references: only the view model wrapping that exact instance
                                // matches.
                                if (item.EncapsulatedObject == environment)
                                {
                                    scenery = item; break;
                                }
                            }
                            if (scenery != null)
                            {
                                scenery.Dispose();
                                this.Sceneries.Remove(scenery);
                            }
                        }
                    }
                    if (e.NewItems.Count > 0)
                    {
                        foreach (var environment in e.NewItems)
                        {
                            VMScenery scenery = null;
                            switch ((environment as EnvironmentSection).Type)
                            {
                                case EnvironmentSectionTypes.Batter: scenery = new VMESBatter(environment as ESBatter); break;
                                case EnvironmentSectionTypes.Bridge: scenery = new VMESBridge(environment as ESBridge); break;
                                case EnvironmentSectionTypes.Alley: scenery = new VMESAlley(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedAlley, ref road); break;
                                case EnvironmentSectionTypes.Country: scenery = new VMESCountryRoad(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedCountryRoad, ref road); break;
                                case EnvironmentSectionTypes.City: scenery = new VMESCity(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement, ref road); break;
                                case EnvironmentSectionTypes.Highway: scenery = new VMESHighway(environment as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedHighway, ref road); break;
                            }
                            if (e.NewStartingIndex < this.Sceneries.Count)
                            {
                                this.Sceneries.Insert(e.NewStartingIndex, scenery);
                            }
                            else
                            {
                                this.Sceneries.Add(scenery);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Disposes and clears every view model without rebuilding from the section
                    // collection. Sceneries stays empty until later Add notifications arrive.
                    foreach (var item in this.Sceneries)
                    {
                        item.Dispose();
                    }
                    this.Sceneries.Clear();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Each removed section's view model is found by reference, disposed and
                    // removed. A section with no matching view model is skipped.
                    if (e.OldItems.Count > 0)
                    {
                        foreach (var environment in e.OldItems)
                        {
                            VMScenery scenery = null;
                            foreach (VMScenery item in this.Sceneries)
                            {
                                if (item.EncapsulatedObject == environment)
                                {
                                    scenery = item; break;
                                }
                            }
                            if (scenery != null)
                            {
                                scenery.Dispose();
                                this.Sceneries.Remove(scenery);
                            }
                        }
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Linear search by reference over Sceneries. Returns null when no view model wraps the
        /// given section. The parameter hides the field of the same name, so the comparison uses
        /// the argument.
        /// </summary>
        public VMScenery GetViewModelForDataObject(EnvironmentSection encapsulatedObject)
        {
            VMScenery environment = null;
            foreach (VMScenery item in this.Sceneries)
            {
                if(item.EncapsulatedObject==encapsulatedObject)
                {
                    environment = item;
                    break;
                }
            }
            return environment;
        }

        /// <summary>
        /// Only the scenery's underlying section is passed to the section collection, and the given
        /// view model is not added to Sceneries here. Returns whatever the section collection's
        /// Insert returns.
        /// </summary>
        public bool Insert(int index, VMScenery scenery)
        {
            return this.encapsulatedObject.Insert(index, scenery.EncapsulatedObject);
        }

        /// <summary>
        /// Reports success when the section collection's Remove returns a non-null value for that
        /// index.
        /// </summary>
        public bool RemoveAt(int index)
        {
            return this.encapsulatedObject.Remove(index)!=null;
        }
    }
}
