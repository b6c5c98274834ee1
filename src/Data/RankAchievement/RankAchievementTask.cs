/*
 * Plain data rows for rank achievements: a table row with rank, type, goal, id, reward and a
 * free-form string parameter; the task's ids for Game Center, Google Play and GameCircle; a rank
 * reward with a name; and RankAchievment, which has no members.
 */
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.RankAchievement
{
	public class RankAchievementTableData
	{
		#region Fields
		public int rank;
		public RankAchievementType	type;
		public int					goal;
		public int					id;
		public int					reward;
		public string				parameter;
		#endregion
	}

    public class RankAchievementTableDataSocial
    {
        #region Fields
        public string gameCenterID;
        public string googlePlayID;
        public string gameCircleID;
        #endregion
    }

	public class RankReward
	{
		#region Fields
		public int reward;
		public string name;
		#endregion
	}

    public class RankAchievment
    {
        #region Fields
        #endregion
    }
}
