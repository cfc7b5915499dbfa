/*
 * Two-option enums; Gravity and Local are their zero defaults.
 */
using UnityEngine;

public enum UIParticleMode
{
	Gravity,
	Radius
}

public enum UIParticleSimulationSpace
{
	Local,
	World
}

#pragma warning restore 219
