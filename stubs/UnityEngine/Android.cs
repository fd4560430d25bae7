// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI,
// jvalue) and Handheld: the Java classes the game names answer with plain values. The device is a
// phone, not a TV, with no vibration motor unless AndroidDevice.vibraState says otherwise; vibration
// commands are kept in AndroidDevice.vibrations.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        public static int vibraState;
        public static string deviceId = "0f1e2d3c4b5a6978";
        public static string advertisingId = "38400000-8cf0-11bd-b23e-10b96e40000d";
        public static readonly List<string> vibrations = new List<string>();

        internal static object Answer(string cls, string method, object[] args)
        {
            switch (cls.Replace('/', '.') + "." + method)
            {
                case "com.selsario.unitybridge.ProxyActivity.IsOnTv":
                    return false;
                case "com.selsario.unitybridge.ProxyActivity.DataDir":
                    return Path.Combine(Application.persistentDataPath, "data");
                case "com.selsario.unitybridge.ProxyActivity.DeviceId":
                    return deviceId;
                case "com.selsario.unitybridge.ProxyActivity.AdvertisingId":
                    return advertisingId;
                case "com.selsario.unitybridge.ProxyActivity.SetScreenOnStateFalse":
                    return null;
                case "com.selsario.permissions.PermissionGranter.CheckPermission":
                    return false;
                case "com.selsario.vibra.Proxy.getVibraState":
                    return vibraState;
                case "com.selsario.vibra.Proxy.vibrate":
                case "com.selsario.vibra.Proxy.stopVibrate":
                case "com.selsario.vibra.Proxy.vibratePattern":
                    if (vibraState == 0)
                        throw new AndroidJavaException("java.lang.IllegalStateException: no vibrator");
                    vibrations.Add(method + (args.Length > 0 ? " " + string.Join(",", Array.ConvertAll(args, Text)) : ""));
                    return null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + cls + "." + method);
        }

        static string Text(object a) => a is int[] arr ? "[" + string.Join(",", arr) + "]" : Convert.ToString(a);
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        /// <summary>
        /// The arguments are ignored and no Java object is created; Unity's AndroidJavaObject calls
        /// the Java constructor with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T CallStatic<T>(string methodName, params object[] args) => (T)AndroidDevice.Answer(className, methodName, args);

        public void CallStatic(string methodName, params object[] args) => AndroidDevice.Answer(className, methodName, args);

        /// <summary>
        /// Instance calls get the same per-class answers as static ones; in Unity, Call runs an
        /// instance method on the Java object.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => CallStatic<T>(methodName, args);

        public void Call(string methodName, params object[] args) => CallStatic(methodName, args);

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public struct jvalue
    {
        public bool z;
        public int i;
        public long j;
        public float f;
        public double d;
        public IntPtr l;
    }

    public static class AndroidJNI
    {
        static readonly List<object> refs = new List<object> { null };

        static IntPtr Ref(object o)
        {
            refs.Add(o);
            return (IntPtr)(refs.Count - 1);
        }

        public static int AttachCurrentThread() => 0;

        public static IntPtr FindClass(string name) => Ref(name);

        /// <summary>
        /// Returns the same handle, not a new global reference as JNI does, so a later
        /// DeleteLocalRef on it clears both.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr obj) => obj;

        /// <summary>
        /// The class handle and signature are ignored and the method is known by name only, unlike
        /// JNI.
        /// </summary>
        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) => Ref(name);

        public static IntPtr ToIntArray(int[] array) => Ref(array);

        public static void DeleteLocalRef(IntPtr obj) => refs[(int)obj] = null;

        public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
        {
            var method = (string)refs[(int)methodID];
            var values = Array.ConvertAll(args, a => method == "vibratePattern" && a.l != IntPtr.Zero ? refs[(int)a.l] : (object)a.i);
            AndroidDevice.Answer((string)refs[(int)clazz], method, values);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            if (AndroidDevice.vibraState != 0)
                AndroidDevice.vibrations.Add("Handheld.Vibrate");
        }
    }
}
