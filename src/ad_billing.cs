/*
 * Bridges the game to Android in-app billing and a rate-us popup, and relays each result as a
 * BroadcastMessage to this object and its children. init_store registers the purchase, consume and
 * setup listeners and then loads the store. When setup succeeds it requests product details, and
 * when those arrive it broadcasts store_loaded with the product list and sets the static isInited
 * flag. purchase pauses time until OnProductPurchased restores it. The setup and retrieval
 * listeners remove themselves when they fire.
 */
using UnityEngine;
using System.Collections.Generic;

public class ad_billing : MonoBehaviour {
	private static string[] strings;
	
	private static Dictionary<string, int> ro;
	
	/// <summary>
	/// Set only after product details load successfully; read through isInited.
	/// </summary>
	private static bool _isInited = false;
	
	private void Awake()
	{
	}
	
	// ratings
	public void ask_rating(string[] strs)
	{
		// strs needs at least six entries; a shorter array throws IndexOutOfRangeException.
		AndroidRateUsPopUp popUp = AndroidRateUsPopUp.Create(strs[0], strs[1], strs[2], strs[3], strs[4], strs[5]);
		popUp.addEventListener("complete", OnRatePopUpClose);
	}
	
	private void OnRatePopUpClose (UnionAssets.FLE.CEvent e) {
		AndroidRateUsPopUp popUp = e.dispatcher as AndroidRateUsPopUp;
		// Unsubscribes from this popup so the handler runs once for it.
		popUp.removeEventListener("complete", OnRatePopUpClose);
		
		string clicked = e.data.ToString ();
		
		// Any other result string is ignored and nothing is broadcast.
		switch (clicked) {
			case "RATED":
			BroadcastMessage("rate_rated");
			break;
			case "REMIND":
			BroadcastMessage("rate_remind");
			break;
			case "DECLINED":
			BroadcastMessage("rate_declined");
			break;
		}
	}
	
	public void addProduct(string SKU)
	{
		AndroidInAppPurchaseManager.instance.addProduct(SKU);
	}
	
	public void init_store(string key)
	{
		//Initializing InApp Purchase Manager 
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
		AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		
		// The listeners are registered before loadStore so the setup-finished event has a handler
		// when it fires.
		AndroidInAppPurchaseManager.instance.loadStore();
	}
	
	public void set_strings(string[] strs)
	{
	}
	
	public void is_purchased(string SKU)
	{
		if (IsProductPurchased(SKU)) {
			BroadcastMessage("purchased_true", SKU);
		} else {
			BroadcastMessage("purchased_false", SKU);
		}
	}
	
	public void purchase(string SKU)
	{
		// Pauses the game; OnProductPurchased sets timeScale back to 1 on both success and
		// failure.
		Time.timeScale = 0;
		AndroidInAppPurchaseManager.instance.purchase(SKU);
	}
	
	// for multiple buy (diamond)
	public void purchase_consumable(string SKU)
	{
		// A consumable already in the inventory is consumed first so it can be bought again.
		if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(SKU)) {
			consume(SKU);
		}
		
		AndroidInAppPurchaseManager.instance.purchase(SKU);
	}

	
	public void consume(string SKU)
	{
		if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(SKU)) {
			AndroidInAppPurchaseManager.instance.consume(SKU);
		}
		
		// Logs even when the SKU was not owned and no consume was requested.
		Debug.Log("consumed " + SKU);
	}
	
	public static bool isInited {
		get {
			return _isInited;
		}
	}
	
	private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{
		Debug.Log("purchased " + purchase.SKU);
		BroadcastMessage("purchased", purchase.SKU);
	}
	
	private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
	{
		BroadcastMessage("consumed", purchase.SKU);
	}
	
	public bool IsProductPurchased(string SKU){
		return AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(SKU);
	}
	
	private void OnProductPurchased(UnionAssets.FLE.CEvent e) {
		BillingResult result = e.data as BillingResult;
		// Time resumes before the result is checked, which undoes the pause set in purchase.
		Time.timeScale = 1;
		
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		} else {
			BroadcastMessage("purchase_failed");
		}
	}
	
	private void OnProductConsumed(UnionAssets.FLE.CEvent e) {
		BillingResult result = e.data as BillingResult;
		
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
		} else {
			BroadcastMessage("consume_failed");
		}
		
		Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
	}
	
	private void OnBillingConnected(UnionAssets.FLE.CEvent e) {
		BillingResult result = e.data as BillingResult;
		// Removed first so that setup completion is handled only once.
		AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
			AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinished);
			Debug.Log("OnBillingConnected, success");
		}
	}
	
	private void OnRetriveProductsFinished(UnionAssets.FLE.CEvent e) {
		BillingResult result = e.data as BillingResult;
		AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinished);
		
		if(result.isSuccess) {
			UpdateStoreData();
			_isInited = true;
		} else {
			BroadcastMessage("store_failed");
		}
	}
	
	
	private void UpdateStoreData() {
		List<GoogleProductTemplate> availableProducts = AndroidInAppPurchaseManager.instance.inventory.products;
		BroadcastMessage("store_loaded", availableProducts);
	}
	
}
