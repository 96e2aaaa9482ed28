/*
 * Runs the example end to end through Phone, with one xUnit fact for each job of the app. Each
 * fact seeds phone.reg in a fresh directory and types command lines into a new process. It then
 * checks the printed screens and analytics lines, the standard error log, the rewritten registry
 * text, and the files installed in GestureService/. Output is matched as exact text with \n line
 * endings, which Phone.Run produces by dropping every \r.
 */
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a job of the app, each running the start as the phone does.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void LaunchOnSupportedPhonePreparesRegistryAndInstallsService()
        {
            // The starting registry has no Config ServiceVersion, so the service counts as not
            // installed. AboutToastSent=1 and FirstStartTime are seeded so the later asserts can
            // show them reset and removed.
            using var phone = new Phone("[Software\\OEM\\NOKIA\\GestureService\\Beta]\n\"FirstStartTime\"=dword:00000010\n\"AboutToastSent\"=dword:00000001\n");
            phone.Run("");

            // BetaAppGuid is expected on the GestureService key itself, not on the Beta key. Its
            // value is the manifest's ProductID as Phone.ProductId reads it, concatenated in
            // Guid's default hyphenated form.
            Assert.Contains("[Software\\OEM\\NOKIA\\GestureService]\n\"BetaAppGuid\"=\"" + Phone.ProductId() + "\"", phone.Reg);
            Assert.Contains("\"ServiceVersion\"=\"2.1.0.0\"", phone.Reg);
            Assert.True(phone.Installed("Service.enc") && phone.Installed("BetaPlugin.enc"));
            // After the service update the toasts are reset and the first start forgotten
            Assert.Contains("\"AboutToastSent\"=dword:00000000", phone.Reg);
            Assert.Contains("\"FeedbackToastSent\"=dword:00000000", phone.Reg);
            Assert.DoesNotContain("FirstStartTime", phone.Reg);
            // The restart box is printed in the same Print call as the list, right after the
            // fourth item, because the service install asks for a restart.
            Assert.Contains("== MainPage\nCall Handling\n1. [on] flip to silence\n2. [on] answer\n3. [on] speakerphone\n4. [on] mute\n-- Restart phone\n", phone.Out);
        }

        [Fact]
        public void LaunchOnUnsupportedVersionShowsWrongVersionPageAndLeavesRegistry()
        {
            using var phone = new Phone(Phone.ServiceUpToDate);
            string before = phone.Reg;
            // The version goes to PHONE_OS_VERSION, which Program writes into the cached OS
            // version before App is constructed.
            phone.Run("", "8.0.10521.0");

            Assert.StartsWith("analytics: GesturesBeta 2.1 [AppStartScreen] session start\n== WrongVersionPage\n", phone.Out);
            // The registry text must be byte-for-byte unchanged. CRegConfig rewrites the whole
            // file on any set, so this proves nothing was set at all.
            Assert.Equal(before, phone.Reg);
            Assert.False(phone.Installed("BetaPlugin.enc"));
        }

        [Fact]
        public void GestureListReadsRegistryWritesDefaultsAndLeavesOutOtherValues()
        {
            using var phone = new Phone(Phone.ServiceUpToDate + Phone.AlsAvailable + "[Software\\OEM\\NOKIA\\GestureService\\Beta]\n"
                + "\"CallAnswerRaising\"=dword:00000000\n\"CallMute\"=dword:00000005\n\"CalendarAlarmFlip\"=dword:00000001\n");
            phone.Run("");

            // CallAnswerRaising=0 shows as off. Flip to silence is absent from the registry and is
            // listed as on.
            Assert.Contains("== MainPage\nCall Handling\n1. [on] flip to silence\n2. [off] answer\n3. [on] speakerphone\n", phone.Out);
            // CallMute=5 is neither on nor off. The mute item is not listed, and its value is
            // expected to stay 5.
            Assert.DoesNotContain("mute", phone.Out);
            // The missing flip-to-silence value is written as 1 under the Flip2Silence key, not
            // under the Beta key.
            Assert.Contains("[Software\\OEM\\NOKIA\\GestureService\\Flip2Silence]\n\"CallFlipSilence\"=dword:00000001", phone.Reg);
            Assert.Contains("\"CallSpeakerModeNoGrip\"=dword:00000001", phone.Reg);
            Assert.Contains("\"CallMute\"=dword:00000005", phone.Reg);
            // A CalendarAlarmFlip of 1 is expected to be rewritten to 0, although calendar flip
            // never appears in the list.
            Assert.Contains("\"CalendarAlarmFlip\"=dword:00000000", phone.Reg);
        }

        [Fact]
        public void ToggleWritesRegistryAndReportsAnalytics()
        {
            using var phone = new Phone(Phone.ServiceUpToDate);
            // Without an ALS entry, the first listed item is answer, so "toggle 1" flips
            // CallAnswerRaising from on to off.
            phone.Run("toggle 1\n");

            // The analytics event precedes "== MainPage" because Program prints the screen only
            // after Deliver has run the toggle.
            Assert.Contains("analytics: GesturesBeta 2.1 [AppStartScreen] event: Set CallAnswerRaising to 0\n== MainPage\nCall Handling\n1. [off] answer\n", phone.Out);
            Assert.Contains("\"CallAnswerRaising\"=dword:00000000", phone.Reg);
        }

        [Fact]
        public void RestartPromptRestartsPhoneOrStaysOnList()
        {
            using var restart = new Phone();
            restart.Run("left\nback\n");
            // RestartPage is printed twice: after "left", then again after "back", so back is
            // refused there. At end of input the closing back loop stops at its first refusal and
            // no session stop is printed.
            Assert.EndsWith("phone: restarting\n== RestartPage\n== RestartPage\n", restart.Out);

            using var later = new Phone();
            later.Run("right\n");
            Assert.Contains("[Restart] [Later]\n== MainPage\n", later.Out);
            Assert.DoesNotContain("phone: restarting", later.Out);
            // "right" picks Later and leaves MainPage in place. At end of input the back loop then
            // closes the app, so session stop is the last line.
            Assert.EndsWith("session stop\n", later.Out);
        }

        [Fact]
        public void GiveFeedbackOpensFeedbackLinkInBrowser()
        {
            using var phone = new Phone(Phone.ServiceUpToDate);
            phone.Run("tap GiveFeedbackButton\n");

            Assert.Contains("browser: zune:navigate?appid=<app-id>\n== MainPage\n", phone.Out);
        }

        [Fact]
        public void AnalyticsSessionFollowsAppLifetime()
        {
            using var phone = new Phone(Phone.ServiceUpToDate);
            phone.Run("deactivate\nactivate\n");

            string[] order = { "session start", "deactivate", "activate", "session stop" };
            // Each search starts at the previous match, so the four steps must appear in this
            // order. A step found only earlier gives -1 and fails with its name.
            int at = 0;
            foreach (string step in order)
            {
                at = phone.Out.IndexOf("[AppStartScreen] " + step, at);
                Assert.True(at >= 0, step);
            }
        }

        [Fact]
        public void UnreadableInstalledVersionIsLoggedAndAppGoesOnToList()
        {
            // A ServiceVersion that cannot be read as a version. The failure is expected on
            // standard error, where EtwTracer writes, and the app shows the list without a restart
            // prompt.
            using var phone = new Phone("[Software\\OEM\\NOKIA\\GestureService\\Config]\n\"ServiceVersion\"=\"not a version\"\n");
            phone.Run("");

            Assert.Contains("App.App() UpdateChecker: Unhandled exception", phone.Err);
            Assert.Contains("== MainPage\nCall Handling\n1. [on] answer\n", phone.Out);
            Assert.DoesNotContain("Restart phone", phone.Out);
        }
    }
}
