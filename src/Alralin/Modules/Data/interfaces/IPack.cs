/*
 * Pack definition with name, icon, flags named Character and Stone, an enabled flag, a start-end
 * window and an ExpiredIn count.
 */
using System;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces {

	/// <summary>
	/// パックのインターフェース
	/// </summary>
	public interface IPack {
		int Id { get; }
		string Name { get; }
		int IconId { get; }
		bool Character { get; }
		bool Stone { get; }
		bool IsEnabled { get; }
		DateTime StartAt { get; }
		DateTime EndAt { get; }
		int ExpiredIn { get; }
	}
}
