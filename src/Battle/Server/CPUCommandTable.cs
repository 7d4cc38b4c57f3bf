/*
 * Read-only records for CPU behaviour table entries: the base holds a count, a parameter and the
 * state conditions, and each subclass adds a Command from the matching CPUCommandDefine enum for
 * one decision kind (action, block, target select, intercept, hand adjust). All values are set
 * only in the constructors and exposed through private setters, so the entries cannot be changed
 * from outside after they are built.
 */
using Alralin;
using Newtonsoft.Json;
using System;

namespace Battle.Server
{
	/// <summary>
	/// ユニット要望・メッセージ
	/// </summary>
	public class CPUCommandBase
	{
		/// <summary>
		/// The conditions object is stored as given, with no null check or copy, so entries built
		/// from the same instance share it.
		/// </summary>
		public CPUCommandBase(int num, int param, CPUCommandConditions conditions)
		{
			Num = num;
			Param = param;
			Conditions = conditions;
		}

		public int Num { get; private set; }
		public int Param { get; private set; }

		public CPUCommandConditions Conditions { get; private set; }
	}

	/// <summary>
	/// 要望評価時のコマンド
	/// </summary>
	public class CPUCommandAction : CPUCommandBase
	{
		/// <summary>
		/// The five subclasses differ only in the enum type of Command; num, param and conditions
		/// go straight to the base constructor.
		/// </summary>
		public CPUCommandAction(CPUCommandDefine.Action command, int num, int param, CPUCommandConditions conditions) : base(num, param, conditions)
		{
			Command = command;
		}
		public CPUCommandDefine.Action Command { get; private set; }
	}

	/// <summary>
	/// ガード時のコマンド
	/// </summary>
	public class CPUCommandBlock : CPUCommandBase
	{
		public CPUCommandBlock(CPUCommandDefine.Block command, int num, int param, CPUCommandConditions conditions) : base(num, param, conditions)
		{
			Command = command;
		}
		public CPUCommandDefine.Block Command { get; private set; }
	}

	/// <summary>
	/// 対戦相手の守護者に注目される時のコマンド
	/// </summary>
	public class CPUCommandTargetSelect : CPUCommandBase
	{
		public CPUCommandTargetSelect(CPUCommandDefine.TargetSelect command, int num, int param, CPUCommandConditions conditions) : base(num, param, conditions)
		{
			Command = command;
		}
		public CPUCommandDefine.TargetSelect Command { get; private set; }
	}

	/// <summary>
	/// 対戦相手の守護者に勝手にアタックされた時のコマンド
	/// </summary>
	public class CPUCommandIntercept : CPUCommandBase
	{
		public CPUCommandIntercept(CPUCommandDefine.Intercpet command, int num, int param, CPUCommandConditions conditions) : base(num, param, conditions)
		{
			Command = command;
		}
		public CPUCommandDefine.Intercpet Command { get; private set; }
	}

	/// <summary>
	/// 手札評価時のコマンド
	/// </summary>
	public class CPUCommandHandAdjust : CPUCommandBase
	{
		public CPUCommandHandAdjust(CPUCommandDefine.HandAdjust command, int num, int param, CPUCommandConditions conditions) : base(num, param, conditions)
		{
			Command = command;
		}
		public CPUCommandDefine.HandAdjust Command { get; private set; }
	}
}
