// Stand-in for IAPSystem (the app store): every purchase answers unpaid (a failure), unless a test's own call sets `paid`.
using System.Collections.Generic;
using UnityEngine;

namespace IAPSystem
{
	public class IAPManager
	{
		public enum FailureReason { ProductUnavailable, PaymentDeclined }

		public delegate void PurchaseSucceeded(string productId);
		public delegate void PurchaseFailure(string productId, FailureReason failureReason);

		protected static IAPManager _instance;

		public static IAPManager instance
		{
			get { return _instance ?? (_instance = new IAPManager()); }
		}

		static IAPManager()
		{
			Simulation.onReset += () => _instance = null;
		}

		public event PurchaseSucceeded OnPurchaseSucceeded;
		public event PurchaseFailure OnPurchaseFailure;

		public bool initialized { get; protected set; }

		/// <summary>
		/// False unless a test says the store took the payment.
		/// </summary>
		public bool paid { get; set; }

		protected List<string> _productIds = new List<string>();

		public void Initialize(List<string> productIds)
		{
			_productIds = new List<string>(productIds);
			initialized = true;
		}

		public void MakePurchase(string productId)
		{
			if(!_productIds.Contains(productId))
			{
				Fail(productId, FailureReason.ProductUnavailable);
			}
			else if(!paid)
			{
				Fail(productId, FailureReason.PaymentDeclined);
			}
			else
			{
				Debug.Log("[IAP] purchase " + productId + " paid");
				if(OnPurchaseSucceeded != null) OnPurchaseSucceeded(productId);
			}
		}

		protected void Fail(string productId, FailureReason failureReason)
		{
			Debug.Log("[IAP] purchase " + productId + " not paid: " + failureReason);
			if(OnPurchaseFailure != null) OnPurchaseFailure(productId, failureReason);
		}
	}
}
