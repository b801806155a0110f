using UnityEngine;
using UnityEngine.UI;

public class MultiplyByColourManagerColourMultiplier : MonoBehaviour
{
	/// <summary>
	/// Awake is empty, so this component does nothing at runtime.
	/// </summary>
	private void Awake()
	{
	}
}
