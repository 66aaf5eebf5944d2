/*
 * Declares the enums for grid anchoring, level bounds, six neighbor directions and relation kinds.
 */
using UnityEngine;

namespace Autotiles3D
{
	public enum GridMode
	{
		Center = 0,
		Origin = 1
	}

	public enum LevelSize
	{
		Finite,
		Infinite
	}

	public enum Neighbor
	{
		Left,
		Right,
		Back,
		Front,
		Down,
		Up,
	}

	public enum Relation
	{
		None = 0x0,
		Arrow = 0x1,
		Edge = 0x2,
	}
}
