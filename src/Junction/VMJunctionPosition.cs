/*
 * Wraps a JunctionPosition so its coordinates and angles can be read and written through the
 * view-model layer, and relays each property change of the wrapped position as a change of this
 * wrapper. The constructor attaches the relay and Dispose detaches it, so Dispose must be called
 * to release the wrapper from the position.
 */
using System.ComponentModel;


using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  [System.Serializable]
  public class VMJunctionPosition : VMPosition, IVMRoadNetworkElementPosition
  {
    private JunctionPosition encapsulatedObject;

    public VMJunctionPosition(JunctionPosition encapsulatedObject) : base(encapsulatedObject)
    {
      this.encapsulatedObject = encapsulatedObject;
      // Without this subscription, edits made directly on the position would not reach anything
      // bound to this wrapper.
      this.encapsulatedObject.PropertyChanged += PositionPropertyChanged;
    }

    public override double AngleX
    {
      get
      {
        return encapsulatedObject.AngleX;
      }

      set
      {
        encapsulatedObject.AngleX = value;
      }
    }

    public override double AngleZ
    {
      get
      {
        return encapsulatedObject.AngleZ;
      }

      set
      {
        encapsulatedObject.AngleZ = value;
      }
    }

    public override double DrawAngleZ
    {
      get
      {
        // Turns the stored angle into the drawing angle by subtracting it from 180: an AngleZ of
        // 30 gives 150, and 200 gives -20, because nothing here wraps the result into a range.
        return 180.0 - encapsulatedObject.AngleZ;
      }
    }

    internal override Position Position
    {
      get
      {
        return encapsulatedObject;
      }
    }

    public override double X
    {
      get
      {
        return ((JunctionPosition)encapsulatedObject).X;
      }
      set
      {
        encapsulatedObject.X = value;
      }
    }

    public override double Y
    {
      get
      {
        return ((JunctionPosition)encapsulatedObject).Y;
      }
      set
      {
        encapsulatedObject.Y = value;
      }
    }

    public override double Z
    {
      get
      {
        return encapsulatedObject.Z;
      }
      set
      {
        encapsulatedObject.Z = value;
      }
    }

    /// <summary>
    /// Disposes all added event handlers.
    /// </summary>
    public override void Dispose()
    {
      if(encapsulatedObject != null)
      {
        encapsulatedObject.PropertyChanged -= PositionPropertyChanged;
      }
      base.Dispose();
    }

    private void PositionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Passes the position's own property name through unchanged, so listeners see the same names
      // on the wrapper as on the position.
      FirePropertyChangedEvent(e.PropertyName);
    }
  }
}
