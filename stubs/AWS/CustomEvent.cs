// Stand-in for the AWS SDK's Amazon.MobileAnalytics.MobileAnalyticsManager.CustomEvent: a named event with attributes and metrics.
using System.Collections.Generic;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class CustomEvent
    {
        private readonly string _eventType;
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
        private readonly Dictionary<string, double> _metrics = new Dictionary<string, double>();

        public CustomEvent(string eventType)
        {
            _eventType = eventType;
        }

        public string EventType
        {
            get
            {
                return _eventType;
            }
        }

        public int AttributeCount
        {
            get
            {
                return _attributes.Count;
            }
        }

        public int MetricCount
        {
            get
            {
                return _metrics.Count;
            }
        }

        public void AddAttribute(string attributeName, string attributeValue)
        {
            _attributes[attributeName] = attributeValue;
        }

        public void AddGlobalMetric(string metricName, double metricValue)
        {
            _metrics[metricName] = metricValue;
        }
    }
}
