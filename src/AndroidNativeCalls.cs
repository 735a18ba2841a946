using UnityEngine;

/// <summary>
/// Wrappers over android.telephony.TelephonyManager through AndroidJavaObject, so they work only on
/// Android.
/// </summary>
public static class AndroidNativeCalls 
{
    public static string  GetSimOperator() 
    {
        var telephonyManager = new AndroidJavaObject("android.telephony.TelephonyManager");
        int simState = (int)telephonyManager.Call<int>("getSimState");
        if (simState == telephonyManager.GetStatic<int>("SIM_STATE_READY"))
        {
            return telephonyManager.Call<string>("getSimOperator");
        }
        // When the SIM is not ready, this returns a message with the raw state rather than an
        // operator code.
        return "Sim not ready: " + simState;
    }

    public static string GetSimCountry()
    {
        var telephonyManager = new AndroidJavaObject("android.telephony.TelephonyManager");
        int simState = telephonyManager.Call<int>("getSimState");
        if (simState == telephonyManager.GetStatic<int>("SIM_STATE_READY"))
        {
            return telephonyManager.Call<string>("getSimCountryIso");
        }
        // Unlike GetSimOperator, this reports a SIM that is not ready as an empty string.
        return string.Empty;
    }

}
