/*
 * Picks an index with probability proportional to its weight: for weights [1, 3], a roll of 0
 * gives index 0 and rolls 1 to 3 give index 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RandomExtention{
	public static int GetRamdomIndex(this List<int> weightTable){
		int sum = weightTable.Sum();
		// The integer Random.Range excludes sum, so val lies in 0..sum-1. An empty or all-zero
		// table yields index 0.
		int val = Random.Range(0,sum);
		int weight = 0;
		int i = weightTable.Select((w, index) => new { w, index }).Where(x=>{
			weight += x.w;
			return val < weight;
		}).Select(x => x.index).FirstOrDefault();
		return i;
	}
}
