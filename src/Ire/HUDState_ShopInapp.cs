using UnityEngine;
using System.Collections.Generic;
using InControl;

namespace Ire
{
    /// <summary>
    /// Real-money gem shop; every product id maps to a gem amount, and prices come from the store.
    /// </summary>
    public class HUDState_ShopInapp : HUDState_Shop
    {
        private List<int>         m_listProductIds;
        [Space(10)]
        public UISprite             m_sprWaitBackFade;

        private bool m_bPopup;
        /// <summary>
        /// Gems granted for a watched ad.
        /// </summary>
        private int m_nRewardView = 30;

        private void Awake()
        {
            m_stateName = "ShopInapp";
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
            // Same rule as the merchant: a popup exit keeps the product ids, a full exit clears
            // them.
            if (m_bPopup)
            {
                DestroyItems();
                UnLinkEventControls();
                m_bPopup = false;
                return;
            }

            m_listProductIds.Clear();
            m_listProductIds = null;

            base.StateDisable();
            m_hudMng.m_fsmPadControl.SendEvent("Event_InappOff");
        }

        public override void UpdateProcessing() { }

        public override void Destroy()
        {
            base.Destroy();
        }

        protected override void InitItems()
        {
            // The grid is filled only when the store product count matches the slot count exactly;
            // otherwise it stays empty and SelectItem returns early.
            if (InAppPurchaseMgr.GetProducts().Count != m_gridShop.transform.childCount)
            {
                return;
            }

            // null 체크 
            if (m_listProductIds == null)
            {
                // Slot order follows the key order of the product dictionary.
                m_listProductIds = KGFUtility.ToDynList<int>(InAppPurchaseMgr.GetProducts().Keys);
            }

            m_listItems.Clear();
            for (int i = 0; i < m_gridShop.transform.childCount; i++)
            {
                ItemShopBox item = m_gridShop.transform.GetChild(i).GetComponent<ItemShopBox>();
                item.m_button.data = i;
                item.m_button.OnEventClick += OnSelect;

                int id = m_listProductIds[i];
                item.m_labelPrice.text = InAppPurchaseMgr.GetLocalizedPrice(id);
                item.m_nValue = InAppPurchaseMgr.GetProducts()[id];
                item.m_labelValue.text = item.m_nValue.ToString();
                item.m_sprValueIcon.spriteName = "Button_GemButton";

                m_listItems.Add(item);
            }
        }

        protected override void Buy(int indx)
        {
            // A dim overlay blocks input until the purchase callback hides it or moves on to the
            // popup.
            m_sprWaitBackFade.gameObject.SetActive(true);
            m_sprWaitBackFade.alpha = 0.7f;

            InAppPurchaseMgr.Purchase(m_listProductIds[indx], OnReceiveInapp);
        }

        private void OnViewAds(bool is_ok)
        {
            if (is_ok)
            {
                // Ad reward is saved at once so it survives a crash before the popup.
                Player.Instance.AddGem(m_nRewardView);
                SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem);
                SaveDataMgr.SaveUserData();

                m_bPopup = true;
                m_stateInbox.SetInboxType(HUDState_PopupInBox.InBoxType.Gem, m_nRewardView);
                m_hudMng.NextState("PopupInBox");
            }
            else
            {
                m_sprWaitBackFade.gameObject.SetActive(false);
            }
        }

        private void OnReceiveInapp(int value)
        {
            // -1 means failed or cancelled; any other value is the number of gems to add, for
            // example 500 gives +500 gems.
            if (value == -1)
            {
                m_sprWaitBackFade.gameObject.SetActive(false);
                return;
            }

            Player.Instance.AddGem(value);
            SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem);
            SaveDataMgr.SaveUserData();

            m_bPopup = true;
            m_stateInbox.SetInboxType(HUDState_PopupInBox.InBoxType.Gem, value);
            m_hudMng.NextState("PopupInBox");
        }

        protected override void SelectItem(int prev, int select)
        {
            if (m_listItems == null || m_listItems.Count == 0) return;

            ItemShopBox prev_item = GetItem(prev);
            ItemShopBox item = GetItem(select);

            // 크기 조정
            prev_item.transform.localScale = Vector3.one;
            item.transform.localScale = Vector3.one * 1.2f;

            // 선택자 움직임
            m_sprSelector.transform.position = item.transform.position;

            // 정보창 갱신
            m_sprIconItem.spriteName = item.m_sprIcon.spriteName;

            // 설명 갱신
            m_labelNameItem.text = item.m_labelValue.text;
            m_labelPrice.text = item.m_labelPrice.text;

            // The description uses a fixed localization key with the gem amount in {0}.
            string local = Util.LocalizedContentsString("125110");
            m_labelDesciption.text = Util.sb.AppendFormat(local, item.m_nValue.ToString()).ToString();
            Util.sb.Remove(0, Util.sb.Length);
            m_labelBonus.gameObject.SetActive(false);

            // 정보창 버튼의 텍스트 변경
            UILabel lb = m_btBuy.GetComponentInChildren<UILabel>();
            if (lb != null)
            {
                lb.text = Util.LocalizedNameString("BUY");
            }
        }

        protected override void OnChangedDevice(BindingSourceType bindType)
        {
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                // 마우스로 입력 되었을때 값
                m_hudMng.m_fsmPadControl.SendEvent("Event_InappOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // 게임 패드로 입력 되었을때 값
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_InappOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_InappOff");
                }
            }
            else
            {
                // 마우스로 입력 되었을때 값
                m_hudMng.m_fsmPadControl.SendEvent("Event_InappOff");
            }
        }
    }
}
