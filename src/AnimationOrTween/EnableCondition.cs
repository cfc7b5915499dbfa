/*
 * Three enable choices numbered 0 to 2; DoNothing is the enum's zero default.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
