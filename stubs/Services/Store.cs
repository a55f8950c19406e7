// Stands in for the app store (Unity IAP, UnityEngine.Purchasing), answering unpaid: it initialises with nothing bought and has nothing to restore.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public class ConfigurationBuilder
	{
		internal readonly List<string> products = new List<string>();

		public static ConfigurationBuilder Instance()
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(id + " (" + type + ")");
			return this;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void OnInitializeFailed(string error);
	}

	public interface IStoreController
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Calls OnInitialized before returning; Unity IAP reports to the listener later, once the
		/// store has answered.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Engine.Report("Store: Initialize " + string.Join(", ", builder.products) + " -> ready, nothing bought");
			listener.OnInitialized(new UnpaidStore());
		}

		class UnpaidStore : IStoreController
		{
			public void RestoreTransactions(Action<bool> callback)
			{
				Engine.Report("Store: RestoreTransactions -> nothing to restore (failed)");
				callback(false);
			}
		}
	}
}
