/*
 * Level description made of a planet resource and a song resource. Deserialize builds both from
 * the nested data in LevelData, and Serialize turns them back into that form. LoadDependencies
 * asks ResourceManager to load the dependencies of both.
 */
using RSG;
using ResourceSystem;

namespace BellaLix
{
    public class LevelResource : SerializableResource
    {
        public PlanetResource planet
        {
            get;
            protected set;
        }

        public SongResource song
        {
            get;
            protected set;
        }

        public LevelResource(LevelData data) : base()
        {
            // Fills planet and song from the given data straight away.
            Deserialize(data);
        }

        public LevelResource() : base()
        {
        }

        protected override void DeserializeFromAsset(AssetSystem.Asset asset)
        {
            // Reads the asset as LevelData, which ends up in Deserialize.
            base.DeserializeFromAsset<LevelData>(asset);
        }

        public override IPromise LoadDependencies()
        {
            return ResourceManager.instance.LoadDependenciesForResources(planet, song);
        }

        public override void Deserialize(Interfaces.SerializedData rawData)
        {
            LevelData data = rawData.Cast<LevelData>();
            // Creates new child resource objects on every call, replacing any that were there
            // before.
            planet = new PlanetResource(data.planet);
            song = new SongResource(data.song);
        }

        public override Interfaces.SerializedData Serialize()
        {
            var data = new LevelData();
            // Requires planet and song to be set. Each one is serialized and cast to its concrete
            // data type.
            data.planet = planet.Serialize().Cast<PlanetData>();
            data.song = song.Serialize().Cast<SongData>();

            return data;
        }
    }

    public class LevelData : Interfaces.SerializedData
    {
        public PlanetData planet;
        public SongData song;
    }
}
