namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    /// <summary>
    /// Kind of a wheel of fortune sector (column "type" of the WheelOfFortune config).
    /// </summary>
    public enum WheelItemType
    {
        Currency,
        Expand,
        Storage,
        Fruit,
        Juice,
        SportResource,
        Repair
    }
}
