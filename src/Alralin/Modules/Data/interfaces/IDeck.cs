/*
 * IDeck is one saved deck: slot number, name, card ids, agent, joker ability and a validity flag.
 * IDecks exposes the decks as a read-only collection, an OnChanged event, and six operations that
 * each take an Action<Exception> callback in place of a return value.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using System.Collections.ObjectModel;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// IDeck のインターフェース定義
	/// </summary>
	public interface IDeck {
		int DeckId { get; }						// デッキ（保存領域の配置）番号
		string Name { get; }					// デッキ名
		ReadOnlyCollection<int> Cards { get; }	// デッキを構成するカードID
		int AgentId { get; }					// デッキのエージェント
		int JokerAbilityId { get; }				// ジョーカーカードの能力
		bool IsValid { get; }                   // デッキが有効かどうか
	}

	/// <summary>
	/// IDecks のインターフェース定義
	/// </summary>
	public interface IDecks {
		event EventHandler OnChanged;
		ReadOnlyCollection<IDeck> Decks { get; }
		/// <summary>
		/// Unlike the other five operations, this names no position and also takes a joker id and a
		/// custom id.
		/// </summary>
		void Create(string name, List<int> cards, int jokerId, int customId, Action<Exception> callback);
		void SetName(int position, string name, Action<Exception> callback);
		void SetCards(int position, List<int> cards, Action<Exception> callback);
		void SetAgent(int position, int agentId, int jokerAbilityId, Action<Exception> callback);
		void SetPosition(int position, int targetPosition, Action<Exception> callback);
		void Delete(int position, Action<Exception> callback);
	}
}
