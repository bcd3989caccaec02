/*
 * Exposes a static ad API to the game. Init loads the CentrixSetting asset, picks a platform
 * implementation and hands it this class's private listener delegates, and the Play methods
 * forward requests to that platform. Each callback from the platform lands in one of the private
 * On... handlers. These handlers do not run the game's handlers at once; they Post a job to the
 * hidden MonoExecutor, whose Update walks the matching public event list and invokes each non-null
 * entry. Init must succeed before the other calls, since they use the platform object and the
 * executor it sets up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alvezo.Advertisements
{
    public class Advertisement
    {
        /// <summary>
        /// Advertisement初始化成功与否
        /// </summary>
        public static bool IsInitial { get; set; }
        /// <summary>
        /// 是否只预加载
        /// </summary>
        public static bool IsOnlyPreload { get; set; }
        /// <summary>
        /// Set by Init, and only on the Android branch. OnPause and OnResume tolerate null through
        /// their is test, but the other forwarding methods need Init to have set it.
        /// </summary>
        private static IPlatform platform = null;

        /// <summary>
        /// The game adds its handlers to these public lists. Each list is read by index inside a
        /// job that MonoExecutor runs in Update, so handlers run on Unity's main thread; a null
        /// entry is logged and skipped. Splash lists only receive events after PlaySplashAD has
        /// passed the splash listeners to the platform.
        /// </summary>
        public static List<Action<string>> onSplashADDidShowEvents = new List<Action<string>>();
        public static List<Action<ADPlayError>> onSplashADShowFailEvents = new List<Action<ADPlayError>>();
        public static List<Action> onSplashADActionEvents = new List<Action>();
        public static List<Action<string, bool, bool, bool>> onSplashADClosedEvents = new List<Action<string, bool, bool, bool>>();
        public static List<Action<string>> onSplashADSkipEvents = new List<Action<string>>();

        /// <summary>
        /// The video-ad lists receive events through the listeners given to the platform in Init.
        /// onDebugLogEvents receives both Init's own failure messages and the platform's debug
        /// messages.
        /// </summary>
        public static List<Action<string>> onDebugLogEvents = new List<Action<string>>();
        public static List<Action<bool>> onHasPreloadADEvents = new List<Action<bool>>();
        public static List<Action<string>> onVideoADWillShowEvents = new List<Action<string>>();
        public static List<Action<string>> onVideoADDidShowEvents = new List<Action<string>>();
        public static List<Action<string, bool, bool>> onVideoADCloseEvents = new List<Action<string, bool, bool>>();
        public static List<Action<ADPlayError>> onVideoADShowFailEvents = new List<Action<ADPlayError>>();
        public static List<Action> onVideoADActionEvents = new List<Action>();

        /// <summary>
        /// These delegates, not the public lists, are what the platform stores and calls, so later
        /// additions to a list take effect without registering anything with the platform again.
        /// </summary>
        private static Action<string> onSplashADDidShowListener = new Action<string>(OnSplashADDidShow);
        private static Action onSplashADActionListener = new Action(OnSplashADAction);
        private static Action<ADPlayError> onSplashADShowFailListener = new Action<ADPlayError>(OnSplashADShowFail);
        private static Action<string, bool, bool, bool> onSplashADClosedListener = new Action<string, bool, bool, bool>(OnSplashADClosed);
        private static Action<string> onSplashADSkipListener = new Action<string>(OnSplashADSkip);

        /// <summary>
        /// Init and the Play methods also call these directly to report their own failures through
        /// the same queued path.
        /// </summary>
        private static Action<string> onDebugLogListener = new Action<string>(OnDebugLog);
        private static Action<bool> onHasPreloadADListener = new Action<bool>(OnHasPreloadAD);
        private static Action<string> onVideoADWillShowListener = new Action<string>(OnVideoADWillShow);
        private static Action<string> onVideoADDidShowListener = new Action<string>(OnVideoADDidShow);
        private static Action<string, bool, bool> onVideoADCloseListener = new Action<string, bool, bool>(OnVideoADClose);
        private static Action<ADPlayError> onVideoADShowFailListener = new Action<ADPlayError>(OnVideoADShowFail);
        private static Action onVideoADActionListener = new Action(OnVideoADAction);

        /// <summary>
        /// Created by the first Init call and hidden from the hierarchy and Inspector by its hide
        /// flags. Every On... handler Posts to it, so it must exist before any of them is called.
        /// </summary>
        private static MonoExecutor callbackExecutor;

        /// <summary>
        /// Advertisement sdk inital.
        /// </summary>
        public static void Init()
        {
            // IsInitial is set just before the platform call below, so any later Init returns here
            // at once.
            if (IsInitial)
                return;

            // The hidden executor object is created on the first call that gets past the IsInitial
            // check and kept for the calls after it, including after a failed one.
            if (callbackExecutor == null)
            {
                // This runs before the config checks because the failure messages below go through
                // onDebugLogListener, whose OnDebugLog handler Posts to callbackExecutor.
                GameObject executorObject = new GameObject("AlvezoSDKCallbackExecutorObject");
                executorObject.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;

                callbackExecutor = executorObject.AddComponent<MonoExecutor>();
                // The executor's OnApplicationPause calls OnPause or OnResume here, and these
                // reach the platform only if it implements IActive.
                callbackExecutor.SetOnPauseAction(OnPause);
                callbackExecutor.SetOnResumeAction(OnResume);
            }
            string _appID, _appKey;

            // Loads the ConfigData asset named CentrixSetting from a Resources folder. If none is
            // found, Init logs and stops with IsInitial still false, so a later call tries again.
            ConfigData configData = (ConfigData)Resources.Load("CentrixSetting", typeof(ConfigData));
            if (configData == null)
            {
                onDebugLogListener("CentrixSetting.asset can't find;");
                return;
            }

            // On iOS and in the editor no platform object is created here, so Init stops below
            // without one.
            RuntimePlatform platform = Application.platform;
            if (platform == RuntimePlatform.IPhonePlayer)
            {
                // iOS
                _appID = configData.appIdIOS;
                _appKey = configData.appKeyIOS;

                // An id or key that is null or empty stops Init with IsInitial still false.
                if (_appID == null || _appID == string.Empty)
                {
                    onDebugLogListener("appId is null");
                    return;
                }
                if (_appKey == null || _appKey == string.Empty)
                {
                    onDebugLogListener("appKey is null");
                    return;
                }
            }
            else if (platform == RuntimePlatform.Android)
            {
                // Android
                Advertisement.platform = new Android.Android();
                // The Android platform object is assigned before the id and key checks, so a
                // failed check still leaves it in place, and a repeated Init builds a new one.
                _appID = configData.appIdAndroid;
                _appKey = configData.appKeyAndroid;

                if (_appID == null || _appID == string.Empty)
                {
                    onDebugLogListener("appId is null");
                    return;
                }
                if (_appKey == null || _appKey == string.Empty)
                {
                    onDebugLogListener("appKey is null");
                    return;
                }
            }
            else
            {
                // Editor
                _appID = string.Empty;
                _appKey = string.Empty;
            }
            // The local RuntimePlatform named platform hides the static field, which is why this
            // method writes the field as Advertisement.platform.
            if (Advertisement.platform == null)
            {
                onDebugLogListener("platform is not supported");
                return;
            }
            // The flag is set before the platform call, so Init is not run again even if the
            // platform's own start fails.
            Advertisement.IsInitial = true;
            // Listeners are handed over before platform.Init because the Android Init registers
            // proxies that forward SDK logs and events straight to these delegates.
            Advertisement.platform.SetDebugListener(onDebugLogListener);
            Advertisement.platform.SetEventListener(onHasPreloadADListener, onVideoADWillShowListener, onVideoADDidShowListener, onVideoADCloseListener, onVideoADShowFailListener, onVideoADActionListener);
            Advertisement.platform.Init(_appID, _appKey);
        }

        static void OnPause()
        {
            if (Advertisement.platform is IActive)
            {
                ((IActive)Advertisement.platform).OnPause();
            }
        }

        static void OnResume()
        {
            if (Advertisement.platform is IActive)
            {
                ((IActive)Advertisement.platform).OnResume();
            }
        }

        /// <summary>
        /// Like SetEnableFollowAppOrientation and PlaySplashAD, this calls the platform directly
        /// and synchronously, with no IsInitial check and no frame delay.
        /// </summary>
        public static bool GetAdIsPlayable()
        {
            return platform.GetAdIsPlayable();
        }

        public static void SetEnableFollowAppOrientation(bool isEnable)
        {
            platform.SetEnableFollowAppOrientation(isEnable);
        }

        public static void PlaySplashAD()
        {
            // The splash listeners travel with each request; the Android platform stores them in
            // static fields, replacing those of any earlier splash request.
            platform.PlaySplashAD(onSplashADDidShowListener, onSplashADActionListener, onSplashADShowFailListener, onSplashADClosedListener, onSplashADSkipListener);
        }

        public static void PlayAD()
        {
            // Before a successful Init, the failure is reported as code 901 through the video fail
            // handler. It reaches onVideoADShowFailEvents on the executor's next Update, not
            // during this call.
            if (!Advertisement.IsInitial)
            {
                ADPlayError error = new ADPlayError(901, "Not Initial.");
                onVideoADShowFailListener(error);
                return;
            }
            // The platform call is deferred to a coroutine that resumes on the next frame. PlayAD
            // therefore returns before the platform is asked to play, and any immediate failure
            // from the platform arrives after this call returns.
            callbackExecutor.DelayOneFramePost(delegate ()
            {
                platform.PlayAD();
            });
        }

        public static void PlayUnFullScreenAD()
        {
            if (!Advertisement.IsInitial)
            {
                ADPlayError error = new ADPlayError(901, "Not Initial.");
                onVideoADShowFailListener(error);
                return;
            }
            // Same one-frame deferral as PlayAD; on Android the platform then places the ad at top
            // 0, left 0 with scale 1.
            callbackExecutor.DelayOneFramePost(delegate ()
            {
                platform.PlayUnFullScreenAD();
            });
        }

        public static void PlayUnFullScreenAD(float top, float left, float scale)
        {
            if (!Advertisement.IsInitial)
            {
                ADPlayError error = new ADPlayError(901, "Not Initial.");
                onVideoADShowFailListener(error);
                return;
            }
            callbackExecutor.DelayOneFramePost(delegate ()
            {
                // top, left and scale are captured by the closure and passed unchanged to the
                // platform one frame later.
                platform.PlayUnFullScreenAD(top, left, scale);
            });
        }

        #region AlvezoEventHandle
        private static void OnDebugLog(string reason)
        {
            // A null entry goes to Debug.LogWarning rather than onDebugLogListener. Calling that
            // listener would queue another OnDebugLog job, which Update's drain loop runs in the
            // same pass; that job would meet the same null and queue again without end.
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onDebugLogEvents.Count; i++)
                {
                    if (onDebugLogEvents[i] == null)
                    {
                        Debug.LogWarning("onDebugLogEvent has null");
                    }
                    else
                    {
                        onDebugLogEvents[i].Invoke(reason);
                    }
                }
            });
        }
        private static void OnHasPreloadAD(bool isHasPreloadAD)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                // Count is re-read on each step, so a handler that adds to this list during the
                // loop is also invoked in the same pass.
                for (int i = 0; i < onHasPreloadADEvents.Count; i++)
                {
                    if (onHasPreloadADEvents[i] == null)
                    {
                        // This message is Posted as a new job, which the same Update drain runs
                        // after the current one.
                        onDebugLogListener("onHasPreloadADEvent has null");
                    }
                    else
                    {
                        onHasPreloadADEvents[i].Invoke(isHasPreloadAD);
                    }
                }
            });
        }

        private static void OnVideoADWillShow(string adID)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onVideoADWillShowEvents.Count; i++)
                {
                    if (onVideoADWillShowEvents[i] == null)
                    {
                        onDebugLogListener("onVideoADWillShowEvent has null");
                    }
                    else
                    {
                        onVideoADWillShowEvents[i].Invoke(adID);
                    }
                }
            });
        }

        private static void OnVideoADDidShow(string adID)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onVideoADDidShowEvents.Count; i++)
                {
                    if (onVideoADDidShowEvents[i] == null)
                    {
                        onDebugLogListener("onVideoADDidShowEvent has null");
                    }
                    else
                    {
                        onVideoADDidShowEvents[i].Invoke(adID);
                    }
                }
            });
        }

        private static void OnVideoADClose(string adID, bool isPlayFinished, bool isClick)
        {
            // On Android, isPlayFinished and isClick are unboxed from the playFinished and isClick
            // entries of the SDK's close map.
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onVideoADCloseEvents.Count; i++)
                {
                    if (onVideoADCloseEvents[i] == null)
                    {
                        onDebugLogListener("onVideoADCloseEvent has null");
                    }
                    else
                    {
                        onVideoADCloseEvents[i].Invoke(adID, isPlayFinished, isClick);
                    }
                }
            });
        }

        /// <summary>
        /// Receives both failures the platform reports and the 901 failure the Play methods raise
        /// before Init.
        /// </summary>
        private static void OnVideoADShowFail(ADPlayError adPlayError)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onVideoADShowFailEvents.Count; i++)
                {
                    if (onVideoADShowFailEvents[i] == null)
                    {
                        onDebugLogListener("onVideoADShowFailEvent has null");
                    }
                    else
                    {
                        onVideoADShowFailEvents[i].Invoke(adPlayError);
                    }
                }
            });
        }

        private static void OnVideoADAction()
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onVideoADActionEvents.Count; i++)
                {
                    if (onVideoADActionEvents[i] == null)
                    {
                        onDebugLogListener("onVideoADActionEvent has null");
                    }
                    else
                    {
                        onVideoADActionEvents[i].Invoke();
                    }
                }
            });
        }

        private static void OnSplashADDidShow(string adID)
        {
            // The splash handlers follow the same queued pattern but are wired to the platform
            // only by PlaySplashAD, not by Init.
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onSplashADDidShowEvents.Count; i++)
                {
                    if (onSplashADDidShowEvents[i] == null)
                    {
                        onDebugLogListener("onSplashADDidShowEvent has null");
                    }
                    else
                    {
                        onSplashADDidShowEvents[i].Invoke(adID);
                    }
                }
            });
        }
        private static void OnSplashADAction()
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onSplashADActionEvents.Count; i++)
                {
                    if (onSplashADActionEvents[i] == null)
                    {
                        onDebugLogListener("onSplashADActionEvent has null");
                    }
                    else
                    {
                        onSplashADActionEvents[i].Invoke();
                    }
                }
            });
        }

        private static void OnSplashADShowFail(ADPlayError adPlayError)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onSplashADShowFailEvents.Count; i++)
                {
                    if (onSplashADShowFailEvents[i] == null)
                    {
                        onDebugLogListener("onSplashADShowFailEvent has null");
                    }
                    else
                    {
                        onSplashADShowFailEvents[i].Invoke(adPlayError);
                    }
                }
            });
        }


        /// <summary>
        /// isSkip is the extra flag a splash close carries beyond a video close; OnSplashADSkip is
        /// a separate event delivered by the same platform listener.
        /// </summary>
        private static void OnSplashADClosed(string adID, bool isPlayFinished, bool isClick, bool isSkip)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onSplashADClosedEvents.Count; i++)
                {
                    if (onSplashADClosedEvents[i] == null)
                    {
                        onDebugLogListener("onSplashADClosedEvent has null");
                    }
                    else
                    {
                        onSplashADClosedEvents[i].Invoke(adID, isPlayFinished, isClick, isSkip);
                    }
                }
            });
        }

        private static void OnSplashADSkip(string adID)
        {
            callbackExecutor.Post((MonoExecutor executor) =>
            {
                for (int i = 0; i < onSplashADSkipEvents.Count; i++)
                {
                    if (onSplashADSkipEvents[i] == null)
                    {
                        onDebugLogListener("onSplashADSkipEvent has null");
                    }
                    else
                    {
                        onSplashADSkipEvents[i].Invoke(adID);
                    }
                }
            });
        }

        #endregion
    }
}
