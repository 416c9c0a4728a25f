/*
 * Wraps a V2X signal group for the property grid. Its name and description can be edited, while
 * its ID and the owning junction's V2X flag are hidden, read-only values. Property changes from
 * the group, and from its owner if one exists at construction, are raised again under the same
 * names. Dispose detaches both handlers.
 */
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    public class VMJunctionSignalGroup
        : VMBase
    {
        public VMJunctionSignalGroup(IV2XSignalGroup encapsulatedObject)
        {
            this.EncapsulatedObject = encapsulatedObject;
            EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            // The owner is subscribed only if one is present at this point; an owner set later is
            // not observed.
            if (EncapsulatedObject.Owner != null)
            {
                EncapsulatedObject.Owner.PropertyChanged += Owner_PropertyChanged;
            }
        }

        #region properties

        [Browsable(false)]
        public IV2XSignalGroup EncapsulatedObject { get; }

        [Browsable(false)]
        public bool V2XEnabled
        {
            get
            {
                // Assumes the owner is a Junction: the cast throws InvalidCastException for
                // another owner type, and a null owner gives NullReferenceException on the next
                // line.
                ScenarioManagement.ScenarioAccess.Data.Road.Junction owner = (ScenarioManagement.ScenarioAccess.Data.Road.Junction)EncapsulatedObject.Owner;

                return owner.V2XEnabled;
            }
        }

        [Browsable(false)]
        public int ID
        {
            get
            {
                return EncapsulatedObject.ID;
            }
        }

        [SortOrder(20)]
        [LocalizedCategory("XGrid_Category_V2XSignalGroup")]
        [LocalizedDescription("XGrid_V2XSignalGroupNameDescription")]
        [LocalizedDisplayName("XGrid_V2XSignalGroupName")]
        [HelpID(503316523)]
        public string Name
        {
            get { return EncapsulatedObject.Name; }
            set { EncapsulatedObject.Name = value; }
        }

        [SortOrder(10)]
        [LocalizedCategory("XGrid_Category_V2XSignalGroup")]
        [LocalizedDescription("XGrid_V2XSignalGroupDescriptionDescription")]
        [LocalizedDisplayName("XGrid_V2XSignalGroupDescription")]
        [HelpID(503316524)]
        public string Description
        {
            get { return EncapsulatedObject.Description; }
            set { EncapsulatedObject.Description = value; }
        }
        #endregion properties

        #region methods

        public override string ToString()
        {
            // The ID alone stands for the group as text, so a group with ID 7 shows as "7".
            return EncapsulatedObject.ID.ToString();
        }

        /// <summary>
        /// Unsubscribes from the Owner current at this moment, using the same null check as the
        /// constructor.
        /// </summary>
        public override void Dispose()
        {
            if (EncapsulatedObject != null)
            {
                EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
                if (EncapsulatedObject.Owner != null)
                {
                    EncapsulatedObject.Owner.PropertyChanged -= Owner_PropertyChanged;
                }
            }
        }

        #endregion methods

        #region event handling

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void Owner_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion event handling
    }
}
