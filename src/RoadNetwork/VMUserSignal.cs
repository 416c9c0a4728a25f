/*
 * Exposes a UserSignal's alias, comment, value and index to the property grid. Setters write
 * straight through to the signal, without undo recording or notifications of their own. Instead,
 * the signal's PropertyChanged is forwarded under the same name, so the grid refreshes only when
 * the signal raises it. Dispose detaches that forwarding.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.Visualization.PropertyGrid;
  using System.ComponentModel;

  /// <summary>
  /// This class provides the Capability to do changes on <see cref="UserSignal"/> via PropertyGrid.
  /// </summary>
  public class VMUserSignal : VMBase
  {
    #region fields

    private UserSignal encapsulatedObject;
    #endregion

    #region constructor

    public VMUserSignal(UserSignal userSignal)
    {
      this.encapsulatedObject = userSignal;
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
    }
    #endregion

    #region properties

    public string Alias
    {
      get
      {
        return this.encapsulatedObject.Alias;
      }

      set
      {
        this.encapsulatedObject.Alias = value;
      }
    }

    public string Comment
    {
      get
      {
        return this.encapsulatedObject.Comment;
      }

      set
      {
        this.encapsulatedObject.Comment = value;
      }
    }

    /// <summary>
    /// Hidden from the grid, but VMUserSignalList uses this value to match wrappers to signals.
    /// </summary>
    [Browsable(false)]
    public int Index
    {
      get
      {
        return this.encapsulatedObject.Index;
      }
    }

    public double Value
    {
      get
      {
        return this.encapsulatedObject.Value;
      }

      set
      {
        this.encapsulatedObject.Value = value;
      }
    }

    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      FirePropertyChangedEvent(e.PropertyName);
    }

    #endregion

    #region methods

    public override void Dispose()
    {
      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }
    }

    public override string ToString()
    {
      // Shows the same text as the wrapped signal.
      return this.encapsulatedObject.ToString();
    }
    #endregion
  }
}
