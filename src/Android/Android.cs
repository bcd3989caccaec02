/*
 * Bridges the ad API to the native Android SDK through Unity's JNI helpers. Init fetches Unity's
 * current activity and the SDK's shared instance, registers Java proxy objects and starts the SDK
 * with the app id and key. The proxies are nested AndroidJavaProxy classes whose methods the SDK
 * calls by name. Each one reads values out of the Java objects it receives and calls the matching
 * delegate kept in a static field. The delegates come from SetDebugListener and SetEventListener
 * before Init, and from each PlaySplashAD call for splash ads, so they must be set before the SDK
 * fires the matching callback.
 */
using UnityEngine;
using System;

namespace Alvezo.Advertisements.Android
{
    internal sealed class Android : IPlatform, IActive
    {
        private class DebugLogCallBack : AndroidJavaProxy
        {
            public DebugLogCallBack() : base("com.alvezo.SDK.DebugLogCallBack")
            {
            }

            /// <summary>
            /// Forwards each SDK log message to the debug delegate; the level argument is dropped.
            /// </summary>
            void onLogMessage(string message, int level)
            {
                onDebugLogListener(message);
            }
        }

        private class SplashADEventListener : AndroidJavaProxy
        {

            public SplashADEventListener() : base("com.alvezo.SDK.SplashADEventListener")
            {
            }

            /// <summary>
            /// Answers the Java side's hashCode call on this proxy with the C# object's hash, so
            /// Java code hashing the proxy gets a value.
            /// </summary>
            int hashCode()
            {
                return GetHashCode();
            }

            void alvezoSplashADDidShow(AndroidJavaObject map)
            {
                // The event argument is a Java Map; get with the key ADID returns the ad id
                // string.
                onSplashADDidShowListener(map.Call<string>("get", "ADID"));
            }

            void alvezoSplashADAction(AndroidJavaObject map)
            {
                onSplashADActionListener();
            }

            /// <summary>
            /// Unlike the video fail callback, the splash one receives the error object itself
            /// rather than a map that holds it.
            /// </summary>
            void alvezoSplashADShowFail(AndroidJavaObject _ADPlayError)
            {
                ADPlayError error = new ADPlayError(_ADPlayError.Call<int>("getErrorCode"), _ADPlayError.Call<string>("getDesc"));
                onSplashADShowFailListener(error);
            }

            void alvezoSplashADClosed(AndroidJavaObject map)
            {
                // The three flags are stored in the map as boxed Booleans. Each is fetched as an
                // object and unboxed with booleanValue, so each key is expected to be present.
                onSplashADClosedListener(map.Call<string>("get", "ADID"), map.Call<AndroidJavaObject>("get", "playFinished").Call<bool>("booleanValue"), map.Call<AndroidJavaObject>("get", "isClick").Call<bool>("booleanValue"), map.Call<AndroidJavaObject>("get", "isSkip").Call<bool>("booleanValue"));
            }

            void alvezoSplashADSkip(AndroidJavaObject map)
            {
                onSplashADSkipListener(map.Call<string>("get", "ADID"));
            }
        }

        private class EventListener : AndroidJavaProxy
        {

            public EventListener() : base("com.alvezo.SDK.AlvezoVideoADListener")
            {
            }
            int hashCode()
            {
                return GetHashCode();
            }

            void alveZoHasPreloadAD(bool isPreloadFinished)
            {
                // The value is passed through unchanged, and Advertisement queues it for
                // onHasPreloadADEvents.
                onHasPreloadADListener(isPreloadFinished);
            }

            void alveZoVideoADWillShow(AndroidJavaObject map)
            {
                onVideoADWillShowListener(map.Call<string>("get", "ADID"));
            }

            void alveZoVideoADDidShow(AndroidJavaObject map)
            {
                onVideoADDidShowListener(map.Call<string>("get", "ADID"));
            }

            void alveZoVideoADClose(AndroidJavaObject map)
            {
                onVideoADCloseListener(map.Call<string>("get", "ADID"), map.Call<AndroidJavaObject>("get", "playFinished").Call<bool>("booleanValue"), map.Call<AndroidJavaObject>("get", "isClick").Call<bool>("booleanValue"));
            }

            void alveZoVideoADShowFail(AndroidJavaObject map)
            {
                // The video fail map holds the SDK's error object under the key error; its code
                // and description are copied into an ADPlayError.
                AndroidJavaObject errorObj = map.Call<AndroidJavaObject>("get", "error");
                ADPlayError error = new ADPlayError(errorObj.Call<int>("getErrorCode"), errorObj.Call<string>("getDesc"));
                onVideoADShowFailListener(error);
            }
            void alveZoVideoADAction()
            {
                onVideoADActionListener();
            }
        }

        /// <summary>
        /// Static so the proxy classes, which hold no reference to this instance, can reach them.
        /// Video and debug delegates are set once from Init, and splash delegates on each
        /// PlaySplashAD.
        /// </summary>
        private static Action<string> onSplashADDidShowListener = null;
        private static Action onSplashADActionListener;
        private static Action<ADPlayError> onSplashADShowFailListener;
        private static Action<string, bool, bool, bool> onSplashADClosedListener;
        private static Action<string> onSplashADSkipListener;
        private static Action<string> onDebugLogListener;
        private static Action<bool> onHasPreloadADListener;
        private static Action<string> onVideoADWillShowListener;
        private static Action<string> onVideoADDidShowListener;
        private static Action<string, bool, bool> onVideoADCloseListener;
        private static Action<ADPlayError> onVideoADShowFailListener;
        private static Action onVideoADActionListener;

        /// <summary>
        /// Cached by the first Init and used by every other method; both are null until then.
        /// </summary>
        private static AndroidJavaObject mSDK;
        private static AndroidJavaObject mUnityActivity;

        public void Init(string appId, string appKey)
        {
            // Unity <-> Android activity context.
            if (mSDK == null)
            {
                // Only the first Init looks up the activity and SDK instance; each Init still
                // registers new proxies and calls startWithAppID.
                AndroidJavaClass unity_player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                mUnityActivity = unity_player_class.GetStatic<AndroidJavaObject>("currentActivity");
                // 初始化SDK
                AndroidJavaClass sdk_class = new AndroidJavaClass("com.alvezo.SDK.Alvezo");
                mSDK = sdk_class.CallStatic<AndroidJavaObject>("sharedInstance");
            }
            mSDK.Call("setDebugCallBack", new DebugLogCallBack());
            mSDK.Call("addEventListeners", new EventListener());
            // The bool returned by startWithAppID is discarded here.
            mSDK.Call<bool>("startWithAppID", mUnityActivity, appId, appKey);
        }

        public void SetDebugListener(Action<string> _onDebugLogListener)
        {
            onDebugLogListener = _onDebugLogListener;
        }

        public void SetEventListener(Action<bool> _onHasPreloadADListener, Action<string> _onVideoADWillShowListener, Action<string> _onVideoADDidShowListener, Action<string, bool, bool> _onVideoADCloseListener, Action<ADPlayError> _onVideoADShowFailListener, Action _onVideoADActionListener)
        {
            onHasPreloadADListener = _onHasPreloadADListener;
            onVideoADWillShowListener = _onVideoADWillShowListener;
            onVideoADDidShowListener = _onVideoADDidShowListener;
            onVideoADCloseListener = _onVideoADCloseListener;
            onVideoADShowFailListener = _onVideoADShowFailListener;
            onVideoADActionListener = _onVideoADActionListener;
        }

        public void PlaySplashAD(Action<string> _onSplashADDidShowListener, Action _onSplashADActionListener, Action<ADPlayError> _onSplashADShowFailListener, Action<string, bool, bool, bool> _onSplashADClosedListener, Action<string> _onSplashADSkipListener)
        {
            onSplashADDidShowListener = _onSplashADDidShowListener;
            onSplashADActionListener = _onSplashADActionListener;
            onSplashADShowFailListener = _onSplashADShowFailListener;
            onSplashADClosedListener = _onSplashADClosedListener;
            onSplashADSkipListener = _onSplashADSkipListener;

            // runOnUiThread queues the SDK call for the Android UI thread, so this method can
            // return before the splash is requested.
            mUnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(this.PlaySplashADRunnable));
        }

        private void PlaySplashADRunnable()
        {
            // A new SplashADEventListener is made per request, and it reads the static splash
            // delegates at the time the SDK calls it.
            mSDK.Call("playSplashAD", mUnityActivity, new SplashADEventListener());
        }

        public void OnPause()
        {
            // Before Init has created mSDK, the pause is reported through the debug delegate and
            // not forwarded.
            if (mSDK == null)
            {
                onDebugLogListener.Invoke("SDK is uninitialized.");
                return;
            }
            mSDK.Call("onPause");
        }

        public void OnResume()
        {
            if (mSDK == null)
            {
                onDebugLogListener.Invoke("SDK is uninitialized.");
                return;
            }
            mSDK.Call("onResume");
        }

        public bool GetAdIsPlayable()
        {
            // Returns the SDK's own answer; unlike PlayAD, this does not consult hasPreloadAD.
            return mSDK.Call<bool>("isAdPlayable");
        }

        public void PlayAD()
        {
            // Plays only when the SDK reports a preloaded ad. Otherwise error 101 goes to the
            // video fail delegate synchronously, and Advertisement then queues it for the next
            // Update.
            if (mSDK.Call<bool>("hasPreloadAD"))
            {
                mSDK.Call<bool>("playAD", mUnityActivity);
            }
            else
            {
                ADPlayError error = new ADPlayError(101, "ad resource file can't access");
                onVideoADShowFailListener(error);
            }
        }

        public void PlayUnFullScreenAD()
        {
            // Defaults place the ad at top 0, left 0 with scale 1.
            PlayUnFullScreenAD(0f, 0f, 1f);
        }

        public void PlayUnFullScreenAD(float top, float left, float videoScale)
        {
            if (mSDK.Call<bool>("hasPreloadAD"))
            {
                // The floats go to the SDK unchanged, and the bool result of playUnFullScreenAD is
                // discarded.
                mSDK.Call<bool>("playUnFullScreenAD", mUnityActivity, top, left, videoScale);
            }
            else
            {
                ADPlayError error = new ADPlayError(101, "ad resource file can't access");
                onVideoADShowFailListener(error);
            }
        }

        //设置广告陀横竖屏是否随APP竖横屏变化
        public void SetEnableFollowAppOrientation(bool isEnable)
        {
            mSDK.Call("setEnableFollowAppOrientation", isEnable);
        }
    }
}
