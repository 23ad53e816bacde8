/*
 * One shape entry read from an XML node's "shape", "path" and "id" children. A null node or a
 * missing child keeps the default of an empty string or 0, and an id that fails to parse also ends
 * up as 0.
 */
using System.Xml;
public class Shapedata
{
	private int _id = 0;
	private string _shape = string.Empty;
	private string _path = string.Empty;
	public Shapedata(XmlNode vXml = null)
	{
		if (vXml == null)
		{
			return;
		}
		if (vXml.SelectSingleNode("shape") != null)
		{
			_shape = vXml.SelectSingleNode("shape").InnerText;
		}
		if (vXml.SelectSingleNode("path") != null)
		{
			_path = vXml.SelectSingleNode("path").InnerText;
		}
		if (vXml.SelectSingleNode("id") != null)
		{
			int.TryParse(vXml.SelectSingleNode("id").InnerText, out _id);
		}
	}

	public string Shape { get { return _shape;  } }
	public int Id
	{
		get { return _id; }
	}
	public string Path { get { return _path; } }
}
