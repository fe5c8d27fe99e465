using UnityEngine;
using System.Collections.Generic;
using InControl;

namespace Ire
{
    /// <summary>
    /// Merchant screen that sells fixed bundles of currency, revives, cloaks and skill points for
    /// gems, then saves the player data and opens the inbox popup.
    /// </summary>
    public class HUDState_ShopBlackMarket : HUDState_Shop
    {
        /// <summary>
        /// (어둠상인) 상점에서 판매할 목록들
        /// </summary>
        private struct MarketValue
        {
            public int indx;        // 아이템 인덱스
            public int price;       // 어둠상인 가격
            public int count;       // 판매 개수
            public string local;    // 설명 로컬라이징 인덱스
        }
        /// <summary>
        /// Built lazily from the dictionary values, so its order is the order the grid slots are
        /// filled in; slot i always shows entry i.
        /// </summary>
        private List<MarketValue>   m_listProduct;      // 판매 목록
        /// <summary>
        /// Keys 1 to 8 only label the entries; lookups go through the list index, never through
        /// these keys.
        /// </summary>
        private Dictionary<int, MarketValue> m_dicProducts = new Dictionary<int, MarketValue>();

        /// <summary>
        /// True while a child popup (purchase confirm or inbox) is open, so that leaving this state
        /// for the popup keeps the product list alive.
        /// </summary>
        private bool m_bPopup;

        private void Awake()
        {
            m_stateName = "ShopBlackMarket";

            MarketValue mk = new MarketValue();
            mk.indx = 200002;  // 기억조각 아이템
            mk.price = 200;
            mk.count = 20;
            mk.local = "BlackMarket_Item_MemoryShard";  // 기억조각 상품 로컬라이징
            // The same item index can appear more than once with different price and count, as
            // with the two memory shard bundles here.
            m_dicProducts.Add(1, mk);

            mk = new MarketValue();
            mk.indx = 200002;
            mk.price = 1000;
            mk.count = 150;
            mk.local = "BlackMarket_Item_MemoryShard";
            m_dicProducts.Add(2, mk);

            mk = new MarketValue();
            mk.indx = 200000; // 골드 아이템
            mk.price = 300;
            mk.count = 3000;
            mk.local = "BlackMarket_Item_Gold"; // 골드 상품 로컬라이징
            m_dicProducts.Add(3, mk);

            mk = new MarketValue();
            mk.indx = 200000;
            mk.price = 1500;
            mk.count = 20000;
            mk.local = "BlackMarket_Item_Gold";
            m_dicProducts.Add(4, mk);

            mk = new MarketValue();
            mk.indx = 95001; // 부활 아이템
            mk.price = 500;
            mk.count = 2;
            mk.local = "BlackMarket_Item_Revive";   // 부활 로컬라이징
            m_dicProducts.Add(5, mk);

            mk = new MarketValue();
            mk.indx = 25051; // 무적 망토(레벨1) 아이템
            mk.price = 2500;
            mk.count = 1;
            mk.local = "BlackMarket_Item_Cloak1";   // 무적 망토 로컬라이징
            m_dicProducts.Add(6, mk);

            mk = new MarketValue();
            mk.indx = 25053; // 무적 망토(레벨2) 아이템
            mk.price = 2500;
            mk.count = 1;
            mk.local = "BlackMarket_Item_Cloak2";   // 무적 망토 로컬라이징
            m_dicProducts.Add(7, mk);

            mk = new MarketValue();
            mk.indx = 200003; // 스킬포인트 아이템
            mk.price = 3000;
            mk.count = 3;
            mk.local = "BlackMarket_Item_SkillPoint"; // 스킬포인트 로컬라이징
            m_dicProducts.Add(8, mk);
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            base.Initialize(hudMng, state);
        }

        public override void StateEnable()
        {
            m_bPopup = false;
            base.StateEnable();
        }

        public override void StateDisable()
        {
            // Going to a popup only tears down the grid items and input links; the product list
            // and base state stay, so the shop comes back intact.
            if (m_bPopup)
            {
                DestroyItems();
                UnLinkEventControls();
                m_bPopup = false;
                return;
            }

            // Full exit drops the list so the next InitItems rebuilds it from the dictionary.
            m_listProduct.Clear();
            m_listProduct = null;

            base.StateDisable();
            m_hudMng.m_fsmPadControl.SendEvent("Event_BlackMarketOff");
        }

        public override void UpdateProcessing() { }

        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// 상점 아이템 초기화
        /// </summary>
        protected override void InitItems()
        {
            // null 체크 
            if (m_listProduct == null)
            {
                // Built only once per open; later calls reuse the same list while the screen stays
                // up.
                m_listProduct = KGFUtility.ToDynList<MarketValue>(m_dicProducts.Values);
            }

            m_listItems.Clear();
            // Assumes the grid has no more children than products; a ninth child would index past
            // the eight entries.
            for (int i = 0; i < m_gridShop.transform.childCount; i++)
            {
                ItemShopBox item = m_gridShop.transform.GetChild(i).GetComponent<ItemShopBox>();
                item.m_button.data = i;
                item.m_button.OnEventClick += OnSelect;
                
                item.m_labelPrice.text = Util.AppendString(m_listProduct[i].price.ToString(),
                                                           Util.LocalizedNameString("GEM"));
                item.m_nValue = m_listProduct[i].count;
                item.m_labelValue.text = item.m_nValue.ToString();
                // Find must return a non-null item for every product index, or this line throws.
                item.m_sprValueIcon.spriteName = SystemDataMgr.Instance.ItemMgr.Find(m_listProduct[i].indx, false).IconName;

                m_listItems.Add(item);
            }
        }

        /// <summary>
        /// 구매 처리
        /// </summary>
        /// <param name="indx">column index</param>
        private void BuyItem(int indx)
        {
            // Not enough gems means the purchase is dropped silently, with no popup and m_bPopup
            // left as Buy set it.
            if (Player.Instance.Gem < m_listProduct[indx].price)
            {
                return;     // 보유 젬이 모자란 경우
            }

            SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(m_listProduct[indx].indx, false);

            // 보유 젬 감소
            Player.Instance.Gem -= m_listProduct[indx].price;
            if (false == Util.GenerateInvenItem(m_listProduct[indx].indx, m_listProduct[indx].count))
            {
                Player.Instance.Gem += m_listProduct[indx].price;
                return;
            }
            else
            {
                HudMng.AddTossTextBottom(item, m_listProduct[indx].count);

                // 소비 아이템의 경우 보유량 갱신
                if(item.Category == ItemCategory.Currency)
                {
                    switch(item.Type)
                    {
                        case ItemType.Gold:
                            Player.Instance.Coin += m_listProduct[indx].count;
                            break;
                        case ItemType.Gem:
                            Player.Instance.Gem += m_listProduct[indx].count;
                            break;
                        case ItemType.MemoryShard:
                            Player.Instance.Memoryshard += m_listProduct[indx].count;
                            break;
                        case ItemType.SkillPoint:
                            Player.Instance.RemainPoint += m_listProduct[indx].count;
                            break;
                    }
                }
            }

            // 아이템 저장
            SaveDataMgr.WriteUserData<int>("keyUserCoin", Player.Instance.Coin);
            SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem);
            SaveDataMgr.WriteUserData<int>("UserMemoryshard", Player.Instance.Memoryshard);
            SaveDataMgr.WriteUserData<int>("UserRemainPoints", Player.Instance.RemainPoint);
            byte[] userInven = Util.ObjectToByteArray(Player.Instance.InvenMgr);
            SaveDataMgr.WriteUserData<byte>("UserInventory", userInven);
            SaveDataMgr.SaveUserData();

            // 서버로 전송
            if(item != null)
             {
                GameCore.Send_PurchaseBlackMarket(item.Index);
            }

            // 구매후 퍼미션창 넘기기
            m_bPopup = true;
            // item is read here without a null check, unlike the send above.
            m_stateInbox.SetInboxType(item.IconName, m_listProduct[indx].count);
            m_hudMng.NextState("PopupInBox");
        }


        /// <summary>
        /// 구매 버튼을 눌렀을때
        /// </summary>
        /// <param name="indx"></param>
        protected override void Buy(int indx)
        {
            // Set before the confirm popup opens so StateDisable keeps the product list for the
            // callback.
            m_bPopup = true;

            SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(m_listProduct[indx].indx, false);

            var name = Util.AppendString(Util.LocalizedNameString(item.Localize),
                                         " ",
                                         m_listProduct[indx].count.ToString());

            // 구매 퍼미션 상태로 캔버스 변경
            m_stateContinueBuy.SetItem(name, m_listProduct[indx].price, indx, BuyItem);
            m_hudMng.NextState("PopupContinueBuy");
        }

        protected override void SelectItem(int prev, int select)
        {
            if (m_listItems == null || m_listItems.Count == 0) return;

            ItemShopBox prevItem = GetItem(prev);
            ItemShopBox item = GetItem(select);

            // 크기 조정
            prevItem.transform.localScale = Vector3.one;
            // The selected box is drawn at 1.2 times its size; the previous one goes back to
            // normal.
            item.transform.localScale = Vector3.one * 1.2f;

            // 선택자 움직임
            m_sprSelector.transform.position = item.transform.position;

            // 정보창 갱신
            m_sprIconItem.spriteName = item.m_sprIcon.spriteName;

            // 설명 갱신
            m_labelNameItem.text = item.m_labelValue.text;
            m_labelPrice.text = item.m_labelPrice.text;

            string local = Util.LocalizedContentsString(m_listProduct[select].local);
            // The localized text is a format string; {0} gets the bundle count. The shared builder
            // is cleared at once so other callers start empty.
            m_labelDesciption.text = Util.sb.AppendFormat(local, item.m_nValue).ToString();
            Util.sb.Remove(0, Util.sb.Length);
            m_labelBonus.gameObject.SetActive(false);
        }

        protected override void OnChangedDevice(BindingSourceType bindType)
        {
            // Pad events switch the pad-driven FSM on only for a real gamepad; touch and the
            // "None" device count as pointer input.
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                // 마우스로 입력 되었을때 값
                m_hudMng.m_fsmPadControl.SendEvent("Event_BlackMarketOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // 게임 패드로 입력 되었을때 값
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_BlackMarketOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_BlackMarketOff");
                }
            }
            else
            {
                // 마우스로 입력 되었을때 값
                m_hudMng.m_fsmPadControl.SendEvent("Event_BlackMarketOff");
            }
        }
    }
}
