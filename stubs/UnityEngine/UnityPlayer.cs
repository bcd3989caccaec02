// Stand-in for Unity's Android player: the activity that the player hands to Java code.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    public class Activity
    {
        /// <summary>
        /// There is one thread here, so the action runs at once.
        /// </summary>
        public void runOnUiThread(AndroidJavaRunnable action)
        {
            action();
        }
    }
}
