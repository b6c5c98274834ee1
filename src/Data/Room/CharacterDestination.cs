/*
 * Describes where a character should go: room coordinates with a heading, a named zone, a piece of
 * equipment, or another person. A mode field selects the kind, and two shared slots hold the
 * values for that mode: the string slot holds a zone name or navigation point prefix, and the int
 * slot holds an equipment id, person id or heading in whole degrees. Getters return a slot only
 * for the matching mode, otherwise null, an invalid id or -1. Equality compares the mode and every
 * raw slot but not distanceMultiplier.
 */
using System;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;

namespace GalraLio.MyGym.Data.Room
{
    [Serializable]
    public struct CharacterDestination
    {
        public enum Mode { Coordinates, Zone, Equipment, Person }

        private Mode            mode_;
        private RoomCoordinates coordinates_;
        /// <summary>
        /// Shared by the Zone and Equipment modes; read it through zoneName or navPointNamePrefix,
        /// which check the mode.
        /// </summary>
        private string          stringMultiValue_;
        /// <summary>
        /// Shared by Coordinates (heading), Equipment (id) and Person (id).
        /// </summary>
        private int             intMultiValue_;
        private int             exerciseTier_;

        public static string wholeRoom { get { return "_room"; } }

        public Mode mode { get { return mode_; } }
        public RoomCoordinates coordinates { get { return coordinates_; } }
        public string zoneName { get { return mode == Mode.Zone ? stringMultiValue_ : null; } }
        public string navPointNamePrefix { get { return mode == Mode.Equipment ? stringMultiValue_ : null; } }
        public int equipmentId { get { return mode == Mode.Equipment ? intMultiValue_ : EquipmentData.InvalidId; } }
        public int characterId { get { return mode == Mode.Person ? intMultiValue_ : PersonData.InvalidId; } }
        public int exerciseTier { get { return mode == Mode.Equipment ? exerciseTier_ : -1; } }
		/// <summary>
		/// Ignores the mode: in Equipment or Person mode this returns the id as a float, so it is
		/// meaningful only for Coordinates.
		/// </summary>
		public float heading { get { return intMultiValue_; } }
		public bool isDynamic { get { return mode_ == Mode.Person || mode_ == Mode.Equipment; } }
		public float distanceMultiplier { get; private set; }

		/// <summary>
		/// Zone mode, with distanceMultiplier defaulting to 0.
		/// </summary>
		public CharacterDestination(string zoneName, float distanceMultiplier = 0.0f)
        {
            this.mode_          = Mode.Zone;
            this.stringMultiValue_  = zoneName;
            this.coordinates_   = default(RoomCoordinates);
            this.intMultiValue_     = 0;
            this.exerciseTier_  = -1;
            this.distanceMultiplier = distanceMultiplier;
        }

        /// <summary>
        /// Coordinates mode with heading 0 and distanceMultiplier 0.
        /// </summary>
        public CharacterDestination(RoomCoordinates coordinates)
        {
            this.mode_          = Mode.Coordinates;
            this.stringMultiValue_  = null;
            this.coordinates_   = coordinates;
            this.intMultiValue_     = 0;
            this.exerciseTier_  = -1;
            this.distanceMultiplier = 0.0f;
        }

        /// <summary>
        /// The heading is truncated to an int: 90.7 becomes 90 and -45.5 becomes -45.
        /// </summary>
        public CharacterDestination(RoomCoordinates coordinates, float headingDegrees, float distanceMultiplier = 0.0f)
        {
            this.mode_          = Mode.Coordinates;
            this.stringMultiValue_  = null;
            this.coordinates_   = coordinates;
            this.intMultiValue_     = (int)headingDegrees;
            this.exerciseTier_  = -1;
            this.distanceMultiplier = distanceMultiplier;
        }

        /// <summary>
        /// Reads equipmentInfo.id, so equipmentInfo must not be null; exerciseTier defaults to -1.
        /// </summary>
        public CharacterDestination(IEquipmentInfo equipmentInfo, int exerciseTier = -1, float distanceMultiplier = 0.0f)
        {
            this.mode_          = Mode.Equipment;
            this.stringMultiValue_  = null;
            this.coordinates_   = default(RoomCoordinates);
            this.intMultiValue_     = equipmentInfo.id;
            this.exerciseTier_  = exerciseTier;
            this.distanceMultiplier = distanceMultiplier;
        }
        
        /// <summary>
        /// Same as the constructor above, but also stores a navigation point prefix, which appears
        /// in ToString and in equality.
        /// </summary>
        public CharacterDestination(IEquipmentInfo equipmentInfo, string navPointNamePrefix, int exerciseTier = -1, float distanceMultiplier = 0.0f)
        {
            this.mode_          = Mode.Equipment;
            this.stringMultiValue_  = navPointNamePrefix;
            this.coordinates_   = default(RoomCoordinates);
            this.intMultiValue_     = equipmentInfo.id;
            this.exerciseTier_  = exerciseTier;
            this.distanceMultiplier = distanceMultiplier;
        }

        /// <summary>
        /// Unlike the other constructors, distanceMultiplier defaults to 1.0 here.
        /// </summary>
        public CharacterDestination(IPersonInfo personInfo, float distanceMultiplier = 1.0f)
        {
            this.mode_          = Mode.Person;
            this.stringMultiValue_  = null;
            this.coordinates_   = default(RoomCoordinates);
            this.intMultiValue_     = personInfo.id;
            this.exerciseTier_  = -1;
            this.distanceMultiplier = distanceMultiplier;
        }

        /// <summary>
        /// Delegates to ==, so it shares that operator's rule of ignoring distanceMultiplier.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CharacterDestination))
                return false;
            CharacterDestination p = (CharacterDestination)obj;
            return p == this;
        }

        /// <summary>
        /// XORs the same fields that == compares, leaving out distanceMultiplier, so values that
        /// are equal always hash equal.
        /// </summary>
        public override int GetHashCode()
        {
            return mode_.GetHashCode() ^ (stringMultiValue_ != null ? stringMultiValue_.GetHashCode() : 0) ^ coordinates_.GetHashCode() ^ intMultiValue_.GetHashCode() ^ exerciseTier_.GetHashCode();
        }
            
        /// <summary>
        /// distanceMultiplier is not compared, so two destinations that differ only in it are
        /// equal.
        /// </summary>
        public static bool operator ==(CharacterDestination p1, CharacterDestination p2)
        {
            return p1.mode == p2.mode &&
                p1.stringMultiValue_ == p2.stringMultiValue_ &&
                p1.coordinates_ == p2.coordinates_ &&
                p1.intMultiValue_ == p2.intMultiValue_ &&
                p1.exerciseTier_ == p2.exerciseTier_;
        }

        /// <summary>
        /// Written as the exact negation of ==, field by field.
        /// </summary>
        public static bool operator !=(CharacterDestination p1, CharacterDestination p2)
        {
            return p1.mode != p2.mode ||
                p1.stringMultiValue_ != p2.stringMultiValue_ ||
                p1.coordinates_ != p2.coordinates_ ||
                p1.intMultiValue_ != p2.intMultiValue_ ||
                p1.exerciseTier_ != p2.exerciseTier_;
        }

        /// <summary>
        /// Each mode prints only its own values; Equipment adds the prefix only when one is set,
        /// and Person prints the distance multiplier.
        /// </summary>
        public override string ToString()
        {
            switch (mode)
            {
                case Mode.Coordinates:
                    return string.Format("Coords: [{0}]:{1}", coordinates, heading);
                case Mode.Zone:
                    return string.Format("Zone: '{0}'", zoneName);
                case Mode.Equipment:
                    if (stringMultiValue_ == null) return string.Format("Equip: {0}:{1}", equipmentId, exerciseTier);
                    else return string.Format("Equip: {0}:{1}-{2}", equipmentId, exerciseTier, navPointNamePrefix);
                case Mode.Person:
                    return string.Format("Person: {0}:{1}", characterId, distanceMultiplier);
                default:
                    return base.ToString();
            }
        }
    }
}
