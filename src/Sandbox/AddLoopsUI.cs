/*
 * Prepares the add-loops list for demonstration by doubling its children and then reordering them
 * randomly. This runs only on the first enable, guarded by the serialized _initializedDemo flag,
 * and both steps can also be run from the inspector.
 */
using System;
using System.Runtime.CompilerServices;
using AdvancedInspector;
using AudioSystem;
using DG.Tweening;
using Gamelogic.Extensions;
using LoopSystem;
using ResourceSystem;
using BellaLix;
using UnityEngine;
using UnityEngine.UI;
using UserInterface_Old;
using Random = UnityEngine.Random;

namespace BellaLix
{
	public class AddLoopsUI : Behavior
	{
		//////////////////////////////////////
		// INSPECT //
		//////////////////////////////////////

		[Inspect]
		protected void DuplicateLoops()
		{
			//For all the current children
			var childCount = _loopsContent.transform.childCount;
			var progress = 0;
			// Instantiate with a parent appends each copy as a new child, so the loop would
			// otherwise reach the copies; counting against the starting childCount stops it after
			// the originals, so 6 children become 12.
			foreach (Transform child in _loopsContent.transform)
			{
				//We're done if we've duplicated the number of children we started with
				if (progress >= childCount)
					break;
				
				//Duplicate
				GameObject.Instantiate(child.gameObject, _loopsContent.transform);
						
				progress++;
			}
		}
	
		[Inspect]
		protected void ShuffleLoops()
		{
			// A fixed seed gives the same order on every run, and it also resets Unity's shared
			// Random state.
			Random.InitState(2);

			for (var i = 0; i < _loopsContent.transform.childCount; i++)
			{
				var newIndex = Random.Range(0, _loopsContent.transform.childCount);

				_loopsContent.transform.GetChild(i).SetSiblingIndex(newIndex);
			}
		}

		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected GameObject _loopsContent;
	
		[SerializeField]
		protected bool _initializedDemo;

		//////////////////////////////////////
		// BEHAVIORS //
		//////////////////////////////////////
	
		protected override void OnEnable()
		{
			base.OnEnable();
		
			if (!_initializedDemo)
			{
				DuplicateLoops();
				ShuffleLoops();

				_initializedDemo = true;
			}
		}
	}
}
