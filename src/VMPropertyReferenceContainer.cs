/*
 * Adds alias handling to a view model that wraps an IPropertyReferenceContainer. For each eligible
 * property, the grid shows an alias appearance and a context menu with Copy, Add Alias and Remove
 * Alias. Adding and removing act on the wrapped object, or on another container chosen through
 * MappingDictionary, which can also rename the property. Changes to any watched reference list
 * raise ObjectChanged, and Dispose detaches those subscriptions.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.Appearance;
using Point = System.Windows.Point;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Collections.Specialized;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    [Serializable]
    public abstract class VMPropertyReferenceContainer : VMBase
    {
        protected VMPropertyReferenceContainer(IPropertyReferenceContainer encapsulatedObject)
        {
            this.encapsulatedObject = encapsulatedObject;

            if (this.encapsulatedObject != null)
            {
                // Any change to the wrapped object's reference list raises ObjectChanged through
                // the handler below.
                this.encapsulatedObject.ReadOnlyPropertyReferenceList.CollectionChangedEvent += this.ReadOnlyPropertyReferenceList_CollectionChangedEvent;
            }

            MappingDictionary = new Dictionary<string, Tuple<string,IPropertyReferenceContainer>>();

            // Defaults to true; only a subclass can switch it off, through the protected setter,
            // and then the alias methods return early.
            IsAliasSupported = true;
            
        }
        private static Bitmap aliasAddImage = Resources.Alias_Add;
        private static Bitmap aliasRemoveImage = Resources.Alias_Remove;
        private IPropertyReferenceContainer encapsulatedObject;


        #region Properties

        [Browsable(false)]
        public bool IsAliasSupported { get; protected set; }

        internal IPropertyReferenceContainer EncapsulatedObject => encapsulatedObject;

        //Necessary when the persistent object of the view model do not contains the necessary alias information. In example Vehicles.AngluarPosition.

        /// <summary>
        /// Maps the Property Names of the View Model to Property Names of the corresponding persistet object.
        /// </summary>
        protected Dictionary<string, Tuple<string,IPropertyReferenceContainer>> MappingDictionary { get; }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Registers a redirection: after ExtendMapping("A", "B", r), alias operations on
        /// view-model property A act on property B of container r. The reference list of r is
        /// subscribed as well, so its changes raise ObjectChanged.
        /// </summary>
        protected void ExtendMapping(string propertyNameViewModel, string propertyNameDataModel, IPropertyReferenceContainer reference)
        {
            if (!IsAliasSupported)
            {
                return;
            }

            if (reference != null)
            {
                reference.ReadOnlyPropertyReferenceList.CollectionChangedEvent += ReadOnlyPropertyReferenceList_CollectionChangedEvent;
            }


            // A name already in the dictionary keeps its first target; a later call with the same
            // name does not replace it.
            if (MappingDictionary?.ContainsKey(propertyNameViewModel) == false)
            {
                MappingDictionary.Add(propertyNameViewModel, new Tuple<string, IPropertyReferenceContainer>(propertyNameDataModel, reference));
            }
        }

        /// <summary>
        /// Resolves the target container and name through the mapping, then asks that container to
        /// create the alias variable with the grid name and description; with no container, nothing
        /// happens.
        /// </summary>
        protected void ExecuteAddAlias(string propertyName, string propertyNameInXGrid, string description)
        {
            if (!IsAliasSupported)
            {
                return;
            }

            var businessObject = EncapsulatedObject;
            if (MappingDictionary?.ContainsKey(propertyName) == true)
            {
                businessObject = MappingDictionary[propertyName].Item2;
                propertyName = MappingDictionary[propertyName].Item1;
            }

            businessObject?.CreateNewAliasVariable(propertyName, propertyNameInXGrid, description);
        }

        /// <summary>
        /// Resolves the target the same way as adding, then asks that container to remove all
        /// property references for the resolved name.
        /// </summary>
        protected void ExecuteRemoveAlias(string propertyName)
        {
            if (!IsAliasSupported)
            {
                return;
            }

            var businessObject = EncapsulatedObject;
            if (MappingDictionary?.ContainsKey(propertyName) == true)
            {
                businessObject = MappingDictionary[propertyName].Item2;
                propertyName = MappingDictionary[propertyName].Item1;
            }

            businessObject?.RemoveAllPropertyReferences(propertyName);
        }

        /// <summary>
        /// A property counts as an alias when the target container's reference list has an entry
        /// whose PropertyName equals the resolved name.
        /// </summary>
        internal bool IsAlias(string propertyName)
        {
            if (!IsAliasSupported)
            {
                return false;
            }

            var businessObject = EncapsulatedObject;
            if (MappingDictionary?.ContainsKey(propertyName) == true)
            {
                businessObject = MappingDictionary[propertyName].Item2;
                propertyName = MappingDictionary[propertyName].Item1;
            }

            // If the container or its list is null, the left side is a null int?, and null >= 0
            // evaluates to false. Index 0 or more means found, and -1 means not found.
            return businessObject?.ReadOnlyPropertyReferenceList?.FindIndex(item => item.PropertyName.Equals(propertyName)) >= 0;
        }

        /// <summary>
        /// Both checks must hold: the helper's test on the property itself (an AllowAliasSupport
        /// attribute, or else writable, not ReadOnly and of type int, double, float, enum, string
        /// or bool) and this instance's IsAliasSupported flag.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            if (AliasSupportHelper.IsAliasSupported(this, originalPropertydescriptor.Name) && IsAliasSupported)
            {
                // The original descriptor is wrapped with an extra UIAppearanceAttribute that
                // applies AliasUIAppearance to the value area; other properties pass through
                // unchanged.
                AddAttributePropertyDescriptor descriptor = new AddAttributePropertyDescriptor(originalPropertydescriptor);
                descriptor.AddAttribute(new UIAppearanceAttribute((typeof(AliasUIAppearance)), torneTec.Visualization.PropertyGrid.Appearance.UIAppearanceTarget.Value));
                return descriptor;
            }
            else
            {
                return base.FilterModify(originalPropertydescriptor);
            }
        }
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {            
            // The three items are added only for properties that pass the same checks as
            // FilterModify; the base call runs afterwards in every case.
            if (AliasSupportHelper.IsAliasSupported(this, propertyName) && IsAliasSupported)
            {
                var copyItem = new CustomContextMenuItem { Enabled = true, SeperatorAfter = true, Text = "Copy" };
                copyItem.ActionPerformed += (sender, e) =>
                {

                    // Find the value and copy it to the clipboard
                    var propertyInfo = this.GetType().GetProperty(propertyName);
                    var value = propertyInfo?.GetValue(this);
                    // Nothing is copied when the property cannot be found, its value is null or
                    // its text is empty.
                    if (value is null)
                    {
                        return;
                    }

                    var str = value.ToString();
                    if (!string.IsNullOrEmpty(str))
                    {
                        try
                        {
                            // Clipboard access can throw when the clipboard is held elsewhere; the
                            // exception is swallowed, so a failed copy raises no error.
                            System.Windows.Clipboard.SetText(str);
                        }
                        catch
                        {
                            //irrelevant context menu copy error.
                        }
                    }
                };
                items.Add(copyItem);

                CustomContextMenuItem addItem = new CustomContextMenuItem { Enabled = true, Image = aliasAddImage, Text = Resources.XGrid_ContextMenu_AddAlias };
                addItem.ActionPerformed += (sender, e) =>
                {
                    // The alias takes its grid name and description from the property's localized
                    // attributes, searched up the base types; missing attributes give empty
                    // strings.
                    var displayedName = AliasSupportHelper.GetLocalizedDisplayName(this, propertyName);
                    var description = AliasSupportHelper.GetLocalizedDescription(this, propertyName);

                    ExecuteAddAlias(propertyName, displayedName, description);
                    FireObjectChangedEvent();
                };
                items.Add(addItem);

                // Enabled is computed once, when the menu is built, so Remove Alias can be clicked
                // only if the property was already an alias at that moment.
                CustomContextMenuItem removeItem = new CustomContextMenuItem { Enabled = IsAlias(propertyName), Image = aliasRemoveImage, Text = Resources.XGrid_ContextMenu_RemoveAlias };
                removeItem.ActionPerformed += (s, e) =>
                {
                    ExecuteRemoveAlias(propertyName);
                    FireObjectChangedEvent();
                };
                items.Add(removeItem);
            }
            base.ModifyContextMenuItems(items, propertyName);
        }
        #endregion

        #region EventHandler

        protected void ReadOnlyPropertyReferenceList_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            FireObjectChangedEvent();
        }

        #endregion

        #region IDisposable Member
        /// <summary>
        /// Detaches the handler from every mapped container and from the wrapped object, undoing
        /// the subscriptions made in the constructor and in ExtendMapping; null entries are
        /// skipped.
        /// </summary>
        public override void Dispose()
        {
            if (MappingDictionary != null)
            {
                foreach (var item in MappingDictionary)
                {
                    if (item.Value?.Item2?.ReadOnlyPropertyReferenceList != null)
                    {
                        item.Value.Item2.ReadOnlyPropertyReferenceList.CollectionChangedEvent -= ReadOnlyPropertyReferenceList_CollectionChangedEvent;
                    }
                }
            }

            if (encapsulatedObject != null)
            {
                encapsulatedObject.ReadOnlyPropertyReferenceList.CollectionChangedEvent -= ReadOnlyPropertyReferenceList_CollectionChangedEvent;
            }
        }
        #endregion
    }
}
