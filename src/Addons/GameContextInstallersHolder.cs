using System.Collections.Generic;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Logic.FacadesBase;

namespace GalraLio.MyGym.Addons
{
	/// <summary>
	/// What the installed add-ons bring into each game context: the installers run when the context
	/// binds (GameModeContext), the logic components prepared with the standalone logic
	/// (InitStandaloneLogicComponentsCommand).
	/// </summary>
	public class GameContextInstallersHolder
	{
		public GameContextInstallersHolder(List<IContextInstaller> installers, List<LogicComponent> logicInitializer)
		{
			Installers = installers;
			LogicInitializer = logicInitializer;
		}

		public IEnumerable<IContextInstaller> Installers { get; }

		public IEnumerable<LogicComponent> LogicInitializer { get; }
	}
}
