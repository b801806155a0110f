/*
 * Decides which pickup a player receives, based on the current pickup mode and the per-player
 * settings held in each PickupRarity entry. GetPickup returns null when the mode is None and
 * returns the caller's item when the mode is Fixed. Otherwise it fills a weighted random picker
 * and rolls it with Random.value. GetFavouritePickupFor tries the player's favourite-powerup
 * modifier first and only falls back to GetPickup when no favourite is set.
 */
using Peltatia.Collections;
using UnityEngine;

namespace Peltatia
{
    public class PickupManager : UnitySingletonPersistent<PickupManager>
    {

        public PickupMode pickupMode;
        /// <summary>Should the pickups group around the same type so there are clusters of type?</summary>
        public bool groupedPickups;
        public Texture missingTexture;
        public Texture randomTexture;
        public Color randomColor;
        public GameObject obtainedFX;

        public PickupRarity[] pickups = new PickupRarity[0];

        /// <summary>
        /// False when the mode is None or every entry is set to off for player 0; otherwise true as
        /// soon as one entry reports it is available.
        /// </summary>
        public bool HasPickupsAvailable()
        {
            if (pickupMode == PickupMode.None) return false;
            if (AllPickupsSetToOff()) return false;

            for (int i = 0; i < pickups.Length; ++i)
                if (pickups[i].IsAvailable())
                    return true;

            return false;
        }
        /// <summary>
        /// Only the first entry holding this pickup is checked.
        /// </summary>
        public bool StillAvailable(IPickup pickup)
        {
            if (pickups == null) return false;
            for (int i = 0; i < pickups.Length; ++i)
                if (pickups[i].pickup == pickup)
                    return pickups[i].IsAvailable();

            return false;
        }

        public IPickup GetPickup(VehicleController vehicle, IPickup fixedItem = null)
        {
            return GetPickup(vehicle.player.playerNumber, fixedItem);
        }
        public IPickup GetPickup(int playerNumber, IPickup fixedItem = null)
        {
            if (pickupMode == PickupMode.None) return null;
            if (pickupMode == PickupMode.Fixed) return fixedItem;

            //Setup a Random Element picker
            RistPickup picker = new RistPickup();

            // Count our exclusive options
            int exclusiveCount = 0;
            for (int i = 0; i < pickups.Length; ++i)
            {
                var p = pickups[i];
                // Entries set to "only" for this player take over the whole draw.
                var exlusive = p.IsSetToOnly(playerNumber);
                if (exlusive) exclusiveCount++;
            }


            // We have exlcusive pickups, so add those 
            if (exclusiveCount > 0)
            {
                for (int i = 0; i < pickups.Length; ++i)
                {
                    var p = pickups[i];
                    // Exclusive entries share the odds equally, so two exclusive pickups get 0.5
                    // each and their likelihood settings are ignored.
                    var probability = 1f / exclusiveCount;
                    if (p.IsSetToOnly(playerNumber))
                        picker.Add(p.pickup, probability);
                }
            }
            else
            {

                //Add all the options to the Random Element
                for (int i = 0; i < pickups.Length; ++i)
                {
                    var p = pickups[i];
                    // Without exclusives, each entry is weighted by its likelihood for this
                    // player.
                    picker.Add(p.pickup, p.GetLikelihood(playerNumber));

                }
            }

            IPickup item;
            // Returns null when the picker fails to choose an item.
            if (picker.Randomise(Random.value, out item))
                return item;
            return null;
        }

        public bool AllPickupsSetToOff()
        {
            // Only player 0's settings are checked. An empty pickups array counts as all off,
            // since 0 equals 0.
            int playerNumber = 0;

            int count = 0;
            for (int i = 0; i < pickups.Length; ++i)
            {
                var p = pickups[i];
                var setToOff = p.IsSetToOff(playerNumber);
                if (setToOff) count++;
            }

            return count == pickups.Length;
        }

        public IPickup GetFavouritePickupFor(PlayerObj player)
        {

            TypedGameModifierRow<PlayerModifierFavouritePowerup> powerupSelector = new TypedGameModifierRow<PlayerModifierFavouritePowerup>(0);
            // Reads the favourite set for this specific player, which may be null.
            IPickup fav = powerupSelector.GetSelectedForPlayer(player.playerNumber).powerup;

            // Grab 'fav' as our pick (it can be null if there is none)
            if (fav == null)
            {
                int attempt = 0;
                // Rolls at most 20 times while the result is a PickupFavourite.
                do
                {
                    fav = GetPickup(player.vehicleController);
                    attempt++;
                } while (fav is PickupFavourite && attempt < 20);

                // If all 20 rolls gave PickupFavourite, an entry is picked uniformly from the
                // whole array instead.
                if (fav is PickupFavourite)
                    fav = pickups[Random.Range(0, pickups.Length)].pickup;

            }
            return fav;
        }


    }
}
