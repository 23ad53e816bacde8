using System.Xml;

public class Picturedata
{
	private int _id = 0;
	private string _name = string.Empty;
	private string _shape = string.Empty;
	private int _version = 0;
	/// <summary>
	/// name is the picture's texture in uitexture/step3, shape its prefab in gameobject/step3;
	/// a version above the player's PicVersion marks a new picture that sharing unlocks.
	/// </summary>
	public Picturedata(XmlNode vXml)
	{
		int.TryParse(vXml.SelectSingleNode("id").InnerText, out _id);
		_name = vXml.SelectSingleNode("name").InnerText;
		_shape = vXml.SelectSingleNode("shape").InnerText;
		int.TryParse(vXml.SelectSingleNode("version").InnerText, out _version);
	}

	public int Id { get { return _id; } }
	public string Name { get { return _name; } }
	public string Shape { get { return _shape; } }
	public int Version { get { return _version; } }
}
