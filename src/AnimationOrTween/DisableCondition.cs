/*
 * Three disable choices with signed values: -1 after reverse, 0 never, 1 after forward.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
