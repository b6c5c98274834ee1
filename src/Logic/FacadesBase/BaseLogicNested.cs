namespace GalraLio.MyGym.Logic.FacadesBase
{
    /// <summary>
    /// Base of the logic parts that a logic component owns and drives itself (the quest managers,
    /// the daily bonus), as opposed to the components bound in the context.
    /// </summary>
    public abstract class BaseLogicNested
    {
    }
}
