using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Common.Xml
{
	/// <summary>
	/// An element of a document's XML: its children by name and its attributes' text.
	/// </summary>
	public class XmlElement
	{
		private XElement _element;

		public XmlElement( XElement element )
		{
			_element = element;
		}

		public static XmlElement Parse( string text )
		{
			return new XmlElement( XElement.Parse( text ) );
		}

		public static XmlElement Load( string path )
		{
			return new XmlElement( XElement.Load( path ) );
		}

		/// <summary> All child elements of that name, or null when there are none. </summary>
		public List<XmlElement> this[ string name ]
		{
			get
			{
				List<XmlElement> children = _element.Elements( name ).Select( e => new XmlElement( e ) ).ToList();
				return children.Count == 0 ? null : children;
			}
		}

		public bool HasElem( string name )
		{
			return _element.Element( name ) != null;
		}

		public XmlElement GetFirstElem( string name )
		{
			XElement child = _element.Element( name );
			return child == null ? null : new XmlElement( child );
		}

		public bool HasAttr( string name )
		{
			return _element.Attribute( name ) != null;
		}

		/// <summary> The attribute's text, or null when it is missing. </summary>
		public string GetAttr( string name )
		{
			XAttribute attribute = _element.Attribute( name );
			return attribute == null ? null : attribute.Value;
		}
	}
}
