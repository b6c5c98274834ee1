namespace GalraLio.MyGym.Logic.Core.Saves
{
    /// <summary>
    /// How soon a requested save is written: Immediate at once; OnThisFrame once at the end of the
    /// frame, joining the requests of that frame; Soon when convenient, the change may wait to be
    /// joined with later ones.
    /// </summary>
    public enum SaveType
    {
        Immediate,
        OnThisFrame,
        Soon
    }
}
