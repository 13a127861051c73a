/*
 * A Dictionary that XmlSerializer can write and read through IXmlSerializable. Each entry is an
 * item element holding key and value elements, and each of those holds what XmlSerializer writes
 * for that type, e.g. <key><int>5</int></key>. WriteXml and ReadXml must keep the same nesting.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.Schema;

namespace JalveTix.Library.Class
{
	[XmlRoot ("dictionary")]
	public class SerializableDictionary <TKey,TValue>: System.Collections.Generic.Dictionary <TKey,TValue>, IXmlSerializable {
		#region IXmlSerializable Members
		/// <summary>
		/// The IXmlSerializable contract expects null here.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			XmlSerializer keySerializer = new XmlSerializer (typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer (typeof(TValue));

			// A self-closing wrapper has no children and no end tag, so nothing is left to read
			// after Read.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement ("item");
				reader.ReadStartElement ("key");
				TKey key = (TKey)keySerializer.Deserialize (reader);
				reader.ReadEndElement ();
				reader.ReadStartElement ("value");
				TValue value = (TValue)valueSerializer.Deserialize (reader);
				reader.ReadEndElement();
				// Add throws if the same key appears twice in the XML.
				Add (key, value);
				reader.ReadEndElement();

				// Skips whitespace so the loop test sees the next item or the wrapper's end tag.
				reader.MoveToContent();
			}
			// Consumes the wrapper's end tag so the outer reader carries on at the next sibling.
			reader.ReadEndElement();
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			XmlSerializer keySerializer = new XmlSerializer (typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer (typeof(TValue));

			foreach (TKey key in Keys)
			{
				writer.WriteStartElement ("item");
				writer.WriteStartElement ("key");
				keySerializer.Serialize (writer, key);
				writer.WriteEndElement ();
				writer.WriteStartElement ("value");
				TValue value = this[key];
				valueSerializer.Serialize (writer, value);
				writer.WriteEndElement ();
				writer.WriteEndElement();
			}
		}
		#endregion
	}
}
