using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: registers the game's products with the store and restores earlier
/// purchases. The restore answer is raised as "event__purchaseRestoreResut" with a bool.
/// </summary>
public class MyIAPManager : Singleton<MyIAPManager>, IStoreListener {

	protected MyIAPManager() {}

	private IStoreController mStoreController;

	public void Initialize()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance();

		// Part 2 is bought once; the happy bundles can be bought again.
		builder.AddProduct(Constants.IAP_GAME_PART_2, ProductType.NonConsumable);
		builder.AddProduct(Constants.IAP_GAME_PART_2a, ProductType.NonConsumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE1, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE2, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE3, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE4, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE5, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE1a, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE2a, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE3a, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE4a, ProductType.Consumable);
		builder.AddProduct(Constants.IAP_HAPPY_BUNDLE5a, ProductType.Consumable);

		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller)
	{
		mStoreController = controller;
		Debug.Log("Store initialized");
	}

	public void OnInitializeFailed(string error)
	{
		Debug.LogWarning("Store initialization failed: " + error);
	}

	public void RestoreTransactions()
	{
		// Without a store there is nothing to ask, which is a failed restore.
		if (mStoreController == null)
		{
			Debug.LogWarning("Restore asked before the store was initialized");
			OnTransactionsRestored(false);
			return;
		}

		mStoreController.RestoreTransactions(OnTransactionsRestored);
	}

	private void OnTransactionsRestored(bool success)
	{
		Debug.Log("Restore purchases result: " + success);
		Singleton<EventManagerScript>.Instance.TriggerEvent("event__purchaseRestoreResut", success);
	}
}
