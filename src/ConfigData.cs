using UnityEngine;

namespace Alvezo.Advertisements
{
    /// <summary>
    /// The app's credentials, loaded by Advertisement.Init from the Resources asset
    /// "CentrixSetting".
    /// </summary>
    public class ConfigData : ScriptableObject
    {
        public string appIdAndroid;
        public string appKeyAndroid;
        public string appIdIOS;
        public string appKeyIOS;
    }
}
