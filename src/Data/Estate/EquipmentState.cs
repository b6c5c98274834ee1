namespace GalraLio.MyGym.Data.Estate
{
    /// <summary>
    /// The life of a placed equipment: bought (Assembling until its timer ends, then
    /// AssemblyComplete until the player collects it), in use (Idle, WorkPending while a person
    /// walks to it, Working, Waiting between exercises), worn out (Broken, help asked from or given
    /// by a friend, Repairing), or Locked (a fixed equipment not unlocked yet). ShopMode is the
    /// preview of one being bought.
    /// </summary>
    public enum EquipmentState
    {
        Idle = 0,
        WorkPending,
        Working,
        Waiting,
        Assembling,
        AssemblyComplete,
        Broken,
        BrokenHelpRequested,
        BrokenHelpReceived,
        Repairing,
        Locked,
        ShopMode
    }
}
