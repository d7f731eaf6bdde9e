// Stand-in for the iOS native plug-in's StoreKit part (PaymentManager, PurchaseResult,
// IOSNativeUtility) and its SA.Common helpers: the store loads; every purchase answers unpaid;
// restore finds nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Models
{
	public class Error
	{
		public int Code { get; private set; }
		public string Message { get; private set; }
		public Error (int code, string message) { Code = code; Message = message; }
	}

	public class Result
	{
		public Error Error { get; private set; }
		public bool IsSucceeded { get { return Error == null; } }
		public Result (Error error = null) { Error = error; }
	}
}

namespace SA.Common.Pattern
{
	public static class Singleton<T> where T : new ()
	{
		static T instance;
		static Singleton () { Player.Resetting += () => instance = default (T); }
		public static T Instance { get { return instance == null ? instance = new T () : instance; } }
	}
}

namespace SA.IOSNative.StoreKit
{
	public enum PurchaseState { Purchased, Failed, Restored, Deferred }

	public class PurchaseResult
	{
		public string ProductIdentifier { get; private set; }
		public PurchaseState State { get; private set; }
		public SA.Common.Models.Error Error { get; private set; }

		public PurchaseResult (string productIdentifier, PurchaseState state, SA.Common.Models.Error error = null)
		{
			ProductIdentifier = productIdentifier;
			State = state;
			Error = error;
		}
	}

	public class PaymentManager
	{
		public static Action<SA.Common.Models.Result> OnStoreKitInitComplete;
		public static Action<PurchaseResult> OnTransactionComplete;
		readonly List<string> productIds = new List<string> ();

		static PaymentManager ()
		{
			Player.Resetting += () => {
				OnStoreKitInitComplete = null;
				OnTransactionComplete = null;
			};
		}

		public void AddProductId (string productIdentifier) { productIds.Add (productIdentifier); }

		public void LoadStore ()
		{
			Debug.Log ("[StoreKit] store loaded: " + string.Join (", ", productIds));
			if (OnStoreKitInitComplete != null)
				OnStoreKitInitComplete (new SA.Common.Models.Result ());
		}

		public void BuyProduct (string productIdentifier)
		{
			Debug.Log ("[StoreKit] purchase of " + productIdentifier + ": not paid");
			if (OnTransactionComplete != null)
				OnTransactionComplete (new PurchaseResult (productIdentifier, PurchaseState.Failed, new SA.Common.Models.Error (2, "Payment was not completed.")));
		}

		public void RestorePurchases () { Debug.Log ("[StoreKit] restore: nothing to restore"); }
	}
}

public static class IOSNativeUtility
{
	public static void ShowPreloader () { Debug.Log ("[iOS] preloader shown"); }
	public static void HidePreloader () { Debug.Log ("[iOS] preloader hidden"); }
}
