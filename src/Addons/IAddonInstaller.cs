using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Logic.FacadesBase;

namespace GalraLio.MyGym.Addons
{
    /// <summary>
    /// An add-on of the game: what it binds in the application context, what it binds in each
    /// game context, and the logic component prepared with the standalone logic. Installers with a
    /// higher priority install first; the game context installer and the logic component may be null.
    /// </summary>
    public interface IAddonInstaller
    {
        string Name { get; }

        int Priority { get; }

        IContextInstaller AppContextInstaller { get; }

        IContextInstaller GameContextInstaller { get; }

        LogicComponent LogicInitializer { get; }
    }
}
