// Stand-in for the Facebook SDK's Facebook.Unity.FB (not the SDK's code): a plain sign-in service that signs in the machine's local user; nothing goes to the internet.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
	}

	public static class FB
	{
		/// <summary>
		/// When true (or when the environment variable FACEBOOK_LOGIN_FAIL is "1") a login fails with an error.
		/// A login also fails when the machine has no local user name.
		/// </summary>
		public static bool m_LoginFails = Environment.GetEnvironmentVariable("FACEBOOK_LOGIN_FAIL") == "1";

		static bool m_Initialized;
		static string m_UserName;

		public static bool IsInitialized
		{
			get { return m_Initialized; }
		}

		public static bool IsLoggedIn
		{
			get { return m_UserName != null; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			m_Initialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
		{
			Result result = new Result();
			string user = Environment.UserName;
			if (m_LoginFails || string.IsNullOrEmpty(user))
				result.Error = "Facebook login failed";
			else
				m_UserName = user;
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			m_UserName = null;
		}

		/// <summary>
		/// Answers "me" (name, id), "me/picture" (a blank texture), "me/friends" (no friends) and any POST (success).
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
		{
			Result result = new Result();
			string path = query.Split('?')[0];
			if (!IsLoggedIn)
				result.Error = "Facebook: not logged in";
			else if (method == HttpMethod.POST)
				result.ResultDictionary["id"] = UserId() + "_post";
			else if (path == "me")
			{
				result.ResultDictionary["name"] = m_UserName;
				result.ResultDictionary["id"] = UserId();
			}
			else if (path == "me/picture")
			{
				result.Texture = new Texture2D(100, 100);
				result.Texture.name = m_UserName;
			}
			else if (path == "me/friends")
				result.ResultDictionary["data"] = new List<object>();
			else
				result.Error = "Facebook: unknown query " + query;
			Debug.Log("FB.API " + method + " " + query + (result.Error != null ? " : " + result.Error : string.Empty));
			if (callback != null)
				callback(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IResult> callback)
		{
			Debug.Log("FB.AppRequest " + title + ": " + message);
			if (callback != null)
				callback(new Result());
		}

		// A number made from the user name, the same in every run.
		static string UserId()
		{
			long id = 0;
			for (int i = 0; i < m_UserName.Length; i++)
				id = (id * 31 + m_UserName[i]) % 1000000007;
			return id.ToString();
		}
	}
}
