/*
 * Copies one player figure, chosen by types, into an FSM variable, either once on entering the
 * state or every frame. The lateUpdate flag decides whether OnUpdate or OnLateUpdate performs the
 * repeated read, and GetCurrency dispatches to the code for each figure. Coin, gem and memory
 * shard amounts are capped and then written as an int or as a formatted string, depending on the
 * target variable's type; level, experience and round counts are written directly.
 */
using UnityEngine;
using Ire;

namespace HutongGames.PlayMaker.Actions
{
	// animus
	// 플레이어 Value 가져오기
	/// <summary>
	/// 애니머스
	/// </summary>
	[TooltipAttribute("Returns the value currency in Define")]
	[ActionCategory("Animus")]
	public class DefineGetPlayer : FsmStateAction
	{
		#region MemberVariable
		[Tooltip("player.")]
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmVar value;

		/// <summary>
		/// Selects which figure GetCurrency reads; the enum is declared with DefineSetPlayer and
		/// shared by both actions.
		/// </summary>
		public AnimusPlayerType types;

		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		[Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
		public bool lateUpdate;
		#endregion



		#region Function TargetAction
		/// <summary>
		/// 초기화 
		/// </summary>
		public override void Reset()
		{
			value = null;

			everyFrame = false;
			lateUpdate = false;
		}

		/// <summary>
		/// 시작하는 함수
		/// </summary>
		public override void OnEnter()
		{
			GetCurrency();

			// Without everyFrame the single read above is the whole job, so the action ends here.
			if (!everyFrame)
			{
				Finish();
			}
		}

		/// <summary>
		/// 갱신부
		/// </summary>
		public override void OnUpdate()
		{
			if (!lateUpdate)
			{
				GetCurrency();
			}
		}

		/// <summary>
		/// 마지막 갱신부
		/// </summary>
		public override void OnLateUpdate()
		{
			if (lateUpdate)
			{
				GetCurrency();
			}

			if (!everyFrame)
			{
				Finish();
			}
		}
		#endregion


		#region GetVariable Func
		/// <summary>
		/// Coin을 가져오는 함수
		/// </summary>
		private void SetCoin()
		{
			int realValue = Player.Instance.Coin;

			// 6자리가 넘어가면 6자리로 강제로 초기화 시담
			if (realValue > 999999)
			{
				// Caps the shown value at six digits: a balance of 1234567 is written as 999999.
				// The player's stored coin total is not changed.
				realValue = 999999;
			}

			// Only Int and String targets receive a value; a variable of any other type is left as
			// it was.
			switch (value.Type)
			{
				case VariableType.Int:
					value.SetValue(realValue);
					break;
				case VariableType.String:
					value.SetValue(Util.ConvertNumberForm(realValue));
					break;
			}
		}

		/// <summary>
		/// Memory 가져오는 함수
		/// </summary>
		private void SetMemory()
		{
			int realValue = Player.Instance.Memoryshard;

			// 5자리가 넘어가면 5자리로 강제로 초기화 시담
			if (realValue > 99999)
			{
				// Memory shards are capped at five digits instead of six, so 123456 is written as
				// 99999.
				realValue = 99999;
			}

			switch (value.Type)
			{
				case VariableType.Int:
					value.SetValue(realValue);
					break;
				case VariableType.String:
					value.SetValue(Util.ConvertNumberForm(realValue));
					break;
			}
		}

		/// <summary>
		/// Gem을 가져오는 함수
		/// </summary>
		private void SetGem()
		{
			int realValue = Player.Instance.Gem;

			// 6자리가 넘어가면 6자리로 강제로 초기화 시담
			if (realValue > 999999)
			{
				realValue = 999999;
			}

			switch (value.Type)
			{
				case VariableType.Int:
					value.SetValue(realValue);
					break;
				case VariableType.String:
					value.SetValue(Util.ConvertNumberForm(realValue));
					break;
			}
		}

		public void GetCurrency()
		{
			switch (types)
			{
				case AnimusPlayerType.Coin:
					SetCoin();
					break;
				case AnimusPlayerType.Gem:
					SetGem();
					break;
				case AnimusPlayerType.MemoryShard:
					SetMemory();
					break;
				case AnimusPlayerType.Level:
					// Level is always written as a string made of the localized LEVEL label, a
					// space and the number, whatever the variable's type.
					value.SetValue(
						Util.AppendString(
							Util.LocalizedNameString("LEVEL"),
							" ",
							Player.Instance.Level.ToString()));
					break;
				case AnimusPlayerType.Exp:
					value.SetValue(
						Player.Instance.EXP.ToString());
					break;
				case AnimusPlayerType.ExpNormal:
					// Normalized experience is passed on as is, not turned into a string.
					value.SetValue(Player.Instance.NormalizedEXP);
					break;
				case AnimusPlayerType.PlayRounds:
					value.SetValue(Player.Instance.VisableRounds.ToString());
					break;
			}
		}

		#endregion
	}
}
