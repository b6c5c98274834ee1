/*
 * Declares a storable item type identified by the fixed key Sport_02.
 */
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Facades {

    public class CyclingHelmet : StorableType {
        public override string Id => "Sport_02";
    }
}
