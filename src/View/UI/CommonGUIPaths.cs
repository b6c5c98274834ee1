namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Aliases of the parts that the shared UI items carry in their generic views.
    /// </summary>
    public static class CommonGUIPaths
    {
        public static class Texts
        {
            public const string ItemCount = "itemCount";
            public const string FitbucksCost = "fitbucksCost";
        }

        public static class Images
        {
            public const string ItemIcon = "itemIcon";
        }

        public static class Panels
        {
            public const string GoalReachedPanel = "goalReachedPanel";
            public const string FitbucksCostPanel = "fitbucksCostPanel";
        }
    }
}
