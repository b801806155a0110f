/*
 * Links a set of pickup points so they can share one pickup. At start it registers with the level
 * manager, or destroys itself when no PickupManager exists. The group's selected pickup comes from
 * the manager, and each point's SelectNextPickup copies it when grouped mode is on or when it is
 * forced. Collection can reroll that choice or push the collected pickup to all points, and an
 * optional coroutine rerolls it every changeInterval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupGroup : MonoBehaviour
{
    [NonSerialized] public IPickup pickupSelectedForThisGroup;
    [NonSerialized] public List<PickupPoint> pickupPoints = new List<PickupPoint>();

    bool allPickupsGetChangedToWhatWasJustSelected;
    bool selectNewGroupOnCollection;
    bool changeAllPickupsOnInterval;
    float changeInterval = 0.3f;

    private void Start()
    {
        if (!UnitySingleton<PickupManager>.exists)
        {
            Debug.LogError("Could not find the pickup master!");
            Destroy(gameObject);
        }
        else
        {
            var main = GameEventSingleton<LevelManager>.instance;
            main.RegisterPickupPointGroup(this);
        }

        if (changeAllPickupsOnInterval)
        {
            StartCoroutine(ChangeRoutine());
        }
    }

    public void SelectNextGroupPickup()
    {
        pickupSelectedForThisGroup = PickupManager.instance.GetPickup(0, null);
    }

    public void SetAllPointsToGroupPickupIfNecessary(bool mustBeInGroupedMode = true)
    {
        var pickupsMaster = UnitySingleton<PickupManager>.instance;
        if (pickupsMaster.groupedPickups || !mustBeInGroupedMode)
        {
            for (int i = 0; i < pickupPoints.Count; i++)
            {
                // Passing the inverse of mustBeInGroupedMode makes each point adopt the group
                // pickup even when grouped mode is off.
                pickupPoints[i].SelectNextPickup(!mustBeInGroupedMode);
            }
        }
    }

    public void OnPickupCollected(PickupPoint pickup, IPickup collectedPickup)
    {
        var pickupsMaster = UnitySingleton<PickupManager>.instance;
        if (pickupsMaster.groupedPickups && selectNewGroupOnCollection)
        {
            // Rerolls only when the collected pickup is the group's current choice, so a point
            // offering something else leaves the group choice alone.
            if (collectedPickup == this.pickupSelectedForThisGroup)
            {
                SelectNextGroupPickup();
            }
        }
        if (allPickupsGetChangedToWhatWasJustSelected)
        {
            this.pickupSelectedForThisGroup = collectedPickup;
            // Passing false forces every point to copy the newly collected pickup regardless of
            // grouped mode.
            SetAllPointsToGroupPickupIfNecessary(false);
        }
    }

    IEnumerator ChangeRoutine()
    {
        while(true)
        {
            // Each tick rerolls the group pickup first, so every point reselecting in the same
            // pass picks up the new choice.
            yield return new WaitForAdjustedSeconds(changeInterval);
            var pickupsMaster = UnitySingleton<PickupManager>.instance;
            if (pickupsMaster.groupedPickups)
            {
                SelectNextGroupPickup();
            }
            for (int i = 0; i < pickupPoints.Count; i++)
            {
                pickupPoints[i].SelectNextPickup();
            }
        }
    }
}
