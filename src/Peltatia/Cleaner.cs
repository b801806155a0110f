using UnityEngine;

using System.Collections.Generic;

namespace Peltatia
{
    /// <summary>
    /// Tracks spawned objects in two sets. Round objects are destroyed at every round start, and
    /// match objects only when the match ends. Both are HashSets, so registering the same object
    /// twice adds it once.
    /// </summary>
    public class Cleaner : GameEventSingleton<Cleaner>
    {

		/// <summary>
		/// Constant value of how large the spherecast buffer is. 
		/// If the result returns this number, its assumed that we haven't found everything in the area and the allocating version is called.
		/// </summary>
		private const int SPHERECAST_BUFFER_SIZE = 150;
		/// <summary>
		/// These rows are built in Start and stay null before that, which is why cleanEffect and
		/// objectLifetime fall back to Vanish and 5 seconds.
		/// </summary>
		private TypedGameModifierRow<WorldModifierTrackClearMode> clearModeRow;
        private TypedGameModifierRow<WorldModifierTrackClearDelay> clearDelayRow;
        private TypedGameModifierRow<WorldModifierTrackClearEffect> clearEffectRow;


		/// <summary>
		/// The effect to play when destroying things
		/// </summary>
		public CleanEffect cleanEffect => clearEffectRow == null || clearEffectRow.selected == null ? CleanEffect.Vanish : clearEffectRow.selected.effect;

		/// <summary>
		/// The time for objects to decay for
		/// </summary>
		public float objectLifetime => clearDelayRow == null || clearDelayRow.selected == null ? 5f : clearDelayRow.selected.delay;

		/// <summary>
		/// The animation curve to play when a CleanEffect is set to Shrink
		/// </summary>
		public AnimationCurve effectShrink = AnimationCurve.EaseInOut(0, 0, 1, 1);

        /// <summary>
        /// The explosion option to play when a CleanEffect is set to Explosion
        /// </summary>
        public ExplosionOption effectExplosion = new ExplosionOption(10f, 15f, 1500f);


        ///<summary>Enables the use of a non-allocating spherecast for the clear radius. It will cast into a buffer of a fixed size. If the results equals the buffer size, its assumed that more items that whats available to the buffer exist, so a allocating version will be called instead.</summary>
        [Tooltip("Enables the use of a non-allocating spherecast for the clear radius. It will cast into a buffer of a fixed size. If the results equals the buffer size, its assumed that more items that whats available to the buffer exist, so a allocating version will be called instead.")]
        public bool useNonAllocatingSpherecast = true;
		// Use a standard array rather than a collection so we dont cause additional allocations making this method slow.
		private RaycastHit[] _spherecastResults = new RaycastHit[SPHERECAST_BUFFER_SIZE];

		/// <summary>List of all objects that have registered themselves to be cleaned</summary>
		[Tooltip("List of all objects that have registered themselves to be cleaned")]
		[SerializeField]
        private HashSet<GameObject> _roundCleanList = new HashSet<GameObject>();

        /// <summary>List of all objects that have registered themselves to be ALWAYS cleaned at the start of a new round.</summary>
        [Tooltip("List of all objects that have registered themselves to be ALWAYS cleaned at the start of a new round.")]
        [SerializeField]
        private HashSet<GameObject> _matchCleanList = new HashSet<GameObject>();

		// Use this for initialization
		void Start()
        {
            // clearModeRow.selected decides which set the one-argument Register uses.
            clearModeRow    = new TypedGameModifierRow<WorldModifierTrackClearMode>     ( 0 );
            clearDelayRow   = new TypedGameModifierRow<WorldModifierTrackClearDelay>    ( 0 );
            clearEffectRow  = new TypedGameModifierRow<WorldModifierTrackClearEffect>   ( 0 );
        }

        #region Events Triggers
        public override void OnRoundStart()
        {
            // A round start clears only the round set, so match objects survive between rounds.
            Cleanup(false);
        }
        public override void OnMatchEnd()
        {
            // The match end clears both sets.
            Cleanup(true);
        }
        #endregion

        /// <summary>
        /// Cleans the track of all dynamic entities
        /// </summary>
		public void Cleanup(bool cleanAllObjects)
        {

            // first, cleanup the match items
            if (cleanAllObjects)
            {
                // Destroy never modifies the set, so the set does not change while it is being
                // iterated. Clear afterwards drops the references.
                foreach (var go in _matchCleanList)
                {
                    // Objects destroyed elsewhere stay in the set and compare equal to null under
                    // Unity's equality, so they are skipped.
                    if (go == null) continue;
                    Destroy(go);
                }
                _matchCleanList.Clear();
            }

            // Second, cleanup the round ones
            foreach (var go in _roundCleanList)
            {
                if (go == null) continue;
                Destroy(go);
            }
            // The set is cleared even when every entry was already null, so stale references never
            // carry into the next round.
            _roundCleanList.Clear();


            // Finally clear the trails
            foreach (var player in GameController.instance.playersEnabled)
            {
                // Only the current body's trails are cleared, and either side may be absent.
                if (player.vehicleBodies.current.renderers.leftTrail != null)
                    player.vehicleBodies.current.renderers.leftTrail.Clear();

                if (player.vehicleBodies.current.renderers.rightTrail != null)
                    player.vehicleBodies.current.renderers.rightTrail.Clear();
            }

            // Skidmarks are cleared on every call, whatever cleanAllObjects is.
            SkidmarkCleaner.Clean();
        }


        /// <summary>
        /// Cleans just the objects within a radius
        /// </summary>
        /// <param name="position">Position of the Raycast</param>
        /// <param name="radius">Radius of the sphere</param>
        public void CleanRadiusRaycast (Vector3 position, float radius, int layerMask = Physics.AllLayers)
        {
            if(useNonAllocatingSpherecast)
            {
                CleanRadiusRaycastNonAlloc(position, radius, layerMask);
            }
            else
            {
                // With a distance of 0 the cast covers only the sphere at position. Hits are taken
                // from the Clean component, not from the registered sets.
                RaycastHit[] hits = Physics.SphereCastAll(position, radius, Vector3.up, 0f, layerMask);
                foreach (var hit in hits)
                {
                    var clean = hit.collider.GetComponent<Clean>();
                    if (clean)
                        Destroy(clean.gameObject);
                }
            }
        }

		private void CleanRadiusRaycastNonAlloc(Vector3 position, float radius, int layerMask)
		{
			// Hits beyond the 150-slot buffer are dropped, so the returned count is at most 150.
			int colliderCount = Physics.SphereCastNonAlloc(position, radius, Vector3.up, _spherecastResults, 0f, layerMask);
            // This starts at the hit count and drops by one for each hit carrying Clean, so it
            // ends as the number of hits without one.
            int missedCount = colliderCount;

            // Loop over all the hits
			for (int i = 0; i < colliderCount; ++i)
            {
                // Check if we hit a cleanable object
                var clean = _spherecastResults[i].collider.GetComponent<Clean>();
                if (clean != null)
                {
                    // Decrement the number of missed, then destroy it.
                    --missedCount;
                    Destroy(clean.gameObject);
                }
            }

            // If we couldnt hit everything due to a lack of space. Alloc instead.
            if (colliderCount == SPHERECAST_BUFFER_SIZE)
            {
                Debug.LogError("Cleanup spherecast completed exactly " + SPHERECAST_BUFFER_SIZE + " elements, so another round of clearing will be done to make sure everything was cleaned");
                // This repeats the cast with no buffer limit, returning every collider in the
                // sphere.
                RaycastHit[] hits = Physics.SphereCastAll(position, radius, Vector3.up, 0f, layerMask);
                foreach (var hit in hits)
                {
                    var hitClean = hit.collider.GetComponent<Clean>();
                    if (hitClean)
                        Destroy(hitClean.gameObject);
                }
            }
		}

        /// <summary>
        /// Cleans objects within a certain radius.
        /// </summary>
        /// <param name="position">Position of the clean</param>
        /// <param name="radius">Radius of the sphere</param>
        public void CleanRadius (Vector3 position, float radius)
        {
            // test for distance
            float dist = 0;
            // Squared distances avoid a square root. For a radius of 3 the limit is 9, so an
            // object 2 away (4 squared) is destroyed.
            float rad = radius * radius;

            // clean from the permanentclean
            foreach (var go in _matchCleanList)
            {

                // Destroyed objects are skipped here and stay registered until the next Cleanup
                // clears the set.
                if (go == null)
                    continue;

                dist = (position - go.transform.position).sqrMagnitude;
                // The comparison is inclusive, so an object exactly on the radius is destroyed.
                if (dist <= rad)
                    Destroy(go);
            }

            // clean from the round list
            foreach (var go in _roundCleanList)
            {
                // We can encounter null cases if he objects are destroyed outside of our perview,
                // So we skip them during this stage rather than doing a proper removal in one of our event functions
                if (go == null)
                    continue;

                dist = (position - go.transform.position).sqrMagnitude;
                if (dist <= rad)
                    Destroy(go);
            }
        }

        /// <summary>
        /// Registers an object to be cleaned when the round starts
        /// </summary>
        public bool Register(GameObject go)
        {
            // The set comes from the selected clear mode. This returns false when the object is
            // already in that set.
            return Register(go, clearModeRow.selected.clearAfterRound);
        }
        /// <summary>
        /// Registers an object to be cleaned
        /// </summary>
        public bool Register(GameObject go, bool cleanupAfterRound)
        {
            if (cleanupAfterRound)
                return _roundCleanList.Add(go);
            else
                return _matchCleanList.Add(go);
        }

        /// <summary>
        /// Unregisters the object from the list
        /// </summary>
        public bool Unregister(GameObject go)
        {
            // add to the right list
            if (clearModeRow != null && clearModeRow.selected != null && clearModeRow.selected.clearAfterRound)
            {
                // We want to clean for every round, so we need to first remove form the round
                if (_roundCleanList.Remove(go))
                    return true;

                // It wasnt in the round, so perhaps its in the match. Remove from it instead
                return _matchCleanList.Remove(go);
            }
            else
            {
                // We didnt find it in the match clean, so it must be in the round list
                if (_matchCleanList.Remove(go))
                    return true;

                // We were unable to find it in the match list, so maybe its in the round list
                return _roundCleanList.Remove(go);
            }
        }
    }
}
