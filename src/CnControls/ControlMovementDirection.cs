/*
 * Flags naming which axes a control may move along; Both sets both bits.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Events.Properties;

namespace CnControls{
	[System.Flags]
	public enum ControlMovementDirection{
		Horizontal = 1,
		Vertical = 2,
		Both = Horizontal | Vertical
	}

}// namespace
