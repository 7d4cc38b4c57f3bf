/*
 * Declares the class CasualMenuDefine, which has no members.
 */
using UnityEngine;

namespace CasualMenu
{
	public class CasualMenuDefine
	{
	}
}
