// The maker's asset source reading text assets from the Resources folder under a base path.
using System;
using RSG;
using UnityEngine;

namespace AssetSystem
{
	public class ResourcesAssetSource : AssetSource
	{
		public ResourcesAssetSource(string basePath) : base(basePath)
		{
		}

		public override IPromise<Asset> Load(string id)
		{
			TextAsset textAsset = Resources.Load<TextAsset>(_basePath + "/" + id);

			if (textAsset == null)
			{
				return Promise<Asset>.Rejected(new Exception("No asset in Resources/" + _basePath + " for " + id));
			}

			return Promise<Asset>.Resolved(new Asset(textAsset.text));
		}
	}
}
