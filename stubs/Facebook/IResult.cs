// Stand-in for the Facebook SDK's result interfaces (not the SDK's code): what a Facebook call hands back to its callback.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	/// <summary>
	/// The one result class of the stand-in.
	/// </summary>
	class Result : IGraphResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; }
		public IDictionary<string, object> ResultDictionary { get; }
		public Texture2D Texture { get; set; }
		public string PostId { get; }

		public Result()
		{
			ResultDictionary = new Dictionary<string, object>();
		}
	}
}
