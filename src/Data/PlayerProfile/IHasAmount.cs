namespace GalraLio.MyGym.Data.PlayerProfile
{
    /// <summary>
    /// Something counted: a resource stack or a currency amount.
    /// </summary>
    public interface IHasAmount
    {
        int Amount { get; }
    }
}
