/*
 * Wraps a traffic light controller model for a property grid by mirroring its signal groups as
 * VMJunctionSignalGroup wrappers and keeping both lists in step in either direction. Grid edits to
 * SignalGroupList reach the model through AddSignalGroup and RemoveSignalGroup, and changes to the
 * model's own list are copied into SignalGroupList. Each sync handler detaches the opposite
 * handler while it works, so one change is not echoed back as a second one. Model property changes
 * are re-raised as this wrapper's own, and Dispose detaches all three handlers and disposes the
 * child wrappers.
 */
using System.ComponentModel;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public class VMJunctionTrafficLightController : VMBase
    {
        /// <summary>
        /// Must implement INotifyPropertyChanged, because the constructor and Dispose cast it to
        /// that interface.
        /// </summary>
        private readonly IV2XTrafficLightController encapsulatedObject;

        public VMJunctionTrafficLightController(IV2XTrafficLightController encapsulatedObject)
        {
            this.encapsulatedObject = encapsulatedObject;

            // The list is filled before any handler is attached, so these initial adds are not
            // pushed back into the model.
            SignalGroupList = new ObservableCollection<VMJunctionSignalGroup>();
            foreach (IV2XSignalGroup signalGroup in encapsulatedObject.SignalGroupList)
            {
                SignalGroupList.Add(new VMJunctionSignalGroup(signalGroup));
            }

            // From here on, edits on either list are copied to the other by the two handlers
            // below.
            SignalGroupList.CollectionChanged += VMSignalGroupListOnCollectionChanged;
            ((INotifyPropertyChanged)this.encapsulatedObject).PropertyChanged += EncapsulatedObjectOnPropertyChanged;
            this.encapsulatedObject.SignalGroupList.CollectionChanged += SignalGroupListOnCollectionChanged;
        }

        /// <summary>
        /// Gets the list of signal groups for this traffic light controller.
        /// </summary>
        [LocalizedDescription("XGrid_V2XSignalGroupListDescription")]
        [LocalizedDisplayName("XGrid_V2XSignalGroupList")]
        [SortOrder(10)]
        [Collection(typeof(SignalGroupCollectionDescriptor))]
        [Expanded]
        [HelpID(503316525)]
        public ObservableCollection<VMJunctionSignalGroup> SignalGroupList { get; }

        private void VMSignalGroupListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Detached while the model is edited, so that any change notification from the model
            // list is not mirrored back as a duplicate wrapper or second removal.
            encapsulatedObject.SignalGroupList.CollectionChanged -= SignalGroupListOnCollectionChanged;

            // Only Add and Remove are synced; Replace, Move and Reset still raise the changed
            // event but leave the model untouched.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (VMJunctionSignalGroup item in e.NewItems)
                {
                    encapsulatedObject.AddSignalGroup(item.EncapsulatedObject);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (VMJunctionSignalGroup oldItem in e.OldItems)
                {
                    // The model removes by ID, so the wrapped group must implement IUniqueID or
                    // this cast throws.
                    encapsulatedObject.RemoveSignalGroup(((IUniqueID) oldItem.EncapsulatedObject).ID);
                }
            }

            // Reattached after the model edits, so later changes made directly on the model are
            // mirrored again.
            encapsulatedObject.SignalGroupList.CollectionChanged += SignalGroupListOnCollectionChanged;
            FireObjectChangedEvent();
        }

        private void SignalGroupListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Detached so these wrapper adds and removes are not pushed back into the model a
            // second time.
            SignalGroupList.CollectionChanged -= VMSignalGroupListOnCollectionChanged;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IV2XSignalGroup item in e.NewItems)
                {
                    SignalGroupList.Add(new VMJunctionSignalGroup(item));
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IV2XSignalGroup oldItem in e.OldItems)
                {
                    // Wrappers are matched to the removed model item by ID; a removed item with no
                    // matching wrapper is skipped.
                    var removedItem =
                        SignalGroupList.FirstOrDefault(
                            x => x.ID == ((IUniqueID) oldItem).ID);
                    if (removedItem != null)
                    {
                        SignalGroupList.Remove(removedItem);
                    }
                }
            }

            SignalGroupList.CollectionChanged += VMSignalGroupListOnCollectionChanged;
            FireObjectChangedEvent();
        }

        /// <summary>
        /// Relays the model's property name unchanged, so the grid refreshes the same property on
        /// this wrapper.
        /// </summary>
        private void EncapsulatedObjectOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                ((INotifyPropertyChanged)encapsulatedObject).PropertyChanged -= EncapsulatedObjectOnPropertyChanged;
                encapsulatedObject.SignalGroupList.CollectionChanged -= SignalGroupListOnCollectionChanged;
                // Detached before the child wrappers are disposed.
                SignalGroupList.CollectionChanged -= VMSignalGroupListOnCollectionChanged;
                foreach (var signalGroup in SignalGroupList)
                {
                    signalGroup.Dispose();
                }
            }
        }

        /// <summary>
        /// Description class for the traffic light controller signal group lists.
        /// </summary>
        private class SignalGroupCollectionDescriptor : CollectionDescriptor
        {
            /// <summary>
            /// Gets a value indicating whether adding collection elements is supported or not.
            /// </summary>
            public override bool IsAddingSupported
            {
                // Lets the grid offer an add action for this list.
                get { return true; }
            }

            /// <summary>
            /// Initializes a new collection descriptor with an underlying instance.
            /// </summary>
            /// <param name="instance">Instance of the collection.</param>
            public SignalGroupCollectionDescriptor(object instance)
                : base(instance)
            {
            }

            /// <summary>
            /// Allows the addition of new items to the collection.
            /// </summary>
            public override void Add()
            {
                // Instance is the collection shown in the grid; any other type makes Add do
                // nothing.
                var collection = Instance as ObservableCollection<VMJunctionSignalGroup>;

                if (collection != null)
                {
                    // Adding here raises VMSignalGroupListOnCollectionChanged, which passes the
                    // new empty V2XSignalGroup to the model.
                    collection.Add(new VMJunctionSignalGroup(new V2XSignalGroup()));
                }
            }

            /// <summary>
            /// Gets a preferred column width of the list with regards to the passed propertyName.
            /// </summary>
            /// <returns>A preferred column width for the configuration list type.</returns>
            public override int GetColumnWidth(string propertyName)
            {
                // The list itself and the Name column get a fixed width of 100; every other column
                // uses the base width.
                if (propertyName == "SignalGroupList" || propertyName == "Name")
                {
                    // Returns a preferred column width for the displayed signal group lists.
                    return 100;
                }

                return base.GetColumnWidth(propertyName);
            }
        }
    }
}
