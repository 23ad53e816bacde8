/*
 * Builds a list of Picturedata from the XML loaded by GetXmlFromPath("picture"), adding one item
 * each time DataToMyClass receives a node.
 */
using System.Collections.Generic;
using System.Xml;

public class PictureXToData : DataBasicXml
{
    private List<Picturedata> _list;
    public PictureXToData()
    {
        _list = new List<Picturedata>();
        GetXmlFromPath("picture");
    }
    public List<Picturedata> List
    {
        get { return _list; }
    }
    protected override void DataToMyClass(XmlNode childxml)
    {
        base.DataToMyClass(childxml);
        _list.Add(new Picturedata(childxml));
    }
}
