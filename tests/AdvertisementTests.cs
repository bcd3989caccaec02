using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Alvezo.Advertisements;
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

        public AdvertisementTests()
        {
            Application.platform = RuntimePlatform.Android;
            Advertisement.onDebugLogEvents.Clear();
            Advertisement.onDebugLogEvents.Add(message => log.Add(message));
            Advertisement.onVideoADShowFailEvents.Clear();
            Advertisement.onVideoADShowFailEvents.Add(error => events.Add("videoFail " + error.toString()));
        }

        [Fact]
        public void FailedInitLogsItsCheckAndPlayReportsNotInitial()
        {
            string asset = File.ReadAllText(assetFile);
            try
            {
                File.Delete(assetFile);
                FailInit("CentrixSetting.asset can't find;");
                File.WriteAllText(assetFile, Regex.Replace(asset, "appIdAndroid:.*", "appIdAndroid:"));
                FailInit("appId is null");
                File.WriteAllText(assetFile, Regex.Replace(asset, "appKeyAndroid:.*", "appKeyAndroid: "));
                FailInit("appKey is null");
            }
            finally
            {
                File.WriteAllText(assetFile, asset);
            }
        }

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
