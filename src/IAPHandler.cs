/*
 * Wires handlers to the static store events, starts the store with OBVOVANAssets and marks the
 * store initialized in GameManager. Most handlers are empty. The active ones show a fixed error
 * panel on any unexpected store error and work with GameManager.restoreInitiated: a purchase event
 * clears that flag, so a restore that ends with the flag still set shows the error panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;

/// <summary>
/// This class contains examples for every event the SOOMLA SDK has
/// </summary>
public class IAPHandler : MonoBehaviour {

	/// <summary>
	/// This runs on construction, not in Awake or Start. Handlers are attached before Initialize,
	/// so events raised during initialization already reach them.
	/// </summary>
	public IAPHandler() {

		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketRefund += onMarketRefund;
		StoreEvents.OnItemPurchased += onItemPurchased;
		StoreEvents.OnGoodEquipped += onGoodEquipped;
		StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
		StoreEvents.OnGoodUpgrade += onGoodUpgrade;
		
		StoreEvents.OnBillingSupported += onBillingSupported;
		StoreEvents.OnBillingNotSupported += onBillingNotSupported;
		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		StoreEvents.OnIabServiceStarted += onIabServiceStarted;
		StoreEvents.OnIabServiceStopped += onIabServiceStopped;

		//it's important to initialize SoomlaStore before calling to any function from the Store!
		SoomlaStore.Initialize(new OBVOVANAssets());
		
		// The flag is set as soon as Initialize returns and is set again by
		// onSoomlaStoreInitialized, so it does not wait for the store's own initialized event.
		Singleton<GameManager> .Instance.storeInitialized = true;
	}

	public void initialize()
	{
	}
	

	public void onUnexpectedStoreError(int errorCode)
	{
		// errorCode is not used in the message, so every code shows the same text.
		string errMsg = "Oops! Something went wrong with the AppStore operation. Please try again.";

		Singleton<GameManager> .Instance.loadErrorPanel (errMsg);
	}

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		// A purchase that arrives during a restore clears the flag, which keeps
		// onRestoreTransactionsFinished from showing the error panel.
		if (Singleton<GameManager> .Instance.restoreInitiated)
		{
			Singleton<GameManager> .Instance.restoreInitiated = false;
		}
	}
	
	public void onMarketRefund(PurchasableVirtualItem pvi) {
	}
	
	// MarketItem 
	public void onMarketItemsRefreshFinished(List<MarketItem> items) {
		foreach(MarketItem item in items) {
		}
	}
	
	public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
	}
	
	public void onGoodEquipped(EquippableVG good) {
	}
	
	
	public void onGoodUnequipped(EquippableVG good) {
	}
	
	public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
	}
	
	// BillingService
	
	/** Billing */
	
	public void onBillingSupported() {
	}
	
	public void onBillingNotSupported() {
	}
	
	/** Market */
	
	public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
	}
	
	
	public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
	}
	
	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
	}
	
	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
	}
	
	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
	}
	
	
	public void onRestoreTransactionsStarted() {
	}
	
	public void onRestoreTransactionsFinished(bool success) {
		
		// The success argument is not read here. Only whether a purchase cleared the flag during
		// the restore decides if the error panel appears.
		if (Singleton<GameManager> .Instance.restoreInitiated)
		{
			Singleton<GameManager> .Instance.restoreInitiated = false;
			string errMsg = "Oops! Something went wrong with the Appstore operation. Please try again.";
			Singleton<GameManager> .Instance.loadErrorPanel (errMsg);
		}
		
	}
	
	
	public void onSoomlaStoreInitialized() {
		// Repeats the flag set in the constructor, this time when the store reports that it is
		// ready.
		Singleton<GameManager> .Instance.storeInitialized = true;
	}
	
	
	public void onIabServiceStarted() {
	}
	
	public void onIabServiceStopped() {
	}
}
