// The maker's asset source fetching urlBase/id over HTTP through UnityWebRequest.
using System;
using RSG;
using UnityEngine.Networking;

namespace AssetSystem
{
	public class WebAssetSource : AssetSource
	{
		protected string _urlBase;

		public WebAssetSource(string urlBase)
		{
			_urlBase = urlBase;
		}

		public override IPromise<Asset> Load(string id)
		{
			Promise<Asset> promise = new Promise<Asset>();
			UnityWebRequest request = UnityWebRequest.Get(_urlBase + "/" + id);

			request.SendWebRequest().completed += operation =>
			{
				if (request.result == UnityWebRequest.Result.Success)
				{
					promise.Resolve(new Asset(request.downloadHandler.text));
				}
				else
				{
					promise.Reject(new Exception("Could not fetch " + request.url + ": " + request.error));
				}
			};

			return promise;
		}
	}
}
