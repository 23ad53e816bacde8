using System.Xml;

public class Articledata
{
	private int _id = 0;
	private int _color = 0;
	/// <summary>
	/// color is the Id of the article's colour in the colour data.
	/// </summary>
	public Articledata(XmlNode vXml)
	{
		int.TryParse(vXml.SelectSingleNode("id").InnerText, out _id);
		int.TryParse(vXml.SelectSingleNode("color").InnerText, out _color);
	}

	public int Id { get { return _id; } }
	public int Color { get { return _color; } }
}
