/*
 * Lazy singleton that starts in-app purchases through a StoreKitHandler added to its own
 * GameObject and reports failures back to listeners. Buy allows one purchase at a time through
 * m_isPurchasing. The failure and cancel callbacks clear that flag and raise EventStore with the
 * event type and error text.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseController : MonoBehaviour
{
	public string[] Ids_iOS;
	public string[] Ids_Android;
	
	private BraneviaStoreKitLayer        m_brilaniaStoreKit;
	private StoreKitHandler             m_handler;
	private bool                        m_isPurchasing;
	
	public bool IsPurchasing{ get { return m_isPurchasing; } }
	
	private string                      m_currentProduct;

	public System.Action<StoreKitEvent, string> EventStore;
	
	private static PurchaseController m_Instance;	
	/// <summary>
	/// Uses a PurchaseController already in the scene if one is found. Otherwise it creates one on
	/// a new GameObject kept across scene loads; AddComponent runs its Awake, which adds the
	/// handler.
	/// </summary>
	public static PurchaseController Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(PurchaseController)) as PurchaseController;
				if (m_Instance==null)
				{
					GameObject newInstance = new GameObject("_BrilaniaPurchaseController");
					DontDestroyOnLoad(newInstance);
					m_Instance = newInstance.AddComponent<PurchaseController>();
				}
			}
			return m_Instance;
		}
	}
	
	public void Awake()
	{
		Initialize();
	}
	
	public void Initialize()
	{
		RequestProductData();
		m_handler = gameObject.AddComponent<StoreKitHandler>();
		

		m_isPurchasing   = false;
	}
	
	public void RequestProductData()
	{
	}
	
	public void Buy(string p_productID, int p_quantity=1)
	{
		// A call made while another purchase is pending is dropped without notice.
		if (m_isPurchasing) return;
		
		m_isPurchasing = true;
		m_currentProduct = p_productID;
		
		Debug.Log("Buying: " + p_productID + " Quantity: " + p_quantity);
		m_handler.Purchase(p_productID, p_quantity);
	}
	
	
	public void RestorePurchases()
	{
	}
	
	public void OnEnable()
	{
		
	}
	
	public void OnDisable()
	{
	}
	
	// Product List
	public void productListRequestFailed(string error)
	{
		Debug.Log("Couldnt get product list");
	}
	
	// Purchase
	public void purchaseFailed(string error)
	{
		m_isPurchasing = false;
		
		
		if (EventStore != null)
		{
			EventStore(StoreKitEvent.PurchaseFailed, error);
		}
	}
	
	public void purchaseCancelled(string error)
	{
		m_isPurchasing = false;
		
		
		if (EventStore != null)
		{
			EventStore(StoreKitEvent.PurchaseCancelled, error);
		}
	}
	
	// Restore
	public void restoreTransactionsFailed(string error)
	{
		
	}
	
	public void restoreTransactionsFinished()
	{	
		
	}
		
}
