/*
 * Tracks which background music tracks have been requested and by which actors, and decides which
 * one AudioController plays. Each audio id maps to a priority and a set of referencing actors.
 * PlayBGM registers a request and switches music only when the new track outranks the tracked
 * current one. StopBGM drops an actor, and when no actor remains on the stopped, audible track it
 * plays the highest-priority track still registered.
 */
namespace Ire {
	using UnityEngine;
	using Ire;
	using System.Collections.Generic;

	/// <summary>
	/// Pairs an audio id with a priority, which defaults to 1.
	/// </summary>
	[System.Serializable]
	public class BGM_Priority
	{
		public string audio_id = string.Empty;
		public int priority = 1;

		public BGM_Priority (string id, int p = 1)
		{
			audio_id = id;
			priority = p;
		}
	}

	public class BGMMgr
	{
		/// <summary>
		/// Reference-counted entry: an id stays registered while at least one actor holds it.
		/// </summary>
		class BGM_Info
		{
			public int priority = -1;
			List<Object> refActors = new List<Object> ();

			public BGM_Info (Object actor, int priority)
			{
				this.priority = priority;
				refActors.Add (actor);
			}

			/// <summary>
			/// Duplicates are ignored, so an actor counts once however many times it requests the
			/// track.
			/// </summary>
			public void AddRefActor (Object actor)
			{
				if (!refActors.Contains (actor))
				{
					refActors.Add (actor);
				}
			}

			/// <summary>
			/// Removes the reference actor and returns 'true' if there is no reference actor remaining.
			/// </summary>
			/// <returns><c>true</c>, if ref actor was removed, <c>false</c> otherwise.</returns>
			public bool RemoveRefActor (Object actor)
			{
				// An actor that never registered leaves the list unchanged and reports false, so
				// it cannot end the track.
				if (!refActors.Contains (actor))
				{
					return false;
				}
				refActors.Remove (actor);

				if (refActors.Count > 0)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Holds every requested track, including outranked ones that are not audible.
		/// </summary>
		private Dictionary<string, BGM_Info> playingBGM = new Dictionary<string, BGM_Info> ();

		public BGMMgr ()
		{
		}

		public void StopAll (float fadeout)
		{
			AudioController.StopMusic (fadeout);
			playingBGM.Clear ();
		}

		public void PlayBGM (Object actor, string audio_id, int priority)
		{
			if (string.IsNullOrEmpty (audio_id))
			{
				return;
			}

			if (!playingBGM.ContainsKey (audio_id))
			{
				AudioObject current = AudioController.GetCurrentMusic ();
				if (current != null)
				{
					if (playingBGM.ContainsKey (current.audioID))
					{
						// The comparison is strict: with the current track at priority 2, a new
						// track at 3 takes over, while one at 2 does not.
						int cur_p = playingBGM [current.audioID].priority;
						if (cur_p < priority)//현재 재생 중인 곡보다 우선순위가 높으면 바꿔줌
						{
							AudioController.PlayMusic (audio_id, 1f, 0f, 0f);
						}
					}
					else
					{
						// Music playing without an entry here is replaced regardless of priority.
						AudioController.PlayMusic (audio_id, 1f, 0f, 0f);
					}
				}
				else
				{
					AudioController.PlayMusic (audio_id, 1f, 0f, 0f);
				}

				// The entry is added even when the track was not played, so StopBGM can pick it
				// later.
				BGM_Info info = new BGM_Info (actor, priority);
				playingBGM.Add (audio_id, info);
			}
			else
			{
				// Later requests only add the actor; the priority from the first request is kept.
				playingBGM [audio_id].AddRefActor (actor);
			}
		}

		public void StopBGM (Object actor, string audio_id)
		{
			if (string.IsNullOrEmpty (audio_id))
			{
				return;
			}

			if (playingBGM.ContainsKey (audio_id))
			{
				bool isEmpty = playingBGM [audio_id].RemoveRefActor (actor);
				if (isEmpty)
				{
					playingBGM.Remove (audio_id);

					AudioObject current = AudioController.GetCurrentMusic ();
					// A silent track that stops needs no replacement; only the audible one, or no
					// music at all, triggers a new choice.
					if (current == null || current.audioID == audio_id)
					{
						string audio = string.Empty;
						int hp = -1;
						// Because of the strict comparison, a tie keeps the first entry
						// enumerated; for example, priorities 3 and 3 leave the first id chosen.
						foreach (var pair in playingBGM)
						{
							if (hp < pair.Value.priority)
							{
								hp = pair.Value.priority;
								audio = pair.Key;
							}
						}
						AudioController.PlayMusic (audio, 1f, 0f, 0f);
					}
				}
			}
		}

		public void PauseBGM (float fadeout)
		{
			AudioController.PauseMusic (fadeout);
		}

		public void ResumeBGM (float fadein)
		{
			AudioController.UnpauseMusic (fadein);
		}

	}
}
