/*
 * Loads the article XML into Articledata entries, one for each root child element, in document
 * order.
 */
using System.Collections.Generic;
using System.Xml;

public class ArticleXToData : DataBasicXml
{
    private List<Articledata> _list;
    public ArticleXToData()
    {
        // The list must exist before loading, because loading adds to it.
        _list = new List<Articledata>();
        GetXmlFromPath("article");
    }
    public List<Articledata> List
    {
        get { return _list; }
    }
    protected override void DataToMyClass(XmlNode childxml)
    {
        base.DataToMyClass(childxml);
        _list.Add(new Articledata(childxml));
    }
}
