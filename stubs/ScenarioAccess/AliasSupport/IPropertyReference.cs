// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces (alias support, not available):
// the reference from a data property to an alias; the road data's RoadDataPropertyReference implements it.
namespace torneTec.ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces;

/// <summary>A reference held by a property to an alias variable.</summary>
public interface IPropertyReference
{
    /// <summary>Name of the aliased property.</summary>
    string PropertyName { get; }
}
