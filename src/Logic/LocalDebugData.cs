// ReSharper disable once CheckNamespace
namespace GalraLio.MyGym.Logic
{
    public class LocalDebugData
    {
        /// <summary>
        /// Each flag is stored as an integer under its key, written as 1 or 0, and any nonzero
        /// stored value reads as true.
        /// </summary>
        public static bool NoSaveMode
        {
            get => GetValue(noSaveKey) != 0;
            set => SetValue(noSaveKey, value ? 1 : 0);
        }

        public static bool NoPromoMode
        {
            get => GetValue(noPromoKey) != 0;
            set => SetValue(noPromoKey, value ? 1 : 0);
        }

        public static bool NoTutorialsMode
        {
            get => GetValue(noTutorialsKey) != 0;
            set => SetValue(noTutorialsKey, value ? 1 : 0);
        }


        private static void SetValue(string key, int value)
        {
        }

        /// <summary>
        /// Returns 0 for every key, so each flag property reads as false.
        /// </summary>
        private static int GetValue(string key)
        {
            return 0;
        }

        private static string noSaveKey = "dbgNoSave";
        private static string noPromoKey = "dbgNoPromo";
        private static string noTutorialsKey = "dbgNoTutorials";
    }
}
