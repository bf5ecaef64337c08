// Stand-in for UnityEngine (the Unity engine): UnityEngine.Networking: UnityWebRequest doing real HTTP via HttpClient, completed on the frame loop (yieldable, or the completed event).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Unlike Unity's enum, this one has no InProgress (0) and no DataProcessingError, so a
		/// request that is still pending reports 0, which no member names here.
		/// </summary>
		public enum Result { Success = 1, ConnectionError, ProtocolError }

		static readonly HttpClient _client = new HttpClient();
		static readonly List<(UnityWebRequest request, Task<HttpResponseMessage> task)> _pending = new List<(UnityWebRequest, Task<HttpResponseMessage>)>();
		UnityWebRequestAsyncOperation _operation;

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
		public string error { get; private set; }
		public long responseCode { get; private set; }
		public Result result { get; private set; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			_operation = new UnityWebRequestAsyncOperation();
			_pending.Add((this, _client.GetAsync(url)));
			return _operation;
		}

		// Called by Simulation at the start of each frame: completes the requests whose answer has come.
		internal static void Poll()
		{
			foreach (var p in _pending.ToArray())
			{
				if (!p.task.IsCompleted) continue;
				_pending.Remove(p);
				var r = p.request;
				if (p.task.IsCompletedSuccessfully)
				{
					var response = p.task.Result;
					r.responseCode = (long)response.StatusCode;
					r.downloadHandler.text = response.Content.ReadAsStringAsync().Result;
					r.result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
					if (!response.IsSuccessStatusCode) r.error = "HTTP/1.1 " + r.responseCode + " " + response.ReasonPhrase;
				}
				else
				{
					r.result = Result.ConnectionError;
					r.error = p.task.Exception?.GetBaseException().Message ?? "Request timeout";
				}
				r._operation.Complete();
			}
		}

		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, where it releases the request.
		/// </summary>
		public void Dispose() { }
	}
}
