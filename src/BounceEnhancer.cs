/*
 * This splits one bounciness value between the collider's physic material, which only holds 0 to
 * 1, and an extra impulse for whatever lies outside that range. Update pushes bouncy through
 * SetBounce every frame, so changes to the field apply on the next frame. On a collision with this
 * collider, OnCollisionEnter adds the collision impulse again, scaled by additionalBounce.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BounceEnhancer : MonoBehaviour {
    public Collider collider;
    Rigidbody _rigidbody;
    public PhysicMaterial baseMaterial;

    [Readonly][SerializeField]
    private float materialBounce = 0;
    [SerializeField][Readonly]
    private float additionalBounce = 0;
    [Readonly][SerializeField]
    private bool useAdditionalBounce = false;

    public float bouncy = 1;

    /// <summary>
    /// The Rigidbody is fetched lazily on first use and then cached.
    /// </summary>
    Rigidbody rigidbody {
        get {
            if (_rigidbody == null) {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    void Start() {
        if (collider == null) {
            collider = this.GetComponent<Collider>();
        }
    
    }

    void Update() {
        SetBounce(bouncy);
    }

    void OnCollisionEnter(Collision collision) {
        Debug.Log("Collision: Bounce enhancer.");
        Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.red, 1);

        if (!useAdditionalBounce) {
            return;
        }

        // Ignores contacts where the first contact involves a different collider on the same body.
        if (collision.contacts[0].thisCollider != collider) {
            return;
        }

        // With bouncy 1.5, the material gets 1 and additionalBounce is 0.5, so half the collision
        // impulse is added again. With bouncy -0.5, the material gets 0 and the impulse is scaled
        // by -0.5, which pushes against the rebound.
        Vector3 impulse = collision.impulse * additionalBounce;
        Vector3 position = collision.contacts[0].point;

        rigidbody.AddForceAtPosition(impulse, position, ForceMode.Impulse);
        Debug.DrawRay(collision.contacts[0].point, collision.impulse, Color.blue, 1);
    }

    float MapInterval(float val, float srcMin, float srcMax, float dstMin, float dstMax)
{
        if (val >= srcMax) return dstMax;
        if (val <= srcMin) return dstMin;
        return dstMin + (val - srcMin) / (srcMax - srcMin) * (dstMax - dstMin);
    }

    public void SetBounce(float bounce) {
        bouncy = bounce;
        if (bouncy > 1) {
            materialBounce = 1;
            additionalBounce = bouncy - 1;
            useAdditionalBounce = true;
        } else if (bouncy > 0) {
            materialBounce = bouncy;
            additionalBounce = 0;
            useAdditionalBounce = false;
        } else {
            materialBounce = 0;
            additionalBounce = bouncy;
            useAdditionalBounce = true;
        }
        // The bounciness is written into baseMaterial itself, and that same material is then
        // assigned to the collider.
        baseMaterial.bounciness = materialBounce;
        if (collider) {
            collider.material = baseMaterial;
        }
    }
}
