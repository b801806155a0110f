using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Pickups, damage, death and trailers.</summary>
	public class PickupTests
	{
		[Fact]
		public void HitchingATrailerLeavesTheTowingCarsVelocity()
		{
			EngineHost.Reset();
			Rigidbody car = new GameObject("Car").AddComponent<Rigidbody>();
			car.velocity = new Vector3(0, 0, 13);
			GameObject trailerObject = new GameObject("Trailer");
			Rigidbody body = trailerObject.AddComponent<Rigidbody>();
			body.velocity = Vector3.one;
			trailerObject.AddComponent<ConfigurableJoint>();
			TrailerController trailer = trailerObject.AddComponent<TrailerController>();
			trailer.centerOfGravity = new Vector3(0, 0, -2);

			trailer.Attatch(car, car.transform, null);

			Assert.Equal(13f, car.velocity.z);
			Assert.Equal(Vector3.zero, body.velocity);
			Assert.Equal(new Vector3(0, 0, -2), body.centerOfMass);
			Assert.Equal(Vector3.zero, car.centerOfMass);
		}
	}
}
