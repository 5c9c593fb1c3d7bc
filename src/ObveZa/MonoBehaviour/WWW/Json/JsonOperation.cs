using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// One request: Start posts the pairs as a form, then runs the success list on an answer or
	/// the failure list on an error.
	/// </summary>
	public class JsonOperation
	{
		public List<Action> success = new List<Action>();
		public List<Action> failure = new List<Action>();

		private readonly string url;
		private readonly string[] keyValues;
		private UnityEngine.WWW www;

		public JsonOperation(string url, string[] keyValues)
		{
			this.url = url;
			this.keyValues = keyValues;
		}

		public void Start()
		{
			JsonManager.Run(Post());
		}

		private IEnumerator Post()
		{
			WWWForm form = new WWWForm();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				form.AddField(keyValues[i], keyValues[i + 1]);
			}
			www = new UnityEngine.WWW(url, form);

			while (!www.isDone)
			{
				yield return null;
			}

			List<Action> actions = string.IsNullOrEmpty(www.error) ? success : failure;
			foreach (Action action in new List<Action>(actions))
			{
				action();
			}
		}

		/// <summary>
		/// The answer read as T; null before an answer.
		/// </summary>
		public T GetJson<T>() where T : class
		{
			if (www == null || !www.isDone || string.IsNullOrEmpty(www.text))
			{
				return null;
			}
			return JsonUtility.FromJson<T>(www.text);
		}

		public void DebugLog()
		{
			Debug.Log("JsonOperation " + url + " [" + string.Join(", ", keyValues) + "] text: " + (www == null ? null : www.text) + " error: " + (www == null ? null : www.error));
		}
	}
}
