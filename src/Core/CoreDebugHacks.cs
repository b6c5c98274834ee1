namespace GalraLio.MyGym.Core
{
    /// <summary>
    /// Build-time debug switches of the core services, off in a release build.
    /// </summary>
    public static class CoreDebugHacks
    {
        /// <summary>
        /// Writes the receipt of each purchase to a file.
        /// </summary>
        public const bool iapDumpProductReceipt = false;

        /// <summary>
        /// Asks before a receipt is sent for online validation.
        /// </summary>
        public const bool iapConfirmReceiptValidation = false;

        /// <summary>
        /// Failed assertions throw instead of only logging.
        /// </summary>
        public const bool assertRaisesException = false;
    }
}
