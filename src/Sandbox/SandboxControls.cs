/*
 * Control strip that, on first spawn from the pool, spawns numPhaseButtons phase buttons into the
 * phases container and numbers them from 0.
 */
using Gamelogic.Extensions;
using UnityEngine;
using UserInterface_Old;
using AdvancedInspector;

namespace BellaLix
{
	public class SandboxControls : PooledBehavior
	{
		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected GameObject _phasesContainer;
			
		public int numPhaseButtons = 5;

		//////////////////////////////////////
		// PROTECTED //
		//////////////////////////////////////

		protected void CreatePhaseButtons(int count)
		{
			for (int i = 0; i < count; i++)
			{
				var phaseButton = Singleton<PoolManager>.instance.SpawnAndAttach<PhaseButton>(prefabPath: "Sandbox/PhaseButton", parent: _phasesContainer);
			
				// Setting the index also sets the visible label, so with the default count these
				// buttons read 1 to 5.
				phaseButton.index = i;
			}
		}

		//////////////////////////////////////
		// BEHAVIORS //
		//////////////////////////////////////

		public override void OnFirstSpawn()
		{
			base.OnFirstSpawn();
		
			CreatePhaseButtons(numPhaseButtons);
		}
	}
}
