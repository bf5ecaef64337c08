/*
 * Resource form of a section, holding only a list of channel resources. It follows the same
 * pattern as the mix: Deserialize builds one ChannelResource per ChannelData, Serialize reverses
 * that, and dependency loading runs the base first and then every channel.
 */
namespace BellaLix
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Interfaces;
  using ResourceSystem;
  using RSG;

  public class SectionResource : SerializableResource
  {
    public List<ChannelResource> channels { get; protected set; }

    #region Construction

    public SectionResource(SectionData data)
    {
      // Deserializes right away; the parameterless constructor leaves channels null until
      // Deserialize runs.
      Deserialize(data);
    }

    public SectionResource()
    {
    }

    #endregion
    #region Serializable

    protected override void DeserializeFromAsset(AssetSystem.Asset asset)
    {
      DeserializeFromAsset<SectionData>(asset);
    }

    #endregion

    #region Dependencies

    public override IPromise LoadDependencies()
    {
      // The channels' dependencies start loading only after the base dependencies resolve.
      return Promise.Sequence(
        () => base.LoadDependencies(),
        () => ResourceManager.instance.LoadDependenciesForResources(channels.Select(channel => (Resource)channel))
      );
    }

    #endregion

    #region Deserializable

    public override void Deserialize(SerializedData rawData)
    {
      SectionData data = rawData.Cast<SectionData>();

      // Replaces the channel list completely on every deserialize.
      channels = data.channels.Select(channelData => { return new ChannelResource(channelData); }).ToList();
    }

    #endregion

    #region Serializable

    public override SerializedData Serialize()
    {
      return new SectionData()
      {
        channels = channels.Select(channel => channel.Serialize().Cast<ChannelData>()).ToList()
      };
    }

    #endregion
  }

  public class SectionData : SerializedData
  {
    /// <summary>
    /// Starts empty, so a section with no channels still has a list to serialize.
    /// </summary>
    public List<ChannelData> channels = new List<ChannelData>();
  }
}
