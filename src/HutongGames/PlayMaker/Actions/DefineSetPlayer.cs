/*
 * Writes an FSM int into the player's coin, gem or memory shard total, once on entering the state
 * or every frame, with lateUpdate choosing whether OnUpdate or OnLateUpdate repeats the write.
 * Also declares AnimusPlayerType, the selector shared with DefineGetPlayer.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	public enum AnimusPlayerType
	{
		Coin,
		Gem,
		Level,
		MemoryShard,
		Exp,
		ExpNormal,
		PlayRounds
	}

	// animus
	[ActionCategory("Animus")]
	[Tooltip("Set the value currency in Define")]
	public class DefineSetPlayer : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("player.")]
		public FsmInt value;

		public AnimusPlayerType types;

		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		[Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
		public bool lateUpdate;

		public override void Reset()
		{
			value = null;

			everyFrame = false;
			lateUpdate = false;
		}

		public override void OnEnter()
		{
			SetCurrency();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			if (!lateUpdate)
			{
				SetCurrency();
			}
		}

		public override void OnLateUpdate()
		{
			if (lateUpdate)
			{
				SetCurrency();
			}

			if (!everyFrame)
			{
				Finish();
			}
		}

		public void SetCurrency()
		{
			// Level, Exp, ExpNormal and PlayRounds change nothing here. Values are stored as
			// given, without the digit caps DefineGetPlayer applies when reading.
			switch (types)
			{
				case AnimusPlayerType.Coin:
					Ire.Player.Instance.Coin = value.Value;
					break;
				case AnimusPlayerType.Gem:
					Ire.Player.Instance.Gem = value.Value;
					break;
				case AnimusPlayerType.Level:
					break;
				case AnimusPlayerType.MemoryShard:
					Ire.Player.Instance.Memoryshard = value.Value;
					break;
			}
		}
	}
}
