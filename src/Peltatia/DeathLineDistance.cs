/*
 * Turns the death line on or off and sets its follow distance from the selected world modifier at
 * the start of each round. The modifier row is created in Start and read on every round start.
 */
using UnityEngine;

namespace Peltatia
{
    public class DeathLineDistance : IListenToMainGameEvents
    {
        private TypedGameModifierRow<WorldModifierDeathLine> deathLineDistanceRow;

        public void Start()
        {
            deathLineDistanceRow = new TypedGameModifierRow<WorldModifierDeathLine>(0);
        }

        public override void OnRoundStart()
        {
            base.OnRoundStart();
            var offset = deathLineDistanceRow.selected.followDistance;

            //If it is 0, then the rail following is disabled.    
            bool isDisabled = offset == 0f;
            // Every child is switched off when the distance is 0 and switched on otherwise.
            foreach (Transform child in transform)
                child.gameObject.SetActive(!isDisabled);

            // The offset is passed to the chasing wall controller even when it is 0.
            GetComponent<RailFollowingChasingWall>().followOffsetT = offset;
        }
    }
}
