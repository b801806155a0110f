// Builds the car's engine sound: a CarAudio on a child of the car with the four looping sources it
// fades between (rev up, rev down, max rev, idle), each with a silent clip, and a falling roll-off.
using UnityEngine;

public static class CarSounds
{
	public static void Build(GameObject car)
	{
		GameObject sounds = Make.Child(car, "CarAudio");
		CarAudio audio = Make.Add<CarAudio>(sounds);
		audio.rollOffCurve = Make.Linear(1, 0);
		audio.revUp = Source(sounds, "RevUp");
		audio.revDown = Source(sounds, "RevDown");
		audio.maxRevSound = Source(sounds, "MaxRev");
		audio.idleRevSound = Source(sounds, "Idle");
	}

	static AudioSource Source(GameObject parent, string name)
	{
		AudioSource source = Make.Part<AudioSource>(parent, name);
		source.clip = Make.Clip(name);
		return source;
	}
}
