/*
 * Converts objects to and from XML strings with XmlSerializer, and loads an object of a given type
 * from a TextAsset's bytes.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class DataEditor
{
	public static string Serialize<T>(T toSerialize)
	{
		// The runtime type is used, so a derived instance writes its own members.
		XmlSerializer serializer = new XmlSerializer(toSerialize.GetType());
		using(StringWriter tmp = new StringWriter()) {
			// An empty namespace list keeps the xsi and xsd declarations out of the root element.
			var ns = new XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("", "") });
			serializer.Serialize(tmp, toSerialize, ns);
			return tmp.ToString();
		}
	}

	public static T Deserialize<T>(string xml)
	{
		XmlSerializer d = new XmlSerializer(typeof(T));
		using(StringReader sw = new StringReader(xml)) {
			return (T)d.Deserialize(sw);
		}
	}

	public static T LoadFromXml<T>(TextAsset xmlAsset) where T : new()
	{
		T tmp;
		using(var ms = new MemoryStream(xmlAsset.bytes))
		{
			var ser = new XmlSerializer(typeof(T));
			tmp = (T)ser.Deserialize(ms);
		}
		return tmp;
	}
}
