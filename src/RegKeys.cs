/*
 * Names the registry key paths, value names and on/off dword values that the gesture settings read
 * and write, all under the Software\OEM\NOKIA\GestureService key.
 */
namespace LumiaGestureSettingsBeta
{
    /// <summary>
    /// Registry keys and value names of the gesture service
    /// </summary>
    public class RegKeys
    {
        public const string GESTURES_SERVICE_KEY = @"Software\OEM\NOKIA\GestureService";
        /// <summary>
        /// Subkeys of GESTURES_SERVICE_KEY. In the tests, ALSAvailable is read from
        /// FeaturesAvailable, CallFlipSilence is stored under Flip2Silence, and the other call
        /// gestures sit under the beta key.
        /// </summary>
        public const string FEATURES_AVAILABLE_KEY = @"Software\OEM\NOKIA\GestureService\FeaturesAvailable";
        public const string FLIP2SILENCE_KEY = @"Software\OEM\NOKIA\GestureService\Flip2Silence";

        public const string ALS_AVAILABLE = "ALSAvailable";
        public const string GESTURES_SERVICE_FIRST_START_TIME = "FirstStartTime";
        public const string GESTURES_ABOUT_TOAST_SENT_SUCCESFULLY = "AboutToastSent";
        public const string GESTURES_FEEDBACK_TOAST_SENT_SUCCESFULLY = "FeedbackToastSent";

        public const string GESTURES_CALL_FLIP_SILENCE_NAME = "CallFlipSilence";
        public const string GESTURES_CALL_ANSWER_RAISING_NAME = "CallAnswerRaising";
        public const string GESTURES_CALL_SPEAKER_MODE_NOGRIP_NAME = "CallSpeakerModeNoGrip";
        public const string GESTURES_CALL_MUTE_NAME = "CallMute";
        public const string GESTURES_CALENDAR_ALARM_FLIP_NAME = "CalendarAlarmFlip";
        public const string GESTURES_CORTANA_NAME = "Cortana";

        /// <summary>
        /// Gesture values are stored as dwords, so "on" appears in phone.reg as dword:00000001 and
        /// "off" as dword:00000000.
        /// </summary>
        public const int GESTURES_ON = 1;
        public const int GESTURES_OFF = 0;
    }
}
