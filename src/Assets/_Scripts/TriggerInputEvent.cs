/*
 * Trigger event payloads: a force, plus a channel index or a position along a lead.
 */
namespace BellaLix
{
	public class ChannelTriggerInputEvent : TriggerInputEvent
	{
		public int gameLeadIndex;
		public int channelIndex;
	}

	public class LeadTriggerInputEvent : TriggerInputEvent
	{
		public float positionInLead;
	}
		
	public abstract class TriggerInputEvent : InputSystem.InputEvent
	{
		public float force;
	}
}
