namespace Ire
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// DropItem의 요약 설명
    /// - 드랍 아이템 기능 구현
    /// - Orbs 를 대체 했다.
    /// </summary>
    public class DropItem : MonoBehaviour
    {
        #region Nested Classes

        /// <summary>
        /// None until Init; Play waits out the pickup delay, Pull flies to the player, Pick is
        /// finished and the item is back in the pool.
        /// </summary>
        private enum State
        {
            None,
            Play,
            Pull,
            Pick,
        }
        #endregion

        #region Fields
        public ParticleSystem idle_particle;	//드랍아이템 파티클
        public ParticleSystem pick_particle;	//픽업시 동작시킬 아이템 파티클

        private DropData[] items;				//드랍아이템들

        private readonly string pick_sound = "Item_Get";					//픽업 사운드
        private readonly string epick_sound = "Item_Get2";					//에픽 이상 등급 픽업 사운드

        private GameMgr gm = null;					//게임매니저
        private PlayerController localPlayer = null;//로컬플레이어

        private float delayPickup = 1.0f;			//픽업 딜레이
        private float accel = 1.2f;					//플레이어에게 끌려갈 때의 가속도
        private float speed = 0;					//아이템의 속력

        private float minimumDistance = 1.5f;		//픽업이 가능한 거리(기준)
        /// <summary>
        /// Computed in Awake, so it is only valid after Awake has run.
        /// </summary>
        private float sqrMinimumDistance = 0;		//픽업이 가능한 거리(제곱)

        private float delay = 1.0f;					//딜레이 시간, delayPickup 초기화 용

        private State state = State.None;			//현재 드랍아이템 상태

        private Transform cachedTransform = null;	//드랍아이템 자기자신 위치
        #endregion

        #region Functions
        private static GameObject drop_prefab = null;					//드랍아이템 프리펩(static)
        private static Stack<DropItem> pool = new Stack<DropItem>();	//드랍아이템 스택

        /// <summary>
        /// 드랍 아이템의 객체를 생성. 처음 호출될 때 Entity/DropItem (Prefabs 폴더 내에 있음)를 가져와서 인스턴스화 합니다.
        /// 스택에 쌓인 것이 있으면 맨 위의 것을 pop 해서 재사용합니다.
        /// </summary>
        /// <param name="pos">인스턴스화 시킬 위치</param>
        /// <returns>복제된 오브젝트. 그때 위치를 조정</returns>
        public static DropItem CreateObject(Vector3 pos)
        {
            // A pooled item keeps its old state and items until Init is called again on it.
            if (pool.Count > 0)						//스택에 남은 게 있으면 꺼내서 재사용
            {
                DropItem _object = pool.Pop();
                _object.cachedTransform.position = pos;
                return _object;
            }

            if(drop_prefab == null)					//프리팹이 아직 없으면 로드
            {
                // The prefab is loaded on the first cache miss only; ClearPool drops the cached
                // prefab so it is loaded again next time.
                drop_prefab = ResourcesMgr.LoadResource("Entity/DropItem") as GameObject;
            }

            GameObject obj = Instantiate(drop_prefab, pos, Quaternion.identity) as GameObject; //프리팹을 주어진 위치에 회전 없이 복제
            DropItem result = obj.GetComponent<DropItem>();
            result.cachedTransform = result.transform;

            return result;
        }

        /// <summary>
        /// 드랍 아이템 풀 전부를 클리어
        /// </summary>
        public static void ClearPool()
        {
            // Only the references are dropped; the pooled objects themselves are not destroyed
            // here.
            drop_prefab = null;
            pool.Clear();
        }

        /// <summary>
        /// 각초기화를 해준다
        /// </summary>
        private void Awake()
        {
            gm = Util.GetGameManager();						//게임매니저

            sqrMinimumDistance = minimumDistance * minimumDistance;			//픽업 가능 거리의 제곱
        }

        /// <summary>
        /// 드랍아이템 초기화 : drop_data로 초기화
        /// </summary>
        /// <param name="drops_data"></param>
        public void Init(DropData[] drops_data)
        {
            // Resets the countdown so a reused item waits the full delay again.
            delayPickup = delay;			//드랍 초기화

            items = drops_data;				//드랍아이템 리스트 대입
            
            Play();
        }

        /// <summary>
        /// 드랍아이템 초기화 : drop_data 하나로 초기화
        /// </summary>
        /// <param name="drop_data"></param>
        public void Init(DropData drop_data)
        {
            delayPickup = delay;			//드랍 초기화

            items = new DropData[] { drop_data };	//드랍아이템 하나짜리 배열로 만듦
            
            Play();
        }		

        /// <summary>
        /// 드랍
        /// </summary>
        private void Update()
        {
            switch (state)
            {
                case State.Play:
                    delayPickup -= Time.deltaTime;
                    if(delayPickup <= 0)
                    {
                        if (localPlayer != null)					//로컬플레이어가 존재하면
                        {
                            // The extra 100 makes the pull range 101.5 units before the skill
                            // bonus; for example, a Pickup value of 50 adds 0.5, giving 102.
                            float pickupDistance = minimumDistance + 100;

                            float fSkillValue = localPlayer.Ability.GetSkillValue( SkillType.Pickup );	//픽업 특성값

                            //특성값이 클 수록 더 멀리서도 집어 올릴 수 있음
                            if( 0 < fSkillValue )
                            {
                                pickupDistance += (fSkillValue * 0.01f);
                            }

                            float distance = Vector3.Distance( cachedTransform.position, localPlayer.CachedTransform.position);
                            if(distance < pickupDistance)					//드랍아이템이 픽업 가능한 거리보다 가까우면
                            {
                                speed = 0.1f;								//속도 설정ㅇㅇ
                                state = State.Pull;							//당김
                            }
                        }
                        // When the player is out of range the delay stays at 0, so the range is
                        // checked again on every frame.
                        delayPickup = 0;
                    }
                    break;

                case State.Pull:
                    // Depends on localPlayer, which is always set when entering Pull.
                    Vector3 targetPos = localPlayer.CachedTransform.position;
                    targetPos.y += 0.5f;
                    Vector3 to = targetPos - cachedTransform.position;
                    // The squared distances are compared to avoid a square root; 1.5 becomes 2.25.
                    if(to.sqrMagnitude > sqrMinimumDistance)						//목표지점까지의 거리가 1.5보다 크면(제곱으로 비교)
                    {
                        Vector3 diff = to.normalized * speed * Time.deltaTime;		//이동을 하자(상대 위치로)
                        // Translate uses self space by default, so the world-space direction is
                        // rotated by the item's own rotation. This is correct only while the item
                        // is unrotated, as created with Quaternion.identity.
                        cachedTransform.Translate(diff);

                        // Speed grows by 1.2 every frame, so the acceleration depends on the frame
                        // rate.
                        speed += accel;												//스피드 증가...
                    }
                    else
                    {
                        PickUp();													//충분히 가까워지면 픽업
                    }
                    break;

                case State.Pick:
                    break;
            }
        }

        /// <summary>
        /// 드랍아이템 동작
        /// </summary>
        private void Play()
        {
            if (gm != null)						//게임매니저가 있으면
            {
                localPlayer = gm.LocalPlayer;	//로컬플레이어 대입
            }

            state = State.Play;				//Play 상태로 

            // The true argument also plays the particle systems on the children.
            idle_particle.Play(true);			//드랍아이템 파티클 동작
        }

        /// <summary>
        /// 픽업
        /// </summary>
        private void PickUp()
        {
            state = State.Pick;															//픽커상태로 

            idle_particle.Clear(true);													//대기 파티클 정리 후 정지
            idle_particle.Stop(true);														

            pick_particle.Play(true);													//그 다음에 픽업용 파티클 동작

            // When the game has ended the item stays in Pick and is never pushed back into the
            // pool.
            if (gm.CurProcess == GameMgr.GameProcess.End)								//게임이 끝난 상태면 리턴
                return;

            gm.PickUp(items);															//게임매니저에서 집는 작업을 해준다.

            bool isEpiUp = false;														//에픽 여부. 

            for(int i = 0, iCount = items.Length; i < iCount; i++)						//아이템의 갯수만큼 반복
            {
                DropData dropData = items[i];											//i번째 아이템 가져옴
                SDataItem itemData = SystemDataMgr.Instance.ItemMgr.Find(dropData.index, false);

                //아이템 등급이 에픽 이상이면 다른 픽업 소리를 냄
                if (itemData != null && itemData.Grade >= 14)
                {
                    isEpiUp = true;															//에픽을 집었다능
                    break;
                }
            }

            if( true == isEpiUp )															//에픽을 집었으면
            {
                AudioController.Play( epick_sound );										//에픽 픽업 소리
            }
            else
            {
                AudioController.Play( pick_sound );											//일반 픽업 소리
            }

            End();																		//드랍아이템을 풀에 반환
        }


        /// <summary>
        /// 드랍아이템을 풀에 반환한다
        /// </summary>
        private void End()
        {
            // The object stays active and in place when it goes back into the pool; CreateObject
            // only moves it.
            pool.Push(this);				//현재의 드랍아이템을 스택에 집어 넣음(이후 CreateObject에서 재사용)
        }

        #endregion
    }
}
