using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene data for the start ad and discovery.
/// </summary>
public static partial class Host
{
    private static void SceneNet()
    {
        Scene("UI/UIStartAd", go => Child(go.transform.Find("CloseAdBtn").gameObject, "Text", typeof(Text)));
        Scene("UI/UIDiscovery", go =>
        {
            UIDiscovery discovery = go.GetComponent<UIDiscovery>();
            Swap(discovery, "scrollEvent", Child(go, "ScrollView", typeof(ScrollRect), typeof(UIDiscoveryScrollEvent)).GetComponent<UIDiscoveryScrollEvent>());
            Swap(discovery, "adItem", Cell(go, "Ad"));
            Swap(discovery, "tableCellTemplate", Cell(go, "Cell"));
            Field(discovery, "newsItems").SetValue(discovery, new[] { Cell(go, "New0"), Cell(go, "New1") });
            Field(discovery, "hotItems").SetValue(discovery, new[] { Cell(go, "Hot0"), Cell(go, "Hot1") });
        });
    }

    /// <summary>
    /// A list cell that a tap reaches through its button.
    /// </summary>
    private static UIDiscoveryTableCell Cell(GameObject parent, string name)
    {
        return Child(parent, name, typeof(Button), typeof(UIDiscoveryTableCell)).GetComponent<UIDiscoveryTableCell>();
    }

    /// <summary>
    /// Puts the given object in a serialized field in place of the blank one.
    /// </summary>
    private static void Swap(object target, string name, Component value)
    {
        Detach(Inspect(target, name, value));
    }
}
