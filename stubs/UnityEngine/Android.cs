/*
 * Stand-in for the phone behind Unity's AndroidJavaClass and AndroidJavaObject: the game's Android
 * activity (com.unity3d.player.UnityPlayer's currentActivity). UnityCallShake stands in for the
 * vibrator: it logs and counts the vibration. ShowInterstitialAd stands in for the ad service: the
 * video counts as watched, and on the next frame the activity sends ShowVideoWin, then ShowVideo, to
 * the root object named "AndroidEvent", as UnitySendMessage does; with the environment setting
 * UNITY_ADS_FAIL=1 there is no ad to show and it sends ShowVideoFail instead. Any other class, field
 * or call throws, as it does off Android.
 */
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args)
        {
            throw new Exception("Android method " + methodName + " is not available");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer")
            {
                throw new Exception("Android class " + className + " is not available");
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName != "currentActivity")
            {
                throw new Exception("Android field " + fieldName + " is not available");
            }
            return (T)(object)new UnityPlayerActivity();
        }
    }

    public class UnityPlayerActivity : AndroidJavaObject
    {
        /// <summary>
        /// Vibrations and watched ads since the scene was last reset.
        /// </summary>
        public static int Vibrations { get; private set; }
        public static int AdsWatched { get; private set; }

        internal static void Reset()
        {
            Vibrations = 0;
            AdsWatched = 0;
        }

        public override void Call(string methodName, params object[] args)
        {
            if (methodName == "UnityCallShake")
            {
                Vibrations++;
                Debug.Log("Phone vibrates for " + args[0] + " ms");
            }
            else if (methodName == "ShowInterstitialAd")
            {
                bool fail = Environment.GetEnvironmentVariable("UNITY_ADS_FAIL") == "1";
                if (!fail)
                {
                    AdsWatched++;
                }
                Engine.s_NextFrame.Add(() =>
                {
                    GameObject receiver = Engine.Find("AndroidEvent");
                    if (receiver != null)
                    {
                        foreach (string message in fail ? new[] { "ShowVideoFail" } : new[] { "ShowVideoWin", "ShowVideo" })
                        {
                            receiver.SendMessage(message);
                        }
                    }
                });
            }
            else
            {
                base.Call(methodName, args);
            }
        }
    }
}
