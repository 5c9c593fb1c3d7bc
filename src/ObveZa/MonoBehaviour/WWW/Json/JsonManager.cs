using System;
using System.Collections;
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// Makes the server requests, and runs their posts as coroutines on one kept host object.
	/// Inside this namespace UnityEngine.MonoBehaviour and UnityEngine.WWW are written in full.
	/// </summary>
	public class JsonManager : UnityEngine.MonoBehaviour
	{
		private static JsonManager host;

		/// <summary>
		/// keyValues are the posted pairs: key, value, key, value, ...
		/// </summary>
		public static JsonOperation Create(string url, Action success, Action failure, params string[] keyValues)
		{
			JsonOperation operation = Create(url, keyValues);
			operation.success.Add(success);
			operation.failure.Add(failure);
			return operation;
		}

		public static JsonOperation Create(string url, params string[] keyValues)
		{
			return new JsonOperation(url, keyValues);
		}

		internal static void Run(IEnumerator routine)
		{
			if (host == null)
			{
				GameObject gameObject = new GameObject("JsonManager");
				DontDestroyOnLoad(gameObject);
				host = gameObject.AddComponent<JsonManager>();
			}
			host.StartCoroutine(routine);
		}
	}
}
