/*
 * Spins a shield each frame and tints its own material copy. While another collider stays inside
 * its trigger, it pushes that collider's parent rigidbody outward from the shield's center.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour
{
	public Material material;

	public LayerMask collisionLayers = -1;

	public float reboundForce = 100000f;

	public Vector3 rotation = new Vector3(95f, 124f, -240f);

	public void SetColor(Color color)
	{
		if (material == null)
		{
			var renderer = GetComponent<Renderer>();
			// Copying the renderer's material once keeps tint changes off other objects that share
			// it.
			material = new Material(renderer.material);
			renderer.sharedMaterial = material;
		}
		material.SetColor("_TintColor", color);
	}


	private void Update()
	{
		transform.Rotate(rotation * Time.deltaTime);
	}

	public void OnTriggerStay(Collider other)
	{
		var rigidbody = other.GetComponentInParent<Rigidbody>();
		if (rigidbody != null)
		{
			var dir = other.ClosestPointOnBounds(transform.position) - transform.position;
			dir = dir.normalized;
			rigidbody.AddForce(dir * reboundForce);
		}
	}
}
