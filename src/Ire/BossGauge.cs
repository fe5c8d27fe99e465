/*
 * Shows a health gauge for one monster or companion NPC, with optional groggy and stability bars,
 * a name label and a short-lived damage number. InitVisable or Init binds a controller and looks
 * up its data row, Visable and Hide toggle the widgets, and Update refreshes the bars only while
 * the gauge is visible and bound. UpdateGauge makes the gauge visible, can schedule it to hide
 * after a second, and shows the summed damage of a hit for 1.5 seconds. Destroy can roll the bound
 * creature's box drop table and pass the rewards to its spawner before unbinding and hiding.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class BossGauge : MonoBehaviour
	{
		public UIWidget m_Panel = null;

		[Space(10.0f)]
		public UISprite m_spriteHp = null;
		public UISlider m_sliderHp = null;
		public UISlider m_sliderGroggy = null;
		public UISlider m_sliderStability = null;
		public UILabel m_labelName = null;
		public UILabel m_labelDamage = null;

		MonsterController m_controller = null;

		bool m_isVisiable = false;

		float m_fTimeVisableDamage = 0.0f;

		bool m_bUseHideInvoke = false;

		public bool IsVisiable { get { return m_isVisiable; } }

		SDataMonster m_dataMonster = null;
		SDataNPC m_dataNpc = null;

		/// <summary>
		/// Font size read from the damage label in Awake; used as the base size passed to
		/// Util.SetDamageSize on every hit.
		/// </summary>
		float m_fDefaultDamageSize = 0.0f;

		#region Function
		public void Awake()
		{
			Hide();

			if (m_labelDamage != null)
			{
				m_fDefaultDamageSize = m_labelDamage.fontSize;
			}
		}

		void Update()
		{
			ProcessGauges();
		}

		void ProcessGauges()
		{
			//
			if (!m_isVisiable)
			{
				return;
			}

			if (m_controller == null)
			{
				return;
			}

			//
			m_sliderHp.value = m_controller.HP.NormalizedHP;

			if (m_sliderGroggy != null)
			{
				float fGroggy = m_controller.Status.NormalizeGroggy;
				m_sliderGroggy.value = fGroggy;
			}

			if (m_sliderStability != null)
			{
				float fStability = m_controller.Status.NormalizeStability;
				m_sliderStability.value = fStability;
			}

			// The damage label stays up for 1.5 seconds of scaled time after its last hit, then
			// the timer is pinned at 1.5 and the label hidden.
			if (m_labelDamage.gameObject.activeSelf)
			{
				m_fTimeVisableDamage += Time.deltaTime;
				if (m_fTimeVisableDamage >= 1.5f)
				{
					// 강제로 초기화
					m_fTimeVisableDamage = 1.5f;
					m_labelDamage.gameObject.SetActive(false);
				}
			}
		}

		public void UseHideInvokeDamaged(bool bUse)
		{
			m_bUseHideInvoke = bUse;
		}

		public void InitVisable(MonsterController controller)
		{
			// A visible gauge keeps its current controller; Destroy or Hide must run before
			// another can be bound this way.
			if (m_isVisiable)
			{
				return;
			}

			Init(controller);

			Visable();
		}

		public void Init(MonsterController controller)
		{
			m_controller = controller;

			if (m_controller == null)
			{
				return;
			}

			if (controller is ComradeController)
			{
				// Data rows are looked up only while empty, so a row from an earlier Init stays in
				// use until Destroy clears it.
				if (m_dataNpc == null)
				{
					m_dataNpc = SystemDataMgr.Instance.NPCMgr.Find(m_controller.MonsterIndex);
				}

				if (m_dataNpc == null)
				{
					return;
				}

				if (m_labelName != null)
				{
					m_labelName.text = Util.LocalizedNameString(m_dataNpc.Index.ToString());
				}
			}
			else
			{
				if (m_dataMonster == null)
				{
					m_dataMonster = SystemDataMgr.Instance.MonsterMgr.Find(m_controller.MonsterIndex);
				}

				if (m_dataMonster == null)
				{
					return;
				}

				if (m_labelName != null)
				{
					m_labelName.text = Util.LocalizedNameString(m_dataMonster.Localize);
				}
			}

			// A creature already at zero health gets its name set but no bar refresh, and the
			// damage label is left as it was.
			if (m_controller.HP.NormalizedHP == 0.0f)
			{
				return;
			}

			//
			m_sliderHp.value = m_controller.HP.NormalizedHP;
			m_spriteHp.color = Util.GetAbnormalHPColor(AbnormalType.None);

			if (m_sliderGroggy != null)
			{
				// A creature whose maximum groggy is zero has its groggy bar hidden.
				if (controller.Status.MaxGroggy == 0.0f)
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive(false);
				}
				else
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive(true);
				}
				float fGroggy = m_controller.Status.NormalizeGroggy;
				m_sliderGroggy.value = fGroggy;
			}


			if (m_sliderStability != null)
			{
				float fStability = m_controller.Status.NormalizeStability;
				m_sliderStability.value = fStability;
			}

			//
			m_labelDamage.gameObject.SetActive(false);
		}

		public void SetAbnormalDamage(AbnormalType abnormal)
		{
			m_spriteHp.color = Util.GetAbnormalHPColor(abnormal);
		}

		public void UpdateGauge(Affect_Damage affect, Ability ability)
		{
			Visable();

			if (m_bUseHideInvoke)
			{
				// Hide is found by name, and each Hide cancels every pending invoke on this
				// component, including this one.
				Invoke("Hide", 1.0f);
			}

			//
			if (!m_isVisiable)
			{
				return;
			}

			ProcessGauges();

			//
			if (affect != null)
			{
				int nPD = Mathf.FloorToInt(affect.GetPhysicalDamage());

				int nDOT_Poison = Mathf.FloorToInt(affect
					.GetAbnormalDamage(AbnormalType.Poison));

				int nDOT_Growth = Mathf.FloorToInt(affect
					.GetAbnormalDamage(AbnormalType.Explosion));

				// Each part is floored before summing: 12.7 physical, 3.9 poison and 0 explosion
				// show as 12 + 3 + 0 = 15. A hit that floors to zero in all three parts leaves the
				// label untouched.
				if ((nPD == 0) &&
					(nDOT_Poison == 0) &&
					(nDOT_Growth == 0))
				{
					return;
				}

				m_labelDamage.gameObject.SetActive(true);

				m_labelDamage.text = (nPD +
					nDOT_Poison + nDOT_Growth).ToString();

				// Restarting the timer gives each new hit its own 1.5 seconds on screen.
				m_fTimeVisableDamage = 0.0f;

				// Color
				if (affect is Affect_Poison)
				{
					m_labelDamage.color = Util.GetAbnormalHPColor(AbnormalType.Poison);
				}
				else if (affect is Affect_Explosion)
				{
					m_labelDamage.color = Util.GetAbnormalHPColor(AbnormalType.Explosion);
				}
				else
				{
					Util.SetElementDamageColor(m_labelDamage, affect.Creator.ElementType);
				}

				Util.SetDamageSize(m_labelDamage, affect.Creator.ElementType,
					ability, m_fDefaultDamageSize);

				// The 1.5 factor applies after SetDamageSize, so 30 becomes 45. The 20 floor
				// applies last, so a critical hit on a size of 12 gives 18 and then 20.
				if (affect.IsCritical() || affect.IsSuperCombo())
				{
					m_labelDamage.fontSize = (int)(m_labelDamage.fontSize * 1.5f);
				}

				if (m_labelDamage.fontSize < 20)
				{
					m_labelDamage.fontSize = 20;
				}
			}
		}

		void GetDropItems()
		{
			if ((m_dataMonster == null)
				&& (m_dataNpc == null))
			{
				return;
			}

			//
			int nBoxDropIndex = 0;
			int nLoopCount = 0;

			//
			if (m_dataMonster != null)
			{
				// The altar flag swaps in the bonus drop index and loop count. Monster data wins
				// when both rows are set.
				nBoxDropIndex = Player.Instance.IsAltar ?
					m_dataMonster.BonusDropIndex : m_dataMonster.BoxDropIndex;

				nLoopCount = Player.Instance.IsAltar ?
					m_dataMonster.BonusDropLoopCount : m_dataMonster.DropLoopCount;
			}
			else if (m_dataNpc != null)
			{
				nBoxDropIndex = Player.Instance.IsAltar ?
					m_dataNpc.BonusDropIndex : m_dataNpc.BoxDropIndex;

				nLoopCount = Player.Instance.IsAltar ?
					m_dataNpc.BonusDropLoopCount : m_dataNpc.DropLoopCount;
			}

			// An index of 0 means the creature has no drop table.
			if (nBoxDropIndex == 0)
			{
				return;
			}

			//
			int nMaxLoopCount = SystemDataMgr.Instance.BoxDropMgr.Find(nBoxDropIndex).Count;

			// A loop count of 0 means a random number of rolls. Random.Range excludes its int
			// upper bound, so a Count of 4 gives 1 to 4 rolls.
			int nDropCount = (nLoopCount == 0) ? Random.Range(1, nMaxLoopCount + 1) : nLoopCount;

			bool bIsDrop = false;

			List<DropData> tDropData = new List<DropData>();

			//
			for (int nDrop = 0; nDrop < nDropCount; ++nDrop)
			{
				SDataBoxDrop tDataDrop = SystemDataMgr.Instance.BoxDropMgr.Drop(nBoxDropIndex);

				// Rolls that return no entry or a reward index of -1 add nothing; every other roll
				// adds one reward, repeats included.
				if ((tDataDrop != null)
					&& (tDataDrop.RewardIndex != -1))
				{
					DropData tData = new DropData();
					tData.index = tDataDrop.RewardIndex;
					tData.count = tDataDrop.RewardAmount;
					tDropData.Add(tData);

					bIsDrop = true;
				}
			}

			if (bIsDrop)
			{
				// Rewards are spawned only when the creature's spawner is an ItemBaseSpawner;
				// otherwise the rolled list is dropped.
				ItemBaseSpawner tSpawner = m_controller.Spawner as ItemBaseSpawner;
				if (tSpawner != null)
				{
					tSpawner.SetDropItems(tDropData.ToArray());
					tSpawner.ItemDrop();
				}
			}

			tDropData.Clear();
			tDropData = null;
		}

		public void Destroy(bool bDrop = true)
		{
			// Drops are rolled before the data rows are cleared, since GetDropItems reads them.
			if (bDrop)
			{
				GetDropItems();
			}

			//
			m_controller = null;
			m_bUseHideInvoke = false;

			m_dataMonster = null;
			m_dataNpc = null;

			//
			Hide();
		}

		public void Visable()
		{
			m_spriteHp.gameObject.SetActive(true);

			if (m_sliderGroggy != null)
			{
				// With no bound controller, the groggy bar is shown.
				if ((m_controller != null) && (m_controller.Status.MaxGroggy == 0.0f))
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive(false);
				}
				else
				{
					m_sliderGroggy.cachedTransform.gameObject.SetActive(true);
				}
			}
			if (m_sliderStability != null)
			{
				// The stability bar and name label are turned on only for bosses and companions;
				// Visable never turns them off, which is left to Hide.
				if ((m_controller is BossController) || (m_controller is ComradeController))
				{
					m_sliderStability.cachedTransform.gameObject.SetActive(true);
				}
			}

			if (m_labelName != null)
			{
				if ((m_controller is BossController) || (m_controller is ComradeController))
				{
					m_labelName.gameObject.SetActive(true);
				}
			}

			//
			m_isVisiable = true;
		}

		public void Hide()
		{
			// Cancels a hide scheduled by UpdateGauge so that it cannot fire later.
			CancelInvoke();

			m_spriteHp.gameObject.SetActive(false);
			if (m_sliderGroggy != null)
			{
				m_sliderGroggy.cachedTransform.gameObject.SetActive(false);
			}
			if (m_sliderStability != null)
			{
				m_sliderStability.cachedTransform.gameObject.SetActive(false);
			}
			if (m_labelName != null)
			{
				m_labelName.gameObject.SetActive(false);
			}

			//
			m_labelDamage.gameObject.SetActive(false);

			m_isVisiable = false;
		}
		#endregion
	}
}
