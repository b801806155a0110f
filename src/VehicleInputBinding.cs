/// <summary>
/// Gives a human player's throttle and steering from the bindings of the device on the vehicle's
/// player, returning 0 for both when there is no device.
/// </summary>
public class VehicleInputBinding : IVehicleInput
{
    public VehicleController vehicle { get; set; }
    public float acceleration
    {
        get
        {
            if (!vehicle.player.Device)
                return 0;
            return vehicle.player.Device.bindingsVehicle.Acceleration.Value;
        }
    }
    public float steering {
        get
        {
            if (!vehicle.player.Device)
                return 0;
            return vehicle.player.Device.bindingsVehicle.Steering.Value;
        }
    }
    public bool isAI { get { return false; } }
    
}
