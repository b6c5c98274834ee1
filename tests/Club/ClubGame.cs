using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Club
{
    /// <summary>The player's steps the club and sport shop tests share.</summary>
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
            Assert.Equal(SkipResult.Skipped, game.Wait(sportClub.TrySkipAsync()));
            return game;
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
