/*
 * Reads SIM card details on Android through Unity's Java bridge. Each method gets the current
 * activity's telephony service and checks the SIM state against the ready constant before it asks
 * for the operator or the country.
 */
using UnityEngine;

public static class AndroidNativeCalls 
{
    public static string  GetSimOperator() 
    {
        var telephonyManager = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getSystemService", new AndroidJavaClass("android.content.Context").GetStatic<string>("TELEPHONY_SERVICE"));
        int simState = telephonyManager.Call<int>("getSimState");
        if (simState == telephonyManager.GetStatic<int>("SIM_STATE_READY"))
        {
            return telephonyManager.Call<string>("getSimOperator");
        }
        // When the SIM isn't ready, a readable message with the raw state number comes back in
        // place of an operator code.
        return "Sim not ready: " + simState;
    }

    public static string GetSimCountry()
    {
        var telephonyManager = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getSystemService", new AndroidJavaClass("android.content.Context").GetStatic<string>("TELEPHONY_SERVICE"));
        int simState = telephonyManager.Call<int>("getSimState");
        if (simState == telephonyManager.GetStatic<int>("SIM_STATE_READY"))
        {
            return telephonyManager.Call<string>("getSimCountryIso");
        }
        // A SIM that isn't ready yields an empty string here, unlike GetSimOperator.
        return string.Empty;
    }

}
