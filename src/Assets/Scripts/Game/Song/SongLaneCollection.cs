/*
 * Keeps one SongLane per playing loop, skipping loops whose audio group contains "Transitions",
 * while subscribed to LoopManager between OnOwnerSpawn and OnOwnerReclaim. New lanes expand in.
 * Stopped loops' lanes collapse and return to the pool once the collapse finishes. Every frame the
 * lanes are laid out left to right across width in proportion to their widthScale, and their
 * colour follows ColorManager's primaryColor2.
 */
using System.Collections.Generic;
using AdvancedInspector;
using ColorSystem;
using ConfigSystem;
using LoopSystem;
using UnityEngine;

namespace BellaLix {
	public class SongLaneCollection : Behavior {
		protected float _padding;
		protected List<SongLane> _lanes = new List<SongLane>();
		protected List<SongLane> _lanesToRemove = new List<SongLane>();

		[Inspect] public float width { get; set; }

		protected void CreateLane (LoopPlayer player) {
			if (player.loop.audioGroup.Contains("Transitions")) {
				return;
			}

			SongLane lane = PoolManager.instance.SpawnAndAttach<SongLane>("Song/Lanes/Lane", gameObject);

			lane.Initialize(player);
			lane.color = ColorManager.instance.primaryColor2;

			_lanes.Add(lane);
			lane.Expand();
		}

		protected void OnColorsChanged () {
			foreach (SongLane lane in _lanes) {
				lane.color = ColorManager.instance.primaryColor2;
			}
		}

		protected void OnPlayingLoop (LoopPlayer player) {
			CreateLane(player);
		}

		protected void OnStoppingLoop (LoopPlayer player) {
			RemoveLane(player);
		}

		protected void RemoveLane (LoopPlayer player) {
			// Matches are gathered first and acted on in a second loop, and the shared list is
			// cleared at the end for the next call.
			foreach (SongLane lane in _lanes) {
				if (lane.player == player) {
					_lanesToRemove.Add(lane);
				}
			}

			foreach (SongLane lane in _lanesToRemove) {
				// A collapsing lane stays in _lanes until its tween completes, so the layout
				// shrinks it smoothly before it is removed.
				lane.Collapse().Then(() => {
					lane.OnOwnerReclaim();
					PoolManager.instance.Reclaim(lane);
					_lanes.Remove(lane);
				});
			}

			_lanesToRemove.Clear();
		}

		protected void UpdateLayout () {
			float totalWidthScale = 0;
			foreach (SongLane lane in _lanes) {
				totalWidthScale += lane.widthScale;
			}

			float x = 0f;
			for (int i = 0; i < _lanes.Count; i++) {
				SongLane lane = _lanes[i];

				// For example, width 3 with widthScales 1 and 0.5 gives widths 2 and 1 centred at
				// -0.5 and 1, each then trimmed by half the padding without moving its centre.
				// When every lane is fully collapsed, 0/0 is replaced by 0.
				float widthPercent = lane.widthScale / totalWidthScale;
				if (totalWidthScale == 0) widthPercent = 0;

				lane.width = widthPercent * width;
				lane.xPosition = (-width / 2) + (lane.width / 2) + x;
				x += lane.width;
				lane.width -= (_padding / 2);
			}
		}

		#region PooledBehavior [SLOW]

		public void OnOwnerReclaim () {
			LoopManager.instance.OnPlayingLoop -= OnPlayingLoop;
			LoopManager.instance.OnStoppingLoop -= OnStoppingLoop;
		}

		public void OnOwnerSpawn () {
			LoopManager.instance.OnPlayingLoop += OnPlayingLoop;
			LoopManager.instance.OnStoppingLoop += OnStoppingLoop;
		}

		#endregion
		#region Behavior

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			ApplyConfig();
			ColorManager.instance.OnColorsChanged += OnColorsChanged;
		}

		protected void Update () {
			UpdateLayout();
		}

		protected override void ApplyConfig () {
			base.ApplyConfig();
			_padding = ConfigManager.instance.Float("song.lanes.padding", 0.025f);
		}

		#endregion
	}
}
