/*
 * Rocks the object about its local Z axis every frame by amplitude × sin(time since level load ×
 * frequency + phase) + offset degrees. Start can pick a random phase between 0 and 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SinWaveRotation : MonoBehaviour
{
     public float offset = 0f;
     public float phase = 0f;
     public float amplitude = 1f;
     public float frequency = 1f;
     public bool randomPhase = true;

     void Start()
     {
          if(randomPhase)
          {
               phase = UnityEngine.Random.value;
          }
     }

     void Update()
     {
          float amt = Mathf.Sin(Time.timeSinceLevelLoad * frequency + phase) * amplitude + offset;
          transform.localRotation = Quaternion.AngleAxis(amt, Vector3.forward);
     }
}
