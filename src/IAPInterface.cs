/*
 * Bridges Google Play in-app purchases through the static "instance" object of a Java class.
 * RequestProductsList and Purchase store a callback and call into Java. OnRequestProductsList and
 * OnPurchaseProduct take the JSON reply string, decode it and invoke the stored callback. Only one
 * callback of each kind is held, so a second request made before its reply arrives replaces the
 * first request's callback. Both request methods fetch the Java object lazily and share it.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class IAPInterface {

	[Serializable]
	public class ProductListModel{
		public int result;
		public List<ProductModel> products  = new List<ProductModel>();
	}

	[Serializable]
	public class  ProductModel{
		public string id;
		public string name;
		public int price;
		public string num;
	}

	[Serializable]
	public class ProductRequestModel{
		public List<string> productIds  = new List<string>();
	}


	[Serializable]
	public class PurchaseCompleteModel{
		public int result;
		public string productId;
	}


	/// <summary>
	/// Created on the first request and then reused by both request methods.
	/// </summary>
	public  AndroidJavaObject m_AndroidExternalInterface = null;

	public delegate void onRequestProductDelegate(List<ProductModel> ret);   
	private onRequestProductDelegate m_OnReqProdictsCB;

	public void RequestProductsList(onRequestProductDelegate onFinish)
	{
		Debug.LogWarning("RequestProductsList");
		m_OnReqProdictsCB = onFinish;
		ProductRequestModel productRequestModel = new ProductRequestModel();
		productRequestModel.productIds = SDKSetting.Instance.GooglePlayProductIds;

		

		if(null == m_AndroidExternalInterface)
		{																		
			AndroidJavaClass clas = new AndroidJavaClass("com.landevel.googleplay.ExternalInterface");   
			m_AndroidExternalInterface = clas.GetStatic<AndroidJavaObject>("instance");
		}

		// The request model is serialized to JSON, so the Java method receives a single string
		// argument.
		m_AndroidExternalInterface.Call("fetchProductsForIds",JSONSerializer.Serialize<ProductRequestModel>(productRequestModel));

	}

	public void OnRequestProductsList(string ret)
	{

 		Debug.LogWarning("OnRequestProductsList:" + ret);
		
	
		ProductListModel productlistModel = JSONSerializer.Deserialize<ProductListModel>(ret);
		// A result of 0 means success. Any other result only logs, and the stored callback is not
		// called at all. The callback is kept afterwards, so a later reply calls it again.
		if(productlistModel.result == 0)
		{
			if(m_OnReqProdictsCB != null)
			{
				m_OnReqProdictsCB(productlistModel.products);
			}
		}
		else
		{
			Debug.LogError("Error when Request Product List.");
		}
		
		

	}

	public delegate void onPurchaseProductDelegate(bool ret); 
	private onPurchaseProductDelegate m_OnPurchaseCB;

	public void Purchase(string productId, onPurchaseProductDelegate onFinish = null ){

		Debug.LogWarning("Purchase");
		m_OnPurchaseCB = onFinish;
		if(null == m_AndroidExternalInterface)
		{																		
			AndroidJavaClass clas = new AndroidJavaClass("com.landevel.googleplay.ExternalInterface");   
			m_AndroidExternalInterface = clas.GetStatic<AndroidJavaObject>("instance");
		}

		// This guard only matters if the Java class has no instance yet; the product request path
		// has no such check.
		if(null == m_AndroidExternalInterface)
			return;
		
		m_AndroidExternalInterface.Call("Purchase",productId);
		
	}
	public void OnPurchaseProduct(string ret)
	{
		//{result":-1,"productId":"com.hello.world"}
 		Debug.LogWarning("onPurchaseProduct:" + ret);
		// A null or empty reply counts as failure, but the callback is not cleared on this path.
		if(string.IsNullOrEmpty(ret)){
			if(null != m_OnPurchaseCB)
				m_OnPurchaseCB(false);
			return;
		}

		PurchaseCompleteModel model = JSONSerializer.Deserialize<PurchaseCompleteModel>(ret);

		if(null != m_OnPurchaseCB)
		{
			m_OnPurchaseCB(model.result == 0);
			// Cleared after one use, so a repeated reply does not fire the same callback twice.
			m_OnPurchaseCB = null;
		}
				
				

	}

}
