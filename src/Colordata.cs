/*
 * Parses one colour element into an integer id and an opaque Unity Color built from hex text.
 */
using System;
using System.Xml;
using UnityEngine;

public class Colordata
{
	private int _id = 0;
	private Color _color;
	/// <summary>
	/// The color element is hex RRGGBB, e.g. E60012.
	/// </summary>
	public Colordata(XmlNode vXml)
	{
		int.TryParse(vXml.SelectSingleNode("id").InnerText, out _id);
		int rgb = Convert.ToInt32(vXml.SelectSingleNode("color").InnerText, 16);
		// Each byte is divided by 255: 80FF00 gives red 128/255 ≈ 0.50, green 1 and blue 0.
		_color = new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
	}

	public int Id { get { return _id; } }
	public Color Color { get { return _color; } }
}
