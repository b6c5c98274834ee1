/*
 * Equipment signals. Selection and deselection carry the IEquipmentActor concerned, and a state
 * change carries an IEquipmentInfo with an EquipmentState. All three bear [Implements], the
 * attribute Strange's implicit binding reads.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.View.Actors;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class EquipmentSelected : Signal<IEquipmentActor> { }
    
    [Implements]
    public class EquipmentDeselected : Signal<IEquipmentActor> { }
    
    [Implements]
    public class EquipmentStateChanged : Signal<IEquipmentInfo, EquipmentState> { }
}
