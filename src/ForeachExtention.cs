/*
 * Adds ForEach to any sequence, with an overload that also passes each item's zero-based position.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Foreachの拡張メソッド集
/// </summary>
public static class ForeachExtention
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action){
        foreach(T value in source){
            action(value);
        }
    }
    public static void ForEach<T>(this IEnumerable<T> sequence, Action<int, T> action)
    {
        var i = 0;
        // The index counts items as they are enumerated, starting at 0.
        foreach (var item in sequence) action(i++, item);
    }
}
