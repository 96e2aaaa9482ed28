/*
 * Exposes one shared AppResources instance through an instance property so XAML bindings can reach
 * localized strings.
 */
using LumiaGestureSettingsBeta.Resources;

namespace LumiaGestureSettingsBeta
{
    public class LocalizedStrings
    {
        public LocalizedStrings() {
        }

        private static AppResources _localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
