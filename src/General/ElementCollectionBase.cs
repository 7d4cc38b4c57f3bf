/*
 * Serializable holder of one value per card colour, for the five colours Red, Yellow, Blue, Green
 * and Colorless. The indexer and GetObjectByElemnt read one slot and Set writes one, each through
 * a switch. Any other colour value is logged, reads return null and writes are ignored.
 * GetKeyValueCollection yields all five pairs lazily in that fixed order, including null slots.
 * The two subclasses fix T to GameObject and Sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.StaticData.Types;

namespace General
{
	[Serializable]
	public class ElementCollectionBase<T> where T : class
	{
		[SerializeField] private T red;
		[SerializeField] private T yellow;
		[SerializeField] private T blue;
		[SerializeField] private T green;
		[SerializeField] private T noColor;

		public T this[CardColor elem]
		{
			get
			{ return GetObjectByElemnt(elem); }
		}

		public IEnumerable<KeyValuePair<CardColor, T>> GetKeyValueCollection()
		{
			yield return new KeyValuePair<CardColor, T>(CardColor.Red, red);
			yield return new KeyValuePair<CardColor, T>(CardColor.Yellow, yellow);
			yield return new KeyValuePair<CardColor, T>(CardColor.Blue, blue);
			yield return new KeyValuePair<CardColor, T>(CardColor.Green, green);
			// The Colorless key maps to the noColor field.
			yield return new KeyValuePair<CardColor, T>(CardColor.Colorless, noColor);
		}

		public T GetObjectByElemnt(CardColor elem)
		{
			switch(elem)
			{
				case CardColor.Red : return red;
				case CardColor.Yellow : return yellow;
				case CardColor.Blue : return blue;
				case CardColor.Green : return green;
				case CardColor.Colorless : return noColor;
			}
			Debug.Log("invalid element");
			// Unmatched colours return null, so callers must handle null as well as unset slots.
			return null;
		}

		public void Set(CardColor elem, T obj)
		{
			switch(elem)
			{
				case CardColor.Red : red = obj; return;
				case CardColor.Yellow : yellow = obj; return;
				case CardColor.Blue : blue = obj; return;
				case CardColor.Green : green = obj; return;
				case CardColor.Colorless : noColor = obj; return;
			}
			// Unmatched colours leave every slot unchanged.
			Debug.Log("invalid element");
		}
	}

	[Serializable]
	public class ElementGameObjectCollection : ElementCollectionBase<GameObject>
	{

	}

    [Serializable]
	public class ElementSpriteCollection : ElementCollectionBase<Sprite>
	{
	}
}
