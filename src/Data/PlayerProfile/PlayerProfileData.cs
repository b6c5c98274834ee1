namespace GalraLio.MyGym.Data.PlayerProfile
{
    /// <summary>
    /// Saved player progress (the "data" of the PlayerProfile save component). A new profile
    /// starts at level 1 with no experience.
    /// </summary>
    public class PlayerProfileData
    {
        public int level = 1;

        public int experience;

        public int fitPoints;

        public bool wasConnectToFacebook;

        public bool alreadyRateUs;
    }
}
