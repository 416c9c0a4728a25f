// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the alias support of the data objects (property references) and the event that asks a view to show one.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Asks the views to show the object a property reference lives on; callerList holds the containers passed on the way up.</summary>
public delegate void ShowPropertyReferenceHandler(IPropertyReference sender, ref List<IPropertyReferenceContainer> callerList);

/// <summary>An alias on one property of a road data object.</summary>
[DataContract]
public class RoadDataPropertyReference : IPropertyReference
{
    public RoadDataPropertyReference(PropertyReferenceContainer owner, string propertyName, string displayName)
    {
        Owner = owner; PropertyName = propertyName; DisplayName = displayName;
    }
    [DataMember] public PropertyReferenceContainer Owner { get; private set; }
    [DataMember] public string PropertyName { get; private set; }
    [DataMember] public string DisplayName { get; private set; }
    /// <summary>Raises the owner's ShowPropertyReferenceEvent for this reference.</summary>
    public void Show() => Owner.RaiseShowPropertyReference(this, new List<IPropertyReferenceContainer>());
    public override string ToString() => DisplayName ?? PropertyName;
}

/// <summary>Base of the road data objects that properties can be aliased on.</summary>
[DataContract]
public abstract class PropertyReferenceContainer : Element, IPropertyReferenceContainer
{
    [DataMember] private ObservableCollection<IPropertyReference> references;
    private ReadOnlyObservableCollectionWithPublicEvents<IPropertyReference> readOnlyReferences;
    private bool isRemoved;

    public event ShowPropertyReferenceHandler ShowPropertyReferenceEvent;

    public ReadOnlyObservableCollectionWithPublicEvents<IPropertyReference> ReadOnlyPropertyReferenceList =>
        readOnlyReferences ??= new ReadOnlyObservableCollectionWithPublicEvents<IPropertyReference>(references ??= new ObservableCollection<IPropertyReference>());

    /// <summary>True once the object was taken out of its network (it may still be referenced).</summary>
    public bool IsRemoved { get => isRemoved; set => SetProperty(ref isRemoved, value); }

    public void CreateNewAliasVariable(string propertyName, string displayName, string description)
    {
        if (GetType().GetProperty(propertyName) == null || ReadOnlyPropertyReferenceList.Any(r => r.PropertyName == propertyName)) return;
        references.Add(new RoadDataPropertyReference(this, propertyName, displayName));
    }

    public void RemoveAllPropertyReferences(string propertyName)
    {
        foreach (var r in ReadOnlyPropertyReferenceList.Where(r => r.PropertyName == propertyName).ToList()) references.Remove(r);
    }

    /// <summary>Raises ShowPropertyReferenceEvent; a container passing on a contained object's reference appends itself to callerList.</summary>
    public void RaiseShowPropertyReference(IPropertyReference reference, List<IPropertyReferenceContainer> callerList)
    {
        callerList ??= new List<IPropertyReferenceContainer>();
        if ((reference as RoadDataPropertyReference)?.Owner != this) callerList.Add(this);
        ShowPropertyReferenceEvent?.Invoke(reference, ref callerList);
        Container?.RaiseShowPropertyReference(reference, callerList);
    }

    /// <summary>The container this object lives in (a segment's road, a lane's section), which passes its requests on.</summary>
    protected virtual PropertyReferenceContainer Container => (this as OwnedElement)?.Owner as PropertyReferenceContainer;

    /// <summary>Passes the show requests of a contained object on to this container's listeners.</summary>
    protected void ForwardShowPropertyReference(PropertyReferenceContainer child, bool attach)
    {
        if (child == null) return;
        if (attach) child.ShowPropertyReferenceEvent += OnChildShowPropertyReference;
        else child.ShowPropertyReferenceEvent -= OnChildShowPropertyReference;
    }

    private void OnChildShowPropertyReference(IPropertyReference sender, ref List<IPropertyReferenceContainer> callerList) =>
        RaiseShowPropertyReference(sender, callerList);

    [OnDeserialized]
    private void OnDeserializedPRC(StreamingContext c) => references ??= new ObservableCollection<IPropertyReference>();
}
