/*
 * Three play directions whose values are signs: -1 Reverse, 0 Toggle, 1 Forward.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
