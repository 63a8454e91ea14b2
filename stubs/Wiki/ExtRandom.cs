// Stand-in for the community-wiki ExtRandom<T> script: weighted and chance draws over UnityEngine.Random.
using System.Collections.Generic;
using UnityEngine;

public static class ExtRandom<T>
{
	/// <summary>One of the items, each drawn with the chance of its weight among all weights.</summary>
	public static T WeightedChoice(T[] items, int[] weights)
	{
		return WeightedChoice(new List<T>(items), weights);
	}

	public static T WeightedChoice(List<T> items, int[] weights)
	{
		int count = System.Math.Min(items.Count, weights.Length);
		int total = 0;
		for (int i = 0; i < count; ++i) total += System.Math.Max(0, weights[i]);
		if (total <= 0) return items[Random.Range(0, items.Count)];
		int pick = Random.Range(0, total);
		for (int i = 0; i < count; ++i)
		{
			pick -= System.Math.Max(0, weights[i]);
			if (pick < 0) return items[i];
		}
		return items[count - 1];
	}

	/// <summary>True with the chance probability out of outOf (e.g. 30 out of 100).</summary>
	public static bool Chance(int probability, int outOf)
	{
		return Random.Range(0, outOf) < probability;
	}

	/// <summary>True or false, even odds.</summary>
	public static bool SplitChance()
	{
		return Random.Range(0, 2) == 0;
	}
}
