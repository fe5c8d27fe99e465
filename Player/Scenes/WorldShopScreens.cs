// The start: the World scene's shops (black market, in-app store), the in-box popup and the achievements button.
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class WorldShopScreens
    {
        /// <summary>The black market: eight offer slots (two rows of four), filled by the state from its offers.</summary>
        public static HUDState_ShopBlackMarket BlackMarket(Transform parent) => Shop<HUDState_ShopBlackMarket>(parent, "ShopBlackMarket", "Offer", 8);

        /// <summary>The in-app store: one slot per store product (125104..125107), and the cover shown while a purchase waits.</summary>
        public static HUDState_ShopInapp Inapp(Transform parent)
        {
            var s = Shop<HUDState_ShopInapp>(parent, "ShopInapp", "GemPack", 4);
            s.m_sprWaitBackFade = Add<UISprite>("m_sprWaitBackFade", s.m_widget.transform, false);
            s.m_sprWaitBackFade.spriteName = "Black";
            return s;
        }

        static T Shop<T>(Transform parent, string name, string slot, int slots) where T : HUDState_Shop
        {
            var s = Add<T>(name, parent);
            var w = Window(s);
            s.m_btBack = Button(w, "m_btBack", "Back");
            s.m_gridShop = Add<UIGrid>("m_gridShop", w);
            s.m_gridShop.maxPerLine = 4;
            for (int i = 1; i <= slots; i++)
            {
                var b = Button(s.m_gridShop.transform, slot + i);
                var box = b.gameObject.AddComponent<ItemShopBox>();
                box.m_button = b;
                box.m_sprIcon = b.GetComponent<UISprite>(); // the slot's art (none here)
                box.m_sprValueIcon = Add<UISprite>("m_sprValueIcon", b.transform);
                box.m_labelValue = Label(b.transform, "m_labelValue", "");
                box.m_labelPrice = Label(b.transform, "m_labelPrice", "");
            }
            s.m_sprSelector = Add<UISprite>("m_sprSelector", w);
            s.m_sprSelector.spriteName = "Selector";
            // the selected offer
            s.m_sprIconItem = Add<UISprite>("m_sprIconItem", w);
            s.m_labelNameItem = Label(w, "m_labelNameItem", "");
            s.m_labelDesciption = Label(w, "m_labelDesciption", "");
            s.m_labelBonus = Label(w, "m_labelBonus", "Bonus");
            s.m_labelPrice = Label(w, "m_labelPrice", "");
            s.m_btBuy = Button(w, "m_btBuy", "Buy");
            return s;
        }

        /// <summary>What a purchase brought: its icon and amount.</summary>
        public static HUDState_PopupInBox InBox(Transform parent)
        {
            var s = Add<HUDState_PopupInBox>("PopupInBox", parent);
            var w = Window(s);
            s.m_sprIcon = Add<UISprite>("m_sprIcon", w);
            s.m_labelValue = Label(w, "m_labelValue", "");
            s.m_btConfirm = Button(w, "m_btConfirm", "OK");
            return s;
        }

        /// <summary>HudWorldMng.m_btGameCenter: the achievements button (Awake hides it; the options show it).</summary>
        public static HUDEventControlButton GameCenter(Transform parent) => Button(parent, "m_btGameCenter", "Achievements");
    }
}
