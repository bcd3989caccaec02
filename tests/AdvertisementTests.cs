using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Reflection;
using Alvezo.Advertisements;
using SDK = com.alvezo.SDK.Alvezo;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Advertisement and the SDK are static, so every test lives in this one class and sets the
    /// state it needs.
    /// </summary>
    public class AdvertisementTests
    {
        private static readonly string assetFile = Path.Combine(AppContext.BaseDirectory, "Resources", "CentrixSetting.asset");
        private readonly List<string> log = new List<string>();
        private readonly List<string> events = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test. Clearing each list first drops the handlers
        /// of the previous instance, which would still write into that instance's lists. fill is
        /// reset because a test may leave it false.
        /// </summary>
        public AdvertisementTests()
        {
            Application.platform = RuntimePlatform.Android;
            Advertisement.onDebugLogEvents.Clear();
            Advertisement.onDebugLogEvents.Add(message => log.Add(message));
            Advertisement.onHasPreloadADEvents.Clear();
            Advertisement.onHasPreloadADEvents.Add(has => events.Add("preload " + has));
            Advertisement.onVideoADWillShowEvents.Clear();
            Advertisement.onVideoADWillShowEvents.Add(adID => events.Add("videoWillShow " + adID));
            Advertisement.onVideoADDidShowEvents.Clear();
            Advertisement.onVideoADDidShowEvents.Add(adID => events.Add("videoDidShow " + adID));
            Advertisement.onVideoADActionEvents.Clear();
            Advertisement.onVideoADActionEvents.Add(() => events.Add("videoAction"));
            Advertisement.onVideoADCloseEvents.Clear();
            Advertisement.onVideoADCloseEvents.Add((adID, finished, click) => events.Add($"videoClose {adID} {finished} {click}"));
            Advertisement.onVideoADShowFailEvents.Clear();
            Advertisement.onVideoADShowFailEvents.Add(error => events.Add("videoFail " + error.toString()));
            Advertisement.onSplashADDidShowEvents.Clear();
            Advertisement.onSplashADDidShowEvents.Add(adID => events.Add("splashDidShow " + adID));
            Advertisement.onSplashADActionEvents.Clear();
            Advertisement.onSplashADActionEvents.Add(() => events.Add("splashAction"));
            Advertisement.onSplashADSkipEvents.Clear();
            Advertisement.onSplashADSkipEvents.Add(adID => events.Add("splashSkip " + adID));
            Advertisement.onSplashADClosedEvents.Clear();
            Advertisement.onSplashADClosedEvents.Add((adID, finished, click, skip) => events.Add($"splashClosed {adID} {finished} {click} {skip}"));
            Advertisement.onSplashADShowFailEvents.Clear();
            Advertisement.onSplashADShowFailEvents.Add(error => events.Add("splashFail " + error.toString()));
            SDK.fill = true;
        }

        /// <summary>
        /// Starts the SDK afresh, the ad network filling or not. Each start adds the SDK another
        /// event listener, so the tests read events.Distinct().
        /// </summary>
        private void Start(bool fill)
        {
            SDK.fill = fill;
            // Without this reset, Init would be skipped, since earlier tests already initialized.
            Advertisement.IsInitial = false;
            Advertisement.Init();
            // Start-up events get two frames to arrive, and then both lists are cleared.
            Frames(2);
            log.Clear();
            events.Clear();
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Player.Frame();
        }

        private string ShownADID()
        {
            return events[0].Split(' ')[1];
        }

        [Fact]
        public void InitStartsTheSdkWhosePreloadReachesTheGameAfterAFrame()
        {
            Advertisement.IsInitial = false;
            Advertisement.Init();
            Assert.True(Advertisement.IsInitial);
            // The test expects nothing to reach the game until a frame runs.
            Assert.Empty(events);
            Player.Frame();
            Assert.Equal(new[] { "preload True" }, events.Distinct());
        }

        [Fact]
        public void PlayADShowsTheVideoAFrameLaterAndReportsTapAndClose()
        {
            Start(true);
            Advertisement.PlayAD();
            Player.Frame();
            // One frame after PlayAD, nothing is expected yet. The video's events are expected
            // after the second frame.
            Assert.Empty(events);
            Player.Frame();
            SDK.sharedInstance().tap();
            SDK.sharedInstance().finish();
            Player.Frame();
            string adID = ShownADID();
            Assert.Equal(new[] { "videoWillShow " + adID, "videoDidShow " + adID, "videoAction", $"videoClose {adID} True True", "preload True" }, events.Distinct());
        }

        [Fact]
        public void PlayADWithoutPreloadedADFails()
        {
            Start(false);
            Advertisement.PlayAD();
            Frames(2);
            Assert.Equal(new[] { "videoFail [101]ad resource file can't access" }, events);
        }

        [Fact]
        public void UnFullScreenADShowsInTheDefaultOrTheGivenWindow()
        {
            Start(true);
            Advertisement.PlayUnFullScreenAD();
            Frames(2);
            Assert.Contains($"ad {ShownADID()} shows in a window at top 0, left 0, scale 1", log);
            SDK.sharedInstance().tap();
            // The tap before the skip makes isClick True. The skip makes playFinished False.
            SDK.sharedInstance().skip();
            Frames(1);
            Assert.Contains($"videoClose {ShownADID()} False True", events);

            events.Clear();
            Advertisement.PlayUnFullScreenAD(10, 20, 0.5f);
            Frames(2);
            Assert.Contains($"ad {ShownADID()} shows in a window at top 10, left 20, scale 0.5", log);
            // Closes the second ad, because a still-showing ad on the shared SDK would keep
            // isAdPlayable false for later tests.
            SDK.sharedInstance().finish();
            Frames(1);
        }

        [Fact]
        public void SplashShowsAndASkipReportsSkipAndClose()
        {
            Start(true);
            Advertisement.PlaySplashAD();
            SDK.sharedInstance().tap();
            SDK.sharedInstance().skip();
            Player.Frame();
            string adID = ShownADID();
            Assert.Equal(new[] { "splashDidShow " + adID, "splashAction", "splashSkip " + adID, $"splashClosed {adID} False True True" }, events);
        }

        [Fact]
        public void SplashWithoutFillFails()
        {
            Start(true);
            // The preload from Start remains, but playSplashAD checks fill itself, so this splash
            // fails with 101.
            SDK.fill = false;
            Advertisement.PlaySplashAD();
            Player.Frame();
            Assert.Equal(new[] { "splashFail [101]ad resource file can't access" }, events);
        }

        [Fact]
        public void ADIsPlayableWhenPreloadedAndNothingShows()
        {
            Start(true);
            Assert.True(Advertisement.GetAdIsPlayable());
            Advertisement.PlayAD();
            Frames(2);
            Assert.False(Advertisement.GetAdIsPlayable());
            SDK.sharedInstance().finish();
            // finish closes the video and preloads again with fill true, so the test expects true
            // at once, without a frame.
            Assert.True(Advertisement.GetAdIsPlayable());
        }

        [Fact]
        public void FollowAppOrientationReachesTheSdk()
        {
            Start(true);
            Advertisement.SetEnableFollowAppOrientation(true);
            Player.Frame();
            Assert.Equal(new[] { "follow app orientation: True" }, log);
        }

        [Fact]
        public void PauseAndResumeReachTheSdk()
        {
            Start(true);
            Player.Pause(true);
            Player.Pause(false);
            Player.Frame();
            Assert.Equal(new[] { "onPause", "onResume" }, log.Distinct());
        }

        [Fact]
        public void SdkLogLinesReachTheDebugLog()
        {
            Advertisement.IsInitial = false;
            Advertisement.Init();
            Player.Frame();
            // The appIdAndroid value held in the asset file, as startWithAppID logs it.
            Assert.Contains("started with app id sample-android-app-id", log);
        }

        [Fact]
        public void NullHandlerIsSkippedAndLoggedAndTheOthersStillRun()
        {
            // Inserted first, so the real handler comes after it. The next test's constructor
            // clears the list, including this null.
            Advertisement.onHasPreloadADEvents.Insert(0, null);
            Advertisement.IsInitial = false;
            Advertisement.Init();
            Player.Frame();
            Assert.Contains("onHasPreloadADEvent has null", log);
            Assert.Contains("preload True", events);
        }

        [Fact]
        public void FailedInitLogsItsCheckAndPlayReportsNotInitial()
        {
            // Kept so the finally block can restore the file even if an assertion fails, because
            // other tests load it.
            string asset = File.ReadAllText(assetFile);
            try
            {
                File.Delete(assetFile);
                FailInit("CentrixSetting.asset can't find;");
                // The pattern takes the rest of the line, so the id loads as empty.
                File.WriteAllText(assetFile, Regex.Replace(asset, "appIdAndroid:.*", "appIdAndroid:"));
                FailInit("appId is null");
                // Rewritten from the saved text, so the id is whole again. Resources.Load trims
                // trailing spaces, so this key loads as empty.
                File.WriteAllText(assetFile, Regex.Replace(asset, "appKeyAndroid:.*", "appKeyAndroid: "));
                FailInit("appKey is null");
                // A player runs on one platform only: drop the Android backend an earlier test made.
                typeof(Advertisement).GetField("platform", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                // Not restored in finally. The constructor sets Android again for each test.
                Application.platform = RuntimePlatform.IPhonePlayer;
                FailInit("platform is not supported");
            }
            finally
            {
                File.WriteAllText(assetFile, asset);
            }
        }

        /// <summary>
        /// Expects exactly one log line, the failed check, and then a play that fails with 901
        /// because nothing is initialized.
        /// </summary>
        private void FailInit(string check)
        {
            Advertisement.IsInitial = false;
            log.Clear();
            events.Clear();
            Advertisement.Init();
            Player.Frame();
            Assert.Equal(new[] { check }, log);
            Assert.False(Advertisement.IsInitial);

            Advertisement.PlayAD();
            Player.Frame();
            Assert.Equal(new[] { "videoFail [901]Not Initial." }, events);
        }
    }
}
