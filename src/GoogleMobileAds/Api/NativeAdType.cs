namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Supported native ad template types.
    /// </summary>
    public enum NativeAdType
    {
        // A template that supports custom templates provided by publishers.
        CustomTemplate,
    }
}
