/*
 * Defines what Advertisement needs from a native ad backend: start-up with app credentials,
 * listener registration, ad playback and an orientation setting. Advertisement calls
 * SetDebugListener and SetEventListener before Init, while splash listeners travel with each
 * PlaySplashAD call.
 */
using System;
namespace Alvezo.Advertisements
{
    internal interface IPlatform
    {
        void Init(string appId, string appKey);

        void SetDebugListener(Action<string> _onDebugLogListener);

        void SetEventListener(Action<bool> _onHasPreloadADListener, Action<string> _onVideoADWillShowListener, Action<string> _onVideoADDidShowListener, Action<string, bool, bool> _onVideoADCloseListener, Action<ADPlayError> _onVideoADShowFailListener, Action _onVideoADActionListener);

        bool GetAdIsPlayable();

        void PlayAD();

        void PlayUnFullScreenAD();

        /// <summary>
        /// top, left and videoScale are passed through unchanged; the Android no-argument overload
        /// uses 0, 0 and 1.
        /// </summary>
        void PlayUnFullScreenAD(float top, float left, float videoScale);

        void SetEnableFollowAppOrientation(bool isEnable);

        /// <summary>
        /// 开屏广告
        /// </summary>
        /// <param name="alvezoSplashADDidShow"></param>
        /// <param name="alvezoSplashADAction"></param>
        /// <param name="alvezoSplashADShowFail"></param>
        /// <param name="alvezoSplashADClosed"></param>
        /// <param name="alvezoSplashADSkip"></param>
        void PlaySplashAD(Action<string> alvezoSplashADDidShow, Action alvezoSplashADAction, Action<ADPlayError> alvezoSplashADShowFail, Action<string, bool, bool, bool> alvezoSplashADClosed, Action<string> alvezoSplashADSkip);
    }
}
