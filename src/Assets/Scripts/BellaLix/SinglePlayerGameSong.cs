/*
 * A game song in which exactly one lead slot of the current mix is built as a player lead and the
 * rest as ordinary leads.
 */
namespace BellaLix
{
  public class SinglePlayerGameSong : GameSong
  {
    public int playerLeadIndex { get; set; }

    public void Initialize(
      SongResource resource,
      int currentMixIndex,
      int phase,
      int playerLeadIndex
    )
    {
      // Assigned before base initialization, so the index is already in place if that
      // initialization rebuilds the leads.
      this.playerLeadIndex = playerLeadIndex;
      base.Initialize(resource, currentMixIndex, phase);
    }

    public GameLead PlayerLead()
    {
      return gameLeads[playerLeadIndex];
    }

    protected override void RefreshLeads()
    {
      DestroyAllLeads();
      // Walks the current mix's leads by index; only the slot equal to playerLeadIndex uses
      // CreateGameLead. An index outside the range means every slot gets CreateLead.
      for (int i = 0; i < this.resource.mixes[this.currentMixIndex].leads.Count; i++)
      {
        if (i == playerLeadIndex)
        {
          CreateGameLead();
        }
        else
        {
          CreateLead();
        }
      }
    }
  }
}
