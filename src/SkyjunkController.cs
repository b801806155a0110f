/*
 * Drops random or chosen junk prefabs near the track leader at a modifier-set interval during a
 * round. Three modifier rows built in Start supply the junk type, the interval and the junk
 * lifetime. OnRoundStart launches SpawnRoutine only when the type is not None. The routine ends
 * once the round-end counter changes or the game leaves the round states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkyjunkController : IListenToMainGameEvents
{
    public GameObject[] junkPrefabs;
    
    TypedGameModifierRow<WorldModifierSkyjunkType> typeRow;
    TypedGameModifierRow<WorldModifierSkyjunkFrequency> frequencyRow;
    TypedGameModifierRow<WorldModifierSkyjunkDisappear> disappearRow;
    [HideInInspector]
    public bool spawn
    {
        get
        {
            return typeRow.selected.type != WorldModifierSkyjunkType.Type.None;
        }
    }

    void Start()
    {
        typeRow = new TypedGameModifierRow<WorldModifierSkyjunkType>();
        frequencyRow = new TypedGameModifierRow<WorldModifierSkyjunkFrequency>();
        disappearRow = new TypedGameModifierRow<WorldModifierSkyjunkDisappear>();
    }

    public override void OnRoundStart()
    {
        if (spawn)
        {
            StartCoroutine(SpawnRoutine());
        }
    }

    int roundEnds = 0;
    public override void OnRoundEnd()
    {
        base.OnRoundEnd();
        roundEnds++;
    }

    IEnumerator SpawnRoutine()
    {
        int roundEndsAtStart = roundEnds;
        while (true)
        {
            // The first drop comes one interval after the round starts, not at once.
            yield return new WaitForAdjustedSeconds(frequencyRow.selected.frequency);

            // Integer Random.Range excludes its upper bound, so the value passed here is 80 to
            // 119.
            Vector3 pos = LevelManager.instance.FindRandomLocationNearCar(GameController.instance.TrackPositionLeader, UnityEngine.Random.Range(80, 120), 1f);

            SpawnSkyjunk(pos);

            // The round end is only seen after a wait and a spawn. Each routine counts only the
            // round ends after its own start, so a round end with no routine running, or a routine
            // still waiting when the next round starts, cannot stop the next round's routine.
            if (roundEnds != roundEndsAtStart)
            {
                break;
            }

            if (!StateIsOk())
            {
                break;
            }
        }
    }

    private bool StateIsOk()
    {
        // Intro and score states count as running, so junk keeps falling through them; any other
        // state ends the routine.
        return GameController.instance.state == GameController.State.RoundIntro || GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundScores || GameController.instance.state == GameController.State.MatchScores;
    }


    public void SpawnSkyjunk(Vector3 position)
    {
        GameObject junkToSpawn = null;
        if (typeRow.selected.type == WorldModifierSkyjunkType.Type.All)
        {
            // Integer Range with Length as the exclusive top picks any prefab index with equal
            // chance.
            junkToSpawn = junkPrefabs[UnityEngine.Random.Range(0, junkPrefabs.Length)];
        }
        else if (typeRow.selected.type == WorldModifierSkyjunkType.Type.Specific)
        {
            // Specific uses the index stored on the selected modifier entry.
            junkToSpawn = junkPrefabs[typeRow.selected.specificJunkIndex];
        }

        // Spawned 10 units above the chosen point, then given a uniformly random rotation.
        var effectObject = Instantiate(junkToSpawn, position + Vector3.up * 10, Quaternion.identity);

        effectObject.transform.rotation = UnityEngine.Random.rotationUniform;

        if (effectObject == null)
        {
            Debug.LogError("Failed to instantiate the effect!");
            return;
        }

        var effect = effectObject.GetComponent<Clean>();
        // The disappear modifier's seconds override the Clean component's lifetime on each spawned
        // piece.
        effect.lifetimeOverride = disappearRow.selected.seconds;
    }
}
