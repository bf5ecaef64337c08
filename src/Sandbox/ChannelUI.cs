/*
 * Builds one channel row of note buttons from the pool and keeps their colour in step with the
 * channel colour. On first spawn it sets the colour and notesPerBeat before creating notes,
 * because each note's timing is computed from notesPerBeat when the note is created.
 */
using System.Collections.Generic;
using AdvancedInspector;
using Gamelogic.Extensions;
using UnityEngine;

namespace BellaLix
{
	public class ChannelUI : PooledBehavior
	{
		//////////////////////////////////////
		// PROPERTIES //
		//////////////////////////////////////

		[Inspect]
		public int notesPerBeat { get; set; }
	
		[Inspect]
		public Color color
		{
			get { return _color; }
			set
			{
				_color = value;
			
				foreach (var noteButton in _noteButtons)
				{
					noteButton.color = color;
				}
			}
		}

		public Color initialColor = Color.red;
		public int numNotes = 8;
	
		public int initialNotesPerBeat = 4;

		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		protected Color _color;
		protected List<NoteButton> _noteButtons = new List<NoteButton>();
		
		//////////////////////////////////////
		// PROTECTED //
		//////////////////////////////////////

		protected void CreateNote()
		{
			var noteButton = Singleton<PoolManager>.instance.SpawnAndAttach<NoteButton>(prefabPath: "Sandbox/NoteButton", parent: gameObject);
			
			// Each new note goes to the front of the row, so the first note created ends up last
			// in sibling order.
			noteButton.transform.SetAsFirstSibling();

			noteButton.color = color;
			// With 8 notes and 4 per beat, each note repeats every 2 beats, and note k starts at
			// k/4 beats (0, 0.25, ..., 1.75).
			noteButton.playIntervalInBeats = (float) numNotes / notesPerBeat;
			noteButton.playOffsetInBeats = (float) _noteButtons.Count / notesPerBeat;
			
			_noteButtons.Add(noteButton);
		}

		protected void CreateNotes()
		{
			for (int i=0; i < numNotes; i++)
			{
				CreateNote();
			}
		}
		
		//////////////////////////////////////
		// BEHAVIORS //
		//////////////////////////////////////

		public override void OnFirstSpawn()
		{
			base.OnFirstSpawn();
		
			color = initialColor;
			notesPerBeat = initialNotesPerBeat;
		
			CreateNotes();
		}
	}
}
