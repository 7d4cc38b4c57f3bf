/*
 * Eight integer values, one per grade from S down to D.
 */
namespace Alralin.Modules.Data.interfaces {
	public interface IBattleGrade {
		int S {get;}
		int APlus { get; }
		int AMinus { get; }
		int BPlus { get; }
		int BMinus { get; }
		int CPlus { get; }
		int CMinus { get; }
		int D { get; }
	}
}
