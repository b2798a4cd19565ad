namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Administrative gender (sex) category.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is first, so it is the default (zero) value.
        /// </summary>
        Unknown,
        Male,
        Female
    };
}
