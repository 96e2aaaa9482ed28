/*
 * Checks single rules the job facts do not reach, through the same Phone runs plus one direct
 * converter call. Without an ALS entry, the flip-to-silence and mute items are dropped. The update
 * check installs only over an older ServiceVersion. Only empty text is collapsed.
 */
using System;
using System.Windows;
using LumiaGestureSettingsBeta;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules and branches the jobs rest on, where a job's test does not take that path.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void WithoutAlsSensorFlipToSilenceAndMuteAreLeftOut()
        {
            using var phone = new Phone(Phone.ServiceUpToDate);
            phone.Run("");

            // "analytics:" directly after the second item shows the list ends with speakerphone.
            Assert.Contains("== MainPage\nCall Handling\n1. [on] answer\n2. [on] speakerphone\nanalytics:", phone.Out);
            // Without ALS, not even a default CallFlipSilence value is written.
            Assert.DoesNotContain("CallFlipSilence", phone.Reg);
        }

        [Fact]
        public void UpdateCheckReplacesOnlyAnOlderServiceAndAsksForRestart()
        {
            using var older = new Phone("[Software\\OEM\\NOKIA\\GestureService\\Config]\n\"ServiceVersion\"=\"1.9.0.0\"\n");
            older.Run("");
            Assert.Contains("\"ServiceVersion\"=\"2.1.0.0\"", older.Reg);
            Assert.Contains("-- Restart phone", older.Out);

            using var upToDate = new Phone(Phone.ServiceUpToDate + "[Software\\OEM\\NOKIA\\GestureService\\Beta]\n\"AboutToastSent\"=dword:00000000\n");
            upToDate.Run("");
            // With an equal version, no Service.enc is copied into GestureService/.
            Assert.False(upToDate.Installed("Service.enc"));
            Assert.DoesNotContain("Restart phone", upToDate.Out);
            // No update: the about-toast is marked sent where it exists, the feedback toast is not touched
            Assert.Contains("\"AboutToastSent\"=dword:00000001", upToDate.Reg);
            Assert.DoesNotContain("FeedbackToastSent", upToDate.Reg);
        }

        [Fact]
        public void ConverterCollapsesEmptyTextOnly()
        {
            var converter = new StringLengthVisiblityConverter();

            // Parameter and culture are passed as null; only the value decides the result.
            Assert.Equal(Visibility.Collapsed, converter.Convert("", typeof(Visibility), null, null));
            Assert.Equal(Visibility.Visible, converter.Convert("Call Handling", typeof(Visibility), null, null));
        }
    }
}
