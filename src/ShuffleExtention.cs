/*
 * Shuffles a list in place with the Fisher–Yates method, using a seeded System.Random so that the
 * same seed and list length give the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ShuffleExtention
{

    public static void Shuffle<T>(this IList<T> list, int seed)
    {
        System.Random random = new System.Random(seed);
        int n = list.Count;

        while (n > 1)
        {
            n--;
            // k can equal n, so an element may stay where it is.
            int k = random.Next(n + 1);
            T temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }
    }
}
