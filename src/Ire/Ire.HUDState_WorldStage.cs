/*
 * Drives the world-map stage screen, which runs in one of two modes chosen by SetWorldStage. Start
 * mode shows a scrolling row of quest tags with a detail panel for the selected quest. Result mode
 * shows the outcome of a finished run from a QuestRecorder. StateEnable links input and starts the
 * InitQuests coroutine, which waits for the quest list, builds the tags and selects the current
 * one. Selection and unselection must be paired, because they raise and lower a tag and rebuild
 * the reward grids. Confirming a result writes ranks and rewards to Player and save data.
 * StateDisable tears down tags and textures and stores the selected quest index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using InControl;
using System;

namespace Ire
{
public class HUDState_WorldStage : HUDState
{
	[Space(10)]
	public UISprite		m_sprFadeFront;

	[Space(10)]
	[Header("FSM")]
	public	PlayMakerFSM	m_fsmQuestLists;

	[Space(10)]
	[Header("Resources")]
	public GameObject	m_resQuestTag;
	/// <summary>
	/// Prefab cloned per reward or drop entry; each clone must carry an ItemRewardBox.
	/// </summary>
	public GameObject	m_resItemReward;
	
	[Header("Buttons")]
	public	HUDEventControlButton	m_btCancel;
	public	HUDEventControlButton	m_btOK;
	public	HUDEventControlButton	m_btConfirm;
	public	HUDEventControlButton	m_btAltar;

	[Header("Quest Controls")]
	public	UILabel			m_labelQuestTitle;
	public	UILabel			m_labelDescription;
	
	[Space(10)]
	public	UIScrollView	m_scrollViewDescription;
	public	UIScrollView	m_scrollViewQuest;
	public	UIWrapContent	m_wrapQuest;
	public	UIGrid			m_gridQuest;

	[Space(10)]
	public	UIScrollView	m_scrollViewStartReward;
	public	UIWrapContent	m_wrapStartReward;
	public	UIGrid			m_gridStartReward;
	public	UILabel			m_labelStartRewardTitle;
	public	UILabel			m_labelStartLevel;
	[Space(10)]
	public	UIScrollView	m_scrollViewResultDrop;
	public	UIWrapContent	m_wrapResultDrop;
	public	UIGrid			m_gridResultDrop;
	public	UILabel			m_labelUsePotion;
	public	UILabel			m_labelPlayTime;

	
	[Space(10)]
	public	UIGrid			m_gridStartStar;
	public	UIGrid			m_gridStartInfo;
	public	UIGrid			m_gridResultStar;
	public	UIGrid			m_gridResultInfo;

	
	[Space(10)]
	public UITexture[]	m_arTexRegion;
	public UITexture[]	m_arTexBoss;

	[Space(10)]
	public UILabel		m_labelNarator;
	public UITexture	m_texNarator;

	
	[Header("Container")]
	[Space(10)]
	public	UIWidget		m_widgetQuestStart;
	public	UIWidget		m_widgetQuestResult;
	public	UIWidget		m_widgetResultSuccess;
	public	UIWidget		m_widgetResultFail;
	public	UIWidget		m_widgetResultBonus;

	/// <summary>
	/// Supplies the quest list and the stored quest index; it must be set through SetWorldStage
	/// before StateEnable runs.
	/// </summary>
	private WorldStageInfo	m_worldStageInfo;
	/// <summary>
	/// Index of the selected tag in m_gridQuest, used both as a grid child index and as an index
	/// into m_listQuest.
	/// </summary>
	private int				m_nCurQuestIndex;

	/// <summary>
	/// Fixed by SetWorldStage. LinkEventControls and UnLinkEventControls both branch on it, so it
	/// must not change while the controls are linked, or some handlers would stay subscribed.
	/// </summary>
	private bool			m_isResult;
	/// <summary>
	/// Present only in result mode. It is cleared on full teardown in StateDisable.
	/// </summary>
	private QuestRecorder	m_recorder;

	/// <summary>
	/// Written by OnMove; nothing in this class reads it back.
	/// </summary>
	private Vector2			m_vec2Move = Vector2.zero;
	/// <summary>
	/// Horizontal stick input consumed each frame by ProcessLookScroll.
	/// </summary>
	private	Vector2			m_vec2Look = Vector2.zero;
	/// <summary>
	/// True while the quest row scroll animation runs. SelectionQuest, ShiftCurrentQuest and
	/// OnSelectQuest ignore input while it is set.
	/// </summary>
	private bool			m_bScrollQuestLists;
	/// <summary>
	/// Set when InitQuests finds a tag with its alarm sprite active. StateDisable then keeps the
	/// alarm quest index in m_nQuest instead of overwriting it with the current selection.
	/// </summary>
	private bool			m_bAlramTag;

	/// <summary>
	/// Resource paths currently loaded into the region, boss and narrator textures. They are
	/// compared in InitQuestTexture to skip reloads and are released by DestroyQuestTexture.
	/// </summary>
	private	string							m_strRegionTexture;
	private string							m_strBossTexture;
	private string							m_strNaratorTexture;

	/// <summary>
	/// Star sprites filled by FindQuestInfo; the first N are activated to show a rank of N.
	/// </summary>
	private	List<UISprite>					m_listStartStar = new List<UISprite>();
	private	List<UISprite>					m_listResultStar = new List<UISprite>();

	/// <summary>
	/// Pairs an info slot's sprite, taken from the grid child, with the label on that child's first
	/// child.
	/// </summary>
	private struct stInfoQuest
	{
		public	UISprite	sprite;
		public	UILabel		label;
	}

	/// <summary>
	/// Start slots are 0 time limit, 1 EXP and 2 gold. Result slots are 0 EXP, 1 gold, 2 memory
	/// shard and 3 gem, as filled by InitStartQuestInfo and InitResultSuccess.
	/// </summary>
	private	List<stInfoQuest>				m_listStartInfo = new List<stInfoQuest>();
	private	List<stInfoQuest>				m_listResultInfo = new List<stInfoQuest>();

	
	void Awake()
	{
		m_stateName = "WorldStage";
		// Caches star and info widgets once. The four grids must already have their children laid
		// out as child/first-child, or GetChild(0) throws.
		FindQuestInfo();
	}

	void FindQuestInfo()
	{
		// Each star child holds its UISprite on its first child, not on itself.
		for (int i = 0; i < m_gridStartStar.transform.childCount; ++i)
		{
			UISprite sprite = m_gridStartStar.transform.GetChild(i).GetChild(0).GetComponent<UISprite>();
			m_listStartStar.Add(sprite);
		}

		for (int i = 0; i < m_gridResultStar.transform.childCount; ++i)
		{
			UISprite sprite = m_gridResultStar.transform.GetChild(i).GetChild(0).GetComponent<UISprite>();
			m_listResultStar.Add(sprite);
		}

		for (int i = 0; i < m_gridStartInfo.transform.childCount; ++i)
		{
			UISprite sprite = m_gridStartInfo.transform.GetChild(i).GetComponent<UISprite>();
			UILabel label = m_gridStartInfo.transform.GetChild(i).GetChild(0).GetComponent<UILabel>();

			stInfoQuest infoQuest;
			infoQuest.sprite = sprite;
			infoQuest.label = label;
			m_listStartInfo.Add(infoQuest);
		}

		for (int i = 0; i < m_gridResultInfo.transform.childCount; ++i)
		{
			UISprite sprite = m_gridResultInfo.transform.GetChild(i).GetComponent<UISprite>();
			UILabel label = m_gridResultInfo.transform.GetChild(i).GetChild(0).GetComponent<UILabel>();

			stInfoQuest infoQuest;
			infoQuest.sprite = sprite;
			infoQuest.label = label;
			m_listResultInfo.Add(infoQuest);
		}
	}

	public override void	Initialize(HudMng hudMng, int state)
	{
		// Runs once per instance; later calls keep the first manager and state.
		if (m_bInitialize == true)
			return;

		m_bInitialize	= true;

		m_hudMng		= hudMng;
		m_state			= state;

		HUD_Initialize();
	}

	public override void	StateEnable()
	{
		m_bAlramTag = false;
		// When the manager's current state is the altar popup or the start-error popup, the screen
		// is still shown underneath, so the fade-in is skipped.
		if (!(m_hudMng.GetCurState() is HUDState_PopupAltar) && !(m_hudMng.GetCurState() is HUDState_PopupConfirmErrorStart))
		{
			(m_hudMng as HudWorldMng).SessionFadeIn(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.8235294f);
		}

		// Clears stick input left over from a previous activation so ProcessLookScroll does not
		// drift.
		m_vec2Look = Vector2.zero;
		LinkEventControls();

		// Quest tags are built in a coroutine because the quest list may still be empty when the
		// state is enabled.
		StartCoroutine(InitQuests());	

		// Sets the pad-hint FSM to match the device the player used last.
		OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
	}

	public override void	StateDisable()
	{
		HUDState hudPrevState = m_hudMng.GetPrevState();

		// A full teardown (fade-out, tag and texture release, recorder cleared) happens when the
		// next state is one of the two guide popups, or when the previous state is missing or is
		// not a world stage. Other transitions keep the tags for a later return.
		if (((m_hudMng.GetNextState() != null && (m_hudMng.GetNextState() is HUDState_PopupConfirmGuideReinforce || 
			m_hudMng.GetNextState() is HUDState_PopupConfirmGuideStat)) ||
			hudPrevState == null || !(hudPrevState is HUDState_WorldStage)))
		{
			m_recorder = null;
			(m_hudMng as HudWorldMng).SessionFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 
				0.0f, 0.8235294f);

			DestroyQuests();
			DestroyQuestTexture();
		}

		// Going to the in-app shop hides the widget and fade sprite at once instead of waiting for
		// a fade.
		if (m_hudMng.GetNextState() != null && m_hudMng.GetNextState() is HUDState_ShopInapp)
		{
			(m_hudMng as HudWorldMng).SessionChange();
			m_widget.gameObject.SetActive(false);
			m_sprFadeFront.cachedGameObject.SetActive(false);
		}

		// With an alarm tag found, m_nQuest already holds the alarm index, so only the save
		// happens.
		if (!m_bAlramTag)
		{
			m_worldStageInfo.m_nQuest = m_nCurQuestIndex;	
		}
		m_worldStageInfo.SaveLastQuestIndex();
		
		UnLinkEventControls();
		// Always turns the pad hints off when leaving, whatever device is active.
		m_hudMng.m_fsmPadControl.SendEvent("Event_StageOff");
	}

	public override void	UpdateProcessing()
	{
		ProcessLookScroll();
	}

	public override void	Destroy()
	{
		HUD_Destroy();
	}

	private IEnumerator InitQuests()
	{
		// Polls once per frame until the quest list exists and has at least one entry.
		while (m_worldStageInfo.m_listQuest == null || m_worldStageInfo.m_listQuest.Count == 0)
		{
			yield return new WaitForEndOfFrame();
		}

		// Tags are built only on an empty grid. When returning from a popup the tags remain, and
		// the else branch lowers the raised tag so that SelectionQuest can raise it again.
		if (m_gridQuest.transform.childCount == 0)
		{
			for (int i = 0; i < m_worldStageInfo.m_listQuest.Count; ++i)
			{
			// Debug clear mode shows every quest. Otherwise a quest with a predecessor is listed
			// only if the predecessor at the same level has a cleared record other than -1.
			if (!GameCore.m_bDebugClearMode)
				{
			if (m_worldStageInfo.m_listQuest[i].PrevIndex != 0)
				{
					// The key packs quest index and level into one number, e.g. PrevIndex 1203 and
					// level 2 give 12032, the same form SaveClearedConfirm uses when storing.
					long	questKey = m_worldStageInfo.m_listQuest[i].PrevIndex * 10 + m_worldStageInfo.m_listQuest[i].QuestLevel;
					int nQuestLv;
					if (Player.Instance.DicQuestCleared.TryGetValue(questKey, out nQuestLv))
					{
						if (nQuestLv == -1)
						continue;
					}
					else
					continue;
				}
				}
				
				GameObject _res = Instantiate(m_resQuestTag, Vector3.zero, Quaternion.identity) as GameObject;
				_res.transform.parent = m_gridQuest.transform;
				_res.transform.localScale = Vector3.one;
				_res.transform.localRotation = Quaternion.identity;

				WorldStageQuestTag _tag = _res.GetComponent<WorldStageQuestTag>();
				_tag.Init(m_scrollViewQuest, i, m_worldStageInfo.m_listQuest[i]);

				// Result mode builds tags only for display: no click handler and no alarm check.
				if (!m_isResult)
				{
					if (_tag.m_spriteAlarm.gameObject.activeSelf == true)
					{
						// A tag whose alarm sprite is active becomes the selection and is also
						// written back to m_nQuest.
						m_nCurQuestIndex = m_worldStageInfo.m_nQuest = i;
						m_bAlramTag = true;
					}

					// The button carries its list index so OnSelectQuest can recover it from the
					// click.
					_tag.m_button.data				= i;
					_tag.m_button.OnEventClick     += OnSelectQuest;
				}
			}
		}
		else
		{
			UnSelectionQuest(m_nCurQuestIndex);
		}

		m_wrapQuest.SortBasedOnScrollMovement();
		m_wrapQuest.minIndex 	= 0;
		// Becomes -1 when no tag was created.
		m_wrapQuest.maxIndex 	= m_gridQuest.transform.childCount - 1;

		m_gridQuest.Reposition();
		
		// The grid is repositioned again one frame later, so that tags created this frame are laid
		// out before SelectionQuest reads positions.
		yield return new WaitForEndOfFrame();

		m_gridQuest.Reposition();

		SelectionQuest(m_nCurQuestIndex);
			
		// SelectionQuest sets this flag when it starts the scroll, so clearing it here lets input
		// through during the opening scroll.
		m_bScrollQuestLists	= false;		
	}

	private void DestroyQuests()
	{
		// Resets the row's scroll so that a rebuilt list starts at the left.
		m_scrollViewQuest.panel.cachedTransform.localPosition	= Vector3.zero;
		m_scrollViewQuest.panel.clipOffset						= Vector2.zero;

		// Must run before the children are destroyed, because it looks up the selected tag by
		// index.
		UnSelectionQuest(m_nCurQuestIndex);

		while (m_gridQuest.transform.childCount != 0)
		{
			WorldStageQuestTag tag = m_gridQuest.transform.GetChild(0).GetComponent<WorldStageQuestTag>();
			tag.m_button.OnEventClick	-= OnSelectQuest;
			// DestroyImmediate detaches the child at once, so childCount falls and the loop ends;
			// a deferred Destroy would leave the count unchanged.
			DestroyImmediate(tag.gameObject);
		}

		m_wrapQuest.SortBasedOnScrollMovement();
		m_wrapQuest.minIndex 	= 0;
		m_wrapQuest.maxIndex 	= m_gridQuest.transform.childCount - 1;

		m_gridQuest.Reposition();
	}

	/// <summary>
	/// Reverses SelectionQuest. It lowers the tag at m_nCurQuestIndex by 20 units and empties both
	/// the start-reward grid and the result-drop grid, resetting their scroll panels.
	/// </summary>
	private void UnSelectionQuest(int indx)
	{
		if (m_worldStageInfo.m_listQuest == null || m_worldStageInfo.m_listQuest.Count == 0)
			return;

		// The lookup uses m_nCurQuestIndex, not the indx argument.
		WorldStageQuestTag item = m_gridQuest.GetChild(m_nCurQuestIndex).GetComponent<WorldStageQuestTag>();
		item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y - 20.0f, item.transform.localPosition.z);

		while (m_gridStartReward.transform.childCount != 0)
		{
			DestroyImmediate(m_gridStartReward.transform.GetChild(0).gameObject);
		}

		m_wrapStartReward.SortBasedOnScrollMovement();
		m_wrapStartReward.minIndex = 0;
		m_wrapStartReward.maxIndex = 0;

		m_gridStartReward.Reposition();

		if (m_scrollViewStartReward.panel != null)
		{
			m_scrollViewStartReward.panel.cachedTransform.localPosition		= Vector3.zero;
			m_scrollViewStartReward.panel.clipOffset						= Vector2.zero;
			m_scrollViewStartReward.UpdateScrollbars(false);			
		}

		m_gridStartReward.Reposition();


		while (m_gridResultDrop.transform.childCount != 0)
		{
			DestroyImmediate(m_gridResultDrop.transform.GetChild(0).gameObject);
		}

		m_wrapResultDrop.SortBasedOnScrollMovement();
		m_wrapResultDrop.minIndex = 0;
		m_wrapResultDrop.maxIndex = 0;

		m_gridResultDrop.Reposition();

		if (m_scrollViewResultDrop.panel != null)
		{
			m_scrollViewResultDrop.panel.cachedTransform.localPosition		= Vector3.zero;
			m_scrollViewResultDrop.panel.clipOffset							= Vector2.zero;
			m_scrollViewResultDrop.UpdateScrollbars(false);			
		}

		m_gridResultDrop.Reposition();
	}
	
	/// <summary>
	/// Raises the tag at indx by 20 units, scrolls the row and refills the detail panel. Each call
	/// must be matched by one UnSelectionQuest, or the tag's height drifts.
	/// </summary>
	private void SelectionQuest(int indx)
	{
		if (m_worldStageInfo.m_listQuest == null || m_worldStageInfo.m_listQuest.Count == 0)
			return;

		// While a scroll is running the call returns before raising the tag or refreshing the
		// panel.
		if (m_bScrollQuestLists == true)
			return;
		
		WorldStageQuestTag item = m_gridQuest.GetChild(indx).GetComponent<WorldStageQuestTag>();
		item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + 20.0f, item.transform.localPosition.z);

		// The row scrolls only past the third tag. With cellWidth 200 and indx 5 the offset is
		// 200*(5-2) = 600, so toPos.x is -600; indices 0 to 2 give 0.
		float offset = m_gridQuest.cellWidth * ((indx > 2) ? (indx-2) : 0);

		m_fsmQuestLists.Fsm.GetFsmVector3("toPos").Value = new Vector3(-offset, 0.0f, 0.0f);
		m_fsmQuestLists.Fsm.GetFsmVector3("fromPos").Value = m_scrollViewQuest.panel.cachedTransform.localPosition;

		m_fsmQuestLists.SendEvent("Event_Scroll");

		m_bScrollQuestLists	= true;

		InitQuestInfo(indx);
	}
	
	private void InitQuestInfo(int indx)
	{
		// Sets the title from the quest's own index first. The mode-specific init below then
		// overwrites it when the quest's event flow has a code.
		int localizeCode = m_worldStageInfo.m_listQuest[indx].Index;
		m_labelQuestTitle.text 	= Util.LocalizedNameString(localizeCode.ToString());		

		if (m_isResult == true)
			InitResultQuestInfo(indx);
		else
			InitStartQuestInfo(indx);
	}

	/// <summary>
	/// Fills the success panel from the quest data and the recorder. Textures come from narrator
	/// slots 2 and 3, and text from EventFlow[1].
	/// </summary>
	private void InitResultSuccess(SDataQuest quest)
	{
		InitQuestTexture(quest, 2, 3);

		m_widgetResultFail.gameObject.SetActive(false);
		m_widgetResultSuccess.gameObject.SetActive(true);

		(m_hudMng as HudWorldMng).m_fsmEffect.SendEvent("Event_Success");

		int localizeCode = quest.EventFlow[1];
		if (localizeCode != 0)
		{
			m_labelQuestTitle.text = Util.LocalizedNameString(localizeCode.ToString());
			m_labelDescription.text = Util.LocalizedContentsString(localizeCode.ToString());
		}
		else
		{
			m_labelQuestTitle.text = string.Empty;
			m_labelDescription.text = string.Empty;
		}

		if (m_recorder.RewardExp != 0)
		{
			// A nonzero bonus is shown blue in parentheses after the base value, e.g. EXP 100 with
			// bonus 20 reads as "100(20)". Util.sb is a shared builder, so it is emptied right
			// after use.
			string fontstring = Util.AppendString("(", m_recorder.RewardExp, ")");
			fontstring = Util.sb.AppendFormat(Util.ColorMarkup(Color.blue), fontstring).ToString();
			Util.sb.Remove(0, Util.sb.Length);

			m_listResultInfo[0].label.text = Util.AppendString(quest.EXP.ToString(), fontstring);
		}
		else
		{
			m_listResultInfo[0].label.text = quest.EXP.ToString();
		}

		if (m_recorder.RewardGold != 0)
		{
			string fontstring = Util.AppendString("(", m_recorder.RewardGold, ")");
			fontstring = Util.sb.AppendFormat(Util.ColorMarkup(Color.blue), fontstring).ToString();
			Util.sb.Remove(0, Util.sb.Length);

			// The gold slot shows the quest's base gold plus the gold collected in the run.
			m_listResultInfo[1].label.text = Util.AppendString((quest.Gold + m_recorder.Gold).ToString(), fontstring);
		}
		else
		{
			m_listResultInfo[1].label.text = (quest.Gold + m_recorder.Gold).ToString();
		}

		m_listResultInfo[2].label.text = m_recorder.Memoryshard.ToString();
		m_listResultInfo[3].label.text = m_recorder.Gem.ToString();		

		// A failed rank hides every star. Otherwise the first (int)Rank stars are shown, e.g. a
		// rank whose value is 2 lights stars 0 and 1.
		for (int i = 0; i < m_listResultStar.Count; ++i)
		{
			if (m_recorder.Rank == QuestRank.None)
			{
				m_listResultStar[i].gameObject.SetActive(false);		
				continue;
			}

			if (i < (int)(m_recorder.Rank))
				m_listResultStar[i].gameObject.SetActive(true);		
			else
				m_listResultStar[i].gameObject.SetActive(false);					
		}

		m_labelUsePotion.text = m_recorder.UsePortionCount.ToString();

		string	playSec = Util.ConvertDetailTimeString(m_recorder.PlaySecond);
		string	limitSec = Util.ConvertDetailTimeString(quest.LimitTime);

		// Reaching or passing the time limit colors the play time with downColor, and beating it
		// uses upColor. The limit follows in parentheses.
		if (m_recorder.PlaySecond >= quest.LimitTime)
		{
			playSec = Util.sb.AppendFormat(Util.ColorMarkup(downColor), playSec).ToString();
		}
		else
		{
			playSec = Util.sb.AppendFormat(Util.ColorMarkup(upColor), playSec).ToString();
		}
		Util.sb.Remove(0, Util.sb.Length);

		m_labelPlayTime.text = Util.AppendString(playSec, "(", limitSec, ")");

		m_widgetResultBonus.gameObject.SetActive(false);
		
		// The record read here is the one from before this run, because SaveClearedConfirm updates
		// it only on confirm.
		long questKey = quest.Index * 10 + quest.QuestLevel;
		int nQuestLv;
		if (Player.Instance.DicQuestCleared.TryGetValue(questKey, out nQuestLv))
		{
			// The bonus banner shows only for an S rank that beats the stored rank, or for an S
			// rank with no record at all.
			if (nQuestLv < (int)(m_recorder.Rank) && m_recorder.Rank == QuestRank.S)
			{
				m_widgetResultBonus.gameObject.SetActive(true);			
			}
		}
		else
		{
			if (m_recorder.Rank != QuestRank.None && m_recorder.Rank == QuestRank.S)
			{
				m_widgetResultBonus.gameObject.SetActive(true);			
			}
		}
	}

	/// <summary>
	/// Fills the fail panel from narrator slots 4 and 5 and EventFlow[2]; stars and rewards are not
	/// touched.
	/// </summary>
	private void InitResultFail(SDataQuest quest)
	{
		InitQuestTexture(quest, 4, 5);

		m_widgetResultFail.gameObject.SetActive(true);
		m_widgetResultSuccess.gameObject.SetActive(false);

		int localizeCode = quest.EventFlow[2];
		if (localizeCode != 0)
		{
			m_labelQuestTitle.text = Util.LocalizedNameString(localizeCode.ToString());
			m_labelDescription.text = Util.LocalizedContentsString(localizeCode.ToString());
		}
		else
		{
			m_labelQuestTitle.text = string.Empty;
			m_labelDescription.text = string.Empty;
		}
	}

	/// <summary>
	/// The arguments are preferred slots in NaratorInfo, with texture names on even slots and texts
	/// on odd ones. Each loop steps back two slots until one exists. For example, (4,5) on a
	/// four-entry array gives texture slot 2 and text slot 3. With (0,1) neither loop runs, and
	/// slots 0 and 1 are kept.
	/// </summary>
	private void InitQuestTexture(SDataQuest quest, int indxTexture, int indxLocal)
	{
		string texName = quest.NaratorInfo[0];
		string localize = quest.NaratorInfo[1];
		
		for (; indxTexture > 0; indxTexture -= 2)
		{
			if (indxTexture < quest.NaratorInfo.Length)
			{
				texName = quest.NaratorInfo[indxTexture];
				break;
			}
		}
		
		for (; indxLocal > 1; indxLocal -= 2)
		{
			if (indxLocal < quest.NaratorInfo.Length)
			{
				localize = quest.NaratorInfo[indxLocal];
				break;
			}
		}

		string	strRegion = Util.AppendString("UI/Section/", quest.SectionImages[0].Trim());
		string	strBoss = Util.AppendString("UI/Section/BossImage/", quest.SectionImages[1].Trim());
		string	strNarator = Util.AppendString("NPC/", texName.Trim());
		
		// A texture is reloaded only when its path changes, and the previous resource is unloaded
		// first.
		if (strRegion != m_strRegionTexture)
		{
			if (string.IsNullOrEmpty(m_strRegionTexture) == false)
			{
				ResourcesMgr.UnLoadResource(m_strRegionTexture);
			}

			m_strRegionTexture	= strRegion;
			Texture resTexture	= ResourcesMgr.LoadResource(m_strRegionTexture) as Texture;

			for (int i = 0; i < m_arTexRegion.Length; ++i)
			{
				if (m_arTexRegion[i].mainTexture != resTexture)
				{
					m_arTexRegion[i].mainTexture = resTexture;
				}

				// The enabled flag is toggled off and on so the widget picks up the new texture.
				m_arTexRegion[i].enabled = false;
				m_arTexRegion[i].enabled = true;
			}
		}

		if (strBoss != m_strBossTexture)
		{
			if (string.IsNullOrEmpty(m_strBossTexture) == false)
			{
				ResourcesMgr.UnLoadResource(m_strBossTexture);
			}

			m_strBossTexture	= strBoss;
			Texture resTexture	= ResourcesMgr.LoadResource(m_strBossTexture) as Texture;
			
			for (int i = 0; i < m_arTexBoss.Length; ++i)
			{
				if (m_arTexBoss[i].mainTexture != resTexture)
				{
					m_arTexBoss[i].mainTexture = resTexture;
				}

				m_arTexBoss[i].enabled = false;
				m_arTexBoss[i].enabled = true;
			}
		}

		if (strNarator != m_strNaratorTexture)
		{
			if (string.IsNullOrEmpty(m_strNaratorTexture) == false)
			{
				ResourcesMgr.UnLoadResource(m_strNaratorTexture);
			}

			m_strNaratorTexture	= strNarator;
			Texture resTexture	= ResourcesMgr.LoadResource(m_strNaratorTexture) as Texture;
			
			if (m_texNarator.mainTexture != resTexture)
			{
				m_texNarator.mainTexture = resTexture;
			}

			m_texNarator.enabled = false;
			m_texNarator.enabled = true;
			
			// The narrator label is set only in this branch, so it changes together with the
			// narrator texture.
			m_labelNarator.text = Util.LocalizedNameString(localize.Trim());
		}
	}

	private void DestroyQuestTexture()
	{
		ResourcesMgr.UnLoadResource(m_strRegionTexture);
		ResourcesMgr.UnLoadResource(m_strBossTexture);
		ResourcesMgr.UnLoadResource(m_strNaratorTexture);

		// The paths are set to null so the next InitQuestTexture treats every texture as new and
		// reloads it.
		m_strRegionTexture	= null;
		m_strBossTexture	= null;
		m_strNaratorTexture	= null;
	}

	private void InitResultQuestInfo(int indx)
	{
		SDataQuest quest = m_worldStageInfo.m_listQuest[indx];

		// This must run before the drop list is built, because it adds first-clear items to
		// m_recorder.DropItems.
		CheckFirstClearDropItems(quest);

		if (m_recorder.Rank == QuestRank.None)
			InitResultFail(quest);
		else
			InitResultSuccess(quest);

		m_btAltar.gameObject.SetActive(false);
		
		// Each recorded drop becomes a reward box carrying its count and bonus flag.
		List<DropData>	listDrops = m_recorder.DropItems;
		for (int i = 0; i < listDrops.Count; ++i)
		{
			GameObject _res = Instantiate(m_resItemReward, Vector3.zero, Quaternion.identity) as GameObject;
			_res.transform.parent = m_gridResultDrop.transform;
			_res.transform.localScale = Vector3.one;
			_res.transform.localRotation = Quaternion.identity;


			ItemRewardBox _tag = _res.GetComponent<ItemRewardBox>();
			_tag.Init(m_scrollViewResultDrop, listDrops[i].index, listDrops[i].count, listDrops[i].bonus);
		}

		m_wrapResultDrop.SortBasedOnScrollMovement();
		m_wrapResultDrop.minIndex = 0;
		m_wrapResultDrop.maxIndex = listDrops.Count - 1;

		m_gridResultDrop.Reposition();

		m_scrollViewResultDrop.panel.cachedTransform.localPosition		= Vector3.zero;
		m_scrollViewResultDrop.panel.clipOffset							= Vector2.zero;
		m_scrollViewResultDrop.UpdateScrollbars(false);
		
		m_gridResultDrop.Reposition();

		// Result mode hides the quest row; start mode shows it again.
		m_gridQuest.gameObject.SetActive(false);
	}
	
	private void InitStartQuestInfo(int indx)
	{
		SDataQuest quest = m_worldStageInfo.m_listQuest[indx];
		InitQuestTexture(quest, 0, 1);

		int locanlizeCode = quest.EventFlow[0];
		if (locanlizeCode != 0)
		{
			m_labelQuestTitle.text = Util.LocalizedNameString(locanlizeCode.ToString());
			m_labelDescription.text = Util.LocalizedContentsString(locanlizeCode.ToString());
		}
		else
		{
			m_labelQuestTitle.text = string.Empty;
			m_labelDescription.text = string.Empty;
		}

		m_listStartInfo[0].label.text = Util.ConvertDetailTimeString(quest.LimitTime);
		m_listStartInfo[1].label.text = quest.EXP.ToString();
		m_listStartInfo[2].label.text = quest.Gold.ToString();
		m_labelStartLevel.text = Util.AppendString(Util.LocalizedNameString("LEVEL"), " ", quest.RecommendLevel.ToString());
		
		// A record of -1 hides all stars, N shows the first N, and a missing record hides them
		// all.
		long questKey = quest.Index * 10 + quest.QuestLevel;
		int nQuestLv;
		if (Player.Instance.DicQuestCleared.TryGetValue(questKey, out nQuestLv))
		{
			for (int i = 0; i < m_listStartStar.Count; ++i)
			{
				if (nQuestLv == -1)				
					m_listStartStar[i].gameObject.SetActive(false);				
				else if (i < nQuestLv)				
					m_listStartStar[i].gameObject.SetActive(true);				
				else
					m_listStartStar[i].gameObject.SetActive(false);
			}			
		}
		else
		{
			for (int i = 0; i < m_listStartStar.Count; ++i)
			{
				m_listStartStar[i].gameObject.SetActive(false);
			}
		}

		// Only stages that are not Main quests show the altar button.
		if (quest.QuestType != QuestType.Main)
		{
			m_btAltar.gameObject.SetActive(true);
		}
		else
		{
			m_btAltar.gameObject.SetActive(false);
		}

		// Counts the reward entries and sets the wrap content's upper bound below.
		int	nRewardItems = 0;
		bool bCleared = IsClearedQuest(quest);

		// An uncleared Main quest with a first-clear box previews that box. Any other case
		// previews the quest's regular drop list.
		if (quest.QuestType == QuestType.Main && quest.FirstClearReward != 0 && !bCleared)
		{
			List<SDataBoxDrop> listDrops = SystemDataMgr.Instance.BoxDropMgr.Find(quest.FirstClearReward);
			if (listDrops != null)
			{
				for (int i = 0; i < listDrops.Count; ++i)
				{
					if (listDrops[i].RewardIndex == -1)
						continue;

					GameObject _res = Instantiate(m_resItemReward, Vector3.zero, Quaternion.identity) as GameObject;
					_res.transform.parent = m_gridStartReward.transform;
					_res.transform.localScale = Vector3.one;
					_res.transform.localRotation = Quaternion.identity;

					ItemRewardBox _tag = _res.GetComponent<ItemRewardBox>();
					_tag.Init(m_scrollViewStartReward, listDrops[i].RewardIndex, 0, false);
				}

				// This count includes entries skipped for RewardIndex -1.
				nRewardItems = listDrops.Count;	
			}

			m_labelStartRewardTitle.text = Util.LocalizedNameString("First_Clear_Reward");
		}
		else
		{
			int[]	aryDrops = quest.DropItems;
			for (int i = 0; i < aryDrops.Length; ++i)
			{
				GameObject _res = Instantiate(m_resItemReward, Vector3.zero, Quaternion.identity) as GameObject;
				_res.transform.parent = m_gridStartReward.transform;
				_res.transform.localScale = Vector3.one;
				_res.transform.localRotation = Quaternion.identity;

				ItemRewardBox _tag = _res.GetComponent<ItemRewardBox>();
				_tag.Init(m_scrollViewStartReward, aryDrops[i], 0, false);
			}
			nRewardItems = aryDrops.Length;

			m_labelStartRewardTitle.text = Util.LocalizedContentsString("DROPITEMS");
		}

		m_wrapStartReward.SortBasedOnScrollMovement();
		m_wrapStartReward.minIndex = 0;
		m_wrapStartReward.maxIndex = nRewardItems - 1;

		m_gridStartReward.Reposition();

		m_scrollViewStartReward.panel.cachedTransform.localPosition		= Vector3.zero;
		m_scrollViewStartReward.panel.clipOffset						= Vector2.zero;
		m_scrollViewStartReward.UpdateScrollbars(false);
		
		m_gridStartReward.Reposition();

		m_gridQuest.gameObject.SetActive(true);

		m_scrollViewDescription.panel.cachedTransform.localPosition		= Vector3.zero;
		m_scrollViewDescription.panel.clipOffset						= Vector2.zero;
		m_scrollViewDescription.UpdateScrollbars(false);
	}
	
	/// <summary>
	/// Moves the selection one tag right (true) or left (false). The index is clamped to the grid,
	/// so at either end the same tag is lowered and raised again.
	/// </summary>
	private void ShiftCurrentQuest(bool flag)
	{
		if (m_bScrollQuestLists == true)
			return;

		UnSelectionQuest(m_nCurQuestIndex);

		if (flag == true)
		{
			if (m_nCurQuestIndex < (m_gridQuest.transform.childCount-1))
				++m_nCurQuestIndex;
		}
		else
		{
			if (m_nCurQuestIndex > 0)
				--m_nCurQuestIndex;
		}

		SelectionQuest(m_nCurQuestIndex);
	}


	private void HUD_Initialize()
	{

	}

	private void HUD_Destroy()
	{
	}

	/// <summary>
	/// Subscriptions depend on m_isResult and must be mirrored exactly by UnLinkEventControls.
	/// Result mode maps A and Back to confirming; start mode maps A to play, B and Back to cancel,
	/// Y to the altar and the shoulder buttons to quest shifts.
	/// </summary>
	private void LinkEventControls()
	{
		m_hudMng.m_bindControls.OnActionNone += OnActionNone;
		
		if (m_isResult == true)
		{
			m_hudMng.m_bindControls.OnActionA += OnResultConfirm;
			m_hudMng.m_bindControls.OnBack += OnResultConfirm;
		}
		else
		{
			m_hudMng.m_bindControls.OnActionA += OnPlayStage;
			m_hudMng.m_bindControls.OnActionB += OnCancelStage;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnAltar;			
			
			m_hudMng.m_bindControls.OnActionL1 += OnQuestLeft;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnQuestRight;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;

			m_hudMng.m_bindControls.OnBack += OnCancelStage;
		}
		
		m_hudMng.m_bindControls.OnMove += OnMove;
		m_hudMng.m_bindControls.OnLook += OnLookScroll;
		
		m_hudMng.m_bindControls.OnPause += OnNextScene;

		m_btCancel.OnEventClick += OnCancelStage;
		m_btOK.OnEventClick += OnPlayStage;
		m_btConfirm.OnEventClick += OnResultConfirm;
		m_btAltar.OnEventClick     += OnAltar;
		
		m_hudMng.m_bindControls.OnChangedDevice	+= OnChangedDevice;
	}

	private void UnLinkEventControls()
	{
		m_hudMng.m_bindControls.OnActionNone -= OnActionNone;

		if (m_isResult == true)
		{
			m_hudMng.m_bindControls.OnActionA -= OnResultConfirm;
			m_hudMng.m_bindControls.OnBack -= OnResultConfirm;
		}
		else
		{
			m_hudMng.m_bindControls.OnActionA -= OnPlayStage;
			m_hudMng.m_bindControls.OnActionB -= OnCancelStage;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnAltar;
			
			m_hudMng.m_bindControls.OnActionL1 -= OnQuestLeft;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnQuestRight;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			
			m_hudMng.m_bindControls.OnBack -= OnCancelStage;
		}
		
		m_hudMng.m_bindControls.OnMove -= OnMove;
		m_hudMng.m_bindControls.OnLook -= OnLookScroll;
		
		m_hudMng.m_bindControls.OnPause -= OnNextScene;

		m_btCancel.OnEventClick -= OnCancelStage;
		m_btOK.OnEventClick -= OnPlayStage;
		m_btConfirm.OnEventClick -= OnResultConfirm;
		m_btAltar.OnEventClick     -= OnAltar;
		
		m_hudMng.m_bindControls.OnChangedDevice	-= OnChangedDevice;
	}
	
	/// <summary>
	/// Handlers take either a pad PlayerAction, acting only on the frame it was pressed, or a
	/// clicked HUDEventControl, acting at once.
	/// </summary>
	private void OnAltar(object args)
	{
		var actionButton = args as PlayerAction;

		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
				m_hudMng.NextState("PopupAltar");
			}
		}
		
		HUDEventControl eventButton = args as HUDEventControl;
		
		if (eventButton != null)
		{
			m_hudMng.NextState("PopupAltar");
		}
	}

	private void OnActionNone(object args)
	{
	}

	private void OnMove(object args)
	{
		var actionButton = args as PlayerTwoAxisAction;
		
		if (actionButton != null)
		{
			m_vec2Move = actionButton.Vector;
			SetVector2Epsilon(ref m_vec2Move);
		}
	}
	
	/// <summary>
	/// Stores the stick vector; the actual scrolling happens each frame in ProcessLookScroll.
	/// </summary>
	private void OnLookScroll(object args)
	{
		var actionButton = args as PlayerTwoAxisAction;
		
		if (actionButton != null)
		{
			m_vec2Look = actionButton.Vector;
			SetVector2Epsilon(ref m_vec2Look);
		}
	}
	
	/// <summary>
	/// Ignored during the row scroll animation. Otherwise it lowers the old tag and selects the one
	/// whose button data holds the clicked index.
	/// </summary>
	private void OnSelectQuest(System.Object args)
	{
		if (m_bScrollQuestLists == true)
			return;

		HUDEventControl buttonEventControl = args as HUDEventControl;
		if (buttonEventControl != null)
		{
			UnSelectionQuest(m_nCurQuestIndex);

			m_nCurQuestIndex = (int)buttonEventControl.data;
			SelectionQuest(m_nCurQuestIndex);
		}
	}
	
	private void OnQuestLeft(System.Object args)
	{
		var actionButton = args as PlayerAction;
		
		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
				ShiftCurrentQuest(false);
			}
		}
		
		HUDEventControl eventButton = args as HUDEventControl;
		
		if (eventButton != null)
		{
		}
	}
	
	private void OnQuestRight(System.Object args)
	{
		var actionButton = args as PlayerAction;
		
		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
				ShiftCurrentQuest(true);
			}
		}
		
		HUDEventControl eventButton = args as HUDEventControl;
		
		if (eventButton != null)
		{
		}
	}
	
	/// <summary>
	/// Bound to X, L2, R2 and Pause, but it takes no action for either input type.
	/// </summary>
	private void OnNextScene(object args)
	{
		var actionButton = args as PlayerAction;
		
		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
			}
		}
		
		HUDEventControl eventButton = args as HUDEventControl;
		
		if (eventButton != null)
		{
		}
	}

	/// <summary>
	/// Returns to the "World" state; StateDisable then decides whether to tear down.
	/// </summary>
	private void OnCancelStage(object args)
	{
		var actionButton = args as PlayerAction;

		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
				m_hudMng.SetState("World");
			}
		}

		HUDEventControl eventButton = args as HUDEventControl;

		if (eventButton != null)
		{
			m_hudMng.SetState("World");
		}
	}

	/// <summary>
	/// Stores the act and the selected list index under "CurQuestAct" and "CurQuestLevel", then
	/// loads the quest's scene additively through the "StageLoading" scene. CheckGuideReinforce
	/// later reads "CurQuestLevel".
	/// </summary>
	private void PlayStage()
	{
		if (m_worldStageInfo != null && m_worldStageInfo.m_listQuest.Count > 0)
		{
			SaveDataMgr.WriteUserData<int>("CurQuestAct", m_worldStageInfo.m_listQuest[m_nCurQuestIndex].Act);
			SaveDataMgr.WriteUserData<int>("CurQuestLevel", m_nCurQuestIndex);
			SaveDataMgr.SaveUserData();

			SceneMgr.LoadAsyncAddScene("StageLoading", m_worldStageInfo.m_listQuest[m_nCurQuestIndex].Scene);
		}
	}

	public void WaitPlayStage(float time)
	{
		// A full inventory opens the error popup instead of starting; StateEnable skips its
		// fade-in when that popup is current.
		if (Player.Instance.InvenMgr.InventoryCount >= GameCore.m_totalInventory)
		{
			m_hudMng.NextState("PopupConfirmErrorStart");
			return;
		}

		// Controls are unlinked before the fade so no input can act during the delay before
		// PlayStage.
		UnLinkEventControls();
		(m_hudMng as HudWorldMng).SessionFadeOut(m_widget.gameObject, m_sprFadeFront.gameObject, 0.0f, 0.8235294f);
		StartCoroutine(WaitForMethod(time, PlayStage));
	}

	public void OnPlayStage(object args)
	{
		var actionButton = args as PlayerAction;

		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
				WaitPlayStage(0.5f);
			}
		}

		HUDEventControl eventButton = args as HUDEventControl;

		if (eventButton != null)
		{
			WaitPlayStage(0.5f);
		}
	}

	/// <summary>
	/// Commits a result: updates the clear record, adds rewards, serializes the clear dictionary
	/// and inventory, and saves. It then routes to a guide popup or back to the world. The order
	/// matters, since the guide checks return before SetState("World").
	/// </summary>
	private void SaveClearedConfirm()
	{
		SDataQuest quest = m_worldStageInfo.m_listQuest[m_nCurQuestIndex];

		long questKey = quest.Index * 10 + quest.QuestLevel;
		bool	bFirstSRank = false;						

		int nQuestRank;
		if (Player.Instance.DicQuestCleared.TryGetValue(questKey, out nQuestRank))
		{
			// QuestRank is compared as an int against the stored value. An uncleared record of -1
			// is therefore lower than any rank; a failed run (None) leaves the record as it is.
			if (nQuestRank < (int)(m_recorder.Rank) && m_recorder.Rank != QuestRank.None)
			{
				Player.Instance.DicQuestCleared[questKey] = (int)(m_recorder.Rank);

				if (m_recorder.Rank == QuestRank.S)		
					bFirstSRank = true;

				if (nQuestRank == -1 && m_recorder.Rank != QuestRank.None)
				{
					if (m_worldStageInfo.CheckClearQuest() == true)
						m_worldStageInfo.CreateClearEffect();
				}
			}
		}
		else
		{
			// The first record of a failed run is -1, which InitQuests and IsClearedQuest treat as
			// not cleared.
			Player.Instance.DicQuestCleared.Add(questKey, m_recorder.Rank == QuestRank.None ? -1 : (int)(m_recorder.Rank));

			if (m_recorder.Rank == QuestRank.S)		
				bFirstSRank = true;
		}

		// The first S rank, whether new or an upgrade, gives 10 extra gems on top of the run's
		// gems.
		if (bFirstSRank == true)
		{
			Player.Instance.AddGem(10);
		}

		// Only a successful run pays the recorded and base rewards. First-clear box rewards were
		// already added in AddRecordClearItmes.
		if (m_recorder.Rank != QuestRank.None)
		{
			Player.Instance.AddGem(m_recorder.Gem);
			Player.Instance.AddCoin(m_recorder.Gold);
			Player.Instance.AddMemoryshard(m_recorder.Memoryshard);
			Player.Instance.AddSkillPoint(m_recorder.Skillpoint);

			Player.Instance.AddExp(quest.EXP);
			Player.Instance.AddCoin(quest.Gold);

			SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem);
			SaveDataMgr.WriteUserData<long>("UserExp", Player.Instance.EXP);
			SaveDataMgr.WriteUserData<int>("keyUserCoin", Player.Instance.Coin);
			SaveDataMgr.WriteUserData<int>("UserMemoryshard", Player.Instance.Memoryshard);
			SaveDataMgr.WriteUserData<int>("UserRemainPoints", Player.Instance.RemainPoint);
		}

		byte[]	aryByte;
		aryByte = Util.ObjectToByteArray(Player.Instance.DicQuestCleared);
		SaveDataMgr.WriteUserData<byte>("UserQuestClear", aryByte);
		
		aryByte = Util.ObjectToByteArray(Player.Instance.InvenMgr);
		SaveDataMgr.WriteUserData<byte>("UserInventory", aryByte);
		
		// The pending run result key is deleted in the same save as the new record, so the result
		// is not shown again.
		SaveDataMgr.DeleteUserData("CurQuestSuccess");
		SaveDataMgr.SaveUserData();

		if (Player.Instance.IsLevelUp == true)
		{
			GameObject	resFxLevelUp = ResourcesMgr.LoadResource("Particle/UI/UI_Levelup_01") as GameObject;
			GameObject	resLevelUp = Instantiate(resFxLevelUp, Vector3.zero, Quaternion.identity) as GameObject;
		
			resLevelUp.transform.parent = m_hudMng.m_panelRoot.transform;
			resLevelUp.transform.localScale = Vector3.one;
		
			// Thai language swaps every label in the level-up effect to the Thai font when one is
			// set.
			if (GameCore.optionLanguage == GameLanguage.TH && m_hudMng.m_fontThai != null)
			{
				UILabel[]	arLabelFx = resLevelUp.GetComponentsInChildren<UILabel>();
				for (int i = 0; i < arLabelFx.Length; ++i)
				{
					arLabelFx[i].ambigiousFont = m_hudMng.m_fontThai;				
				}
			}

			(m_hudMng as HudWorldMng).m_fsmPlayerInfo.Fsm.GetFsmBool("cngLevel").Value = true;

			// Reaching level 2 opens the stat guide, and the method returns before the world state
			// is set.
			if (CheckGuideStat())					
				return;
		}

		if (CheckGuideReinforce(quest))
			return;

		HudWorldMng hudMngWrold = m_hudMng as HudWorldMng;
		if (hudMngWrold != null)
		{
			hudMngWrold.m_fsmPlayerInfo.SendEvent("Event_Init");		
		}
		m_hudMng.SetState("World");
	}


	private bool CheckGuideReinforce(SDataQuest quest)
	{
		// 현재 인트로 스테이지를 깨고 들어온 사람
		int nLv;
		// Uses the list index saved by PlayStage; a value of 0 means the first quest of the list
		// was played.
		if (quest.Act == 1 && quest.QuestLevel <= 3 && SaveDataMgr.LoadUserData<int>("CurQuestLevel", out nLv) && nLv == 0)
		{
			m_hudMng.NextState("PopupConfirmGuideReinforce");
			return true;
		}

		return false;
	}
	
	private bool CheckGuideStat()
	{
		if (Player.Instance.Level == 2)		
		{
			m_hudMng.NextState("PopupConfirmGuideStat");
			return true;
		}

		return false;
	}

	private void OnResultConfirm(object args)
	{
		var actionButton = args as PlayerAction;

		if (actionButton != null)
		{
			if (actionButton.WasPressed)
			{
				SaveClearedConfirm();
			}
		}

		HUDEventControl eventButton = args as HUDEventControl;

		if (eventButton != null)
		{
			SaveClearedConfirm();
		}
	}

	void OnFinishedScrollQuestLists()
	{
		m_bScrollQuestLists	= false;
	}
	
	/// <summary>
	/// Scrolls the reward list for the active mode by x*2*deltaTime. The scaled value replaces
	/// m_vec2Look, so without fresh input it shrinks each frame, e.g. 1.0 becomes 0.032 and then
	/// about 0.001 at 60 fps.
	/// </summary>
	private void ProcessLookScroll()
	{
		if (m_vec2Look == Vector2.zero)
			return;
		
		float x_horizontal = (m_vec2Look.x * 2.0f) * Time.deltaTime;
		m_vec2Look.Set(x_horizontal, 0);

		if (m_isResult == true)
			m_scrollViewResultDrop.Scroll(m_vec2Look.x);
		else
			m_scrollViewStartReward.Scroll(m_vec2Look.x);
	}


	/// <summary>
	/// Must be called before StateEnable: it picks the mode, shows the matching container and
	/// restores the selection from m_nQuest.
	/// </summary>
	public void SetWorldStage(WorldStageInfo info, bool bResult = false)
	{
		m_isResult = bResult;

		if (m_isResult == true)
		{
			m_widgetQuestStart.gameObject.SetActive(false);
			m_widgetQuestResult.gameObject.SetActive(true);
		}
		else
		{
			m_widgetQuestStart.gameObject.SetActive(true);
			m_widgetQuestResult.gameObject.SetActive(false);
		}

		m_worldStageInfo = info;
		m_nCurQuestIndex = m_worldStageInfo.m_nQuest;
	}
	
	/// <summary>
	/// The result-mode overload; the recorder must be set before any result panel is built.
	/// </summary>
	public void SetWorldStage(WorldStageInfo info, QuestRecorder recorder)
	{
		m_recorder = recorder;
		SetWorldStage(info, true);
	}

	/// <summary>
	/// Cleared means a record exists and is not -1, using the same Index*10+QuestLevel key as
	/// elsewhere.
	/// </summary>
	private bool IsClearedQuest(SDataQuest quest)
	{
		long questKey = quest.Index * 10 + quest.QuestLevel;
		int	nQuestRank;
		if (Player.Instance.DicQuestCleared.TryGetValue(questKey, out nQuestRank) && nQuestRank != -1)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Grants first-clear rewards only for a successful run of a quest that is not yet cleared.
	/// </summary>
	private void CheckFirstClearDropItems(SDataQuest quest)
	{
		if (IsClearedQuest(quest) == false && m_recorder.Rank != QuestRank.None)
		{
			AddRecordClearItmes(quest);
		}
	}

	private void AddRecordClearItmes(SDataQuest quest)
	{
		if (quest.FirstClearReward == 0)
			return;

		List<SDataBoxDrop> listDrops = SystemDataMgr.Instance.BoxDropMgr.Find(quest.FirstClearReward);
		if (listDrops != null)
		{
			// Every valid box entry is recorded for display. The currency types are credited to
			// the player only when GenerateInvenItem returns true.
			List<DropData> listResult = new List<DropData>();
			for (int i = 0; i < listDrops.Count; ++i)
			{
				if (listDrops[i].RewardIndex == -1)
					continue;

				DropData data = new	DropData();
				data.index = listDrops[i].RewardIndex;
				data.count = listDrops[i].RewardAmount;
	
				listResult.Add(data);				


				if (Util.GenerateInvenItem(data.index, data.count) == false)
				{
					continue;
				}

				SDataItem itemData = SystemDataMgr.Instance.ItemMgr.Find(data.index, false);
				if (itemData.Category == ItemCategory.Currency)
				{
					switch (itemData.Type)
					{
						case ItemType.Gold:
							Player.Instance.AddCoin(data.count);
							break;
						case ItemType.Gem:
							Player.Instance.AddGem(data.count);
							break;
						case ItemType.MemoryShard:
							Player.Instance.AddMemoryshard(data.count);
							break;
						case ItemType.SkillPoint:
							Player.Instance.AddSkillPoint(data.count);
							break;
					}
				}

			}			
			
			// Adds the first-clear items to the recorder so they appear among the result drops.
			m_recorder.PickupDropItems(listResult.ToArray());	
			listResult.Clear();
			listResult = null;
		}
	}
	/// <summary>
	/// Pad hints are on only for a device binding with an active device that is neither the touch
	/// device nor "None". Mouse, no input and any other binding turn them off.
	/// </summary>
	private void OnChangedDevice(BindingSourceType bindType)
	{
		if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
		{
			m_hudMng.m_fsmPadControl.SendEvent("Event_StageOff");		
		}
		else if (bindType == BindingSourceType.DeviceBindingSource)
		{
			if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice == null ||		
				m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name == "Touch Input Device" || 
				m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name == "None")
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_StageOff");		
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_StageOn");		
			}		
		}
		else
		{
			m_hudMng.m_fsmPadControl.SendEvent("Event_StageOff");		
		}
	}
}

}
