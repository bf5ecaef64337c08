// The maker's asset source fetching basePath/id (a URL) over HTTP through UnityWebRequest.
using System;
using RSG;
using UnityEngine.Networking;

namespace AssetSystem
{
	public class WebAssetSource : AssetSource
	{
		public WebAssetSource(string urlBase) : base(urlBase)
		{
		}

		/// <summary>
		/// Unlike the Resources source, this promise settles only when the request completes, so
		/// AssetManager moves on to its next source only after a failed fetch.
		/// </summary>
		public override IPromise<Asset> Load(string id)
		{
			Promise<Asset> promise = new Promise<Asset>();
			UnityWebRequest request = UnityWebRequest.Get(_basePath + "/" + id);

			request.SendWebRequest().completed += operation =>
			{
				if (request.result == UnityWebRequest.Result.Success)
				{
					promise.Resolve(new Asset(request.downloadHandler.text));
				}
				else
				{
					// Any result other than Success rejects, naming the URL and the request's
					// error.
					promise.Reject(new Exception("Could not fetch " + request.url + ": " + request.error));
				}
			};

			return promise;
		}
	}
}
