/*
 * Declares a callback type that receives a scene name as a string.
 */
using UnityEngine;

public delegate void SceneLoaderEvent(string sceneName);
