// Stand-in for UnityEngine's WWW, AssetBundle and Social (with UnityEngine.SocialPlatforms' IUserProfile and
// ILocalUser). WWW reads file:// addresses from disk and fetches http(s) through HttpClient on a background task;
// a coroutine that yields it waits until it is done. The local user is never signed in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class WWW : IDisposable, IEngineWait
	{
		static readonly HttpClient client = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<byte[]> fetch;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
				catch (Exception e) { failure = e.Message; }
			}
			else
				fetch = Task.Run(() => client.GetByteArrayAsync(url, cancel.Token));
		}

		public bool isDone => fetch == null || fetch.IsCompleted;

		bool IEngineWait.KeepWaiting => !isDone;

		// Takes the result of a finished fetch once.
		void Settle()
		{
			if (fetch == null || !fetch.IsCompleted || data != null || failure != null) return;
			if (fetch.IsCompletedSuccessfully) data = fetch.Result;
			else if (fetch.IsCanceled) failure = "aborted";
			else failure = (fetch.Exception.InnerException ?? fetch.Exception).Message;
		}

		public string error { get { Settle(); return failure; } }

		public byte[] bytes { get { Settle(); return data ?? new byte[0]; } }

		public string text
		{
			get
			{
				using (var reader = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public void Dispose()
		{
			if (!isDone) cancel.Cancel();
		}
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// The asset of that name and type if the bundle holds it, else null.
		public Object Load(string name, Type type) =>
			assets.TryGetValue(name, out Object asset) && type.IsInstanceOfType(asset) ? asset : null;
	}

	public static class Social
	{
		public static ILocalUser localUser { get; } = new LocalUser();

		sealed class LocalUser : ILocalUser
		{
			public string id => string.Empty;
			public bool authenticated => false;
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
	}
}
