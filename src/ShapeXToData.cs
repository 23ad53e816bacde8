/*
 * Loads the "shape" XML through DataBasicXml and turns each node passed to DataToMyClass into a
 * Shapedata in List. It also keeps a caller-supplied ID list and a counter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

using UnityFramework;

public class ShapeXToData : DataBasicXml {

    private List<Shapedata> _list;
    private static int _CNT = 3;
    private int count;
    private List<int> _LastID;
    public ShapeXToData()
    {
        _list = new List<Shapedata>();
        GetXmlFromPath("shape");
    }
    public List<Shapedata> List
    {
        get { return _list; }
    }
    protected override void DataToMyClass(XmlNode childxml)
    {
        base.DataToMyClass(childxml);
        Shapedata data = new Shapedata(childxml);
        _list.Add(data);
    }

    public void ResetCount()
    {
        count = 0;
    }

    /// <summary>
    /// Adds one per call and reports true once the count reaches 3. After ResetCount or
    /// construction, calls one and two give false and the third gives true.
    /// </summary>
    public bool IsOverCount()
    {
        count++;
        if (count < _CNT)
            return false;
        return true;
    }
    public void SetList(List<int> LastID)
    {
        _LastID = LastID;
    }
    public List<int> LastID
    {
        get { return _LastID; }
    }
}
