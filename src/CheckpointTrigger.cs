/*
 * Marked obsolete: an instance only logs a removal warning on Awake, and its trigger handler does
 * nothing.
 */
using UnityEngine;
using System; 

[Obsolete("Checkpoint Enter is no longer used.")]
public class CheckpointTrigger : MonoBehaviour
{
    void Awake() {
        Debug.LogWarning("This trigger is no longer used and should be removed.");
    }

    private void OnTriggerEnter(Collider other) {
        
    }

}
