/*
 * Signals for loading, saving and game-state flow, carrying SaveType, Transaction, GameState,
 * SaveData or a bool. The usings sit inside the namespace, so they apply only within it.
 */
namespace GalraLio.MyGym.Core.Strange.Signals
{
    using strange.extensions.signal.impl;
    using GalraLio.MyGym.Logic.Core;
    using GalraLio.MyGym.Logic.Core.Saves;
    using GalraLio.MyGym.Logic.Core.Saves.Data;
    using GalraLio.MyGym.Logic.FacadesBase;
    using GalraLio.MyGym.Logic.Serialization;
    using GalraLio.MyGym.Logic.Shop.Facade;
    using GalraLio.MyGym.View;

    public class GameSceneLoaded : Signal
    {
    }

    [Implements]
    public class AppStarted : Signal { }

    public class ReadyForSocialLogin : Signal
    {
    }

    public class SaveRequested : Signal<SaveType>
    {
    }

    public class TransactionalSaveRequested : Signal<Transaction>
    {
    }

    public class SwitchGameState : Signal<GameState>
    {
    }

    /// <summary>
    /// Listeners get the SaveBehaviour first and the SaveBlockingContext second, matching the type
    /// argument order.
    /// </summary>
    public class ChangeSaveBehaviour : Signal<SaveBehaviour, SaveBlockingContext>
    {
    }

    /// <summary>
    /// Carries a SaveData and a Transaction together in one dispatch.
    /// </summary>
    public class SaveReady : Signal<SaveData, Transaction>
    {
    }

    /// <summary>
    /// Only AppStarted and this signal carry [Implements] in this file.
    /// </summary>
    [Implements]
    public class LogicComponentStartedSignal : Signal<LogicComponent>
    {
    }

    public class NewDayStarted : Signal<int>
    {
    }

    public class SaveLoaded : Signal<SaveData>
    {
    }

    public class GameStarted : Signal<bool>
    {
    }
}
