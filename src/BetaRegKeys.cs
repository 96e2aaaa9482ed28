namespace LumiaGestureSettingsBeta
{
    /// <summary>
    /// Registry keys and value names of the gestures beta
    /// </summary>
    public class BetaRegKeys
    {
        /// <summary>
        /// Value name only; the tests expect the app manifest's ProductID stored under it.
        /// </summary>
        public const string BETA_GESTURES_KEY = @"Software\OEM\NOKIA\GestureService\Beta";
        public const string BETA_APP_GUID_NAME = "BetaAppGuid";
    }
}
