namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender used by the AdMob SDK.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Implicit values 0, 1, 2 in order; Unknown is the default.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
