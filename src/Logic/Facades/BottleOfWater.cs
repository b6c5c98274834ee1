/*
 * Declares a storable item type identified by the fixed key Sport_01.
 */
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Facades {

    public class BottleOfWater : StorableType {
        public override string Id => "Sport_01";
    }
}
