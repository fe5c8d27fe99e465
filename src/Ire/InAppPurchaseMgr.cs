using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Store;

namespace Ire
{
/** IO 스토어
*/
public class InAppPurchaseMgr
{
	const string prefix = "com.studio.game."; // the app id of the store link HUDState_Option opens

	static IStoreController                     m_Controller;
    static IUnityChannelExtensions              m_UnityChannelExtensions;
    static bool                                 m_IsGooglePlayStoreSelected = false;
    static bool                                 m_IsUnityChannelSelected = false;
    static string                               m_LastTransactionID; // reserved for evidence documents in case of dispute of overcook, instead of vouchers
    static bool                                 m_PurchaseInProgress;
    static bool                                 m_IsLoggedIn = false;

    static UnityChannelLoginHandler             unityChannelLoginHandler = null;

    [Serializable]
    public class UnityChannelPurchaseError
    {
        public string error;
        public UnityChannelPurchaseInfo purchaseInfo;
    }
    [Serializable]
    public class UnityChannelPurchaseInfo
    {
        public string productCode;
        public string gameOrderId;
        public string orderQueryToken;
    }

    /** <summary>
     * LoginListener - for login success/failed notification
     * </summary>
     */
    private class UnityChannelLoginHandler : ILoginListener
    {
        internal Action initializeSucceededAction;
        internal Action<string> initializeFailedAction;
        internal Action<UserInfo> loginSucceededAction;
        internal Action<string> loginFailedAction;

        public void OnInitialized()
        {
            this.initializeSucceededAction();
        }

        public void OnInitializeFailed(string message)
        {
            this.initializeFailedAction(message);
        }

        public void OnLogin(UserInfo userInfo)
        {
            this.loginSucceededAction(userInfo);
        }

        public void OnLoginFailed(string message)
        {
            this.loginFailedAction(message);
        }
    }

    /** <summary>
     * In App Purchase Store Listener
     * </summary>
     */
    private class InAppStoreListener : IStoreListener
    {
        /**
         * Purchasing has succeeded initializing. Collect our Purchasing references.
         */
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_Controller = controller;
            m_UnityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            if(onFailedPurchase != null) 
                onFailedPurchase(-1);

            if(m_IsUnityChannelSelected)
            {
				string jsonStr = m_UnityChannelExtensions.GetLastPurchaseError();

                UnityChannelPurchaseError error = JsonUtility.FromJson<UnityChannelPurchaseError>(jsonStr);
                if(error != null && error.purchaseInfo != null)
                {
                    UnityChannelPurchaseInfo purchaseInfo = error.purchaseInfo;
                    Util.sb.Remove(0, Util.sb.Length);
                } 
            }
            m_PurchaseInProgress = false;

            SetReady();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            m_LastTransactionID = e.purchasedProduct.transactionID;
            m_PurchaseInProgress = false;

            if(m_IsUnityChannelSelected)
            {
                UnifiedReceipt unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(e.purchasedProduct.receipt);
                if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload))
                {
                    UnityChannelPurchaseReceipt purchaseReceipt = JsonUtility.FromJson<UnityChannelPurchaseReceipt>(unifiedReceipt.Payload);
                    Util.sb.Remove(0, Util.sb.Length);
                }
            }

            SuccessPurchase(e.purchasedProduct.definition.id);

            return PurchaseProcessingResult.Complete; // Return PurchaseProcessingResult.Pending if asychrouns validation is performing.
        }
    }

	private enum Process
	{
		None  = 0,
		Init  = 1,
        Ready = 2,
        Purchase = 3,
	}

	static InAppStoreListener 	StoreListener	   = new InAppStoreListener();

	static Process 							curProcess = Process.None;
	static Dictionary<int, int>				products   = new Dictionary<int, int>();

	static System.Action<int> onSuccessPurchase = null;
	static System.Action<int> onFailedPurchase  = null;			

    static void InitStoreStatus()
    {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
    
        var microsoftConfiguration = builder.Configure<IMicrosoftConfiguration>();
        microsoftConfiguration.useMockBillingSystem = true;

        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay;
        m_IsUnityChannelSelected = Application.platform == RuntimePlatform.Android && module.appStore == AppStore.XiaomiMiPay;
        var unityChannelConfiguration = builder.Configure<IUnityChannelConfiguration>();
        unityChannelConfiguration.fetchReceiptPayloadOnPurchase = false;

        var catalog = ProductCatalog.LoadDefaultCatalog();
        foreach (var product in catalog.allProducts)
        {
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in product.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(product.id, product.type, ids);
            }
            else
            {
                builder.AddProduct(product.id, product.type);
            }
        }

        var initializeUnityIap = new Action(() =>
        {
            UnityPurchasing.Initialize(StoreListener, builder);
        });
        if (m_IsUnityChannelSelected)
        {
            AppInfo ai = new AppInfo();
            ai.appId = "YOUR_APP_ID";
            ai.appKey = "YOUR_APP_KEY";
            ai.clientId = "YOUR_CLIENT_ID";
            ai.clientKey = "YOUR_CLIENT_KEY";
            ai.debug = false;

            unityChannelLoginHandler = new UnityChannelLoginHandler();
            unityChannelLoginHandler.initializeFailedAction = (string message) =>
            {
            };
            unityChannelLoginHandler.initializeSucceededAction = () =>
            {
                initializeUnityIap();
            };

            StoreService.Initialize(ai, unityChannelLoginHandler);
            unityChannelLoginHandler.loginSucceededAction = (UserInfo userInfo) =>
            {
                m_IsLoggedIn = true;
                Util.sb.Remove(0, Util.sb.Length);
                SetReady();
            };
            unityChannelLoginHandler.loginFailedAction = (string message) =>
            {
                m_IsLoggedIn = false;
            };
            StoreService.Login(unityChannelLoginHandler);
        } else
            initializeUnityIap();
    }

    public static void PurchaseUnityIAP(string productID)
    {
        if (m_PurchaseInProgress == true)
        {
            return;
        }
        if (m_Controller == null)
        {
            return;
        }
        if (m_Controller.products.WithID(productID) == null)
        {
            return;
        }
        m_PurchaseInProgress = true;
        // Initiate purchase
        m_Controller.InitiatePurchase(m_Controller.products.WithID(productID), "aDemoDeveloperPayload");
    }

	public static Dictionary<int, int> GetProducts()
	{
		return products;
	}

	public static void Init()
	{
		if (curProcess != Process.None)
			return;
		
		AddProduct(125104,  500, 0.99f);
		AddProduct(125105, 2000, 2.99f);
		AddProduct(125106, 3500, 4.99f);
		AddProduct(125107, 10000, 9.99f);

        InitStoreStatus();
        SetReady();
	}

	static void AddProduct(int index, int reward_gem, float price)
	{
		if (products.ContainsKey(index) == false)
		{
			products.Add(index, reward_gem);
			#if UNITY_EDITOR
			Debug.Log("[InAppPurchaseMgr] Added ProductID: " + prefix + index + ", Gem: " + reward_gem);
			#endif
		}
		else
		{
			#if UNITY_EDITOR
			Debug.LogWarning("[InAppPurchaseMgr] Already exsited ProductID: " + prefix + index + ", Gem: " + reward_gem);
			#endif
		}
	}

	static string IndexToProductID(int index)
	{
		return string.Concat(prefix, index);
	}

	static int ProductIDToIndex(string product_id)
	{
		return Convert.ToInt32(product_id.Replace(prefix, string.Empty));
	}
	
	static void SetReady()
	{
		onSuccessPurchase = null;
		onFailedPurchase  = null;

        curProcess = Process.Ready;
	}

    public static string GetLocalizedPrice(int index)
    {
        if (m_Controller != null)
        {
            Product product = m_Controller.products.WithID(IndexToProductID(index));

            if (product != null)
                return product.metadata.localizedPriceString;
        }

        return string.Empty;
    }

	public static void Purchase(int index, System.Action<int> receiver)
	{
		if (curProcess != Process.Ready)
		{
			#if UNITY_EDITOR
			Debug.LogWarning("[InAppPurchaseMgr] Purchase can not executed. curProcess: " + curProcess);
            Util.DisplayMessage(new System.String[] { "StringDB 70010002", "StringDB 70010003" }); //결제가 실패하였습니다. 프로세스: 준비..
			#endif
			return;
		}

		curProcess = Process.Purchase;

		onSuccessPurchase = receiver;
		onFailedPurchase  = receiver;

        string index_s = IndexToProductID(index);
        PurchaseUnityIAP(index_s);
	}
	
	static void OnStoreKitInitComplete(SA.Common.Models.Result result)
	{
		if(result.IsSucceeded) {
			#if UNITY_EDITOR
			Debug.Log ("[InAppPurchaseMgr] StoreKit Init Succeeded!");
			Debug.Log ("[InAppPurchaseMgr] Available products:");
			#endif

			SetReady();
		}
	}
	
	public static void SuccessPurchase(string product_id)
	{
		int index = ProductIDToIndex(product_id);
		#if UNITY_EDITOR
		Debug.Log ("[InAppPurchaseMgr] OnProductPurchased: " + product_id + ", index: " + index + ".");
		#endif
		if (products.ContainsKey(index))
		{
			#if UNITY_EDITOR
			Debug.Log("[InAppPurchaseMgr] Success Purchase! Gem: " + products[index]);
            Util.DisplayMessage(new System.String[] { "StringDB 70010001", "60118: " + products[index], "StringDB 70010003" }); //결제가 완료되었습니다. 보석을 획득. 프로세스: 준비..
			#endif
			
			if(onSuccessPurchase != null)
			{
				onSuccessPurchase(products[index]);
			} 
			else
			{
				if (Player.Instance.IsInitialize == false)
					Player.Instance.InitCurrency();

				Player.Instance.AddGem(products[index]);
				SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem);
				SaveDataMgr.SaveUserData();

				HudWorldMng.GetActionCurrency();				
			}
		}
		
		SetReady();
	} 
}

/** 인벤토리를 관리
*/
[System.Serializable]
public class InventoryMgr
{
    private Dictionary<long, InventoryData> ownItems = new Dictionary<long, InventoryData>();
    private Dictionary<EquipSlot, InventoryData> equippedItems = new Dictionary<EquipSlot, InventoryData>();
    private Dictionary<EquipSlot, List<InventoryData>> partsItems = new Dictionary<EquipSlot, List<InventoryData>>();
    private Dictionary<ItemType, Dictionary<long,InventoryData>> typeItems = new Dictionary<ItemType, Dictionary<long, InventoryData>>();
    private Dictionary<ItemCategory, Dictionary<long, InventoryData>> categoryItems = new Dictionary<ItemCategory, Dictionary<long, InventoryData>>();
    private int countMarking = 0;

    public int CountMarking
    {
        get
        {
            return countMarking;
        }
        set
        {
            countMarking = value;
            if (countMarking < 0)
                countMarking = 0;
        }
    }

    public bool IsEquippedItems()
    {
        if (equippedItems.Count > 0) 
            return true;
        return false;
    }

    public int InventoryCount
    {
        get
        {
            return ownItems.Count;
        }
    }

    public void InitInventory()
    {
        for (int i = 0; i < partsItems.Count; i++)
            partsItems.ElementAt(i).Value.Clear();
        for (int i = 0; i < typeItems.Count; i++) 
            typeItems.ElementAt(i).Value.Clear();
        for (int i = 0; i < categoryItems.Count; i++) 
            categoryItems.ElementAt(i).Value.Clear();
        partsItems.Clear();
        typeItems.Clear();
        categoryItems.Clear();
        ownItems.Clear();
        equippedItems.Clear();
    }

    public InventoryData GetEquippedItem(EquipSlot slot)
    {
        InventoryData equippedInfo = null;
        if (equippedItems.TryGetValue(slot, out equippedInfo)) 
            return equippedInfo;
        return null;
    }

    public SDataItem GetEquippedItemData(EquipSlot slot)
    {
        InventoryData equippedInfo = GetEquippedItem(slot);
        if (equippedInfo != null)
            return SystemDataMgr.Instance.ItemMgr.Find(equippedInfo.item_index);
        return null;
    }

    public List<InventoryData> GetEquippedItems()
    {
        return equippedItems.Values.ToList();
    }

    public List<SDataItem> GetEquippedItemsData()
    {
        List<SDataItem> datas = new List<SDataItem>();
        List<InventoryData> equippedInfos = GetEquippedItems();
        for (int i = 0; i < equippedInfos.Count; i++)
        {
            SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(equippedInfos[i].item_index);
            if (data != null) datas.Add(data);
        }
        equippedInfos.Clear();
        equippedInfos = null;
        return datas;
    }

    public void EquipItem(long sn)
    {
        InventoryData ownInfo = FindItem(sn);
        SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(ownInfo.item_index);
        EquipSlot slot = Util.GetEquipSlot(data.Type);
        UnEquipItem(slot);
        ownInfo.item_state = 1;
        equippedItems.Add(slot, ownInfo);
    }

    public void UnEquipItem(EquipSlot slot)
    {
        InventoryData equippedInfo = GetEquippedItem(slot);
        if (equippedInfo != null)
        {
            equippedInfo.item_state = 0;
            equippedItems.Remove(slot);
        }
    }

    
    public bool SetItem(long sn, int item_index, int count = 1)
    {
        InventoryData item_info = new InventoryData();
        item_info.inven_sn = sn;
        item_info.item_index = item_index;
        item_info.item_count = count;
        item_info.item_state = 0;
        return SetItem(item_info);
    }

    public bool SetDefaultItem(long sn, SDataItem item, int count)
    {
        InventoryData item_info = new InventoryData();
        item_info.inven_sn = sn;
        item_info.item_index = item.Index;
        item_info.item_count = count;
        item_info.item_state = 0;
        return SetItem(item_info);
    }

    public bool SetItem(long sn, SDataItem item, int count, List<SkillData> listSkill)
    {
        InventoryData item_info = new InventoryData();
        item_info.inven_sn = sn;
        item_info.item_index = item.Index;
        item_info.item_count = count;
        item_info.item_state = 0;

        if(item.Lookup.BonusAttackPower != 0)
            item_info.bonusattack = UnityEngine.Random.Range(1, item.Lookup.BonusAttackPower+ 1);

        if (item.Lookup.BonusElementPower != 0)
            item_info.bonuselement = UnityEngine.Random.Range(1, item.Lookup.BonusElementPower+ 1);

        if (item.Lookup.BonusAbnormalPower != 0)
            item_info.bonusabnormal = UnityEngine.Random.Range(1, item.Lookup.BonusAbnormalPower+ 1);

        item_info.items_skill = listSkill;

        return SetItem(item_info);
    }
	
	public bool ChangeItemGrade(InventoryData item_info, int changeIndex)
    {
        if (item_info == null) 
        {
            #if UNITY_EDITOR
			Debug.LogError("[InventoryMgr] ChangeItemGrade() item_info is Null!");
			#endif
            return false;
        }

        if (item_info.item_index == 0) 
        {
            #if UNITY_EDITOR
			Debug.LogError("[InventoryMgr] ChangeItemGrade() item_info.item_index is 0!");
			#endif
            return false;
        }

        if (ownItems.ContainsKey(item_info.inven_sn))
        {
            item_info.item_index = changeIndex;
  
            SDataItem src = SystemDataMgr.Instance.ItemMgr.Find(item_info.item_index);
            ownItems[item_info.inven_sn] = item_info;
            typeItems[src.Type][item_info.inven_sn] = item_info;
            categoryItems[src.Category][item_info.inven_sn] = item_info;
            return true;
        }
        return false;
    }
	
    public bool ChangeItemCount(InventoryData item_info, int count)
    {
		if (item_info == null) 
        {
            #if UNITY_EDITOR
			Debug.LogError("[InventoryMgr] ChangeItemCount() item_info is Null!");
            #endif
			return false;
		}

		if (item_info.item_index == 0) 
        {
            #if UNITY_EDITOR
			Debug.LogError("[InventoryMgr] ChangeItemCount() item_info.item_index is 0!");
            #endif
			return false;
		}

        if (ownItems.ContainsKey(item_info.inven_sn))
        {
            if (count == 0)
            {
                RemoveItem(item_info.inven_sn);
            }
            else
            {
                if (ownItems[item_info.inven_sn].mark_new)
                {
                    if (item_info.item_count > count)
                        CountMarking -= (item_info.item_count - count);
                    else if (item_info.item_count < count)
                        CountMarking += (count - item_info.item_count);
                }

                item_info.item_count = count;
                SDataItem src = SystemDataMgr.Instance.ItemMgr.Find(item_info.item_index);
                ownItems[item_info.inven_sn] = item_info;
                typeItems[src.Type][item_info.inven_sn] = item_info;
                categoryItems[src.Category][item_info.inven_sn] = item_info;
            }
            return true;
        }
        return false;
    }

    public bool SetItem(InventoryData item_info, bool max_warning = true)
    {
        if (item_info == null) 
        {
            #if UNITY_EDITOR
			Debug.LogError("[InventoryMgr] SetItem() item_info is Null!");
			#endif
            return false;
        }

        if (item_info.item_index == 0) 
        {
            #if UNITY_EDITOR
			Debug.LogError("[InventoryMgr] SetItem() item_info.item_index is 0!");
			#endif
            return false;
        }

        item_info.mark_new = true;
        CountMarking += item_info.item_count;

        SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(item_info.item_index);
        if (ownItems.ContainsKey(item_info.inven_sn))
        {
            if (!ownItems[item_info.inven_sn].mark_new)
            CountMarking += ownItems[item_info.inven_sn].item_count;
            item_info.item_count += ownItems[item_info.inven_sn].item_count;
            ownItems[item_info.inven_sn] = item_info;
            typeItems[data.Type][item_info.inven_sn] = item_info;
            categoryItems[data.Category][item_info.inven_sn] = item_info;
        }
        else
        {
            ownItems.Add(item_info.inven_sn, item_info);
            //장착 인벤토리
            EquipSlot slot = Util.GetEquipSlot(data.Type);
            if (slot != EquipSlot.None)
            {
                //부위 리스트
                if (partsItems.ContainsKey(slot))
                    partsItems[slot].Add(item_info);
                else
                {
                    List<InventoryData> addItems = new List<InventoryData>();
                    addItems.Add(item_info);
                    partsItems.Add(slot, addItems);
                }
            }

            //타입 리스트
            if (typeItems.ContainsKey(data.Type))
                typeItems[data.Type].Add(item_info.inven_sn, item_info);
            else
            {
                Dictionary<long, InventoryData> addItems = new Dictionary<long, InventoryData>();
                addItems.Add(item_info.inven_sn, item_info);
                typeItems.Add(data.Type, addItems);
            }

            //카테고리 리스트
            if (categoryItems.ContainsKey(data.Category))
                categoryItems[data.Category].Add(item_info.inven_sn, item_info);
            else
            {
                Dictionary<long, InventoryData> addItems = new Dictionary<long, InventoryData>();
                addItems.Add(item_info.inven_sn, item_info);
                categoryItems.Add(data.Category, addItems);
            }
        }

        SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(item_info.item_index);
        if (item != null)
        {
            if (max_warning && item.MaxCount > 1 && item_info.item_count > item.MaxCount)
            {
                #if UNITY_EDITOR
                Debug.LogError("[InventoryMgr] SetItem() item_info.item_count > item.MaxCount!");
                #endif
            }

            if (item_info.item_count > item.MaxCount)
                item_info.item_count = item.MaxCount;
            else if (item_info.item_count <= 0)
            {
                RemoveItem(item_info.inven_sn);
                item_info = null;
                return false;
            }

            if (item.Category != ItemCategory.Expendable && item.Category != ItemCategory.Shard && item_info.item_state == 1)
            {
                EquipSlot slot = Util.GetEquipSlot(item.Type);
                UnEquipItem(slot);
                equippedItems.Add(slot, item_info);
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    public bool CheckNewMarkOwnItmes()
    {
        Dictionary<long, InventoryData>.ValueCollection values = ownItems.Values;
        var e = values.GetEnumerator();

        while (e.MoveNext())
        {
            if (e.Current.mark_new)
                return true;
        }

        CountMarking = 0;
        return false;
    }

    public InventoryData FindItem(long sn)
    {
        if (ownItems.ContainsKey(sn)) 
            return ownItems[sn];
        return null;
    }

    public List<InventoryData> GetSlotItems(EquipSlot slot)
    {
        if (partsItems.ContainsKey(slot))
            return partsItems[slot];
        return null;
    }

    public Dictionary<long, InventoryData> GetTypeItems(ItemType type)
    {
        if (typeItems.ContainsKey(type))
            return typeItems[type];
        return null;
    }

    public InventoryData GetTypeItem(ItemType type, int index)
    {
        if (typeItems.ContainsKey(type)) 
        {
            Dictionary<long, InventoryData>.ValueCollection values = typeItems[type].Values;
            var e = values.GetEnumerator();

            while (e.MoveNext()) 
            {
                if (e.Current.item_index == index) return e.Current;
            }
        }
        return null;
    }

    public Dictionary<long, InventoryData> GetCategoryItems(ItemCategory category)
    {
        if (categoryItems.ContainsKey(category))
            return categoryItems[category];
        return null;
    }

    public void RemoveItem(long sn)
    {
        if (ownItems.ContainsKey(sn))
        {
            InventoryData item_info = ownItems[sn];
            if (item_info.item_state == 1) return;
            if (item_info.mark_new)
            {
                item_info.mark_new = false;
                CountMarking -= item_info.item_count;
            }

            //부위 리스트
            SDataItem src = SystemDataMgr.Instance.ItemMgr.Find(item_info.item_index);
            EquipSlot slot = Util.GetEquipSlot(src.Type);
            if (partsItems.ContainsKey(slot))
                partsItems[slot].Remove(item_info);

            //타입 리스트
            if (typeItems.ContainsKey(src.Type))
                typeItems[src.Type].Remove(item_info.inven_sn);

            //카테고리 리스트
            if (categoryItems.ContainsKey(src.Category))
                categoryItems[src.Category].Remove(item_info.inven_sn);

            ownItems.Remove(item_info.inven_sn);
        }
    }

    public void RemoveItemType(ItemType type)
    {
        Dictionary<long, InventoryData> typeList = GetTypeItems(type);
        if (typeList == null)
            return;
        List<InventoryData> List = KGFUtility.ToDynList(typeList.Values);
        for (int i = 0; i < List.Count; i++)
            RemoveItem(List[i].inven_sn);
        List.Clear();
        List = null;
    }
}

/** Resources 리소스를 관리
*/
public class ResourcesMgr
{
	struct ResourceInfo
	{
		public UnityEngine.Object resource;
		public int references;
	}
	
	static string url = string.Empty;
	static System.Collections.Generic.Dictionary<string, ResourceInfo> resources = 
		new System.Collections.Generic.Dictionary<string, ResourceInfo>();

    static System.Collections.Generic.Dictionary<string, AssetBundle> bundles = 
        new System.Collections.Generic.Dictionary<string, AssetBundle>();
	
	public static bool isInitialize = false;

    public static string version;
	
	public static string URL
	{
	    get
	    {
	        string url = string.Empty;
            url = Util.AppendString(Application.streamingAssetsPath, "/AssetBundle/Android/");
	        return url;
	    }
	}
	
	public static IEnumerator Initialize()
	{
		isInitialize = true;
		yield return null;
	}
	
	public static UnityEngine.Object LoadResource(string resourceName)
	{
		ResourceInfo info = new ResourceInfo();

		if (resources.ContainsKey(resourceName))
		{
			info = resources[resourceName];
			info.references++;
			resources[resourceName] = info;
		}
		else
		{            
            UnityEngine.Object obj = Resources.Load(resourceName);
			if (obj != null) {
                if(obj.GetType() == typeof(GameObject))
                    return obj;

				info = new ResourceInfo();

                info.resource   = obj;
                info.references = 1;
				resources.Add(resourceName, info);
			}
			else
			{
				return null;
			}
		}
	
		return info.resource;
	}
	
	/**
		Without DestroyObject
	*/
	public static void UnLoadResource(string resourceName)
	{
		if (resources.ContainsKey(resourceName))
		{
			ResourceInfo info = resources[resourceName];
	
			if (info.references > 1) {
				info.references--;
				resources[resourceName] = info;
			} else {
				// Unload Object
				Resources.UnloadAsset(info.resource);
                info.resource = null;

				// Remove Dictionary
				resources.Remove(resourceName);
            }
		}
		else
		{
			#if UNITY_EDITOR
			Debug.LogWarning("ResourcesMgr Not Found Load Resource: " + resourceName);
			#endif
		}
	}
	
	public static int GetRefCount(string resourceName)
	{
		if (resources.ContainsKey(resourceName))
		{
			return resources[resourceName].references;
		}
		
		return -1;
	}
    
	public static void UnLoadAll()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		
		foreach(System.Collections.Generic.KeyValuePair<string, ResourceInfo> pair in resources)
		{
			list.Add(pair.Key);
		}
		
		int count = list.Count;
		
		for (int i = 0; i < count; i++)
		{
			string r = list[i];
			UnLoadResource(r);
		}
		
		resources.Clear();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
	
    static public IEnumerator LoadAssetBundle(string key, int version)
    {
		if (!bundles.ContainsKey (key)) {
			WWW www_bundle = null;
			
			string path = Util.AppendString(URL, key);

            #if UNITY_EDITOR
            Debug.Log ("ResourceMgr download started. " + path + ", version: " + version + "...");
			#endif
			www_bundle = WWW.LoadFromCacheOrDownload(path, version);
			yield return www_bundle;

			if(string.IsNullOrEmpty(www_bundle.error)) {		
				if(www_bundle.isDone) {
					#if UNITY_EDITOR
					Debug.Log("ResourceMgr www_bundle.isDone: true");
					#endif

					AssetBundle bundle = www_bundle.assetBundle;
					bundles.Add(key, bundle);
					#if UNITY_EDITOR
					Debug.Log ("ResourceMgr download complete!");
					#endif
				}
			}
        }
    }

    static public IEnumerator LoadAssetBundle(string key)
    {
		if (!bundles.ContainsKey (key))
        {
			WWW www_bundle = null;
			string path = Util.AppendString(URL, key);
            #if UNITY_EDITOR
            Debug.Log ("ResourceMgr download started. " + path + "...");
			#endif
			www_bundle = WWW.LoadFromCacheOrDownload(path, 0);
			yield return www_bundle;

			if(string.IsNullOrEmpty(www_bundle.error)) 
			{		
				if(www_bundle.isDone) {
					AssetBundle bundle = www_bundle.assetBundle;
					bundles.Add(key, bundle);
					#if UNITY_EDITOR
					Debug.Log ("ResourceMgr download complete!");
					#endif
				}
			}
        }
    }

    static public UnityEngine.Object[] GetAllAssetBundle(string key)
    {
        AssetBundle bundle;

        if (bundles.TryGetValue(key, out bundle))
        {
            return bundle.LoadAllAssets();
        }

        return null;
    }

    static public UnityEngine.Object GetAssetBundle(string key, string bundle_name)
    {
        AssetBundle bundle;

        if (bundles.TryGetValue(key, out bundle))
        {
            return bundle.LoadAsset(bundle_name);
        }

        return null;
    }

    static public void UnloadAssetBundle(string key)
    {
        AssetBundle bundle;

        if (bundles.TryGetValue(key, out bundle))
        {
			// should eliminate all memory
            bundle.Unload(true);
			bundle = null;
            bundles.Remove(key);
        }
    }
}

public class SaveFileInfo
{
    public string DeviceName;
    public int Level;
    public float PlayTime; // 초
    public int Gem;
    public DateTime SavedTime;
    public byte[] Data;
}

} // namespace Ire
