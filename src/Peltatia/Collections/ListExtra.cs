using System.Collections;
using System.Collections.Generic;

namespace Peltatia.Collections
{
    /// <summary>
    /// Randomiser Ist Pickup;
    /// </summary>
    public class RistPickup : IEnumerable<PickupWeightPair>
    {
        /// <summary>
        /// Weighted list of pickups for random selection; _weight caches the sum of all weights,
        /// and Add and Clear keep it in step.
        /// </summary>
        private List<PickupWeightPair> _list;
        public int Count => _list.Count;
        private float _weight;
        public float Weight => _weight;

        public RistPickup()
        {
            _list = new List<PickupWeightPair>();
        }

        public RistPickup(int capacity)
        {
            _list = new List<PickupWeightPair>(capacity);
        }

        /// <summary>
        /// Uses the given list itself, not a copy, and leaves _weight at 0, so call
        /// RecalculateWeights before Randomise.
        /// </summary>
        public RistPickup(List<PickupWeightPair> vwp){
            this._list = vwp;
        }

        public void Clear()
        {
            _list.Clear();
            _weight = 0;
        }

        public void Add(IPickup item, float weight)
            => Add(new PickupWeightPair { Value = item, Weight = weight });

        public void Add(PickupWeightPair pair)
        {
            _list.Add(pair);
            _weight += pair.Weight;
        }

        /// <summary>
        /// Expects random in 0–1. It scales random by the total weight and subtracts each weight in
        /// turn until the result drops below zero. With weights 1 and 3 and random 0.5, select 2
        /// becomes 1 and then -2, so the second pair wins. If random is 1 or more, nothing wins and
        /// the method returns false.
        /// </summary>
        public bool Randomise(float random, out PickupWeightPair result)
        {
            float select = random * Weight;
            
            for (int i = 0; i < _list.Count; i++)
            {
                select -= _list[i].Weight;
                if (select < 0){
                    result = _list[i];
                    return true;
                } 
            }

            result = default(PickupWeightPair);
            return false;
        }

        public bool Randomise(float random, out IPickup item)
        {
            if (!Randomise(random, out PickupWeightPair pair)){
                item = null;
                return false;
            }
            item = pair.Value;
            return true;
        }

        /// <summary>
        /// Needed after changing weights through the shared list or an edited pair, since only Add
        /// and Clear update the total.
        /// </summary>
        public void RecalculateWeights()
        {
            _weight = 0;
            for (int i = 0; i < _list.Count; i++)
                _weight += _list[i].Weight;
        }
        
        public IEnumerator<PickupWeightPair> GetEnumerator() => (IEnumerator<PickupWeightPair>)_list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct PickupWeightPair
    {
        public IPickup Value { get; set; }
        public float Weight { get; set; }
    }
}
