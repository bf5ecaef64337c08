/*
 * Resource form of a mix: beats per measure, tempo, name and a list of lead resources. Deserialize
 * builds one LeadResource from each LeadData entry, and Serialize turns each lead back into
 * LeadData. Dependency loading loads the base dependencies first, then those of every lead.
 */
namespace BellaLix
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Interfaces;
  using ResourceSystem;
  using RSG;
  using UnityEngine;
  using UnityEngine.Networking;

  public class MixResource : SerializableResource
  {
    public int beatsPerMeasure { get; protected set; }
    public List<LeadResource> leads { get; protected set; }
    public string name { get; protected set; }
    public float tempo { get; protected set; }

    #region Construction

    public MixResource(MixData data)
    {
      // Fills every property from the data right away.
      Deserialize(data);
    }

    /// <summary>
    /// Here leads stay null until Deserialize runs, so it must run before LoadDependencies or
    /// Serialize is used.
    /// </summary>
    public MixResource()
    {
    }

    #endregion
    #region Serializable

    protected override void DeserializeFromAsset(AssetSystem.Asset asset)
    {
      DeserializeFromAsset<MixData>(asset);
    }

    #endregion

    #region Dependencies

    public override IPromise LoadDependencies()
    {
      // Sequence starts the lead loading only after the base promise resolves.
      return Promise.Sequence(
        () => base.LoadDependencies(),
        () => ResourceManager.instance.LoadDependenciesForResources(leads.Select(lead => (Resource)lead))
      );
    }

    #endregion

    #region Deserializable

    public override void Deserialize(SerializedData rawData)
    {
      MixData data = rawData.Cast<MixData>();

      beatsPerMeasure = data.beatsPerMeasure;
      // Builds a new list each time, replacing any leads from an earlier deserialize.
      leads = data.leads.Select(leadData => { return new LeadResource(leadData); }).ToList();
      name = data.name;
      tempo = data.tempo;
    }

    #endregion

    #region Serializable

    public override SerializedData Serialize()
    {
      return new MixData()
      {
        beatsPerMeasure = beatsPerMeasure,
        leads = leads.Select(lead => lead.Serialize().Cast<LeadData>()).ToList(),
        name = name,
        tempo = tempo
      };
    }

    #endregion
  }

  public class MixData : SerializedData
  {
    public int beatsPerMeasure;
    /// <summary>
    /// Starts as an empty list, so a mix with no leads still has a list to serialize.
    /// </summary>
    public List<LeadData> leads = new List<LeadData>();
    public string name;
    public float tempo;
  }
}
