/*
 * Reuses the screen-pointer listener unchanged and adds no members.
 */
using InputSystem;
using UnityEngine;

namespace BellaLix
{
	public class MouseInputListener : ScreenPointerInputListener
	{ }
}
