/*
 * Supplies three fixed decks of 40 entries, every one the value 1. They are built once in a static
 * instance, and GetDummyDecks returns that instance's own array.
 */
using UnityEngine;

public class DummyDecks 
{
	//定数
	public const int		NumDummyDecks = 3;

	//デックデータ
	uint[][] Decks = new uint[NumDummyDecks][];

	private DummyDecks()
	{
		//デック用データ準備
		Decks[0] = new uint[]{
			1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
		};
		Decks[1] = new uint[]{
			1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
		};
		Decks[2] = new uint[]{
			1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
		};
	}

	static DummyDecks singletonInstance = new DummyDecks();

	//公開インターフェース
	public static uint[][] GetDummyDecks()
	{
		// The internal array is returned, not a copy, so changes made by a caller are seen by
		// every later caller.
		return singletonInstance.Decks;
	}
}
