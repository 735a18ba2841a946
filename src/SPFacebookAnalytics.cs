/*
 * Static wrappers that turn typed game and commerce events into Facebook Unity SDK app-event
 * calls. Most methods build a new parameter dictionary keyed by the SDK's AppEventParameterName
 * constants. They then call FB.LogAppEvent with an event name, an optional value to sum and that
 * dictionary. Boolean flags travel as integers 1 or 0, and currency arguments default to "USD"
 * when omitted.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SPFacebookAnalytics
{
	public static void ActivateApp()
	{
		// Forwards straight to the SDK with no parameters, unlike the event wrappers below.
		Facebook.Unity.FB.ActivateApp();
	}

	public static void AchievedLevel(int level)
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.Level] = level;
		// Uses the literal name fb_level instead of an AppEventName constant; the level goes only
		// into the parameters, so no value to sum is logged.
		Facebook.Unity.FB.LogAppEvent("fb_level", parameters: parameters);
	}

	public static void AddedPaymentInfo(bool IsPaymentInfoAvailable)
	{
		var parameters = new Dictionary<string, object>();
		var avalue = 0;
		// The flag becomes an integer, e.g. true sends PaymentInfoAvailable = 1, false sends 0.
		if (IsPaymentInfoAvailable)
			avalue = 1;
		parameters[Facebook.Unity.AppEventParameterName.PaymentInfoAvailable] = avalue;
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AddedPaymentInfo, parameters: parameters);
	}

	public static void AddedToCart(float price, string id, string type, string currency = "USD")
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = id;
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = type;
		parameters[Facebook.Unity.AppEventParameterName.Currency] = currency;
		// Price is passed as the value to sum, not as a parameter.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AddedToCart, price, parameters);
	}

	public static void AddedToWishlist(float price, string id, string type, string currency = "USD")
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = id;
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = type;
		parameters[Facebook.Unity.AppEventParameterName.Currency] = currency;
		// Same shape as AddedToCart; only the event name differs.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AddedToWishlist, price, parameters);
	}

	public static void CompletedRegistration(string RegistrationMethod)
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.RegistrationMethod] = RegistrationMethod;
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedRegistration, parameters: parameters);
	}

	public static void CompletedTutorial(bool IsIsSuccsessed, string ContentId)
	{
		var parameters = new Dictionary<string, object>();
		var isValue = 0;
		// Success is sent as 1 or 0 alongside the content id, with no value to sum.
		if (IsIsSuccsessed)
			isValue = 1;
		parameters[Facebook.Unity.AppEventParameterName.Success] = isValue;
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = ContentId;
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedTutorial, parameters: parameters);
	}

	public static void InitiatedCheckout(float price, int itemsCount, string ContentType, string ContentId, bool IsPaymentInfoAvailable, string Currency = "USD")
	{
		var parameters = new Dictionary<string, object>();
		var isValue = 0;
		if (IsPaymentInfoAvailable)
			isValue = 1;

		parameters[Facebook.Unity.AppEventParameterName.ContentType] = ContentType;
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = ContentId;
		parameters[Facebook.Unity.AppEventParameterName.NumItems] = itemsCount;
		parameters[Facebook.Unity.AppEventParameterName.PaymentInfoAvailable] = isValue;
		parameters[Facebook.Unity.AppEventParameterName.Currency] = Currency;
		// Sends content type, id, item count, the payment flag and currency; e.g. price 4.99, 2
		// items, flag false logs valueToSum 4.99 with NumItems 2 and PaymentInfoAvailable 0.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.InitiatedCheckout, price, parameters);
	}

	public static void Purchased(float price, int itemsCount, string ContentType, string ContentId, string Currency = "USD")
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.NumItems] = itemsCount;
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = ContentType;
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = ContentId;
		parameters[Facebook.Unity.AppEventParameterName.Currency] = Currency;
		// Like InitiatedCheckout but without the payment flag; price is the value to sum.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.Purchased, price, parameters);
	}

	public static void Rated(int Rating, string ContentType, string ContentId, int MaxRating)
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = ContentType;
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = ContentId;
		parameters[Facebook.Unity.AppEventParameterName.MaxRatingValue] = MaxRating;
		// The int rating converts implicitly to the value to sum, so rating 4 with MaxRating 5
		// logs valueToSum 4 and MaxRatingValue 5.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.Rated, Rating, parameters);
	}

	public static void Searched(string ContentType, string SearchString, bool IsIsSuccsessed)
	{
		var parameters = new Dictionary<string, object>();
		var isValue = 0;
		if (IsIsSuccsessed)
			isValue = 1;
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = ContentType;
		parameters[Facebook.Unity.AppEventParameterName.SearchString] = SearchString;
		// Success is sent as 1 or 0; no value to sum is logged.
		parameters[Facebook.Unity.AppEventParameterName.Success] = isValue;
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.Searched, parameters: parameters);
	}

	public static void SpentCredits(float credit, string ContentType, string ContentId)
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = ContentType;
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = ContentId;
		// The credit amount is the value to sum; no currency parameter is attached.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.SpentCredits, credit, parameters);
	}

	public static void UnlockedAchievement(string Describtion)
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.Description] = Describtion;
		// Only a description parameter is sent, with no value to sum.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.UnlockedAchievement, parameters: parameters);
	}

	public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string,object> parameters = null)
	{
		// Passes all three arguments through unchanged, including nulls, for event names the
		// wrappers above do not cover.
		Facebook.Unity.FB.LogAppEvent(logEvent, valueToSum, parameters);
	}

	public static void ViewedContent(float price, string ContentType, string ContentId, string Currency = "USD")
	{
		var parameters = new Dictionary<string, object>();
		parameters[Facebook.Unity.AppEventParameterName.ContentType] = ContentType;
		parameters[Facebook.Unity.AppEventParameterName.ContentID] = ContentId;
		parameters[Facebook.Unity.AppEventParameterName.Currency] = Currency;
		// Price is the value to sum; unlike Purchased, no item count is sent.
		Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.ViewedContent, price, parameters);
	}
}
