using System.Xml;
using UnityEngine;

/// <summary>
/// Base of the XML data sets: reads the TextAsset at Resources/name and hands each child element of
/// the root to DataToMyClass in document order.
/// </summary>
public class DataBasicXml
{
    public DataBasicXml()
    {
    }

    protected void GetXmlFromPath(string name)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(name);
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(textAsset.text);
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            if (node.NodeType == XmlNodeType.Element)
            {
                DataToMyClass(node);
            }
        }
    }

    protected virtual void DataToMyClass(XmlNode childxml)
    {
    }
}
