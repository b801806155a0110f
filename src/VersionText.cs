/*
 * Writes the build's version code and version name into the attached Text, both at startup and
 * whenever the object is selected in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionText : MonoBehaviour {

	Text label;
	public string releaseFormat = "Release #{0}.{1} - {2}";
	public string debugFormat = "Debug #{0}.{1} - {2}";
	public string editorFormat = "Editor #{0}.{1} - {2}";

	// Use this for initialization
	void Start () {
		UpdateLabel ();
	}

	void OnDrawGizmosSelected()
	{
		UpdateLabel ();
	}

	public void UpdateLabel()
	{
		label = GetComponent<Text>();
		string baseFormat = "Build #{0}.{1}";

		baseFormat = debugFormat;

		long[] vc = EasyBuildManager.GetVersionCode();
		// The label always uses debugFormat. {0} and {1} are the first two version code parts and
		// {2} is the version name, so the code array needs at least two entries.
		label.text = string.Format(baseFormat, vc[0], vc[1], EasyBuildManager.GetVersionName());
	}
}
