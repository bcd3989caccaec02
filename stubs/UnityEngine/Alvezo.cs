// Stand-in for the ad SDK's Java side: the ad service can't be had here, so this plain stand-in
// answers what src/Android/ calls through the Java bridge, and plays the viewer's part (tap, skip,
// finish) for the host. Every id, flag and log line comes from what it was called with.
using System.Collections.Generic;
using android.app;
using UnityEngine;

namespace com.alvezo.SDK
{
    public class Alvezo
    {
        /// <summary>
        /// Whether the ad network fills; a test or the host may set it false.
        /// </summary>
        public static bool fill = true;

        private const int INFO = 4;
        private static readonly Alvezo instance = new Alvezo();
        private readonly List<AndroidJavaProxy> eventListeners = new List<AndroidJavaProxy>();
        private AndroidJavaProxy debugCallBack;
        private bool started;
        private bool preloaded;
        private int lastADID;

        /// <summary>
        /// The ad on screen: its ADID (null when none), its splash listener (null for a video) and
        /// whether the viewer tapped it.
        /// </summary>
        private string showingADID;
        private AndroidJavaProxy splashListener;
        private bool isClick;

        public static Alvezo sharedInstance()
        {
            return instance;
        }

        public void setDebugCallBack(AndroidJavaProxy callBack)
        {
            debugCallBack = callBack;
        }

        public void addEventListeners(AndroidJavaProxy listener)
        {
            eventListeners.Add(listener);
        }

        public bool startWithAppID(Activity activity, string appId, string appKey)
        {
            started = true;
            Log("started with app id " + appId);
            Preload();
            return true;
        }

        public bool hasPreloadAD()
        {
            return preloaded;
        }

        public bool isAdPlayable()
        {
            return preloaded && showingADID == null;
        }

        public bool playAD(Activity activity)
        {
            return ShowVideo("in full screen");
        }

        public bool playUnFullScreenAD(Activity activity, float top, float left, float scale)
        {
            return ShowVideo("in a window at top " + top + ", left " + left + ", scale " + scale);
        }

        public void playSplashAD(Activity activity, AndroidJavaProxy listener)
        {
            if (!started || !fill)
            {
                ADPlayError error = started ? new ADPlayError(101, "ad resource file can't access") : new ADPlayError(901, "Not Initial.");
                listener.Invoke("alvezoSplashADShowFail", new object[] { error });
                return;
            }
            Show(listener, "as a splash");
            listener.Invoke("alvezoSplashADDidShow", new object[] { ADMap() });
        }

        public void setEnableFollowAppOrientation(bool isEnable)
        {
            Log("follow app orientation: " + isEnable);
        }

        public void onPause()
        {
            Log("onPause");
        }

        public void onResume()
        {
            Log("onResume");
        }

        /// <summary>
        /// The viewer taps the ad on screen.
        /// </summary>
        public void tap()
        {
            if (showingADID == null)
                return;
            isClick = true;
            if (splashListener == null)
                TellListeners("alveZoVideoADAction");
            else
                splashListener.Invoke("alvezoSplashADAction", new object[] { ADMap() });
        }

        public void skip()
        {
            Close(false, true);
        }

        public void finish()
        {
            Close(true, false);
        }

        private void Preload()
        {
            preloaded = fill;
            TellListeners("alveZoHasPreloadAD", preloaded);
        }

        private bool ShowVideo(string where)
        {
            if (!isAdPlayable())
                return false;
            preloaded = false;
            Show(null, where);
            TellListeners("alveZoVideoADWillShow", ADMap());
            TellListeners("alveZoVideoADDidShow", ADMap());
            return true;
        }

        private void Show(AndroidJavaProxy splash, string where)
        {
            showingADID = (++lastADID).ToString();
            splashListener = splash;
            isClick = false;
            Log("ad " + showingADID + " shows " + where);
        }

        private void Close(bool playFinished, bool isSkip)
        {
            if (showingADID == null)
                return;
            java.util.HashMap map = ADMap();
            map["playFinished"] = new java.lang.Boolean(playFinished);
            map["isClick"] = new java.lang.Boolean(isClick);
            map["isSkip"] = new java.lang.Boolean(isSkip);
            showingADID = null;
            if (splashListener == null)
            {
                TellListeners("alveZoVideoADClose", map);
                Preload();
                return;
            }
            if (isSkip)
                splashListener.Invoke("alvezoSplashADSkip", new object[] { map });
            splashListener.Invoke("alvezoSplashADClosed", new object[] { map });
        }

        private java.util.HashMap ADMap()
        {
            java.util.HashMap map = new java.util.HashMap();
            map["ADID"] = showingADID;
            return map;
        }

        private void TellListeners(string methodName, params object[] args)
        {
            foreach (AndroidJavaProxy listener in eventListeners.ToArray())
            {
                listener.Invoke(methodName, args);
            }
        }

        private void Log(string message)
        {
            debugCallBack?.Invoke("onLogMessage", new object[] { message, INFO });
        }
    }

    public class ADPlayError
    {
        private readonly int errorCode;
        private readonly string desc;

        public ADPlayError(int errorCode, string desc)
        {
            this.errorCode = errorCode;
            this.desc = desc;
        }

        public int getErrorCode()
        {
            return errorCode;
        }

        public string getDesc()
        {
            return desc;
        }
    }
}

namespace java.util
{
    /// <summary>
    /// Java's HashMap takes a null key, but this Dictionary-based stub throws ArgumentNullException
    /// on one. In both, get on a missing key gives null.
    /// </summary>
    public class HashMap : Dictionary<object, object>
    {
        public object get(object key)
        {
            TryGetValue(key, out object value);
            return value;
        }
    }
}

namespace java.lang
{
    /// <summary>
    /// Unlike java.lang.Boolean, this stub overrides neither equals, hashCode nor toString. So two
    /// instances holding the same value are unequal, and each prints as its class name.
    /// </summary>
    public class Boolean
    {
        private readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public bool booleanValue()
        {
            return value;
        }
    }
}
