namespace GoogleMobileAds.Api
{
    // Enumerator with constants representing the different styles of native ads we might
    // create.
    public enum NativeAdType
    {
        /// <summary>
        /// The only style defined: native ads here use a custom template.
        /// </summary>
        CustomTemplate
    }
}
