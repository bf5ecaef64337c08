/*
 * An empty pooled base type for surface layer prefabs.
 */
namespace BellaLix
{
    public class PlanetSurfaceLayer : PooledBehavior
    {

    }
}
