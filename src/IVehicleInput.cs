/*
 * Defines a vehicle input source: its bound vehicle, acceleration, steering and whether it is AI.
 */
using UnityEngine;
using XInputDotNetPure;

public interface IVehicleInput {

	VehicleController vehicle { get; set; }

	float acceleration { get; }

	float steering { get; }

	bool isAI { get; }

}
