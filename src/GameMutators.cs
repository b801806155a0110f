/*
 * Registers a mutator catalogue in one of two static slots and counts the mutators across its
 * child groups; Awake picks the slot and Start rebuilds the group list from the children.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMutatorGroup : MonoBehaviour
{
  [AutoLocalizeFromGameObjectName]
  public LocalizedTerm Name;
  public List<CategoryPreset> mutators;
  public bool isMutuallyExclusive = true;
}

public class GameMutators : MonoBehaviour
{
  public bool isHandicapGroups;
  public GameMutatorGroup[] groups;
  public static GameMutators instance;
  public static GameMutators handicapInstance;

  void Awake()
  {
    if(isHandicapGroups)
    {
      handicapInstance = this;
    }
    else
    {
      instance = this;
    }
  }

  void Start()
  {
    groups = GetComponentsInChildren<GameMutatorGroup>();
  }

  public int MutatorsCount()
  {
    int result = 0;
    foreach(GameMutatorGroup group in groups)
    {
      // Sums the list sizes, so two groups holding 3 and 4 mutators give 7.
      result += group.mutators.Count;
    }

    return result;
  }
}
