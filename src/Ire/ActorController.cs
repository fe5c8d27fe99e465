using UnityEngine;

namespace Ire
{
	/// <summary>
	/// An allied actor: a monster from the monster table that fights on the team its spawner
	/// gives it, under an NPC name and level. Unlike a plain monster it keeps that team when the
	/// monster data is applied, and on the blue team it stands and strikes on the player's side.
	/// </summary>
	public class ActorController : MonsterController
	{
		public string characterName = string.Empty;
		protected int actorLevel = -1;

		/// <summary>
		/// Sets the name shown for the actor and its level; the level stays over the monster
		/// data's on every reset.
		/// </summary>
		public void SetCharacterInfo(string npcName, int level)
		{
			characterName = npcName;
			actorLevel = level;
			this.level = level;
		}

		protected override void SetAbility()
		{
			// The monster data resets the team to None and the layer to the tribe's.
			TeamType team = teamType;
			base.SetAbility();
			teamType = team;

			if (actorLevel >= 0)
			{
				level = actorLevel;
			}
			if (teamType == TeamType.Blue)
			{
				this.gameObject.layer = LayerMask.NameToLayer("player");
			}
		}

		public override int GetHostileLayers()
		{
			if (teamType == TeamType.Blue)
			{
				return 1 << LayerMask.NameToLayer("nightmare") |
					   1 << LayerMask.NameToLayer("fallen") |
					   1 << LayerMask.NameToLayer("giant");
			}
			return base.GetHostileLayers();
		}

		public override void OnPlayerSuccess()
		{
			// An ally celebrates with the player instead of being knocked out.
			if (teamType == TeamType.Blue)
			{
				if (characterAnimation != null)
				{
					characterAnimation.Mission_Success();
				}
				return;
			}
			base.OnPlayerSuccess();
		}
	}
}
