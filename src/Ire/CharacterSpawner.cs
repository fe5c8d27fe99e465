/*
 * Builds a viewer that shows one character at a time at this object's transform, so each animation
 * state can be inspected. Start collects the monster prefabs and builds inactive player templates
 * into characterPrefabs, then shows entry 0. The left and right arrows cycle through characters
 * and the up and down arrows cycle through Mecanim states; Space replays the current state.
 * characterIndex, states, stateIndex and controller are shared by Update, PlayAnimation and OnGUI,
 * and they are valid only after CreateCharacter has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class CharacterSpawner : MonoBehaviour
	{
		public GameObject systemDataPrefabAll;
		
		public GameObject[] normalMonsters;
		public GameObject[] bossMonsters;
		
		public GameObject gauntletPlayer;
		public GameObject bladePlayer;
		public GameObject lancePlayer;
		public GameObject dualPlayer;
		
		/// <summary>
		/// The one live instance; CreateCharacter destroys its GameObject before spawning the next
		/// entry.
		/// </summary>
		private MonsterController controller;
		private int characterIndex = 0;
		private List<GameObject> characterPrefabs = new List<GameObject>();
		/// <summary>
		/// Mecanim state ids for layer 0 of the current character, replaced each time a character
		/// is created.
		/// </summary>
		private List<int> states;
		private int stateIndex = 0;
		
		/// <summary>
		/// Item indices handed to CombineCharacter and written into InventoryData.item_index: one
		/// weapon per player class, while all four players share the same armor indices.
		/// </summary>
		private int gauntlet = 30000;
		private int blade = 35000;
		private int lance = 40000;
		private int dual = 45000;
		private int upper = 60000;
		private int lower = 65000;
		private int head = 55000;
		private int gloves = 70000;
		private int boots = 75000;
		private int cape = 25000;
		
		void Awake()
		{
			// The early return only ends Awake, so Start still runs even when Initialize reports
			// failure.
			if(SystemDataMgr.Instance.Initialize( systemDataPrefabAll ) == false)
			   return;			
		}
		
		void Start()
		{
			// Hides this object's own renderer; GetComponent needs a Renderer on this object or
			// the call throws.
			GetComponent<Renderer>().enabled = false;
			// Null slots are skipped, so the list holds normal monsters, then bosses, then players
			// in gauntlet, blade, lance, dual order. For example, 2 normal, 1 boss and all four
			// players give 7 entries, with the players at 3 to 6.
			foreach(GameObject go in normalMonsters)
			{
				if (go != null) characterPrefabs.Add(go);
			}
			foreach(GameObject go in bossMonsters)
			{
				if (go != null) characterPrefabs.Add(go);
			}
			
			if(gauntletPlayer != null)
				InstantiatePlayer("GauntletPlayer", gauntlet, gauntletPlayer);
			
			if(bladePlayer != null)
				InstantiatePlayer("BladePlayer", blade, bladePlayer);
			
			if(lancePlayer != null)
				InstantiatePlayer("LancePlayer", lance, lancePlayer);
			
			if(dualPlayer != null)
				InstantiatePlayer("DualPlayer", dual, dualPlayer);
			
			// characterPrefabs must not be empty here, since index 0 is read directly.
			CreateCharacter(characterIndex);		
		}

		private void InstantiatePlayer(string name, int weapon, GameObject player_prefab)
		{
			Transform t = transform;
			GameObject go = Instantiate(player_prefab, t.position, t.rotation ) as GameObject;
			if(go != null)
			{
				go.name = name;
				CombineCharacter cc = new CombineCharacter();
				// Combine builds the character from the weapon and six armor indices; the
				// components below are read from its returned object, not from go.
				GameObject go_cloned = cc.Combine(false, go, weapon, new int[]{upper, lower, head, gloves, boots, cape});
				ComradeController player = go_cloned.GetComponent<ComradeController>();
				if(player != null)
				{				
					// The list holds the weapon, then head, upper, lower, gloves and boots; cape
					// goes to Combine but is not listed here.
					List<InventoryData> items = new List<InventoryData>();
					items.Clear();
					
					InventoryData info;
					info = new InventoryData();
					info.item_index = weapon;
					items.Add(info);

					info = new InventoryData();
					info.item_index = head;
					items.Add(info);

					info = new InventoryData();
					info.item_index = upper;
					items.Add(info);
					
					info = new InventoryData();
					info.item_index = lower;
					items.Add(info);
					
					info = new InventoryData();
					info.item_index = gloves;
					items.Add(info);
					
					info = new InventoryData();
					info.item_index = boots;
					items.Add(info);
					
					player.SetCharacterInfo(false, name, 1, items);

					player.TeamType = TeamType.Blue;
					player.SetRimMaterial(Color.white, Color.white, 1, 0, 1);
		
					BM_BehaviorTree comradeAI = go_cloned.GetComponent<BM_BehaviorTree>();
					if(comradeAI != null)
					{
						// Disabling the behavior tree keeps the previewed player from acting on
						// its own.
						comradeAI.enabled = false;
						comradeAI.StartWhenEnabled = false;
					}
					
					// Kept inactive as a template; it is added only when a ComradeController was
					// found. CreateCharacter instantiates copies and activates them.
					go_cloned.SetActive(false);
					characterPrefabs.Add(go_cloned);
				}			
			}
		}
		
		private void NextCharacter()
		{
			// Wraps forward: with 7 entries, index 6 becomes 7 and resets to 0.
			characterIndex++;
			if (characterIndex >= characterPrefabs.Count)
				characterIndex = 0;
			
			CreateCharacter(characterIndex);
		}
		
		private void PreviousCharacter()
		{
			// Wraps backward: from 0 it goes to -1 and then to Count-1.
			characterIndex--;      
			if (characterIndex < 0)
				characterIndex = characterPrefabs.Count - 1;
			
			CreateCharacter(characterIndex);
		}
		
		private void CreateCharacter(int index)
		{
			if(controller != null)
			{
				Destroy(controller.gameObject);
			}
			
			Transform t = transform;
			GameObject go = Instantiate(characterPrefabs[index], t.position, t.rotation ) as GameObject;
			if(go != null)
			{
				go.SetActive(true);
				
				// Every entry, player templates included, must carry a MonsterController, since
				// the result is used without a null check. MonsterIndex is set before
				// LoadAdditionalData and OnSpawned run.
				controller = go.GetComponent<MonsterController>();
				controller.MonsterIndex = 10000;
				controller.LoadAdditionalData();
				controller.OnSpawned();
				
				BM_BehaviorTree bt = go.GetComponent<BM_BehaviorTree>();
				if(bt != null)
				{
					bt.enabled = false;
					bt.StartWhenEnabled = false;
				}
				
				// A MecanimEventEmitter must exist in the children; its animator controller's
				// instance ID keys the layer-0 state lookup.
				MecanimEventEmitter emitter = controller.GetComponentInChildren<MecanimEventEmitter>();
				
				states = MecanimEventManager.GetStates(emitter.animatorController.GetInstanceID(), 0);
				// Resetting the index makes each new character start at its first state.
				stateIndex = 0;
		
				PlayAnimation();
			}			
		}
		
		void Update()
		{
			if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				NextCharacter();
			}
			if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				PreviousCharacter();
			}
			if(Input.GetKeyUp(KeyCode.UpArrow))
			{
				// Wraps the same way as the character index, so up on the last state returns to
				// state 1.
				stateIndex++;
				if(stateIndex >= states.Count)
					stateIndex = 0;	
				
				PlayAnimation();
			}
			if(Input.GetKeyUp(KeyCode.DownArrow))
			{
				stateIndex--;
				if(stateIndex < 0)
					stateIndex = states.Count-1;	
				
				PlayAnimation();
			}
			if(Input.GetKeyUp(KeyCode.Space))
			{
				PlayAnimation();			
			}
		}
		
		private void PlayAnimation()
		{
			// Plays the state on layer 0, then matches the controller to the clip by name. For
			// example, a state name containing "Run" sends Vector3.forward with Command.Run, and
			// any other name sends Command.None with a zero vector; "Stun" toggles the stun state
			// the same way.
			Animator animator = controller.CharacterAnimation.animator;
			
			animator.Play( states[ stateIndex ], 0);
			
			string animName = MecanimStates.GetStateName(states[ stateIndex ]);
			if(animName.Contains("Stun"))
				controller.CharacterAnimation.Stun();
			else
				controller.CharacterAnimation.ReleaseStun();
			
			if( animName.Contains("Run"))
				controller.CharacterAnimation.SetCommand(Vector3.forward, Command.Run);
			else
				controller.CharacterAnimation.SetCommand(Vector3.zero, Command.None);
					
		}
		
		void OnGUI()
		{
			// Draws two 300x20 labels at y 10 and y 30 with 1-based counters, so index 0 of 7
			// shows "1/7".
			int x = 0;
			int y = 10;
			int width = 300;
			int height = 20;
			
			string name = characterPrefabs[characterIndex].name;
			GUI.Label(new Rect(x, y, width, height), name + "  " + (characterIndex+1) + "/" + characterPrefabs.Count);		

			string currentState = MecanimStates.GetStateName(states[ stateIndex ]);
			GUI.Label(new Rect(x, y+height, width, height),  currentState + "  " + (stateIndex+1) + "/" + states.Count);
		}
	}
} // namespace Ire 
