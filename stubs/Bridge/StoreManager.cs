// A stand-in for the in-app store: each request is printed and answered unpaid.
using System;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
	public class StoreManager : Singleton<StoreManager>
	{
		// Set only by a test's own call: the store answers paid.
		public bool paid;

		public void Buy (string productId, Action<string, bool> onResult)
		{
			Debug.Log ("[Store] buy " + productId + (paid ? ": paid" : ": unpaid"));
			onResult (productId, paid);
		}

		public void Restore (Action<string, bool> onResult)
		{
			Debug.Log ("[Store] restore" + (paid ? ": paid" : ": unpaid"));
			onResult (string.Empty, paid);
		}
	}
}
