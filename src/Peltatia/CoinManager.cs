/*
 * Keeps a pool of spawned coins sized to a requested count and works out how many points each
 * collection is worth. SetCoinCount trims or grows the pool and can then hand every coin to
 * ResetCoins, which resets it with ReuseCount and moves it to a random track location from
 * LevelManager. Coins report their own destruction through OnCoinDestroy, so coinsRemaining falls
 * as they go. GetPoints combines the shared coin-points modifier with a per-position weight from
 * scoringSpread.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Peltatia
{
    public class CoinManager : UnitySingletonPersistent<CoinManager>
    {

        [SerializeField, Readonly(false, false)]
        private int _initialCount;
        /// <summary>
        /// This is the live size of the coin list, so it drops each time OnCoinDestroy removes an
        /// entry.
        /// </summary>
        public int coinsRemaining
        {
            get
            {
                return _coins.Count;
            }
        }
        public int initialCoins
        {
            get
            {
                return _initialCount;
            }
        }

        public int ReuseCount;
        public CollectionMode collectMode = CollectionMode.FirstPersonCollected;
        public float[] scoringSpread;

        [SerializeField]
        private List<Coin> _coins = new List<Coin>();
        public TypedGameModifierRow<PlayerModifierCoinPoints> coinPointsRow;
        public GameObject coin;

        public enum CollectionMode
        {
            /// <summary>
            /// First person to collect will get the coin
            /// </summary>
            FirstPersonCollected,
            /// <summary>
            /// First person to collect will get the coin first, with the rest of the field collecting it after.
            /// </summary>
            EveryoneCollected
        }


        public void Start()
        {
            coinPointsRow = new TypedGameModifierRow<PlayerModifierCoinPoints>(0);
        }

        public void OnCoinDestroy(Coin coin)
        {
            _coins.Remove(coin);
        }

        /// <summary>
        /// The order is an index into scoringSpread, scaled by the selected coin-points amount; for
        /// example, an amount of 10 and a spread of [1, 0.5] gives order 1 five points. Any index
        /// outside the array logs an error and scores 0.
        /// </summary>
        public float GetPoints(int order)
        {
            if (order >= scoringSpread.Length || order < 0)
            {
                Debug.LogError("Attempted to access an invalid order number on coin spread.");
                return 0;
            }

            return coinPointsRow.selected.amount * scoringSpread[order];
        }

        /// <summary>
        /// Surplus coins are taken from the front of the list and destroyed; missing ones are
        /// created. With reset set, new coins are parked at (-1000, -1000, -1000) and then
        /// ResetCoins moves every coin. Without it, only the new coins get random positions and the
        /// existing ones stay where they are.
        /// </summary>
        public void SetCoinCount(int count, bool reset = true)
        {
            _initialCount = count;
            _coins.Remove(null);

            while (_coins.Count > count)
            {
                if (_coins[0] != null)
                    Destroy(_coins[0].gameObject);
                _coins.RemoveAt(0);
            }

            while (_coins.Count < count)
                _coins.Add(CreateCoin(reset ? Vector3.one * -1000 : GetRandomPosition()));

            if (reset)
                ResetCoins();
        }
        /// <summary>
        /// Each coin is reset with ReuseCount and moved to its own random location.
        /// </summary>
        public void ResetCoins()
        {
            for (int i = 0; i < _coins.Count; ++i)
            {
                _coins[i].ResetCoin(ReuseCount);
                _coins[i].transform.position = GetRandomPosition();
            }
        }

        private Coin CreateCoin(Vector3 position)
        {
            var go = GameObject.Instantiate(coin);
            go.transform.position = position;

            var coinComponent = go.GetComponent<Coin>();
            coinComponent.ResetCoin(ReuseCount);

            return coinComponent;
        }

        /// <summary>
        /// Takes only the position of LevelManager's random location with zero offset and drops the
        /// rotation.
        /// </summary>
        public Vector3 GetRandomPosition()
        {
            return LevelManager.instance.FindRandomLocation(0).position;
        }


    }
}
