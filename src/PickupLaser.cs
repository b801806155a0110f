/*
 * A consumable laser pickup that fires a beam from the owner's center along the pickup's forward
 * axis. The beam breaks projectiles in its path, explodes each enemy car that is no farther than
 * the nearest wall, and draws a fading line to that wall. FireRay drives each shot in order:
 * CastRay fills the shared hitResults buffer, a first pass finds the nearest non-vehicle hit, and
 * a second pass collects distinct enemy cars and handles projectiles. The collected cars are then
 * sorted and passed to HitCar, up to MaxHits. Subclasses reshape the beam by overriding rayStart,
 * rayEnd, MaxHits, SetLinePositions and HandleExplosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupLaser : IPickupConsumed
{
    /// <summary>
    /// Gates every Debug.Log and debug line drawn during a shot.
    /// </summary>
    private bool debug = false;
    
    /// <summary>
    /// Used both as the cast distance and as the length of the AI attack volume.
    /// </summary>
    public float railLength;
    
    public GameObject railPrefab;

    public LayerMask hitMask;
    public ExplosionOption explosionOptions;
    public bool hasSprial = true;
    /// <summary>
    /// Radius of the sphere cast, so with 0.25 the beam sweeps a tube 0.5 units wide.
    /// </summary>
    public float tolerance = 0.25f;

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodLaser);
    }

    /// <summary>
    /// Distinct enemy players touched by the latest FireRay, including cars behind the nearest
    /// wall; its count feeds the trophy check.
    /// </summary>
    private Set<PlayerObj> latestCarsHit = new Set<PlayerObj>(8);

    /// <summary>
    /// Reused cast buffer, so at most 100 hits are reported per shot.
    /// </summary>
    private RaycastHit[] hitResults;
    /// <summary>
    /// Up to four car hits, in the order they were first seen and then sorted by distance.
    /// </summary>
    private RaycastHit[] hitCarsInOrder;
    /// <summary>
    /// Flags indexed by playerNumber, set in HitCar, so a player is exploded at most once until the
    /// flags are cleared (PickupMachineGun clears them before each shot).
    /// </summary>
    protected bool[] hitCars;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        // The buffers are created here, so FireRay depends on Start having run.
        hitResults = new RaycastHit[100];
        hitCars = new bool[4];
        hitCarsInOrder = new RaycastHit[4];
    }

    protected override IPickupAI GetAIBehaviour(){
        var ai = new PAIGun(this, true);
        // 0.5 matches the beam width of the default tolerance (2 × 0.25), and the length matches
        // railLength.
        ai.attackVolumeRadius = 0.5f;
        ai.attackVolumeLength = railLength;
        return ai;
    }
    
    /// <summary>
    /// Read again on every access, so it follows the owner's anchor as it moves.
    /// </summary>
    protected virtual Vector3 rayStart => owner.GetAnchorPoint(PickupAnchor.Center).position;
    protected virtual Vector3 rayEnd => rayStart + transform.forward * railLength;
    /// <summary>
    /// int.MaxValue means the number of cars hit per shot is not capped.
    /// </summary>
    protected virtual int MaxHits => int.MaxValue;
    
    protected override void OnUse(UseState state)
    {
        base.OnUse(state);
        FireRay();
    }

    protected GameObject FireRay()
    {
        int nHits = CastRay(GetRay());
        if(debug) Debug.Log ("Hit " + nHits + " objects");
        
        // Infinity stands for "no wall", so every car then passes the dSq <= minWallDistSq test.
        // Both locations default to rayEnd, so the line is drawn at full length when nothing is
        // hit.
        var minWallDistSq = Mathf.Infinity;
        var minCarDistSq = Mathf.Infinity;
        var closestWallLocation = rayEnd;
        var closestCarLocation = rayEnd;
        var nWallHits = 0;

        for(int i = 0; i < nHits; i++){
            // Anything not on a vehicle layer counts as a wall here, including projectiles. For
            // example, hits at 4 and 9 units leave minWallDistSq at 16.
            if(!HitIsVehicle(hitResults[i])){
                ++nWallHits;
                var diffV = hitResults[i].point - rayStart;
                var dSq = diffV.sqrMagnitude;
                if(dSq < minWallDistSq){
                    minWallDistSq = dSq;
                    closestWallLocation = hitResults[i].point;
                }
            }
        }

        latestCarsHit.Clear();
        // Clears the previous shot's cars, so slots left unfilled this time have a null collider.
        System.Array.Clear(hitCarsInOrder, 0, hitCarsInOrder.Length);
        var lastCarHit = 0;
        for(int i = 0; i < nHits; i++)
        {
            if(HitIsVehicle(hitResults[i])){
                var player = hitResults[i].collider.GetComponentInParent<PlayerObj>();
                // The owner's own car is skipped. A player already recorded is not queued again,
                // so a car hit on both its body and its wheels fills one slot.
                if(owner.player != player && !latestCarsHit.Contains(player))
                {
                    hitCarsInOrder[lastCarHit] = hitResults[i];
                    lastCarHit++;
                }
                if(debug) Debug.Log("HIT: " + i + " " + player.GetPlayerName());
                if(owner.player != player) latestCarsHit.AddIfNew(player);
                
                var diffV = hitResults[i].point - rayStart;
                var dSq = diffV.sqrMagnitude;
                // closestCarLocation only reaches SetLinePositions, which the base version
                // ignores.
                if(dSq < minCarDistSq){
                    minCarDistSq = dSq;
                    closestCarLocation = hitResults[i].point;
                }
            }else if(HitIsDestroyableByUs(hitResults[i])){
                var projectile = hitResults[i].collider.gameObject;
                var rocketController = projectile.GetComponent<RocketController>();

                if(rocketController){
                    rocketController.Explode();
                }else{
                    Destroy(hitResults[i].collider.gameObject);
                }
            }
        }

        if(hitCarsInOrder != null && hitCarsInOrder.Length > 0)
        {
            // SphereCastNonAlloc returns hits in no set order, so sort by distance before MaxHits
            // keeps the nearest. Only the filled slots are sorted; the unfilled ones stay behind
            // them, skipped by the null collider check.
            System.Array.Sort(hitCarsInOrder, 0, lastCarHit, Comparer<RaycastHit>.Create(CompareDistance));
        }

        if(hitCarsInOrder != null)
        {
            for(int i = 0; i < hitCarsInOrder.Length; i++)
            {
                // Because the filled slots come first after sorting, this cap keeps the nearest
                // cars.
                if(i >= MaxHits){
                    break;
                }

                if(hitCarsInOrder[i].collider == null){
                    continue;
                }

                var diffV = hitCarsInOrder[i].point - rayStart;
                var dSq = diffV.sqrMagnitude;
                // A car behind the nearest wall is shielded. For example, a wall at 5 units (25)
                // blocks a car at 6 units (36).
                if(dSq <= minWallDistSq)
                {
                    var player = hitCarsInOrder[i].collider.GetComponentInParent<PlayerObj>();
                    HitCar(player, hitCarsInOrder[i].point);
                }
            }

            // The trophy receives the distinct enemy players hit, clamped to MaxHits.
            owner.player.CheckAwardTrophy(Constants.Trophies.ThreeBirdsOneStone, Mathf.Clamp(latestCarsHit.Count, 0, MaxHits));
        }

        if(debug){
            Debug.Log("Walls: " + nWallHits + ", Cars: " + latestCarsHit.Count);
            Debug.DrawLine(rayStart, closestWallLocation);
        }

        var lr = CreateLineRenderer();
        SetLinePositions(lr, closestWallLocation, closestCarLocation);

        // With the spiral, the main line is moved to the wall point and hidden. A child spiral is
        // drawn in its local space from there back toward the start.
        if(hasSprial){
            lr.transform.position = closestWallLocation;
            lr.enabled = false;

            var spiralLR = CreateLineRenderer();
            spiralLR.transform.SetParent(lr.transform);
            spiralLR.transform.localPosition = Vector3.zero;
            spiralLR.transform.localScale = new Vector3(1,1,1);
            spiralLR.useWorldSpace = false;
            // Same Z as parent.
            spiralLR.transform.rotation = lr.transform.rotation;
            spiralLR.gameObject.name = "LaserRailOutline";

            // One loop per unit of beam length, rounded up: a 7.2 unit beam gives 8 loops.
            int loops = Mathf.CeilToInt(Vector3.Distance(rayStart, closestWallLocation));

            SetOutlineLinePositions(spiralLR, closestWallLocation, loops);

            // The coroutines run on GameController, so the fades do not depend on this pickup's
            // lifetime.
            GameController.instance.StartCoroutine(FadeLineOut(spiralLR));
        }
        GameController.instance.StartCoroutine(FadeLineOut(lr));

        // A shot always costs one use, whether or not anything was hit.
        DecrementUse();

        return lr.gameObject;
    }

    /// <summary>
    /// The base version draws a straight segment from rayStart to the wall hit (or to rayEnd); the
    /// car location is only there for overrides.
    /// </summary>
    protected virtual void SetLinePositions(LineRenderer lineRenderer, Vector3 closestWallLocation, Vector3 closestCarLocation){
        lineRenderer.SetPositions(new Vector3[]{rayStart, closestWallLocation});
    }

    /// <summary>
    /// Builds a helix with 6 points per loop at radius 0.2. Its z runs from the beam start (the
    /// pivot, in the renderer's local space) toward the local origin, which sits at the wall point.
    /// </summary>
    protected virtual void SetOutlineLinePositions(LineRenderer lineRenderer, Vector3 closestWallLocation, int numberOfLoops = 1)
    {
        var startRadius = 0.2f;
        var SegmentsPerLoop = 6;
        var maxPossiblePositionCount = SegmentsPerLoop * numberOfLoops;
        Vector3[] outlinePoints = new Vector3[maxPossiblePositionCount];
        Vector3 pivot = lineRenderer.transform.InverseTransformPoint(rayStart);
        var maxPossibleSafeLoop = 500;
        for (int j = 0; j < numberOfLoops; j++)
        {
            // Filling stops once j×6 exceeds 500, so at most loops 0–83 are filled. Any later
            // points keep their default zero value, even though positionCount still covers them.
            if (j * SegmentsPerLoop > maxPossibleSafeLoop) break;

            for (int i = 0; i < SegmentsPerLoop; i++)
            {
                var positionIndex = j * SegmentsPerLoop + i;
                // t is index / total, so the last point stops just short of the origin. For
                // example, with 2 loops, index 6 of 12 is halfway.
                var zo = Vector3.Lerp(pivot, Vector3.zero, (float)positionIndex / (SegmentsPerLoop * numberOfLoops));
                // 360 / 6 is integer division, giving 60° steps; x and y trace the circle while z
                // comes only from the lerp.
                var oo = Mathf.Sin(Mathf.Deg2Rad * (360 / SegmentsPerLoop * i)) * startRadius;
                var yo = Mathf.Cos(Mathf.Deg2Rad * (360 / SegmentsPerLoop * i)) * startRadius;
                outlinePoints[positionIndex] = new Vector3(oo, yo, zo.z);
            }
        }
        // positionCount is set first so that SetPositions fills every point of the array.
        lineRenderer.positionCount = SegmentsPerLoop * numberOfLoops;
        lineRenderer.SetPositions(outlinePoints);
    }

    int CompareDistance(RaycastHit a, RaycastHit b){
        // Sorts by cast distance, nearest first.
        return a.distance.CompareTo(b.distance);
    }

    bool HitIsVehicle(RaycastHit hit){
        return hit.collider.gameObject.layer == (int)Constants.PhysicsLayers.VehicleBody
            || hit.collider.gameObject.layer == (int)Constants.PhysicsLayers.VehicleWheels;
    }

    bool HitIsDestroyableByUs(RaycastHit hit){
        return hit.collider.gameObject.layer == (int)Constants.PhysicsLayers.Projectile;
    }

    void HitCar(PlayerObj player, Vector3 hitPoint)
    {
        // The owner is also filtered out when the car list is built; this check guards any other
        // route into HitCar.
        if(player == owner.player) return;

        if(hitCars[player.playerNumber]) return;
        hitCars[player.playerNumber] = true;

        // The explosion is credited to the owner as Bullet damage at the exact hit point, then
        // handed to the HandleExplosion hook.
        Explosion explosion = ExplosionUtil.Explode(
            hitPoint,
            explosionOptions,
            null,
            null,
            owner.player,
            DamageSource.Bullet
        );
        HandleExplosion(explosion);
    }

    protected virtual void HandleExplosion(Explosion explosion){

    }
    
    private LineRenderer CreateLineRenderer(){
        // The line is spawned under this transform and then detached while keeping its world pose,
        // so later pickup movement does not drag it.
        var go = Instantiate(railPrefab, transform);
        var lr = go.GetComponent<LineRenderer>();
        lr.transform.SetParent(null, true);
        return lr;
    }

    private Ray GetRay(){
        // Unity normalizes a Ray's direction, so the cast length is always railLength, whatever
        // distance rayEnd lies at.
        return new Ray(rayStart, rayEnd - rayStart);
    }

    private int CastRay(Ray ray)
    {
        if(debug) Debug.DrawRay(ray.origin, ray.direction * railLength, Color.magenta, 10);
        // Returns how many entries of hitResults were filled this cast.
        return Physics.SphereCastNonAlloc(ray, tolerance, hitResults, railLength, hitMask);
    }

    private IEnumerator FadeLineOut(LineRenderer lineRenderer)
    {
        // Alpha drops 3 per second from 1, so the fade lasts about a third of a second: at 60 fps
        // that is 0.05 per frame, or about 20 frames. The object is destroyed once alpha reaches 0
        // or below.
        var cur = 1f;
        while(cur > 0f)
        {
            cur -= Time.deltaTime * 3;
            var startColor = lineRenderer.startColor;
            startColor.a = cur;
            lineRenderer.startColor = startColor;

            var endColor = lineRenderer.endColor;
            endColor.a = cur;
            lineRenderer.endColor = endColor;
            yield return new WaitForEndOfFrame();
        }

        Destroy(lineRenderer.gameObject);
    }
}
