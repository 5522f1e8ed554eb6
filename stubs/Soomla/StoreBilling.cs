// Stands in for the platform billing service (Google Play / App Store) behind Soomla's market
// purchases: it knows the products' prices and answers a purchase a second of game time later.
// It answers UNPAID (cancelled) unless a test sets Pays.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public class StoreBilling : MonoBehaviour
	{
		/// <summary>Only a test sets this.</summary>
		public static bool Pays;

		static readonly Dictionary<string, string> s_Prices = new Dictionary<string, string>
		{
			{ "se.ace.whatif.coin_pack_1", "$0.99" }, { "se.ace.whatif.coin_pack_2", "$1.99" },
			{ "se.ace.whatif.coin_pack_3", "$4.99" }, { "se.ace.whatif.coin_pack_4", "$9.99" },
			{ "se.ace.whatif.coin_pack_5", "$19.99" }, { "se.ace.whatif.special_offer_1", "$2.99" },
		};

		Action<bool> m_OnAnswer;
		float m_TimeLeft = 1f;

		internal static string PriceOf(string productId)
		{
			string price;
			return s_Prices.TryGetValue(productId, out price) ? price : null;
		}

		internal static void Purchase(string productId, Action<bool> onAnswer)
		{
			Debug.Log("[Billing] purchase " + productId);
			new GameObject("StoreBilling").AddComponent<StoreBilling>().m_OnAnswer = onAnswer;
		}

		void Update()
		{
			m_TimeLeft -= Time.deltaTime;
			if (m_TimeLeft > 0f)
				return;
			Debug.Log(Pays ? "[Billing] paid" : "[Billing] unpaid");
			Destroy(gameObject);
			m_OnAnswer(Pays);
		}
	}
}
