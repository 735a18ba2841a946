using System.Xml.Serialization;
