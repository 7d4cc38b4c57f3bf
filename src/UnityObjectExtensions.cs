/*
 * Returns every GameObject below a GameObject or Component, taken from
 * GetComponentsInChildren<Transform> with the caller's own transform filtered out, so deeper
 * descendants are included too, and inactive ones only when includeInactive is true.
 */
using UnityEngine;
using System.Linq;
public static class UnityObjectExtensions 
{
    public static GameObject[] GetChildren( this GameObject self ,bool includeInactive= false)
    {

		return	self.GetComponentsInChildren<Transform>( includeInactive )  
  			.Where(c => c != self.transform ) // excludes this (parent) object
  			.Select(c => c.gameObject)
  			.ToArray();

    }
    public static GameObject[] GetChildren( this Component self ,bool includeInactive = false )
    {
        return self.GetComponentsInChildren<Transform>( includeInactive )
  			.Where(c => c != self.transform ) // excludes this (parent) object
  			.Select(c => c.gameObject)
  			.ToArray();
    }
}
