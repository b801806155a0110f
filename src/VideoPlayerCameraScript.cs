using UnityEngine;

// obsolete
[System.Obsolete("Not using videos anymore.",true)]
public class VideoPlayerCameraScript : UnitySingleton<VideoPlayerCameraScript>
{
}
