/*
 * Loads the color XML into Colordata entries, one for each root child element, in document order.
 */
using System.Collections.Generic;
using System.Xml;

public class ColorXToData : DataBasicXml
{
    private List<Colordata> _list;
    public ColorXToData()
    {
        // The list must exist first, because loading adds each parsed colour to it.
        _list = new List<Colordata>();
        GetXmlFromPath("color");
    }
    public List<Colordata> List
    {
        get { return _list; }
    }
    protected override void DataToMyClass(XmlNode childxml)
    {
        base.DataToMyClass(childxml);
        _list.Add(new Colordata(childxml));
    }
}
