/*
 * Gathers the statistics of one quest run. Picked-up drops are merged by item index, and damage
 * taken is summed both in total and per corrupt sn key. Deaths are counted per corrupt, and the
 * corrupts killed and companions summoned are kept as lists without repeats. OnPlayerDie,
 * OnPlayerRevive and OnUsePortion feed the death, revive and potion counters. Rank, play time,
 * currency and reward values are plain fields set from outside, and DropItems returns the drops
 * ordered by item grade, highest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ire
{
    [Serializable]
    public class QuestRecorder
    {
        /// <summary>
        /// Keyed by item index; the value is the first DropData picked up for that index, and later
        /// pickups add their count onto it.
        /// </summary>
        Dictionary<int, DropData> drop_items = new Dictionary<int, DropData>();

        QuestRank rank = QuestRank.None;

        double playSecond;

        int gem;

        int gold;
        int memoryshard;
        int skillpoint;

        int rewardGold;     //스테이지 완료 보상
        int rewardExp;      //스테이지 완료 경험치

        float damage;
        Dictionary<long, float> damageByCorrupts = new Dictionary<long, float>();    //플레이어가 corrupt로부터 받은 데미지 총량
        Dictionary<long, int> killedByCorrupts = new Dictionary<long, int>();   //corrupt가 플레이어를 사망시킨 횟수
        List<long> killCorrupts = new List<long>(); //플레이어가 사망시킨 corrupt 종류
        List<long> summonCompanions = new List<long>(); //플레이어가 플레이하는 동안 소환한 동료 종류

        int reviveCount;    //플레이어가 Revive로 부활한 횟수
        int usePortionCount;    //플레이어가 포션을 사용한 횟수
        int deathCount; //플레이어가 사망한 횟수

        public QuestRecorder(GameMgr gm)
        {
            drop_items.Clear();
            damageByCorrupts.Clear();
            killedByCorrupts.Clear();
            killCorrupts.Clear();
            summonCompanions.Clear();
        }

        public List<DropData> DropItems
        {
            get
            {
                // A new list is built on each read, so sorting never reorders the dictionary, and
                // the comparer looks both items up in ItemMgr on every comparison.
                List<DropData> items = drop_items.Values.ToList();

                items.Sort((x, y) =>
                {
                    SDataItem sd_x = SystemDataMgr.Instance.ItemMgr.Find(x.index);
                    SDataItem sd_y = SystemDataMgr.Instance.ItemMgr.Find(y.index);

                    // Negating the comparison puts higher grades first, so grades 1, 3, 2 come out
                    // 3, 2, 1; List.Sort is not stable, so equal grades may come out in any order.
                    return -(sd_x.Grade.CompareTo(sd_y.Grade));
                });

                return items;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it change this record.
        /// </summary>
        public Dictionary<int, DropData> Drop_Items
        {
            get
            {
                return drop_items;
            }
        }

        public double PlaySecond
        {
            get { return playSecond; }
            set { playSecond = value; }
        }

        public QuestRank Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public int Gem
        {
            get { return gem; }
            set { gem = value; }
        }

        public int Gold
        {
            get { return gold; }
            set { gold = value; }
        }
        public int Memoryshard
        {
            get { return memoryshard; }
            set { memoryshard = value; }
        }
        public int Skillpoint
        {
            get { return skillpoint; }
            set { skillpoint = value; }
        }

        public int RewardGold
        {
            get { return rewardGold; }
            set { rewardGold = value; }
        }

        public int RewardExp
        {
            get { return rewardExp; }
            set { rewardExp = value; }
        }

        public float Damage
        {
            get { return damage; }
        }

        public Dictionary<long, float> DamageByCorrupts
        {
            get { return damageByCorrupts; }
        }

        public Dictionary<long, int> KilledByCorrupts
        {
            get { return killedByCorrupts; }
        }

        public List<long> KillCorrupts
        {
            get { return killCorrupts; }
        }

        public List<long> SummonComapnions
        {
            get { return summonCompanions; }
        }

        public int ReviveCount
        {
            get { return reviveCount; }
            set { reviveCount = value; }
        }

        public int UsePortionCount
        {
            get { return usePortionCount; }
        }

        public int DeathCount
        {
            get { return deathCount; }
            set { deathCount = value; }
        }

        public void AddDamageByCorrupt(long sn, float damage)
        {
            // Zero or negative damage is ignored, so per-corrupt totals only grow.
            if (damage <= 0)
            {
                return;
            }

            if (damageByCorrupts.ContainsKey(sn))
            {
                damageByCorrupts[sn] += damage;
            }
            else
            {
                damageByCorrupts.Add(sn, damage);
            }
        }

        public void AddPlayerKilledByCorrupt(long sn)
        {
            // The first death to a corrupt adds its key with 1, and each later one increments it.
            if (killedByCorrupts.ContainsKey(sn))
            {
                ++killedByCorrupts[sn];
            }
            else
            {
                killedByCorrupts.Add(sn, 1);
            }
        }

        public void AddKillCorrupt(long sn)
        {
            // Each sn is kept once, in first-kill order; Contains scans the whole list.
            if (killCorrupts.Contains(sn) == false)
            {
                killCorrupts.Add(sn);
            }
        }

        public void AddKillMonster(int index)
        {
        }

        public void AddSummonCompanion(long sn)
        {
            // Same once-only rule as AddKillCorrupt.
            if (summonCompanions.Contains(sn) == false)
            {
                summonCompanions.Add(sn);
            }
        }

        public void PickupDropItems(DropData[] drop_item)
        {
            if (drop_item == null)
            {
                return;
            }

            DropData dd;

            for (int i = 0, c = drop_item.Length; i < c; ++i)
            {
                dd = drop_item[i];
                // Entries with index 0 are skipped.
                if (dd.index != 0)
                {
                    DropData data = null;

                    // 현재 수량만큼 추가해준다.
                    if (drop_items.TryGetValue(dd.index, out data))
                    {
                        // Example: pickups of index 7 with counts 2 and then 3 leave one entry
                        // with count 5.
                        data.count += dd.count;
                    }
                    else
                    {
                        // The incoming DropData object itself is stored, not a copy, so later
                        // pickups of the same index raise count on that object too.
                        drop_items.Add(dd.index, dd);
                    }
                }
            }
        }

        public void OnPlayerDie()
        {
            ++deathCount;
        }


        public void OnPlayerDamage(float damage)
        {
            // There is no sign check here, unlike AddDamageByCorrupt, so a negative value lowers
            // the total.
            this.damage += damage;
        }

        public void OnPlayerRevive()
        {
            ++reviveCount;
        }

        public void OnBackAttack()
        {

        }

        public void OnFatalAttack()
        {

        }

        public void OnPartAttack()
        {

        }

        public void OnObjectBreak()
        {

        }

        public void OnUsePortion()
        {
            ++usePortionCount;
        }

        public void OnUseSkill(float cool_time)
        {

        }

        public void OnFallKill()
        {

        }

        public void OnDrumKill()
        {

        }

        public void OnOpenTresureBox()
        {

        }

        public void OnUseSiegeWeapon()
        {

        }

        public void OnSuperCombo()
        {

        }
    }
}
