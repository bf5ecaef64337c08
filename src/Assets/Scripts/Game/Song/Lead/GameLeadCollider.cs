/*
 * Keeps a box collider matching the lead's size, and turns a lead input event into a channel
 * trigger chosen by the event's fractional position across the lead.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BellaLix {
	public class GameLeadCollider : Behavior {
		[SerializeField, NotNull] protected BoxCollider _collider;
		[SerializeField, NotNull] protected GameLead _lead;

		protected Vector2 _size;

		[Inspect]
		public Vector2 size {
			get {
				return _size;
			}
			set {
				_size = value;
				// Only x and y change; the collider's existing z depth is kept.
				_collider.size = _collider.size.SetX(value.x).SetY(value.y);
			}
		}

		public void TriggerLead (LeadTriggerInputEvent inputEvent) {
			float leadPositionPercent = inputEvent.positionInLead;
			// The position is a fraction across the lead. For example, 0.6 with four channels
			// gives floor(2.4) = 2.
			int channelIndex = Mathf.FloorToInt(_lead.gameChannels.Count * leadPositionPercent);
			_lead.TriggerChannel(channelIndex, inputEvent.force);
		}
	}
}
