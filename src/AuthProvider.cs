/*
 * Tracks which social network the player uses and whether they are logged in. The network is read
 * lazily from the platform ticket source and cached unless a caller sets it first. The login
 * checks combine that network with the Facebook controller's state, and listeners hook
 * OnAuthChangedEvent, which CallOnAuthChangedEvent fires.
 */
using System;
using UnityEngine;

using LitJson;

public class AuthProvider : SingleScript<AuthProvider>
{
    /// <summary>
    /// Starts as an empty delegate so CallOnAuthChangedEvent can invoke it without a null check.
    /// </summary>
    public System.Action OnAuthChangedEvent = () => { };

    public string Ticket
    {
        get; set;
    }

    public static bool IsLoggedIn
    {
        get
        {
            // && binds tighter than ||, so this reads as (instance exists and VK or OK) or
            // Facebook logged in; Facebook alone is enough even when no instance exists.
            return SingleScript<AuthProvider>.Exists && (SingleScript<AuthProvider>.Instance.IsVK || SingleScript<AuthProvider>.Instance.IsOK) ||
                    SSingleton<FacebookController>.I.IsFbLoggedIn;
        }
    }

    public static bool IsLoggedInOrSaved
    {
        get
        {
            return SingleScript<AuthProvider>.Exists && (SingleScript<AuthProvider>.Instance.IsVK || SingleScript<AuthProvider>.Instance.IsOK) ||
                    SSingleton<FacebookController>.I.IsLoggedInOrSaved;
        }
    }


    public static bool IsMobile
    {
        get
        {
            return Application.isMobilePlatform;
        }
    }

    public bool IsFB
    {
        get
        {
            return true;
        }
    }

    private bool IsOK
    {
        get
        {
            return this.SocialNetwork == SocialNetwork.OK;
        }
    }

    public bool IsVK
    {
        get
        {
            // False on mobile platforms whatever the stored network is.
            return !Application.isMobilePlatform && this.SocialNetwork == SocialNetwork.VK;
        }
    }

    /// <summary>
    /// Social network type.
    /// </summary>
    private System.Nullable<SocialNetwork> socialNetwork = null;
    public SocialNetwork SocialNetwork
    {
        get
        {
            // Only a first read with nothing set asks the factory; a value assigned through the
            // setter beforehand skips that lookup entirely.
            if (!this.socialNetwork.HasValue)
                this.socialNetwork = (System.Nullable<SocialNetwork>)PlatformSpecificFactory.CreateTicketSource().GetSocialNetwork();
            return this.socialNetwork.Value;
        }
        set
        {
            this.socialNetwork = (System.Nullable<SocialNetwork>)value;
        }
    }

    public string UserCountryCode
    {
        get
        {
            string countryCode = SaveManager.GetUserCountryCode();
            // With no saved code this starts a request and returns an empty string; callers get a
            // code only once SaveManager has one.
            if (countryCode == null)
            {
                RequestController.GetCountryCode();
                return string.Empty;
            }
            else
                return countryCode;
        }
    }
    
    public void Awake()
    {
        this.InitInstance(true);
    }

    public void CallOnAuthChangedEvent()
    {
        OnAuthChangedEvent();
    }
    
    public enum MarketPlatformType
    {
        NULL = 0,
        GP = 1,
        AMAZON = 2,
        IOS = 3
    }
}
