/*
 * Draws an editor-only marker for a measuring point: a red arrow two units along the local forward
 * axis and a one-unit crossbar along the local right axis; Start and Update do nothing.
 */
using UnityEngine;

public class CheckpointMeasuringPoint : MonoBehaviour {
    void Start () {
	}

	// Update is called once per frame
	void Update () {
		
	}

    void OnDrawGizmos() {
        Gizmos.color = Color.red; 

        Gizmos.DrawLine(this.transform.position, this.transform.position + this.transform.forward*2.0f); 
        // Each arrowhead line runs from the tip back to 4/3 units forward, a third of a unit to
        // one side.
        Gizmos.DrawLine(this.transform.position + this.transform.forward * 2.0f, this.transform.position + this.transform.forward*4.0f/3.0f - this.transform.right/3.0f ); 
        Gizmos.DrawLine(this.transform.position + this.transform.forward * 2.0f, this.transform.position + this.transform.forward * 4.0f / 3.0f + this.transform.right / 3.0f ); 
        Gizmos.DrawLine(this.transform.position - this.transform.right / 2.0f, this.transform.position + this.transform.right / 2.0f); 
    }
}
