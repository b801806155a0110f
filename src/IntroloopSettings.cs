/*
 * A component holding player options: a mixer group, a default fade length in seconds drawn with
 * PositiveFloat, and the logging flag.
 */
using UnityEngine;
using UnityEngine.Audio;

public class IntroloopSettings : MonoBehaviour
{
	public static readonly string defaultTemplatePath = "Introloop/IntroloopPlayer";

	public static readonly string defaultGameObjectName = "IntroloopPlayer";

	public AudioMixerGroup routeToMixerGroup;

	[PositiveFloat("Sec.")]
	public float defaultFadeLength;

	public bool logInformation;
}
