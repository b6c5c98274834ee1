/*
 * Holds an injected LogicAdvertisements instance under the property name Shop and declares no
 * other members.
 */
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Presentation.Facades;

// ReSharper disable once CheckNamespace
namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class LogicSanta
    {
        /// <summary>
        /// Set through the Inject attribute, so it stays unset until injection has run on this
        /// instance.
        /// </summary>
        [Inject]
        public LogicAdvertisements Shop { get; set; }
    }
}
