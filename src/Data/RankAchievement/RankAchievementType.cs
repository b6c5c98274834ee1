namespace GalraLio.MyGym.Data.RankAchievement
{
    /// <summary>
    /// What a rank achievement task counts (column "type" of the RankAchievement table).
    /// </summary>
    public enum RankAchievementType
    {
        ExpandGym,
        ReachLevel,
        ReachStyle,
        GetDailyBonusDay,
        ExpandStorage,
        OpenSportClub,
        OpenSportRoom,
        ExpandSportbench,
        BuyEquip,
        BuyEquipTotal,
        BuyDecorTotal,
        BuyTree,
        EarnCoins,
        CompleteDailyActivitiesTotal,
        TrainVisitors,
        WatchAd,
        CompleteLaneQuest,
        TrainSportsmen,
        BuySportsmen,
        SellSportsmen,
        BuySportResource,
        MakeJuice,
        HarvestFruits,
        CompleteJuiceQuest
    }
}
