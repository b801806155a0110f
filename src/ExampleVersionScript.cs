/*
 * Shows the version name and version string from EasyBuildManager as on-screen labels. It also
 * draws an image loaded at start from a file under the project's data folder, or a failure label
 * when no texture is set.
 */
using UnityEngine;
using System.IO;

public class ExampleVersionScript : MonoBehaviour
{
    public Texture2D exampleTexture;
    void Start()
    {
        // Texture Loading
        exampleTexture = new Texture2D(1, 1);
        // Reads the whole file as bytes; LoadImage replaces the 1x1 placeholder with the decoded
        // image and its size.
        exampleTexture.LoadImage( File.ReadAllBytes(Application.dataPath + "/Easy Build/Examples/easybuild_example.png") );
    }
    void OnGUI()
    {
        // Label For Version Name
        GUI.Label(new Rect(10, 10, 500, 25), "Version Name: " + EasyBuildManager.GetVersionName());
        // Label For Version String
        GUI.Label(new Rect(10, 25, 500, 25), "Version Code: " + EasyBuildManager.GetVersionString());

        // Rendering Local Texture
        if(exampleTexture)
        {
            GUI.DrawTexture(new Rect(10, 50, 64, 64), exampleTexture);
        }
        else
        {
            GUI.Label(new Rect(10, 50, 200, 25), "Texture Failed to Load");
        }
    }
}
