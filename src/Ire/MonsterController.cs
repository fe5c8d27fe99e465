/*
 * Drives a pooled monster character. On spawn it reads its table entry by monsterIndex to set
 * stats, tribe layer, resistances and actions, and registers with the game manager by team. On
 * despawn it unregisters and clears its state. Each frame it moves its CharacterController itself
 * with a fixed downward pull and applies fall damage on landing. Incoming damage is filtered by
 * back-attack and invulnerability state, then passed to HP, the spawner, the gauge events and the
 * status component, while deaths go to the spawner and the recorder.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
    [RequireComponent(typeof(HP))]
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(Status))]
    public class MonsterController : AIController
    {
        /// <summary>
        /// Key into the monster, action and affect tables. OnDespawned sets it to 0, and OnSpawned
        /// skips Reset while it is 0 or below, so it must be set again before a pooled instance is
        /// reused.
        /// </summary>
        protected int monsterIndex;
        public string normalTextureName = string.Empty;

        /// <summary>
        /// Raised by StartCombat with this controller.
        /// </summary>
        public System.Action<MonsterController> OnEventSetGauge;
        /// <summary>
        /// Raised with true from OnEnd.
        /// </summary>
        public System.Action<bool> OnEventDestroyGauge;
        /// <summary>
        /// Raised from OnDie on every death, including self-kills.
        /// </summary>
        public System.Action OnEventOnDie;
        /// <summary>
        /// Raised only for hits the monster survives, after HP has been reduced.
        /// </summary>
        public System.Action<Affect_Damage, Ability> OnEventDamageGauge;
        /// <summary>
        /// Raised by SetAbnormalHPGauge with the type it was given.
        /// </summary>
        public System.Action<AbnormalType> OnEventSetAbnormalHPGauge;

        /// <summary>
        /// Stays None until SetAbility finds a table entry for monsterIndex.
        /// </summary>
        protected Tribe tribe = Tribe.None;

        // プロパティ
        public int MonsterIndex
        {
            get { return monsterIndex; }
            set { monsterIndex = value; }
        }
        public Tribe Tribe { get { return tribe; } }

        /// <summary>
        /// Looked up by child name in Reset and cached, so the search runs only while it is still
        /// null.
        /// </summary>
        protected Transform center;                 // センター部
        public Transform Center { get { return center; } }
        protected Transform hpGaugeDummy;           // HPゲージのアタッチ点
        public Transform HPGaugeDummy { get { return hpGaugeDummy; } }

        private static Dictionary<string, int> bfa;

        protected override void Awake()
        {
            // Init runs here in Awake, so the step offset is in place before any Reset.
            Init();
        }

        /// <summary>
        /// Left empty so the base Start setup does not run for monsters.
        /// </summary>
        protected override void Start()
        {
        }

        protected override void Init()
        {
            base.Init();

            if (characterController != null)
            {
                // A low step offset keeps the controller from climbing anything taller than 0.1
                // units.
                characterController.stepOffset = 0.1f;
            }
        }

        /// <summary>
        /// プールからの生成時および開始時処理
        /// </summary>
        protected override void Reset()
        {
            // The nav agent is enabled before base.Reset, so anything base.Reset does with
            // navigation finds it active.
            EnableNaviAgent();

            if (center == null)
            {
                center = Util.FindRecursively(cachedTransform, "Center");
            }
            if (hpGaugeDummy == null)
            {
                hpGaugeDummy = Util.FindRecursively(cachedTransform, "HPGauge_Dummy");
            }

            // Both Reset and OnEnd set this tag again.
            this.gameObject.tag = "Monster";

            base.Reset();

            // Registration runs after base.Reset and uses the teamType in effect at that point.
            // Blue goes to the player list. Every other team, None and Red included, goes to the
            // enemy list.
            if (gm != null)
            {
                if (teamType == TeamType.Blue)
                {
                    gm.RegisterPlayer(this);
                }
                else
                {
                    gm.RegisterEnemy(this);
                }
            }
        }

        protected override void SetSkinMaterial()
        {
            if (gm == null)
            {
                return;
            }
            // Tinting happens only when GameCore.UseLight is on.
            if(!GameCore.UseLight)
            {
                return;
            }
            GameMgr.SkinMaterial skinMaterial = gm.monsterMaterial;
            // Only enabled renderers whose material has a _Color property are tinted. Reading
            // Renderer.material gives each renderer its own material instance, so the color change
            // does not reach the shared asset.
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            int rlen = renderers.Length;
            for(int i=0;i<rlen;++i)
            {
                Renderer r = renderers[i];
                if(!r.enabled)
                {
                    continue;
                }
                if (r.material.HasProperty("_Color") == true)
                {
                    r.material.SetColor("_Color", skinMaterial.mainColor);
                }
            }
        }

        // 使われた
        public override void OnSpawned()
        {
            // Pooled objects spawned before an index is assigned skip Reset entirely.
            if(monsterIndex <= 0)
            {
                return;
            }
            Reset();
        }

        // プールに戻された
        public override void OnDespawned()
        {
            // Unregisters from the same list Reset chose, based on teamType.
            if (gm != null)
            {
                if (teamType == TeamType.Blue)
                {
                    gm.RemovePlayer(this);
                }
                else
                {
                    gm.RemoveEnemy(this);
                }
            }

            if (characterAnimation != null)
            {
                characterAnimation.StopAllEffects();
            }

            // Stop, EndCombat and ClearTargetController leave the object idle in the pool, and
            // pausing the behavior tree keeps it from acting while inactive.
            Stop();
            EndCombat();
            ClearTargetController();

            if (behaviorTree != null)
            {
                behaviorTree.pauseBehavior(true);
            }

            patrolPoints = null;
            this.monsterIndex = 0;
        }

        // 削除
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Calls the despawn cleanup, so a destroyed monster also leaves the manager's lists.
            OnDespawned();
        }

        /// <summary>
        /// 能力の設定
        /// </summary>
        protected override void SetAbility()
        {
            base.SetAbility();
            // If the index has no entry, none of the stats, layer or resistances below are
            // changed.
            SDataMonster monster = SystemDataMgr.Instance.MonsterMgr.Find(monsterIndex);
            if (monster != null)
            {
                // Any monster built from the table starts with no team.
                teamType = TeamType.None;
                level = monster.Level;              // レベル

                tribe = monster.Tribe;              // 種族

                // レイヤー
                switch (monster.Tribe)
                {
                // Tribes other than these three keep their current layer. GetHostileLayers reads
                // the layer set here.
                case Tribe.Nightmare:
                    this.gameObject.layer = LayerMask.NameToLayer("nightmare");
                    break;
                case Tribe.Fallen:
                    this.gameObject.layer = LayerMask.NameToLayer("fallen");
                    break;
                case Tribe.Giant:
                    this.gameObject.layer = LayerMask.NameToLayer("giant");
                    break;
                }

                elementType = monster.ElementType;  // 属性
                abnormalType = monster.AbnormalType;
                guardLevel = monster.GuardLevel;
                backAttackable = monster.BackAttackable;

                // ステータス値
                ability.Init(monster.Ability);

                // HP
                if (hp != null)
                {
                    // HP is set before the status block because the decay rate is derived from
                    // maxHealth.
                    hp.maxHealth = monster.MaxHP;
                    hp.Reset();
                }

                // 耐久関係
                if (status != null)
                {
                    status.MaxGroggy = monster.GroggyResist;
                    status.MaxStability = ability.Stability;
                    // The per-second stability loss is maxHealth times DecStability in units of
                    // 0.0001. For example, maxHealth 10000 with DecStability 50 gives 10000 ×
                    // 0.005 = 50 per second.
                    status.MaxDecStabilityPerSec = hp.maxHealth * (ability.DecStability * 0.0001f);
                    status.SetGroggyAffect(GetAffect(monster.GroggyAffect));

                    Abnormal abnormal;
                    // Each abnormal is set up only if status holds that type. It gets its
                    // resistance ceiling and affect data from the table.
                    abnormal = status.GetAbnormal(AbnormalType.Stun);
                    if (abnormal != null)
                    {
                        abnormal.maxValue = monster.StunResist;
                        abnormal.SetAffectData(GetAffect(monster.StunAffect));
                    }
                    abnormal = status.GetAbnormal(AbnormalType.Weak);
                    if (abnormal != null)
                    {
                        abnormal.maxValue = monster.WeakResist;
                        abnormal.SetAffectData(GetAffect(monster.WeakAffect));
                    }
                    abnormal = status.GetAbnormal(AbnormalType.Poison);
                    if (abnormal != null)
                    {
                        abnormal.maxValue = monster.PoisonResist;
                        abnormal.SetAffectData(GetAffect(monster.PoisonAffect));
                    }
                    abnormal = status.GetAbnormal(AbnormalType.Explosion);
                    if (abnormal != null)
                    {
                        abnormal.maxValue = monster.ExplosionResist;
                        abnormal.SetAffectData(GetAffect(monster.ExplosionAffect));
                    }
                    // Reset runs after every maximum is configured, so the current values start
                    // from the new limits.
                    status.Reset();
                }
            }
        }

        protected override void SetActionDatas()
        {
            base.SetActionDatas();

            SDataMonster monster = SystemDataMgr.Instance.MonsterMgr.Find(monsterIndex);
            if (monster != null)
            {
                string name = monster.Name;
                // Actions are looked up by the monster's name, not its index.
                List<SDataAction> actions = SystemDataMgr.Instance.MonsterActionMgr.Find(name);
                if (actions != null)
                {
                    int numData = actions.Count;
                    for (int i = 0; i < numData; ++i)
                    {
                        SDataAction data = actions[i];
                        // A name that is already registered, whether by base.SetActionDatas or an
                        // earlier entry, is kept. Only newly added actions are initialised against
                        // this controller.
                        if (!actionDatas.ContainsKey(data.Name))
                        {
                            data.Init(this);
                            actionDatas.Add(data.Name, data);
                        }
                    }
                }
            }

            // Runs even when no monster entry or action list was found.
            SetAffects();
        }


        protected override void Update()
        {
            base.Update();

            // A dead monster is not moved at all, not even by gravity.
            if (!hp.IsAlive)
            {
                return;
            }
            // 重力を自前で算出
            if (characterController != null)
            {
                // Horizontal movement is cancelled during part or back attacks, while groggy, and
                // while the animation is paused. A falling monster still moves downward.
                Vector3 s = speed;
                if (IsPartAttacking || IsBackAttacking)
                {
                    s = Vector3.zero;
                }
                if (status.IsGroggy)
                {
                    s = Vector3.zero;
                }
                if (characterAnimation.IsPause())
                {
                    s = Vector3.zero;
                }
                // プレイヤーを移動させる.
                if (s != Vector3.zero || IsFalling)
                {
                    // The 9.8 is subtracted from the velocity each frame rather than accumulated,
                    // so the fall speed is constant. At 60 fps, speed (0,0,3) moves the monster by
                    // about (0, −0.163, 0.05) per frame.
                    s.y -= 9.8f;
                    characterController.Move(s * Time.deltaTime);
                }
            }
        }

        // 着地チェック
        protected override void CheckGround()
        {
            base.CheckGround();

            // 落下ダメージ
            if (IsFalling == true)
            {
                // Fall distance is measured from where the fall began. A drop of more than 1 unit
                // adds fall damage and reports OnFallKill to the recorder, whether or not the
                // damage kills.
                float fall_diffY = startFallingPoint.y - cachedTransform.position.y;
                if (fall_diffY > 1.0f)
                {
                    Affect_Damage affect = FallDamage();
                    AddAffect(affect);
                    if (gm != null)
                    {
                        gm.Recorder.OnFallKill();
                    }
                }
            }
        }

        // 落下終了
        protected override void StopFall()
        {
            base.StopFall();

            // アニメーションは待機に戻す
            if (characterAnimation != null)
            {
                characterAnimation.Idle();
            }

            if (behaviorTree != null)
            {
                // Behavior resumes once landing has returned the animation to idle.
                behaviorTree.resumeBehavior(false);
            }
        }

        // ターゲッティング可能か？ 
        public override bool IsTargetable()
        {
            // 発見範囲が0はターゲット出来ない
            if (this.DetectDistance == 0f)
            {
                // A detection distance of exactly 0 marks a passive monster. It cannot be
                // targeted, and it starts combat only when OnDamage hits it.
                return false;
            }
            return base.IsTargetable();
        }

        // 敵ロックオン
        public override bool LookTarget()
        {
            if (targetController == null)
            {
                return false;
            }
            // The rotation includes the height difference, so the monster also pitches toward a
            // target above or below it.
            cachedTransform.rotation = Quaternion.LookRotation(targetController.CachedTransform.position - cachedTransform.position);
            return true;
        }

        // 特定地点に移動
        public override void MoveTo(Vector3 pos, Vector2 runAni, float naviSpeed = 1, float CommandSpeed = 1, bool isUpdateRotion = true, Command otherMotion = Command.None)
        {
            // 移動方向にキャラを向かせる
            NaviStart(pos, naviSpeed * moveCapacity,isUpdateRotion);
            // 走る動き設定
            SetCommand(Vector3.forward * CommandSpeed, otherMotion, false);
            // Set after SetCommand so the run blend target applies to the new movement command.
            characterAnimation.runAniTo = runAni;
        }

        // 攻撃
        public override void Attack(Command[] cmds)
        {
            // コマンドキュー設定
            commandQueue.Clear();
            // cmds[0] is played at once and is read unconditionally, so the array must hold at
            // least one command. For {A, B, C}, A is set now and the queue becomes B, C, −1, where
            // −1 ends the sequence.
            if (cmds.Length > 1)
            {
                for (int i = 1; i < cmds.Length; ++i)
                {
                    commandQueue.Enqueue((int)cmds[i]);
                }
            }
            commandQueue.Enqueue(-1);

            // The queue is filled even if SetCommand then ignores the command because the monster
            // is dead or back-attacking.
            SetCommand(Vector3.zero, cmds[0], false);
        }

        // ナビ開始
        protected override void NaviStart(Vector3 pos, float speed, bool isUpdateRotion)
        {
            if (naviAgent == null)
            {
                return;
            }
            // The agent is re-enabled first, because OnDamage may have disabled it on a heavy hit.
            EnableNaviAgent();
            naviAgent.destination = pos;
            naviAgent.speed = speed;
            naviAgent.updateRotation = isUpdateRotion;
            naviAgent.Resume();
        }


        // 停止
        public override void Stop()
        {
            // アニメーションを元に戻す
            cachedTransform.GetChild(0).localRotation = Quaternion.identity;
            // The first child's rotation and the animation are reset even when the agent is not
            // touched.
            if (characterAnimation != null)
            {
                characterAnimation.ClearAll();
            }

            // ナビアジェントを停止
            if (naviAgent == null || naviAgent.pathStatus != NavMeshPathStatus.PathComplete)
            {
                // With no agent, or a path that is not complete, the method returns early and the
                // command queue is left as it was.
                return;
            }


            var p = cachedTransform.position;
            // Setting the destination to the current position before stopping keeps the agent from
            // moving again when it resumes.
            naviAgent.destination = p;
            StopNaviAgent();
            naviAgent.updateRotation = false;

            // コマンドキューを空っぽに
            commandQueue.Clear();
        }


        // テレポート
        public override void Teleport(float max_angle, float distance)
        {
            if (targetController == null)
            {
                return;
            }

            // テレポート先を決める
            Vector3 forward = targetController.CachedTransform.forward;
            // A negative max_angle flips the search to behind the target. Its absolute value is
            // used as the angle, and the distance is shortened by this monster's radius. For
            // example, −45 and 5 with radius 0.5 search behind the target within 45° at 4.5.
            if (max_angle < 0f)
            {
                forward = -forward;
            }

            Vector3 fixed_point = Util.GetMovablePoint(targetController.CachedTransform.position, forward, Mathf.Abs(max_angle), 10f, distance - GetRadius());
            // A zero vector from GetMovablePoint is treated as no point found, and the monster
            // stays where it is.
            if (fixed_point != Vector3.zero)
            {
                if (naviAgent != null)
                {
                    // Warping the agent keeps its internal position in step with the transform set
                    // next.
                    naviAgent.Warp(fixed_point);
                }
                cachedTransform.position = fixed_point;
                // After teleporting, the monster faces the target.
                cachedTransform.forward = targetController.CachedTransform.position - cachedTransform.position;
            }
        }

        // コマンドを設定（AutoMove()にも使用する）
        public override void SetCommand(Vector3 move_input, Command cmd, bool is_playerinput)
        {
            // Commands are ignored while this monster is back-attacking and after death.
            if (IsBackAttacking) { return; }

            if (!hp.IsAlive) { return; }

            characterAnimation.SetCommand(move_input, cmd);
        }

        // 能力情報取得
        public override SDataAffect GetAffect(string name)
        {
            // Monster affects come from their own table, separate from the one the base class
            // would use.
            return SystemDataMgr.Instance.MonsterAffectMgr.Find(name);
        }

        // ガード試行
        public override int TryGuard(Vector3 attack_dir)
        {
            if (characterAnimation != null && characterAnimation.IsGuarding() && attack_dir != Vector3.zero)
            {
                // 自分の前後左右どこからの攻撃かを判定して、ガード角度からたら成功
                float angle = Vector3.Angle(attack_dir, cachedTransform.forward);
                if (Mathf.Abs(angle) > guardAngle)
                {
                    return guardLevel;
                }
            }
            return 0;
        }

        public override void OnDamage(Affect_Damage affect)
        {
            // While this monster holds someone in a back attack, all damage is ignored.
            if (backAttackTo != null)
            {
                // 奇襲中にダメージは受けない
                return;
            }
            if (backAttackBy != null)
            {
                // 奇襲の主以外からのダメージは無効
                if (affect.Creator != backAttackBy)
                {
                    return;
                }
            }

            if (characterAnimation.IsUntouchable())
            {
                // 回避回転は無敵
                return;
            }

            // 索敵無しの場合はダメージくらったらスタートさせる
            if (this.DetectDistance == 0f)
            {
                StartCombat();
            }

            // 攻撃者への通知
            if (affect.Creator != null)
            {
                // The attacker is told of the hit before HP changes, and even if the hit kills.
                affect.Creator.OnHit(affect);
            }

            // HP
            if (hp != null)
            {
                hp.OnDamage(affect, gm.IsSuspend);
            }
            // スポナーに伝える
            if (spawner != null)
            {
                // The spawner gets the normalized HP after this hit is applied.
                spawner.OnDamage(hp.NormalizedHP);
            }

            // 死亡していなければ以下処理
            if (!hp.IsAlive) { return; }

            // ゲージの減少
            if (OnEventDamageGauge != null)
            {
                OnEventDamageGauge(affect, ability);
            }

            // 耐久
            if (status != null)
            {
                status.OnDamage(affect, gm.IsSuspend);

                // 怯み開始
                if (!status.IsGroggy)
                {
                    // The hit step comes from status after it has taken this damage. A step above
                    // 1, or any explosion, disables the nav agent and hands the reaction to the
                    // behavior tree.
                    int step = status.GetHitStep(affect);
                    // The last argument tells the animation whether this hit came during a back
                    // attack.
                    characterAnimation.Hit(affect, step, backAttackBy != null);

                    if (step > 1 || affect.GetAffectType() == AffectType.Explosion)
                    {
                        DisableNaviAgent();
                        if (behaviorTree != null)
                        {
                            behaviorTree.OnDamage(affect);
                        }
                    }
                }
            }
        }

        // 発見されたとき
        public override void Encounter()
        {
            base.Encounter();
            characterAnimation.Encounter();
            if (behaviorTree != null)
            {
                behaviorTree.OnEncounter();
            }
        }

        // 待機ポイントに到着したとき
        public override void Wait()
        {
            characterAnimation.WaitMotion();
            if (behaviorTree != null)
            {
                behaviorTree.OnWaitStart();
            }
        }

        // 巡回開始
        public override void Patrol(GameObject[] patrol_points)
        {
            // The points are only stored here. OnDespawned clears them.
            patrolPoints = patrol_points;
        }

        // 気絶状態にする
        public override void MakeStun(float hold_time)
        {
            // Stun is ignored after death. Pending animation actions are cleared before the stun
            // motion starts.
            if (!hp.IsAlive)
            {
                return;
            }

            ClearAniActions();
            characterAnimation.Stun();
            if (behaviorTree != null)
            {
                behaviorTree.OnStun(hold_time);
            }
        }

        // 気絶状態解除
        public override void ReleaseStun()
        {
            characterAnimation.ReleaseStun();
        }


        // 死亡
        public override void OnDie(Affect_Damage affect)
        {
            base.OnDie(affect);

            // スポナーに伝える
            if (spawner != null)
            {
                // A self-kill reports OnDie to the spawner, and any other death reports
                // OnSpawnedDie.
                if (affect is Affect_KillMySelf)
                    spawner.OnDie();
                else
                    spawner.OnSpawnedDie();
            }

            // 切断ゲージの削除(強制退場デストラクションは削除しない)
            if (OnEventOnDie != null)
            {
                OnEventOnDie();
            }

            // Kill records, drum kills and camera shake apply only to deaths not caused by
            // Affect_KillMySelf.
            if (!(affect is Affect_KillMySelf))
            {
                if (gm != null)
                {
                    // Blue monsters are not recorded, and neither is a monster without an index.
                    if (teamType == TeamType.None && monsterIndex > 0)
                    {
                        gm.Recorder.AddKillMonster(this.monsterIndex);
                    }
                    else if (teamType == TeamType.Red && monsterIndex > 0)
                    {
                        // A rival (a corrupt) is recorded by its NPC index.
                        gm.Recorder.AddKillCorrupt(this.monsterIndex);
                    }
                    if (affect.Creator is BombController)
                    {
                        gm.Recorder.OnDrumKill();
                    }
                }

                // プレイヤーから攻撃された場合
                ShakeCameraOnDie(affect);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="affect"></param>
		protected void ShakeCameraOnDie(Affect_Damage affect)
        {
            // Shaking happens only when the killer is tagged Player. The length depends on
            // destruction type: Cut gives 0.3 seconds, Blast gives 0.5, and types not listed leave
            // it at 0.
            if (affect.Creator != null && affect.Creator.CompareTag("Player"))
            {
                float duration = 0.0f;
                switch (affect.GetDestructionType())
                {
                    case DestructionType.None:
                    case DestructionType.Normal:
                    case DestructionType.Slash: duration = 0.2f; break;
                    case DestructionType.Cut: duration = 0.3f; break;
                    case DestructionType.Blast: duration = 0.5f; break;
                }
                Util.ShakeCamera(duration);
            }
        }

        // 終了処理
        protected override void OnEnd()
        {
            // The tag is restored before base.OnEnd runs.
            this.gameObject.tag = "Monster";
            if (OnEventDestroyGauge != null)
            {
                OnEventDestroyGauge(true);
            }
            base.OnEnd();
        }


        public override void WakeUp()
        {
            // Pending animation actions are cleared so the wake-up motion is not overridden.
            ClearAniActions();
            characterAnimation.WakeUp();
        }

        // 奇襲された時、呼ばれる
        protected override bool OnBack_Hold(MoveController attacker)
        {
            // The hold animation and behavior tree notice run only when the base class accepts the
            // hold, and its result is returned unchanged.
            if (base.OnBack_Hold(attacker))
            {
                characterAnimation.Back_Hold();
                if (behaviorTree != null)
                {
                    behaviorTree.OnBack_Hold();
                }
                return true;
            }
            return false;
        }

        // 奇襲から脱出する時に呼ばれる
        protected override void OnBack_Release()
        {
            base.OnBack_Release();

            // The base release always runs, but a dead monster does not notify its behavior tree.
            if (!hp.IsAlive) return;

            if (behaviorTree != null)
            {
                behaviorTree.OnBack_Release();
            }
        }

        // プレイヤーミッション成功時
        public override void OnPlayerSuccess()
        {
            // 完全にKO
            if (hp != null)
            {
                // The monster is removed through its own HP with Normal destruction.
                hp.KillMySelf(DestructionType.Normal);
            }
        }

        /// <summary>
        /// プレイヤーとの接触判定
        /// </summary>
        /// <param name="enable"></param>
        public override void SetCollider(bool enable)
        {
            if (gm == null) { return; }
            PlayerController pc = gm.LocalPlayer;
            // Nothing is changed unless the local player exists and is active and this object is
            // active. Passing !enable means that enable false turns collisions off.
            if (pc != null && pc.gameObject.activeSelf)
            {
                if (characterController.GetComponent<Collider>() != null && this.gameObject.activeSelf)
                {
                    Physics.IgnoreCollision(pc.GetComponent<Collider>(), characterController.GetComponent<Collider>(), !enable);
                }

                if (GetComponent<Collider>() != null && this.gameObject.activeSelf)
                {
                    Physics.IgnoreCollision(pc.GetComponent<Collider>(), GetComponent<Collider>(), !enable);
                }
            }
        }

        /// <summary>
        /// ターゲットとすべきレイヤー群を取得
        /// </summary>
        /// <returns>ターゲットとすべきレイヤー群</returns>
        public override int GetHostileLayers()
        {
            int layers = 0;
            // Each tribe layer is hostile to the player and to the other two tribes. For example,
            // fallen gives the player, nightmare and giant bits. Any other layer returns 0.
            switch (LayerMask.LayerToName(this.gameObject.layer))
            {
                case "nightmare":
                {
                    layers = (1 << LayerMask.NameToLayer("player") | 
                              1 << LayerMask.NameToLayer("fallen") |
                              1 << LayerMask.NameToLayer("giant"));
                }break;
                case "fallen":
                {
                    layers = (1 << LayerMask.NameToLayer("player") |
                              1 << LayerMask.NameToLayer("nightmare") |
                              1 << LayerMask.NameToLayer("giant"));
                }break;
                case "giant":
                {
                    layers = (1 << LayerMask.NameToLayer("player") |
                              1 << LayerMask.NameToLayer("nightmare") |
                              1 << LayerMask.NameToLayer("fallen"));
                }break;
                default:
                {
                }
                break;
            }
            return layers;
        }

        public override void SetAbnormalHPGauge(AbnormalType type)
        {
            if (OnEventSetAbnormalHPGauge != null)
            {
                OnEventSetAbnormalHPGauge(type);
            }
        }

        public override float GetForce() { return ability.Force; }

        // 発見
        public override void StartCombat()
        {
            base.StartCombat();
            if (OnEventSetGauge != null)
            {
                OnEventSetGauge(this);
            }
        }

        // カメラが見るべき高さ（足位置補正）
        public override float GetViewHeight()
        {
            float add = base.GetViewHeight();

            // 足位置がキャラクターのセンターより極端に高い場合は十分な高さを返す。
            // キャラクターのセンターより極端に低い事を意図した足位置の場合は見る高さを低くする。
            if (characterAnimation != null)
            {
                // The foot height is measured from the root position. For a collider half-height
                // of 1: 1.5 adds 1.5, 0.5 adds nothing, and −3 is clamped to −2.
                float footHeight = characterAnimation.GetFootHeight() - cachedTransform.position.y;
                if (footHeight > 0)
                {
                    if (footHeight > cachedCollider.bounds.extents.y)
                    {
                        add += footHeight;      // 足の高さだけ上方補正
                    }
                }
                else
                {
                    // 低すぎの場合は所定の高さまで
                    if (footHeight < -2f)
                    {
                        footHeight = -2f;
                    }
                    add += footHeight;
                }
            }

            return add;
        }
    }
}
