/*
 * Gives the game device facts: a GTXTStorageLoc language chosen from the system language, plus the
 * package name, language, Android id and a native key on Android. These come through one shared
 * Java tool class or the "Common" native library. Identifier and language results are cached in
 * static fields after the first call, and off Android each lookup returns a fixed fallback
 * instead.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
public class DeviceInfo
{
    private static string androidId = null;
    private static string deviceId = null;
    private static string androidLanguage = null;
    [DllImport ("Common")]
    public static extern string GetKey();

    /// <summary>
    /// Any system language not matched below, including English, falls back to en.
    /// </summary>
    public static GTXTStorageLoc.ELanguage GetLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
		{
			return GTXTStorageLoc.ELanguage.ru;
		}
		else if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			return GTXTStorageLoc.ELanguage.jp;
		}
		else if (Application.systemLanguage == SystemLanguage.Korean)
		{
			return GTXTStorageLoc.ELanguage.ko;
		}
		else if (Application.systemLanguage == SystemLanguage.French)
		{
			return GTXTStorageLoc.ELanguage.fr;
		}
		else if (Application.systemLanguage == SystemLanguage.German)
		{
			return GTXTStorageLoc.ELanguage.de;
		}
		else if (Application.systemLanguage == SystemLanguage.Arabic)
		{
			return GTXTStorageLoc.ELanguage.ar;
		}
		else if (Application.systemLanguage == SystemLanguage.Chinese)
		{
			return GTXTStorageLoc.ELanguage.zh;
		}
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            return GTXTStorageLoc.ELanguage.zh_tw;
        }
		return GTXTStorageLoc.ELanguage.en;
	}

    public static string GetDeviceId()
    {
        if (deviceId == null)
        {
            deviceId = SystemInfo.deviceUniqueIdentifier;

            // The cached id ends up as the Android id, so off Android it is the literal "android".
            deviceId = DeviceInfo.GetAndroidId();
        }

        return deviceId;
    }

    public static string GetNativeKey()
    {

        // The native library is only called on Android; elsewhere callers get an empty string.
        if (AndroidBridge.IsAndroid())
        {
            return GetKey();
        }
        else
        {
            return String.Empty;
        }
    }

	public static string GetPackageName()
	{
		if(AndroidBridge.IsAndroid())
		{
			return AndroidBridge.GetInstance().ToolClass.CallStatic<string>("GetPackageName");
		}
		return String.Empty;
	}   

    public static string GetAndroidLanguage()
    {
        if (androidLanguage == null)
        {
            if (AndroidBridge.IsAndroid())
            {
                androidLanguage = AndroidBridge.GetInstance().ToolClass.CallStatic<string>("GetLanguage");
            }
            else
            {
                // The text "null" is a real string, so the null check above still caches it and
                // later calls skip the lookup.
                androidLanguage = "null";
            }
        }
        return androidLanguage;
    }
    public static string GetAndroidId()
    {
        if (androidId == null)
        {
            if (AndroidBridge.IsAndroid())
            {
                androidId = AndroidBridge.GetInstance().ToolClass.CallStatic<string>("GetAndroidId");
            }
            else
            {
                // Placeholder id used on non-Android platforms, cached like a real one.
                androidId = "android";
            }
        }
        return androidId;
    }

    /// <summary>
    /// Lazy singleton holding the Java tool class handle; IsAndroid gates every use, so the Java
    /// class is never created on other platforms.
    /// </summary>
    private class AndroidBridge
    {
        public readonly AndroidJavaClass ToolClass;

        public static AndroidBridge GetInstance()
        {
            if (instance == null)
            {
                instance = new AndroidBridge();
            }
            return instance;
        }
        private static AndroidBridge instance = null;
        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }
        private AndroidBridge()
        {
            if (ToolClass == null)
            {
                ToolClass = new AndroidJavaClass("com.selrora.common.Tool");
            }
        }
    }


}
