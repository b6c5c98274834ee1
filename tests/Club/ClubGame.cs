using System.IO;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Club
{
    /// <summary>The player's steps the club tests share.</summary>
    internal static class ClubGame
    {
        /// <summary>
        /// A started game at the level with the money, whose sport club the player has unlocked and
        /// whose unlock timer he has skipped for FitBucks.
        /// </summary>
        public static StartedGame WithSportClub(int level, int coins, int fitBucks)
        {
            var game = new StartedGame(level, coins, fitBucks);
            var sportClub = game.Get<IRoomManager>().Get<SportClubRoom>();
            Assert.True(sportClub.TryUnlockRequest());
            game.Wait(sportClub.TrySkipAsync());
            return game;
        }

        /// <summary>The game saves, the app is closed and started again hoursLater.</summary>
        public static void ComeBack(StartedGame game, float hoursLater = 0f)
        {
            var written = File.GetLastWriteTimeUtc(game.Host.SavePath);
            game.Get<SaveRequested>().Dispatch(SaveType.Immediate);
            Assert.True(game.RunUntil(() => File.GetLastWriteTimeUtc(game.Host.SavePath) > written), "The game did not save.");
            game.Restart(hoursLater);
        }

        /// <summary>Taps the button of the view's child of that name (a [SerializeField] button the editor named after its field).</summary>
        public static void Tap(Component view, string button)
        {
            view.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>Taps a list row or a HUD button: the button on the object.</summary>
        public static void Tap(Component item)
        {
            item.GetComponent<Button>().onClick.Invoke();
        }
    }
}
