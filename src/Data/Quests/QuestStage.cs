namespace GalraLio.MyGym.Data.Quests
{
    /// <summary>
    /// What a quest shows to the player: not yet seen, being worked on, or ready to be claimed.
    /// </summary>
    public enum QuestStage
    {
        New,
        InProcess,
        Claim
    }
}
