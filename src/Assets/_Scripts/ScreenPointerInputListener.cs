/*
 * Casts a ray from a screen point into the scene and, when it hits a lead's box collider, sends
 * that lead a trigger event. The event carries the hit's position along the lead, normalized to
 * 0–1.
 */
using InputSystem;
using UnityEngine;

namespace BellaLix
{
	public class ScreenPointerInputListener : InputListener 
	{
		protected void RaycastToLead(Vector2 screenPoint)
		{
			// Only colliders on layer 8 can be hit.
			var layerMask = 1 << 8;
			
			Ray ray = Camera.main.ScreenPointToRay(screenPoint);

			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
			{
				var gameLeadCollider = hit.collider.gameObject.GetComponent<GameLeadCollider>();

				if(gameLeadCollider != null)
				{
					var localHitPoint = gameLeadCollider.transform.InverseTransformPoint(hit.point);
					// The cast assumes the hit collider is a BoxCollider; any other collider type
					// on a lead object would throw here.
					var boxCollider = (BoxCollider)(hit.collider);

					// Maps the local x range from -size/2 to +size/2 onto 0–1. With size.x 4 and a
					// local hit at x -1: -1/4 + 0.5 = 0.25.
					float positionInLead = (localHitPoint.x / boxCollider.size.x) + 0.5f;
					
					RaiseTriggerEvent(gameLeadCollider, positionInLead);
				}
			}
		}

		protected void RaiseTriggerEvent(GameLeadCollider handler, float positionInLead)
		{
			var triggerEvent = new LeadTriggerInputEvent()
			{
				positionInLead = positionInLead,
				force = 1f
			};

			handler.TriggerLead(triggerEvent);
		}
	}
}
