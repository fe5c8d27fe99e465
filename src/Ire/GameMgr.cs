/*
 * Runs one quest scene from setup to exit. Awake loads the HUD scene when needed, resets pools,
 * builds or loads the player's equipment, prepares and hides every cutscene, applies the graphics
 * options, and spawns the local player through the spawners; Start then reports the quest start
 * and plays the default music. The quest moves through GameProcess: WaitStart until OnStartPlay
 * sets Play, play time is counted only in Play, and removing the last key Mother switches to
 * WaitEnd, after which KeyMotherEnd starts the delayed success report. Enemies, players and key
 * mothers live in lists that are filled only through the Register and Remove methods, and
 * cutscenes, pause and player death all make IsSuspend true. Quest outcomes, revives, pickups and
 * groggy releases are announced through the public events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WellFired;
using Exploder;
using DynamicFogAndMist;

namespace Ire
{
    /// <summary>
    /// 게임 관리자.
    /// </summary>
    public class GameMgr : MonoBehaviour
    {
        /// <summary> 게임 진행 단계 </summary>
        public enum GameProcess
        {
            /// <summary> 없음. </summary>
            None,
            /// <summary> 시작 대기 </summary>
            WaitStart,
            /// <summary> 게임 진행 중 </summary>
            Play,
            /// <summary> 게임 일시 정지 </summary>
            Pause,
            /// <summary> 끝남 대기 </summary>
            WaitEnd,
            /// <summary> 끝남 </summary>
            End,
        }

        /// <summary>
        ///  인게임 튜토리얼 진행 단계
        /// </summary>
        protected enum InGameTutorial
        {
            /// <summary>
            ///  없음
            /// </summary>
            None,

            /// <summary>
            /// 시작
            /// </summary>
            Ready,

            /// <summary>
            /// 배면 공격 튜토리얼
            /// </summary>
            Howto_BackAttack,
            
            /// <summary>
            /// 소환 응원 튜토리얼
            /// </summary>
            Howto_Summon,
            
            /// <summary>
            /// 발리스타 튜토리얼
            /// </summary>
            Howto_Ballista,

            /// <summary> 
            /// 깨기 튜토리얼 
            /// </summary>
            Howto_PartBreak,
            
            /// <summary>
            /// 종료
            /// </summary>
            End,
        }

        /// <summary>
        /// Serializable holder for a single colour; when lighting is enabled, Awake writes
        /// monsterMaterial.mainColor onto the "_Color" property of every cutscene renderer that has
        /// one.
        /// </summary>
        [System.Serializable]
        public class SkinMaterial
        {
            /// <summary>
            /// Color.white converts implicitly to Color32, so the default tint is opaque white.
            /// </summary>
            public Color32 mainColor = Color.white;    
        }

        /// <summary>
        /// Hidden in the Inspector but sent with every quest report (start, success, death, revive)
        /// together with questLevel.
        /// </summary>
        [HideInInspector]
        public int questIndex;
        /// <summary>
        /// When nothing is equipped, Awake uses it to look up the starting EXP; otherwise it is
        /// overwritten with the player's own level. Either way it is then passed to the spawner.
        /// </summary>
        public int playerLevel = 1;
        /// <summary>
        /// Replaced in Awake by Player.Instance.PlayRounds once GameCore is initialized, so the
        /// Inspector value applies only when it is not.
        /// </summary>
        public int questLevel = 1;

        /// <summary>
        /// Optional target for the path indicator started by OnStartPlay; when it is null no path
        /// is drawn.
        /// </summary>
        public Transform destination;

        /// <summary>
        /// Static, so it survives the scene reloads done by OnRetryQuest and OnNextQuest;
        /// OnNextQuest raises it by one before reloading build scene 0.
        /// </summary>
        public static int curQuestIndex = 1;
        
        /// <summary>
        /// Read only by ShowTip, where a quest whose Index equals Define.FirstQuest enables
        /// tutorial tips; it stays null until assigned through QuestData.
        /// </summary>
        private SDataQuest questData = null;
        public SDataQuest QuestData
        {
            get
            {
                return questData;
            }
            set
            {
                questData = value;
            }
        }

        public int QuestLevel
        {
            get
            {
                return questLevel;
            }
        }

        #region [data]
        protected FPS fps;
        /// <summary>
        /// If left empty, OnEnable searches the scene for one. Awake, SpawnPlayer, RevivePlayer and
        /// respawn positioning all go through it, and Awake needs it set whenever Player.Instance
        /// exists.
        /// </summary>
        public PlayerSpawner playerSpawner;

        /// <summary>
        /// Instantiated once in Awake; the Explosive component of that instance is what the
        /// Explosive property returns.
        /// </summary>
        public Transform explosivePrefab;
        protected Explosive explosive;
        public Explosive Explosive
        {
            get { return explosive; }
        }
        
        public GameObject indicatorPrefab;
        /// <summary>
        /// Holds the indicator's spline points while an indicator is in flight. Non-null makes
        /// ShowMeTheWay return at once, and EndIndicator resets it to null when the tween
        /// completes.
        /// </summary>
        private System.Collections.Generic.List<Vector3> toDestinationPath = null;

        public SkinMaterial playerMaterial;
        public SkinMaterial monsterMaterial;

        /// <summary>
        /// Looked up by StartCutScene and by the start and end indices; Awake configures each
        /// non-null entry and leaves it deactivated until it is played.
        /// </summary>
        public USSequencer[] cutScenes;
        public bool showAction = false;
        protected int recovery = 0;
        public int Recovery
        {
            get { return recovery; }
            set { recovery = value; }
        }

        protected int revive = 0;
        public int Revive
        {
            get { return revive; }
            set { revive = value; }
        }

        /// <summary>
        /// Seconds spent in the Play state, summed from Time.deltaTime in UpdateCheckTime, copied
        /// to the recorder every frame and sent with the success report.
        /// </summary>
        protected float play_time = 0f;
        public float PlayTime
        {
            get { return play_time; }
        }

        protected GameProcess curProcess = GameProcess.None;
        public GameProcess CurProcess
        {
            get { return curProcess; }
            set { curProcess = value; }
        }

        public bool IsSuspend
        {
            get
            {
                // Not suspended only while playing, with the player alive and no cutscene running;
                // WaitStart, Pause, WaitEnd and End all count as suspended.
                if( curProcess == GameProcess.Play && false == playerDie && null == curCutScene )
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Set by OnPlayerDie and cleared by RevivePlayer.
        /// </summary>
        protected bool playerDie = false;
        /// <summary>
        /// Non-null while a cutscene is playing; it blocks StartCutScene, Pause and Resume, and
        /// only OnEndCutScene clears it.
        /// </summary>
        protected USSequencer curCutScene;
        /// <summary>
        /// Found once in Awake; Bequiet deactivates these objects and Beloud reactivates them.
        /// </summary>
        protected FlockController[] flocks;

        /// <summary>
        /// Created in Awake with this manager; it receives play seconds, deaths, revives and
        /// picked-up items.
        /// </summary>
        protected QuestRecorder recorder;
        public QuestRecorder Recorder
        {
            get
            {
                return recorder;
            }
        }

        /// <summary>
        /// Set by InitSpawner from SpawnPlayer. StartCutScene and OnEndCutScene call into it
        /// directly, so a cutscene needs a spawned local player.
        /// </summary>
        protected PlayerController localPlayer;
        public PlayerController LocalPlayer
        {
            get
            {
                return localPlayer;
            }
        }

        /// <summary>
        /// RegisterPlayer adds each player at most once; OnSuccess notifies every entry.
        /// </summary>
        protected System.Collections.Generic.List<MoveController> players = new System.Collections.Generic.List<MoveController>();
        public System.Collections.Generic.List<MoveController> Players
        {
            get { return players; }
        }

        /// <summary>
        /// RegisterEnemy adds each enemy at most once and refuses new ones once the quest is
        /// ending; KeyMotherDie and ShowMeTheWay walk this list.
        /// </summary>
        protected System.Collections.Generic.List<MonsterController> enemies = new System.Collections.Generic.List<MonsterController>();
        public System.Collections.Generic.List<MonsterController> Enemies
        {
            get { return enemies; }
        }

        /// <summary>
        /// When it becomes empty the process switches to WaitEnd, and Resume also uses its count to
        /// choose between Play and WaitEnd.
        /// </summary>
        private System.Collections.Generic.List<Mother> key_mothers = new System.Collections.Generic.List<Mother>();
        public System.Collections.Generic.List<Mother> Key_Mothers
        {
            get { return key_mothers; }
        }

        /// <summary>
        /// Callback handed to StartCutScene; OnEndCutScene clears it and then invokes it once.
        /// </summary>
        private System.Action endCutsceneReceiver = null;

        /// <summary>
        /// Objects tagged "Navigation" found in Awake; IgnoreWorldCollision toggles collisions
        /// against their Collider components.
        /// </summary>
        protected System.Collections.Generic.List<GameObject> worldColliders;

        /// <summary>
        /// Filled through AddMecanimEventData; CreateQuest passes it to MecanimEventManager as an
        /// array and then clears it, so only data added before that call is passed on from here.
        /// </summary>
        protected System.Collections.Generic.List<MecanimEventData> eventDataSources = new System.Collections.Generic.List<MecanimEventData>();

        /// <summary>
        /// Position of the boss or boss comrade seen when a key mother's whole tribe is gone; sent
        /// as the argument of OnEventSuccessQuest and left at Vector3.zero when no such enemy was
        /// found.
        /// </summary>
        private Vector3 keyEnemyPos;

        protected InGameTutorial curTutorial = InGameTutorial.None;

        #region [bgm]
        /// <summary>
        /// Success and fail music use priority 1200, while the default track uses the priority from
        /// the one-argument constructor; every play and stop request passes this manager as its
        /// actor.
        /// </summary>
        public BGM_Priority defaultBGM = new BGM_Priority("BGM_Map_01");
        public BGM_Priority successBGM = new BGM_Priority("BGM_Ending_01", 1200);
        public BGM_Priority failBGM = new BGM_Priority("BGM_Ending_01", 1200);
        protected BGMMgr bgmMgr = new BGMMgr();
        #endregion [bgm]

        #endregion [data]

        #region [spawn & respawn]
        /// <summary>
        /// Filled by InitSpawner with every Spawner in the scene; null until then.
        /// </summary>
        private Spawner[] spawners = null;
        public Spawner[] Spawners
        {
            get { return spawners; }
        }

        /// <summary>
        /// Written by SetRespawnPoint, first with the player spawner's pose in SpawnPlayer, and
        /// read by MovePlayerSpanwerToRespawnPoint.
        /// </summary>
        private Vector3 respawnPos = Vector3.zero;
        private Quaternion respawnRot = Quaternion.identity;
        /// <summary>
        /// Snapshot of recovery taken by SaveLastRecovery and returned by LoadLastRecovery.
        /// </summary>
        private int lastRecovery;
        #endregion

        #region [hp fx]
        public float hpBlinkIntensity = 10f;
        #endregion

         #region [event]
        /// <summary>
        /// Each event starts with an empty handler, so raising one with no outside subscriber still
        /// runs without error.
        /// </summary>
        public event System.Action<object> OnEventSuccessQuest = (a) => { };    
        public event System.Action<object> OnEventFailQuest = (a) => { };
        public event System.Action<MoveController, Picker> OnEventShowBreakablePart = (a,b) => { };
        public event System.Action OnEventReviveRequest = () => { };
        public event System.Action OnEventReviveComplete = () => { };
        public event System.Action<object> OnEventPickupItem = (a) => { };
        public event System.Action<MoveController> OnEventReleaseGroggy = (a) => { };
        #endregion

        #region [cutscene]
        /// <summary>
        /// -1 means there is no such cutscene; after playing, the start and end cutscenes are
        /// destroyed rather than only hidden.
        /// </summary>
        public int startCutSceneIndex = -1;
        public int endCutSceneIndex = -1;
        #endregion


        private void OnEnable()
        {
            // Finds a PlayerSpawner in the scene when none was assigned in the Inspector.
            if( null == playerSpawner )
            {
                playerSpawner = FindObjectOfType<PlayerSpawner>();
            }
        }

        protected void Awake()
        {
            // Only an initialized GameCore supplies the player's round count; otherwise the
            // Inspector questLevel stays.
            if( GameCore.IsInitialized )
            {
                questLevel = Player.Instance.PlayRounds;
            }

            // Clears Exploder's static quitting flag so its core singleton works again in this
            // scene.
            Exploder.Singleton<Core>.isQuitting = false;
            // Adds the HUD scene only when this scene is the only one loaded, so a HUD already
            // loaded alongside is not duplicated.
            if( SceneManager.sceneCount == 1 )
            {
                SceneManager.LoadScene( "HUD_TypeDefault", LoadSceneMode.Additive );
            }

            // FindGameObjectsWithTag returns only active objects, so colliders on objects inactive
            // at this point are never toggled later.
            worldColliders = new System.Collections.Generic.List<GameObject>( GameObject.FindGameObjectsWithTag( "Navigation" ) );

            recorder = new QuestRecorder( this );                                                                                                                                                                          
            
            Application.targetFrameRate = 60;

            // Resources are unloaded and pools set up before anything below is instantiated or
            // spawned.
            ResourcesMgr.UnLoadAll();
            Pools.Initialize();
            
            // ##. create prefabs
            if( null != explosivePrefab )
            {
                Transform trns = GameObject.Instantiate( explosivePrefab );
                if( null != trns )
                {
                    explosive = trns.GetComponent<Explosive>();
                }
            }

            // ##.
            Player player = Player.Instance;
            
            // Player.Instance decides between a default loadout and the player's own equipment.
            if( null != player )
            {
                // With nothing equipped, the inventory is reset, EXP is set to the Start_Exp of
                // the playerLevel row, and the spawner's seven default items are stored under UIDs
                // 0 to 6.
                if( false == player.InvenMgr.IsEquippedItems() )
                {
                    player.InvenMgr.InitInventory();
                    player.EXP = SystemDataMgr.Instance.PlayerMgr.Find( playerLevel ).Start_Exp;

                    // Each item is equipped only when SetItem accepts it; for example, a weapon
                    // that SetItem rejects leaves UID 0 unequipped while the other slots still
                    // proceed.
                    if( player.InvenMgr.SetItem( 0L, playerSpawner.weapon ) )
                        player.InvenMgr.EquipItem( 0L );
                    if( player.InvenMgr.SetItem( 1L, playerSpawner.upper ) )
                        player.InvenMgr.EquipItem( 1L );
                    if( player.InvenMgr.SetItem( 2L, playerSpawner.lower ) )
                        player.InvenMgr.EquipItem( 2L );
                    if( player.InvenMgr.SetItem( 3L, playerSpawner.head ) )
                        player.InvenMgr.EquipItem( 3L );
                    if( player.InvenMgr.SetItem( 4L, playerSpawner.gloves ) )
                        player.InvenMgr.EquipItem( 4L );
                    if( player.InvenMgr.SetItem( 5L, playerSpawner.boots ) )
                        player.InvenMgr.EquipItem( 5L );
                    if( player.InvenMgr.SetItem( 6L, playerSpawner.cape ) )
                        player.InvenMgr.EquipItem( 6L );
                }
                else
                {
                    // 인벤에서 넘어온 플레이어 레벨은 갱신하여 변경 한다.
                    playerLevel = player.Level; 
                    // 장착 정보 UID에 해당하는 아이템 등록.
                    playerSpawner.SetItems( player.InvenMgr.GetEquippedItems() );
                }

                // 플레이어 레벨 설정.
                playerSpawner.SetLevel( playerLevel );
            }

            // ##. find objects
            flocks = GameObject.FindObjectsOfType<FlockController>();
            // Flocks stay hidden until StartQuest calls Beloud.
            Bequiet();

            // ##. set cutscene
            foreach( USSequencer c in cutScenes )
            {
                // Each cutscene is configured once here and then deactivated; null entries are
                // skipped.
                if( null != c )
                {
                    Animator[] anims = c.GetComponentsInChildren<Animator>();
                    foreach( Animator anim in anims )
                    {
                        // AlwaysAnimate keeps the cutscene's animators updating even when their
                        // renderers are off-screen.
                        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                    }

                    if( GameCore.UseLight )
                    {
                        Renderer[] renderers = c.GetComponentsInChildren<Renderer>();
                        foreach( Renderer renderer in renderers )
                        {
                            // Reading renderer.material gives each renderer its own material
                            // instance, so the tint does not alter shared materials.
                            if( renderer.material.HasProperty( "_Color" ) )
                            {
                                renderer.material.SetColor( "_Color", monsterMaterial.mainColor );
                            }
                        }
                    }

                    if( null != playerSpawner )
                    {
                        // A descendant named "Player" gets a SetPlayerToActor component, added if
                        // missing, and initialised with this manager.
                        Transform trans = Util.FindRecursively( c.transform, "Player" );
                        if( null != trans )
                        {
                            SetPlayerToActor spta = trans.gameObject.GetComponent<SetPlayerToActor>();
                            if( null == spta )
                            {
                                spta = trans.gameObject.AddComponent<SetPlayerToActor>();
                            }

                            if( null != spta )
                            {
                                spta.Init( this );
                            }                        
                        }
                    }

                    // Inactive children are included. With bloom off every FxPro is removed;
                    // otherwise each debug flag that is off disables one effect (bloom, depth of
                    // field, film grain, colour effects).
                    FxPro[] fxs = c.GetComponentsInChildren<FxPro>( true );
                    foreach( FxPro fx in fxs )
                    {
                        if( false == GameCore.UseBloom )
                        {
                            Destroy( fx );
                        }
                        else
                        {
                            if( false == GameCore.m_bDebugFx1 )
                            {
                                fx.BloomEnabled = false;
                            }

                            if( false == GameCore.m_bDebugFx2 )
                            {
                                fx.DOFEnabled = false;
                            }

                            if( false == GameCore.m_bDebugFx3 )
                            {
                                fx.FilmGrainIntensity = 0f;
                            }

                            if( false == GameCore.m_bDebugFx4 )
                            {
                                fx.ColorEffectsEnabled = false;
                            }
                        }
                    }

                    if(false == GameCore.UseFog)
                    {
                        // With fog off, every DynamicFog in the cutscene is removed, including
                        // those on inactive children.
                        DynamicFog[] fxs2 = c.GetComponentsInChildren<DynamicFog>( true );
                        foreach( DynamicFog fx in fxs2 )
                        {
                            Destroy( fx );
                        }
                    }

                    c.gameObject.SetActive( false );
                }
            }

            // ##. set lights
            if( false == GameCore.UseLight )
            {
                // FindObjectsOfType returns only active lights, so lights that are inactive now
                // stay as they are.
                Light[] lights = FindObjectsOfType<Light>();
                for( int i = 0; i < lights.Length; ++i )
                {
                    lights[i].enabled = false;
                }
            }

            if( false == GameCore.UseShadow )
            {
                // Without shadows the whole Sunshine object is destroyed, not just the component.
                Sunshine sunLight = FindObjectOfType<Sunshine>();
                if( null != sunLight )
                {
                    Destroy( sunLight.gameObject );
                }
            }

            // High graphics allows particle collision raycasts with a budget of 32; every other
            // level sets the budget to 0.
            switch( GameCore.Graphics_Level )
            {
                case GameCore.GraphicsLevel.High:
                    {
                        QualitySettings.particleRaycastBudget = 32;
                    }
                    break;

                default:
                    {
                        QualitySettings.particleRaycastBudget = 0;
                    }
                    break;
            }

            // ##.
            CreateQuest();

            // Collects garbage once after heavy setup; the process then waits in WaitStart until
            // OnStartPlay.
            System.GC.Collect();
            curProcess = GameProcess.WaitStart;
        }

        /// <summary>
        /// Spawners and the player are initialised first, so event data registered while they
        /// initialise is included in the array handed to MecanimEventManager.
        /// </summary>
        protected void CreateQuest()
        {
            // ##. pAwn, update mothers
            InitQuest();
            MecanimEventManager.SetEventDataSource( eventDataSources.ToArray() );
            eventDataSources.Clear();
        }

        protected void Start()
        {
            // Reports the quest start before setting the volume and starting the default music.
            StartQuest();

            Util.SetVolume();
            PlayBGM( this, defaultBGM.audio_id, defaultBGM.priority );
        }
    
        #region [quest]
        protected void StartQuest()
        {
            // Shows the flocks again and plays the spawner's start animation; the process stays in
            // WaitStart here.
            Beloud();
            
            playerSpawner.PlayStartAnimation();

            GameCore.Send_StartQuest( questIndex, questLevel );
        }

        protected void InitQuest()
        {
            // # 스포너 초기화
            InitSpawner();
        }

        protected System.Collections.IEnumerator SuccessQuest()
        {
            // WaitForSeconds uses scaled time, so while Pause holds timeScale at 0 the one-second
            // delay does not elapse.
            curProcess = GameProcess.WaitEnd;

            yield return new WaitForSeconds(1f);
            
            OnSuccessNormalQuest();
        }

        protected void OnSuccessNormalQuest()
        {   
            OnEndQuest();
        }

        #endregion

        #region [mecanim]
        public void AddMecanimEventData( MecanimEventData event_data )
        {
            // The same data object is added only once.
            if( false == eventDataSources.Contains( event_data ) )
            {
                eventDataSources.Add( event_data );
            }
        }
        #endregion

        /// <summary>
        /// 진행 시작.
        /// </summary>
        public void OnStartPlay()
        {
            // With tutorial set, this tip appears only on the first quest; then a path toward
            // destination is drawn if possible, and only after that does play time start counting.
            ShowTip( "Tutorial_Text_005", true );

            if(destination != null)
            {
                ShowMeTheWay( destination );
            }
 
            curProcess = GameProcess.Play;   
        }

        public PlayerController SpawnPlayer( int uid )
        {
            // Spawns through the player spawner, registers the PlayerController and stores the
            // spawner's pose as the respawn point; returns null when the spawner, the object or
            // the component is missing.
            if( null != playerSpawner )
            {
                GameObject obj = playerSpawner.Spawn();
                if( null != obj )
                {
                    PlayerController player = obj.GetComponent<PlayerController>();
                    if( null != player )
                    {
                        RegisterPlayer( player );

                        SetRespawnPoint( playerSpawner.CachedTransform.position, playerSpawner.CachedTransform.rotation );
                        
                        return player;
                    }
                }
            }

            return null;
        }

        #region [destroy]

        protected void OnDestroy()
        {
            // Tears down the Exploder singletons, drop pool, object pools, Mecanim event state and
            // game data so the next scene load starts empty.
            explosivePrefab = null;
            indicatorPrefab = null;

            if( null != FragmentPool.Instance )
            {
                DestroyImmediate( FragmentPool.Instance.gameObject );
            }
            if( null != Core.Instance )
            {
                DestroyImmediate( Core.Instance.gameObject );
            }
            
            eventDataSources.Clear();
            DropItem.ClearPool();

            Pools.Destroy();
            MecanimEventManager.OnLevelLoaded();
            SystemDataMgr.Instance.ClearGameData();
        }
        #endregion
        public void Pause()
        {
            // Pausing is allowed only from None or Play.
            if(curProcess != GameProcess.None && curProcess != GameProcess.Play)
            {
                return;
            }

            // During a cutscene the request is ignored; otherwise timeScale 0 freezes scaled time
            // and UpdateCheckTime stops counting because the state is no longer Play.
            if( null == curCutScene )                
            {                    
                Time.timeScale = 0f;       
                curProcess = GameProcess.Pause;
            }                
        }

        public void Resume()
        {
            // Resume does not check the current state: any call outside a cutscene restores
            // timeScale and goes to Play when key mothers remain, for example from WaitStart with
            // three mothers registered, and to WaitEnd when none remain.
            if( null == curCutScene )
            {
                Time.timeScale = 1f;
                if( key_mothers.Count != 0 )
                {                    
                    curProcess = GameProcess.Play;
                }
                else
                {
                    curProcess = GameProcess.WaitEnd;
                }
            }
        }

        #region [gameplay]
        public void RegisterEnemy( MonsterController enemy )
        {
            // if player wins...
            if( curProcess == GameProcess.WaitEnd || curProcess == GameProcess.End )
            {
                enemy.OnDespawned();
                return;
            }
            
            if( enemies.Contains( enemy ) == false )
            {
                enemies.Add( enemy );
            }
        }

        public void RemoveEnemy( MonsterController enemy )
        {
            // Removing an enemy that is not in the list does nothing.
            if( enemies.Contains( enemy ) )
            {
                enemies.Remove( enemy );
            }
        }

        public void RegisterPlayer( MoveController player )
        {
            if( players.Contains(player) == false )
            {
                players.Add( player );
            }
        }

        public void RemovePlayer( MoveController player )
        {
            if( players.Contains( player ) )
            {
                players.Remove( player );
            }
        }

        public void RegisterKeyMother( Mother mother )
        {
            // Each mother is counted once, so the empty-list check in KeyMotherDie only trips
            // after every registered mother has died.
            if( key_mothers.Contains( mother ) == false )
            {
                key_mothers.Add( mother );
            }
        }

        public void KeyMotherDie( Mother mother )
        {
            // Mothers that were never registered are ignored. Removing the last one only switches
            // to WaitEnd; the success report waits for KeyMotherEnd.
            if( key_mothers.Contains( mother ) )
            {
                key_mothers.Remove( mother );
                
                if( 0 == key_mothers.Count )
                {
                    // swtich final process
                    curProcess = GameProcess.WaitEnd;
                }

                #region [profile]
                // mothers resistance ==> factions
                bool die_togeter = true;
                // A tribe is wiped out when no remaining key mother shares its Tribe. For example,
                // with mothers A and B of tribe 1 and C of tribe 2, C's death ends tribe 2, while
                // A's death leaves B standing.
                for( int i = 0, iMax = key_mothers.Count; i < iMax; ++i )
                {
                    Mother key = key_mothers[i];
                    if( key.Tribe == mother.Tribe )
                    {
                        die_togeter = false;
                    }
                }
                #endregion

                if( die_togeter )
                {
                    // Every enemy of the wiped-out tribe is told the player succeeded.
                    for( int i = 0, iMax = enemies.Count; i < iMax; ++i )
                    {
                        MonsterController enemy = enemies[i];
                        if( mother.Tribe == enemy.Tribe )
                        {
                            enemy.OnPlayerSuccess();
                        }

                        // For a key mother, the position of any boss or boss comrade in the list
                        // is recorded whatever its tribe; when several match, the last one in list
                        // order wins.
                        if(mother.is_key)
                        {
                            if( enemy is BossController )
                            {
                                keyEnemyPos = enemy.CachedTransform.position;
                            }

                            ComradeController comrade = enemy as ComradeController;
                            if(null != comrade  && comrade.IsBoss )
                            {
                                keyEnemyPos = enemy.CachedTransform.position;
                            }
                        }
                    }                    
                }
            }
        }

        public void KeyMotherEnd()
        {
            // Called separately from KeyMotherDie and only acts once no key mothers remain; it
            // starts the delayed success coroutine.
            if( key_mothers.Count == 0 )
            {
                // final process
                OnKeyMotherEnd();
            }
        }
        #endregion
        #region [final process]

        protected void OnKeyMotherEnd()
        {
            curProcess = GameProcess.WaitEnd;

            StartCoroutine( SuccessQuest() );
        }
        #endregion

        #region [quest proc]

        protected void OnEndQuest()
        {
            // Shows a closing tip, switches to the success music, raises OnEventSuccessQuest with
            // the boxed keyEnemyPos, then reports success with the total play time.
            ShowTip("Tutorial_Text_060",false);
                        
            PlayBGM( this, successBGM.audio_id, successBGM.priority );
            OnEventSuccessQuest( keyEnemyPos );
            GameCore.Send_SuccessQuest( questIndex, questLevel, play_time );
        }

        public void OnSuccess()
        {
            // 마침 with success
            curProcess = GameProcess.End;
            
            for( int i = 0, iMax = players.Count; i < iMax; ++i )
            {
                MoveController player = players[i];
                player.OnPlayerSuccess();
            }
        }

        public void ExitQuest( bool is_ok = false )
        {
            // true reloads build scene 0 as a retry, and false advances curQuestIndex before
            // reloading the same scene.
            if(is_ok)
            {
                OnRetryQuest();
            }
            else
            {
                OnNextQuest();
            }            
        }

        protected void OnRetryQuest()
        {
            SceneManager.LoadScene( 0 );
        }

        private void OnNextQuest()
        {
            // With 3 scenes in the build and curQuestIndex at 2, the index becomes 3 and scene 0
            // reloads; once curQuestIndex reaches 3, nothing happens.
            if( SceneManager.sceneCountInBuildSettings > curQuestIndex )
            {
                ++curQuestIndex;
                SceneManager.LoadScene( 0 );
            }
        }

        #endregion


        #region [player proc]

        public void OnPlayerDie()
        {
            // # ready revive-player
            playerDie = true;
            
            PlayBGM( this, failBGM.audio_id, failBGM.priority );
        }

        public void EndPlayerDie()
        {
            // Records the death, asks listeners for a revive, then reports the death.
            if( null != recorder )
            {
                recorder.OnPlayerDie();
            }

            if( null != OnEventReviveRequest )
            {
                OnEventReviveRequest();
            }

            GameCore.Send_PlayerDie( questIndex, questLevel );
        }

        public void RevivePlayer()
        {
            // This tip shows only when AutoGuide is on and GameCore is initialized, as it is not a
            // tutorial tip.
            ShowTip("UPGRADETIP",false);
            playerDie = false;
           
            // Stops the fail music started by OnPlayerDie, then spawns a player through the
            // spawner; the returned object is not passed to RegisterPlayer here.
            StopBGM( this, failBGM.audio_id );

            if( null != playerSpawner )
            {
                playerSpawner.Spawn();
            }

            recorder.OnPlayerRevive();

            if( null != OnEventReviveComplete )
            {
                OnEventReviveComplete();
            }
            GameCore.Send_PlayerRevive( questIndex, questLevel );
        }

        #endregion
        #region [bgm proc]
        public void PlayBGM( UnityEngine.Object actor, string audio_id, int priority )
        {
            // Requests are forwarded with the caller as actor, and the music manager decides by
            // priority.
            if( null != bgmMgr )
            {
                bgmMgr.PlayBGM( actor, audio_id, priority );            
            }
        }

        public void StopBGM( UnityEngine.Object actor, string audio_id )
        {
            if( null != bgmMgr )
            {
                bgmMgr.StopBGM( actor, audio_id );
            }
        }
        #endregion

        #region [drop]
        public void PickUp( DropData[] drop_item )
        {
            // Notifies the local player, records the drops and then raises OnEventPickupItem with
            // the array.
            if( null != localPlayer )
            {
                localPlayer.OnPickupItem();
            }

            recorder.PickupDropItems( drop_item );

            if( null != OnEventPickupItem )
            {
                OnEventPickupItem( drop_item );
            }
        }
        #endregion
        #region [part proc]
        public void OnShowBreakablePart( MoveController from, Picker picker )
        {
            // Only relays the call to OnEventShowBreakablePart subscribers.
            OnEventShowBreakablePart( from, picker );
        }

        public void OnPart_Hold()
        {
        }
        #endregion

        #region [group proc]

        public void OnMakeGroggy( MoveController from )
        {
            // Comrades are checked before bosses, and any other controller shows no tip.
            if( from is ComradeController )
            {
                ShowTip( "Tutorial_Text_070", false );
            }
            else if( from is BossController )
            {
                ShowTip( "Tutorial_Text_065", false );
            }
        }

        public void OnReleaseGroggy( MoveController from )
        {
            // Only relays the released controller to OnEventReleaseGroggy subscribers.
            if( null != OnEventReleaseGroggy )
            {
                OnEventReleaseGroggy( from );
            }
        }
        #endregion
        #region [boss]
        public void OnBossDie()
        {
        }

        public void OnBossEnd()
        {
        }
        #endregion

        #region [CutScene]
        public virtual bool StartCutScene( int index, System.Action receiver )
        {   
            // Returns false when a cutscene is already playing, when index is past the end, or
            // when the entry is null, which includes a start or end cutscene already destroyed by
            // OnEndCutScene.
            if( null != curCutScene )
            {
                return false;
            }

            // Last cutscene is maybe non exist
            if( index >= cutScenes.Length )
            {
                return false;
            }

            USSequencer cut_scene = cutScenes[index];
            if( null != cut_scene )
            {
                // Music pauses and flocks hide for the length of the cutscene.
                bgmMgr.PauseBGM( 0f );             
                Bequiet();
                localPlayer.OnStartCutScene();

                endCutsceneReceiver = receiver;
                cut_scene.gameObject.SetActive(true);
                // Both finishing and stopping route to OnEndCutScene, so SkipCutScene's Stop ends
                // a cutscene the same way a full playback does.
                cut_scene.PlaybackFinished = new USSequencer.PlaybackDelegate( OnEndCutScene );
                cut_scene.PlaybackStopped = new USSequencer.PlaybackDelegate( OnEndCutScene );
                // Cached data is reset and the playback time rewound so a reused cutscene plays
                // from its start.
                cut_scene.ResetCachedData();
                cut_scene.SetPlaybackTime(0f);
                cut_scene.Play();
                curCutScene = cut_scene;

                return true;
            }
            return false;
        }

        public void SkipCutScene()
        {
            if( null == curCutScene )
            {
                return;
            }
            // Stop triggers PlaybackStopped, which runs OnEndCutScene.
            curCutScene.Stop();
        }

        protected void OnEndCutScene( USSequencer cut_scene )
        {
            // Ignores a second end callback once the cutscene has already been cleared.
            if( null == curCutScene )
            {
                return;
            }

            bgmMgr.ResumeBGM( 0.5f );
            Beloud();
            
            // The designated start and end cutscenes are destroyed together with their FxPro
            // effects; any other cutscene is only deactivated so it can be played again.
            if( (-1 != startCutSceneIndex && curCutScene == cutScenes[startCutSceneIndex] )|| (-1 != endCutSceneIndex && curCutScene == cutScenes[endCutSceneIndex] ) )
            {
                FxPro[] fxs = curCutScene.GetComponentsInChildren<FxPro>( true );
                foreach( FxPro fx in fxs )
                {
                    Destroy( fx );
                }
                Destroy( curCutScene.gameObject );
            }
            else
            {
                curCutScene.gameObject.SetActive(false);
            }
            // Cleared before the receiver runs, so the receiver may start another cutscene.
            curCutScene = null;
            localPlayer.OnEndCutScene();

            if(null != endCutsceneReceiver)
            {
                // The receiver is copied and cleared before it is invoked, so a new receiver set
                // by a cutscene started inside the callback is not erased.
                System.Action receiver = endCutsceneReceiver;
                endCutsceneReceiver = null;
                receiver();
            }
        }
        #endregion

        #region [Sound & Sight Off/On]
        private void Bequiet()
        {
            // Hides every flock found in Awake; nothing happens when none were found.
            if( null != flocks )
            {
                foreach( FlockController flock in flocks )
                {
                    flock.gameObject.SetActive( false );
                }
            }
        }

        private void Beloud()
        {
            // Shows every flock found in Awake again.
            if( null != flocks  )
            {
                foreach( FlockController flock in flocks )
                {
                    flock.gameObject.SetActive( true );
                }
            }
        }
        #endregion

        #region [world - physics]
        public void IgnoreWorldCollision( Collider collider1, bool ignore )
        {
            // Nothing is toggled before Awake fills the list.
            if( null == worldColliders )
            {
                return;
            }

            // Applies the same ignore flag between collider1 and the Collider on each Navigation
            // object, skipping destroyed objects and those without a collider.
            for( int i = 0; i < worldColliders.Count; ++i )
            {
                GameObject obj = worldColliders[i];
                if( null != obj )
                {
                    Collider collider2 = obj.GetComponent<Collider>();
                    if( null != collider2 )
                    {
                        Physics.IgnoreCollision( collider1, collider2, ignore );
                    }
                }
            }
        }
        #endregion

        #region [update]
        protected void Update()
        {
            // #. update second            
            UpdateCheckTime();            
        }

        private void UpdateCheckTime()
        {
            // Time is counted only in Play, so waiting, pausing and ending do not add to it.
            if( curProcess != GameProcess.Play )
            {
                return ;
            }

            play_time += Time.deltaTime;
            recorder.PlaySecond = play_time;
        }
        #endregion       

        #region [spawn]        
        protected void InitSpawner()
        {
            // 맵 전체 스포너 찾기.
            spawners = FindObjectsOfType<Spawner>();

            // Every spawner is initialised before the local player is spawned.
            for( int i = 0, iMax = spawners.Length; i < iMax; ++i )
            {
                Spawner spawner = spawners[i];
                spawner.Init();
            }

            localPlayer = SpawnPlayer( 0 );
            
            if( null != localPlayer )
            {
                // Camera.main needs a camera tagged MainCamera; without a CameraMan component the
                // player gets no camera link.
                CameraMan camMan = Camera.main.GetComponent<CameraMan>();
                if( null != camMan )
                {
                    localPlayer.SetCameraMan( camMan );
                }
            }
        }
        #endregion
        
        #region [show way to mother]
        public void ShowMeTheWay(Transform destination)
        {
            // Returns without drawing when there is no destination, no local player, an indicator
            // already in flight, or any enemy with a target.
            if(destination == null)
            {
                return;
            }

            if(localPlayer == null)
            {
                return;
            }

            if(toDestinationPath != null)
            {
                return;
            }

            foreach(MonsterController enemy in enemies)
            {
                if(enemy.TargetController != null)
                {
                    return;
                }
            }

            Vector3 source = localPlayer.CachedTransform.position;
            Vector3 target = destination.position;
            // calc.
            NavMeshPath path = new NavMeshPath();

            // NavMesh.GetAreaFromName returns an area index, so shifting 1 by it builds the mask
            // for the "Walkable" area alone.
            int layerMask = 1 << NavMesh.GetAreaFromName("Walkable");
            if(NavMesh.CalculatePath(source, target, layerMask, path))
            {
                if(NavMeshPathStatus.PathComplete == path.status)
                {
                    // Only complete paths with more than one corner are shown. The list starts
                    // with the player's position and then each corner, all raised 3 units; two
                    // corners give three points.
                    if(path.corners.Length > 1)
                    {
                        toDestinationPath = new System.Collections.Generic.List<Vector3>();
                        Vector3 v = localPlayer.CachedTransform.position;
                        v.y += 3f;
                        toDestinationPath.Add(v);                   

                        for(int i = 0; i < path.corners.Length; ++i)
                        {
                            v = path.corners[i];
                            v.y += 3f;
                            toDestinationPath.Add(v);
                        }

                        ShowIndicator();
                    }
                }
            }
        }

        private void ShowIndicator()
        {
            if(indicatorPrefab == null)
            {
                return;
            }

            GameObject indicator = Instantiate(indicatorPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            if(indicator != null)
            {
                Vector3 v = localPlayer.CachedTransform.position;
                v.y += 3f;
                indicator.transform.position = v;

                // The list is padded to four points by repeating the last point, each copy 0.1
                // higher than the previous; three points become four with one added copy.
                Vector3 lastPoint = toDestinationPath[toDestinationPath.Count - 1];
                while( toDestinationPath.Count < 4 )
                {
                    lastPoint.y += 0.1f;
                    toDestinationPath.Add( lastPoint );
                }

                // The indicator follows the points on a spline at speed 20, and on completion
                // EndIndicator resets the path so a later call can draw again.
                LTDescr td = LeanTween.moveSpline(indicator, toDestinationPath.ToArray(), 20);
                td.speed = 20f;
                td.setOnComplete(EndIndicator);
            }
        }
 
        private void EndIndicator()
        {
            toDestinationPath = null;
        }
        #endregion
        #region [respawn]

        public void SetRespawnPoint(Vector3 pos, Quaternion rot)
        {
            // Only stores the pose; MovePlayerSpanwerToRespawnPoint applies it later.
            respawnPos = pos;
            respawnRot = rot;
        }

        public void SaveLastRecovery()
        {
            lastRecovery = recovery;
        }

        public int LoadLastRecovery()
        {
            return lastRecovery;
        }

        public void MovePlayerSpanwerToRespawnPoint()
        {
            if(playerSpawner == null)
            {
                return;
            }

            Vector3 v = respawnPos;

            RaycastHit hit;

            int layerMask = 1 << LayerMask.NameToLayer("ground");
            // Casts 20 units down from the respawn point against the "ground" layer; with a
            // respawn at y 5 over ground at y 0 the spawner lands at y 0.1, and without a hit it
            // takes the raw position.
            if(Physics.Raycast(v, -Vector3.up, out hit, 20f, layerMask))
            {
                v = hit.point;
                v.y += 0.1f;
                playerSpawner.transform.position = v;
            }
            else
            {
                playerSpawner.transform.position = respawnPos;
            }

            playerSpawner.transform.rotation = respawnRot;
            // The rotation is always applied, and the spawner refreshes its cached transform after
            // moving.
            playerSpawner.SetCachedTransform();
        }

        #endregion
        #region [hud - message + tutorial]

        public void ShowTip( string local_key, bool tutorial = false )
        {
            // Empty keys are ignored.
            if( local_key == string.Empty )
                return;

            bool play_tutorial = false;

            // Tutorial tips appear only on the first quest; other tips need AutoGuide on and
            // GameCore initialized. A shown tip stays at the top for 5 seconds in yellow.
            if( tutorial )
            {
                if( null != questData && questData.Index == Define.FirstQuest )
                {
                    play_tutorial = true;
                }
            }
            else if(GameCore.AutoGuide && GameCore.IsInitialized)
            {
                play_tutorial = true;
            }

            if( false != play_tutorial )
            {
                HudMng.AddTossTextTop( local_key, 5f, Color.yellow, LocalizeType.Contents );
            }
        }

        public void ShowSubtitle( string local_key, float show_time )
        {
            if( local_key == string.Empty )
                return;

            // Subtitles skip the tutorial checks and appear at the bottom in white for show_time
            // seconds.
            HudMng.AddTossTextBottom( local_key, show_time, Color.white, LocalizeType.Contents, false );
        }

        #endregion
    }
}
