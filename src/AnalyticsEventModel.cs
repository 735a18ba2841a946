/*
 * Base for the analytics events. Each subclass sets EventName and pushes its values through
 * SetAttribute or SetMetric, which fill a public field and one of two dictionaries keyed by
 * parameter name. The Amazon and Facebook senders read these dictionaries back through
 * GetAttributes and GetMetrics.
 */
using System.Collections.Generic;
using System;

public abstract class AnalyticsEventModel
{
   /// <summary>
   /// The backslash-escaped T and Z are literal characters, giving second-precision UTC text with
   /// no fractional part.
   /// </summary>
   public const string ISO8601DateFormatNoMS = "yyyy-MM-dd\\THH:mm:ss\\Z";

   public AnalyticsEventName EventName { get; set; }

   public string InitiateDate;
   public string UserId;
   public string TICKET;
   public string BuildType;

   protected Dictionary<string, string> attributes = new Dictionary<string, string>();
   protected Dictionary<string, object> metrics = new Dictionary<string, object>();

   protected AnalyticsEventModel()
   {
      // Runs before any subclass constructor body, so every event starts with an InitiateDate
      // attribute.
      SetAttribute(ref InitiateDate, AnalyticsEventModelParameterName.InitiateDate.ToString(), DateTime.UtcNow.ToString(ISO8601DateFormatNoMS));
   }

   public Dictionary<string, string> GetAttributes()
   {
      return attributes;
   }

   public Dictionary<string, object> GetMetrics()
   {
      return metrics;
   }

   public void AddAttribute(string name, string value)
   {
      // Dictionary.Add throws ArgumentException on a repeated name, so adding InitiateDate again
      // here would fail.
      attributes.Add(name, value);
   }

   public void AddMertick(string name, int value)
   {
      metrics.Add(name, value);
   }

   protected void SetAttribute(ref string property, string name, string value)
   {
      property = value;
      attributes.Add(name, value);
   }

   protected void SetMetric(ref int property, string name, int value)
   {
      property = value;
      metrics.Add(name, value);
   }

   protected void SetMetric(ref double property, string name, double value)
   {
      property = value;
      metrics.Add(name, value);
   }
}
