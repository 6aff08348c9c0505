// Stand-in for Unity's Android bridge. UnityPlayer's currentActivity stands in for the host app's
// Java side: ads, feature view, exit ads, rate, more games, quests and notifications are logged and
// nothing is shown; isNetworkOk answers PlayerLoop.NetworkOk (true unless a test cuts it); getTime
// stands in for the time server and answers on the next frame to the GameObject "UnityHandler";
// purchase is billing and answers unpaid, so nothing is sent back.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal string className;

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject { className = "currentActivity" };
            throw new InvalidOperationException("No static field " + fieldName + " on " + className);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[host] " + methodName + (args.Length > 0 ? " " + string.Join(", ", args) : ""));
            if (methodName == "getTime")
            {
                PlayerLoop.NextFrame(() =>
                {
                    string seconds = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString(CultureInfo.InvariantCulture);
                    GameObject handler = GameObject.Find("UnityHandler");
                    if (handler != null) handler.SendMessage("GetServerTime", seconds);
                });
            }
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Debug.Log("[host] " + methodName);
            object answer;
            switch (methodName)
            {
                case "isNetworkOk": answer = PlayerLoop.NetworkOk; break;
                case "getUuid":
                case "getModelid": answer = Environment.MachineName; break;
                case "getStorageRoot": answer = Application.persistentDataPath; break;
                default: answer = default(ReturnType); break;
            }
            return (ReturnType)answer;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }
}
