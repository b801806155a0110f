using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class StatisticManager : UnitySingleton<StatisticManager>
{
	public Dictionary<DescriptorKey, StatDescriptor> descriptors = new Dictionary<DescriptorKey, StatDescriptor>();


	public bool logBuilds = true;
	bool canRebuild = true;

	void OnEnable()
	{
		BuildDescriptors();
	}

	/// <summary>
	/// Reads metadata on the PlayerStatistics class to build each statistic descriptor. 
	/// Each property is a statistic, and each statistic MUST be decorated with a 
	/// RankStat attribute.
	/// </summary>
	[ContextMenu("Update Descriptors")]
	[Button("Update Descriptors", 255, 128, 0)]
	public void BuildDescriptors()
	{
		// Clearing first lets the rebuild run again without duplicate key errors from Add.
		descriptors.Clear();

		Type type = typeof(PlayerStatistics);

		PropertyInfo[] properties = type.GetProperties();

		foreach (PropertyInfo prop in properties)
		{
			string key = GetPropertyKey(prop);

			// Only the first RankStat attribute on a property is used.
			var atrs = prop.GetCustomAttributes(typeof(RankStatAttribute), true);

			if (atrs.Length >= 1)
			{
				// Unsupported types are skipped so one bad property does not stop the others being
				// built.
				if (!VType.IsSupported(prop.PropertyType))
				{
					Debug.LogError($"A exception occured while building statistic descriptors: The type {prop.PropertyType} is not a supported type. See {key}");
					continue;
				}

				var descriptor = atrs[0] as RankStatAttribute;

				// Because we denote our internal types, we need to do this:
				Type propType = prop.PropertyType;

                // Realizations of supported types go here
                if (propType == typeof(float))
                {
                    // Convert our properties to delegates so we can set/get
                    Action<PlayerStatistics, float> setter = Delegate.CreateDelegate(typeof(Action<PlayerStatistics, float>), prop.GetSetMethod()) as Action<PlayerStatistics, float>;
                    // Open delegates on the accessor methods avoid a reflection call on every get
                    // or set.
                    Func<PlayerStatistics, float> getter = Delegate.CreateDelegate(typeof(Func<PlayerStatistics, float>), prop.GetGetMethod()) as Func<PlayerStatistics, float>;
                    // New get/set functions to be applied to the StatDescriptor. These convert the functions to be
                    // ready to support a VType structure
                    Func<PlayerStatistics, VType> getFun = (p) => { return getter(p); };
                    Action<PlayerStatistics, VType> setFun = (p, s) => { setter(p, s.floatValue); };
                    // Apply stat reading functions
                    descriptor.descriptor.SetActions(key, setFun, getFun);
                }
                else if (propType == typeof(int))
                {
                    // Convert our properties to delegates so we can set/get
                    Action<PlayerStatistics, int> setter = Delegate.CreateDelegate(typeof(Action<PlayerStatistics, int>), prop.GetSetMethod()) as Action<PlayerStatistics, int>;
                    Func<PlayerStatistics, int> getter = Delegate.CreateDelegate(typeof(Func<PlayerStatistics, int>), prop.GetGetMethod()) as Func<PlayerStatistics, int>;
                    // New get/set functions to be applied to the StatDescriptor. These convert the functions to be
                    // ready to support a VType structure
                    Func<PlayerStatistics, VType> getFun = (p) => { return getter(p); };
                    Action<PlayerStatistics, VType> setFun = (p, s) => { setter(p, s.intValue); };
                    // Apply stat reading functions
                    descriptor.descriptor.SetActions(key, setFun, getFun);
                }
                else if (propType == typeof(bool))
                {
                    // Convert our properties to delegates so we can set/get
                    Action<PlayerStatistics, bool> setter = Delegate.CreateDelegate(typeof(Action<PlayerStatistics, bool>), prop.GetSetMethod()) as Action<PlayerStatistics, bool>;
                    Func<PlayerStatistics, bool> getter = Delegate.CreateDelegate(typeof(Func<PlayerStatistics, bool>), prop.GetGetMethod()) as Func<PlayerStatistics, bool>;
                    // New get/set functions to be applied to the StatDescriptor. These convert the functions to be
                    // ready to support a VType structure
                    Func<PlayerStatistics, VType> getFun = (p) => { return getter(p); };
                    Action<PlayerStatistics, VType> setFun = (p, s) => { setter(p, s.boolValue); };
                    // Apply stat reading functions
                    descriptor.descriptor.SetActions(key, setFun, getFun);
                }

                // Use fixed key if specified
                if(!string.IsNullOrEmpty(descriptor.fixedkey))
				{
					// The descriptor keeps the full property key set above, but the map stores it
					// under the fixed key.
					key = descriptor.fixedkey;
				}

				// Add throws on a repeated key, so two properties with the same fixed key stop the
				// build.
				descriptors.Add((DescriptorKey) key, descriptor.descriptor);
			}
		}

		// An empty result blocks automatic rebuilds in GetDescriptors so they do not rerun on
		// every call.
		canRebuild = descriptors.Count != 0;

		if (logBuilds)
		{
			Debug.Log("Finished building statistic descriptors. Found " + descriptors.Count + " valid descriptors.");
		}
	}

	public StatDescriptor[] GetDescriptors()
	{
		// Copies the values so callers cannot change the map through the returned array.
		if ((descriptors == null || descriptors.Count == 0) && canRebuild) BuildDescriptors();

		StatDescriptor[] ret = new StatDescriptor[descriptors.Count];
		descriptors.Values.CopyTo(ret, 0);
		return ret;
	}

	public StatDescriptor GetDescriptor(DescriptorKey key)
	{
		if (!descriptors.TryGetValue(key, out StatDescriptor ret))
		{
			Debug.Log("Failed to find statistic descriptor '" + key.key + "'");
			return null;
		}

		return ret;
	}

	public StatDescriptor GetDescriptor(PropertyInfo property)
	{
		string key = GetPropertyKey(property);

		return GetDescriptor((DescriptorKey)key);
	}

	/// <summary>
	/// Gets the key for the descriptor's map from a property
	/// </summary>
	/// <param name="prop"></param>
	/// <returns></returns>
	private string GetPropertyKey(PropertyInfo prop)
	{
		// Full type name plus property name, such as "PlayerStatistics.kills", keeps keys unique
		// across types.
		return prop.DeclaringType.FullName + "." + prop.Name;
	}

	/// <summary>
	/// Retrieve the result of calling CompareTo on the coresponding statistic of two PlayerStatistics objects.
	/// </summary>
	/// <param name="comparitor"></param>
	/// <param name="comparee"></param>
	/// <param name="statistic"></param>
	/// <returns></returns>
	public int Compare(PlayerStatistics comparitor, PlayerStatistics comparee, DescriptorKey statistic)
	{
		StatDescriptor descriptor = GetDescriptor(statistic);
		if (descriptor == null)
		{
			Debug.LogError("Attempted to get '" + (string)statistic + "' for comparaison, but it doesn't exist!");
			// A missing statistic compares as equal, so ranking keeps its earlier order rather
			// than failing.
			return 0;
		}

		return descriptor.Compare(comparitor, comparee);
	}

	/// <summary>
	/// Format the given statistic into a string for use in UI
	/// </summary>
	/// <param name="player"></param>
	/// <param name="statistic"></param>
	/// <returns></returns>
	public string Format(PlayerStatistics player, DescriptorKey statistic)
	{
		StatDescriptor descriptor = GetDescriptor(statistic);
		if (descriptor == null)
		{
			Debug.LogError("Attempted to get '" + (string)statistic + "' for formatting, but it doesn't exist!");
			return "-";
		}

		return descriptor.Format(player);
	}

	public string GetName(DescriptorKey statistic)
	{
		StatDescriptor descriptor = GetDescriptor(statistic);
		if (descriptor == null)
		{
			Debug.LogError("Attempted to get the name of '" + (string)statistic + "', but it doesn't exist!");
			return "-";
		}

		return descriptor.name;
	}

    public void GetFirstStatOrdering(WorldModifierRoundRanking ranking, int[] playerIndexAtRank)
    {
        GetStatOrdering(ranking.rankingPriorityList[0].statisticToRank, ranking.rankingPriorityList[0].statComparator, playerIndexAtRank);
    }

    /// <summary>
    /// Selection sort: each rank takes the best remaining player, with an earlier index winning
    /// ties. Cost grows with the square of player count.
    /// </summary>
    public void GetStatOrdering(DescriptorKey statistic, WorldModifierRoundRanking.RankingAccessor.ComparisonOperator comparitor, int[] playerIndexAtRank)
    {
        bool[] record = new bool[GameController.instance.numPlayers];

        for (int r = 0; r < GameController.instance.numPlayers; r++)
        {
            int best = -1;
            for (int j = 0; j < GameController.instance.numPlayers; j++)
            {
                if (!record[j])
                {
                    if (best < 0)
                    {
                        best = j;
                    }
                    else
                    {
                        int comparator = Compare(j, best, statistic, comparitor);

                        if (comparator < 0)
                        {
                            best = j;
                        }
                    }
                }
            }
            playerIndexAtRank[r] = best;
            // Marks the chosen player so later ranks skip it; the array must have room for
            // numPlayers entries.
            record[best] = true;
        }
    }

    // Stat comparison helper functions
    private int Compare(int playerIndex, int otherPlayerIndex, DescriptorKey statistic, WorldModifierRoundRanking.RankingAccessor.ComparisonOperator comparisonOperator)
    {
        PlayerObj lhs = GameController.instance.playersEnabled[playerIndex];
        PlayerObj rhs = GameController.instance.playersEnabled[otherPlayerIndex];

        // Operands are swapped so a higher right-hand value gives a negative result, which puts
        // the higher value first by default.
        return CompareValues(rhs.statistics, lhs.statistics, statistic, comparisonOperator);
    }
    private int CompareValues(PlayerStatistics comparitor, PlayerStatistics comparee, DescriptorKey statistic, WorldModifierRoundRanking.RankingAccessor.ComparisonOperator comparisonOperator)
    {
        // LessThan flips the sign so the lower value wins, as for lap times.
        int mul = comparisonOperator == WorldModifierRoundRanking.RankingAccessor.ComparisonOperator.LessThan ? -1 : 1;

        return StatisticManager.instance.Compare(comparitor, comparee, statistic) * mul;
    }
}
