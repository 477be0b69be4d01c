namespace DraviBexOutlook2013
{
    /// <summary>
    /// The images of the State button, as numbers Ribbon_Bar.SetImage understands.
    /// </summary>
    public static class RepeatStatus
    {
        public const int RepeatStatusInit = 0;
        public const int RepeatStatusOk = 1;
        public const int RepeatStatusWarning = 2;
        /// <summary>
        /// The values skip 3 and 6. SetState passes 3 to SetImage as a literal, so don't reuse it
        /// here.
        /// </summary>
        public const int RepeatStatusSync = 4;
        public const int RepeatStatusGoogle = 5;  // up to Google
        public const int RepeatStatusOutlook = 7; // both ways
    }
}
