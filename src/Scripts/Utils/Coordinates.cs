/*
 * Defines anchor and axis enums used for positioning.
 */
using UnityEngine;
using System;

namespace peldador.Utils
{
	public enum ExternalXAnchor
	{
		Free = 0 ,
		Left = 1,
		Right = 2,
	}
	
	public enum ExternalYAnchor
	{
		Free = 0 ,
		Bottom = 1,
		Top = 2,
	}
	
	public enum InternalXAnchor
	{
		Right = 0,
		Center = 1,
		Left = 2,
	}
	
	public enum InternalYAnchor
	{
		Top = 0,
		Middle = 1,
		Bottom = 2,
	}
	
	public enum Coordinate2D
	{
		X = 0,
		Y = 1,
	}
	
	/// <summary>
	/// The values are powers of two, so axes can be combined: X | Z is 5, and all three together
	/// give 7.
	/// </summary>
	[Flags]
	public enum Coordinate3D
	{
		X = 0x1,
		Y = 0x2,
		Z = 0x4,
	}
}
