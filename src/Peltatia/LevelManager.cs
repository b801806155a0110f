/*
 * Acts as the per-scene hub for track data: which rails, collider and chasing wall the level uses,
 * plus the pickup points and groups that register with it. On round start every pickup group picks
 * its next pickup, and on round end every registered pickup point is switched back on. The
 * random-location helpers choose a point on the arena collider or along the track rail. Each
 * choice is then passed through SnapToGround, which raycasts down onto the ground-plane layer. If
 * no GameController exists when the scene wakes, it loads the main gameplay scene instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Peltatia
{
    public class LevelManager : GameEventSingleton<LevelManager>
    {
        private const int MAINGAMEPLAY_INDEX = 3;

    //SERIALIZED
    [Tooltip("Prefab of the camera")]
        public GameObject cameraPrefab;


        [Tooltip("The rail the track uses")]
        public Rail trackRail;

        [Tooltip("The rail the AI uses.")]
        [SerializeField]
        private Rail _aiRail;
        /// <summary>
        /// The rail AI will use
        /// </summary>
        public Rail aiRail
        {
            get
            {
                // When no AI rail is set, the AI uses the track rail.
                if (_aiRail) return _aiRail;
                return trackRail;
            }
            set
            {
                _aiRail = value;
            }
        }


        [Tooltip("The current chasing wall in the scene")]
        public Transform chasingWall;

        [Tooltip("The controller of the chasing wall. Automatically fetched if Chasing Wall is set.")]
        public RailFollowingChasingWall chasingWallController;

        [Tooltip("The collider of the track.")]
        public Collider trackCollider;

        [Tooltip("Is this track an arena?")]
        public bool isArena = false;

        [Tooltip("The controller for the arena")]
        public ArenaController arenaController;

        [Tooltip("Padding from the edges for the random location generators.")]
        public float trackPadding = 1.5f;



        /// <summary>List of all the pickup points in the world</summary>
        private List<PickupPoint> _pickups = new List<PickupPoint>();

        /// <summary>List of all the pickup groups in the scene</summary>
        private List<PickupGroup> _pickupGroups = new List<PickupGroup>();


        private void Awake()
        {
            Debug.Log("Level Manager loaded!", LevelManager.instance);

            // The early return leaves chasingWallController unfetched, because this scene is being
            // replaced.
            if (GameController.instance == null)
            {
                Debug.LogError("No GameController found! Loading MainGameplay to initialize the game properly.");
                SceneManager.LoadScene(MAINGAMEPLAY_INDEX, LoadSceneMode.Single);
                return;
            }

            if (chasingWall)
                chasingWallController = chasingWall.GetComponent<RailFollowingChasingWall>();
        }

        public override void OnRoundStart()
        {

            // Reset all group points
            for (int i = 0; i < _pickupGroups.Count; ++i)
            {
                // The next pickup is selected before the group applies it to its points.
                _pickupGroups[i].SelectNextGroupPickup();
                _pickupGroups[i].SetAllPointsToGroupPickupIfNecessary(true);
            }
        }
        public override void OnRoundEnd()
        {
            base.OnRoundEnd();
            // Every registered point is switched back on, including any that were deactivated
            // during the round.
            for (int i = 0; i < _pickups.Count; ++i)
                _pickups[i].gameObject.SetActive(true);

        }

        /// <summary>Registers a random pickup point</summary>
        public void RegisterPickupPoint(PickupPoint point)  { _pickups.Add(point);  }
        /// <summary>Removes a random pickup point</summary>
        public void RemovePickupPoint(PickupPoint point)    { _pickups.Remove(point); }
        /// <summary>Gets all available pickup points</summary>
        public List<PickupPoint> GetPickupPoints() { return _pickups; }


        /// <summary>Registers a pickup group</summary>
        public void RegisterPickupPointGroup(PickupGroup group) { _pickupGroups.Add(group); }
        /// <summary>Removes a pickup group</summary>
        public void RemovePickupPointGroup(PickupGroup group) { _pickupGroups.Remove(group); }


        /// <summary>
        /// Finds a random location on the track
        /// </summary>
        public PositionRotation FindRandomLocation(float offset = 0f)
        {
            // Arenas take a random point inside the track collider's bounds, while tracks take a
            // random node along the rail.
            if (isArena)
                return FindRandomArenaLocation(offset);
            else
                return FindRandomTrackLocation(offset);
        }

        public Vector3 FindRandomLocationNearCar(PlayerObj player, int offset = 0, float randomRadiusTrackPercent = 1f)
        {
            // In an arena the player is ignored, and a random arena location is returned instead.
            if (isArena)
            {
                var tempLoc = FindRandomArenaLocation();
                return tempLoc.position;
            }

            var railIndex = player.GetClosestTrackRailIndex();
            // Starting from the track centre nearest the player, shifted by offset and snapped to
            // ground, a random horizontal offset is added. Because y is zeroed, it stays within 10
            // × randomRadiusTrackPercent of that point, so the default of 1 gives at most 10
            // units.
            var trackCenter = player.GetClosestTrackCentreAndDirection(true, offset);
            trackCenter = SnapToGround(trackCenter);
            var randomCirclePos = Random.insideUnitSphere * randomRadiusTrackPercent * 10;
            randomCirclePos.y = 0;
            return trackCenter.position + randomCirclePos;
            

        }

        private Collider FindRandomTrackCollider()
        {
            if (!trackCollider)
            {
                Debug.LogError("Cannot find a random location as there is no collider!");
                return null;
            }
            return trackCollider;
        }




        /// <summary>
        /// Tries up to 500 times. Each try picks x and z inside the collider bounds, inset by
        /// trackPadding on every side: bounds from -20 to 20 with padding 1.5 give a range of -18.5
        /// to 18.5. The point is pulled onto the collider from just above its top and then snapped
        /// to ground from 100 units higher. If every attempt fails, an error is logged and the last
        /// sample is returned.
        /// </summary>
        private PositionRotation FindRandomArenaLocation(float offset = 0f)
        {
            //Get our track
            Collider col = FindRandomTrackCollider();

            Vector3 pos = Vector3.zero;
            Vector3 dir = Vector3.forward;
            int attempts = 0;

            // Try find a place that is on the ground
            int attemptMax = 500;
            while (attempts++ < attemptMax)
            {
                //Get bounds
                Bounds bounds = col.bounds;

                //Generate rough point
                float x = Random.Range(bounds.min.x + trackPadding, bounds.max.x - trackPadding);
                float z = Random.Range(bounds.min.z + trackPadding, bounds.max.z - trackPadding);
                pos = col.ClosestPoint(new Vector3(x, bounds.max.y + trackPadding, z));

                // The rotation faces the centre of the bounds from the sampled point.
                dir = (bounds.center - pos).normalized;

                //Cast to the ground
                if (SnapToGround(pos + Vector3.up * 100, out pos, offset))
                    break;
            }

            //Look towards the middle
            if (attempts >= attemptMax)
                Debug.LogError("Failed to find a suitable location in " + attempts + " attempts!");

            return new PositionRotation(pos, Quaternion.LookRotation(dir));

        }

        private PositionRotation FindRandomTrackLocation(float offset = 0f)
        {

            //Get a random index along our rail
            var rand = Random.Range(0, trackRail.totalNodes - 1);
            // The rail node index comes from Random.Range with integer bounds, and Random.value
            // gives the sideways position across the track width.
            PositionRotation pos = TrackGenerator.instance.GetPositionAndDirectionAtIndexWithWidthOffset(rand, Random.value);
            return SnapToGround(pos, offset);

        }

        /// <summary>
        /// Only the position is replaced; the rotation is kept. If no ground is found, the input is
        /// returned unchanged and a warning is logged.
        /// </summary>
        public PositionRotation SnapToGround(PositionRotation pos, float offset = 0f)
        {
            if (!SnapToGround(pos.position, out Vector3 snapped, offset))
            {
                Debug.LogWarning("failed to find ground at location " + snapped + "!");
                return pos;
            }

            pos.position = snapped;
            return pos;
        }


        public bool SnapToGround(Vector3 position, out Vector3 result, float offset = 0f)
        {

            // The ray starts one unit above the point, so a point lying exactly on the ground
            // still hits it.
            Ray ray = new Ray
            {
                origin = position + Vector3.up,
                direction = Vector3.down
            };

            RaycastHit hit;
            // A hit only counts if it is on the GroundPlane layer and not tagged "No Spawning". On
            // success the result is lifted by offset along world up; on failure it is the input
            // position.
            if (Physics.Raycast(ray, out hit, 100000f) && hit.collider.gameObject.layer == (int)Constants.PhysicsLayers.GroundPlane && !hit.collider.CompareTag("No Spawning"))
            {
                result = hit.point + (Vector3.up * offset);
                return true;
            }
            result = position;
            return false;
        }

        /// <summary>
        /// The outer box is the full collider bounds; the inner box and its translucent fill are
        /// the padded area that the arena sampling draws x and z from.
        /// </summary>
        void OnDrawGizmos()
        {
            if (trackCollider)
            {
                Vector3 size = trackCollider.bounds.size;
                size.x -= (trackPadding * 2f);
                size.z -= (trackPadding * 2f);

                Gizmos.color = new Color(0f, 0f, 1f, 1f);
                Gizmos.DrawWireCube(trackCollider.bounds.center, trackCollider.bounds.size);
                Gizmos.DrawWireCube(trackCollider.bounds.center, size);

                Gizmos.color = new Color(0f, 0f, 1f, 0.25f);
                Gizmos.DrawCube(trackCollider.bounds.center, size);
            }
        }

    }
}
