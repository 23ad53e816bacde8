/*
 * Supplies scene data for the ColorPicture step, the colour-picture screen and the unlock screen,
 * and registers one prefab for each shape listed in Resources/picture.xml beside the program. The
 * step gets six characters, each with five FrameAnima children, and its brush's private defaults
 * are set by reflection. The screen's three scroll views (colours, tools, tags) get toggle entries
 * built by Item under a ScrollRect made by Scroll. Inspect writes fields by name and returns the
 * old value, so Detach can take the blank placeholder out of the hierarchy.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene data for ColorPicture and unlocking pictures.
/// </summary>
public static partial class Host
{
    private static void SceneColorPicture()
    {
        Scene("pfb/step/ColorPicture", go =>
        {
            ColorPictureStep step = go.GetComponent<ColorPictureStep>();
            step.charArr = new CharControl[6];
            for (int i = 0; i < step.charArr.Length; i++)
            {
                step.charArr[i] = Child(go, "Char" + i, typeof(CharControl)).GetComponent<CharControl>();
                step.charArr[i].AniArr = new FrameAnima[5];
                for (int j = 0; j < 5; j++)
                {
                    // Children are named by casting 0 to 4 to CharState, so a value the enum does
                    // not define gets its number as its name.
                    step.charArr[i].AniArr[j] = Child(step.charArr[i].gameObject, ((CharState)j).ToString(), typeof(FrameAnima)).GetComponent<FrameAnima>();
                }
            }
            Brush brush = go.GetComponentInChildren<Painter>(true).Brush;
            // The rainbow colours are red, yellow and blue.
            Inspect(brush, "_rainbowColor", new[] { new Color(1f, 0f, 0f), new Color(1f, 1f, 0f), new Color(0f, 0f, 1f) });
            // The default tool is the thick pen: one colour, dragged, in the first swatch's colour (shown as chosen).
            Inspect(brush, "_defaultColType", EBRUSHCOLORTYPE.OneColor);
            Inspect(brush, "_defaultCanDrag", true);
            Inspect(brush, "_defaultColor", Swatch(0));
        });

        // The file is read from the program's base directory, not through Resources, so a missing
        // file makes Load throw.
        string pictures = Path.Combine(AppContext.BaseDirectory, "Resources", "picture.xml");
        foreach (XElement shape in XDocument.Load(pictures).Descendants("shape"))
        {
            // Each shape is registered with no script type under a path built from the element's
            // text, and gets a 640×640 paint canvas and an outline canvas.
            Register("gameobject/step3/" + shape.Value, null, go =>
            {
                Child(go, "Paint", typeof(PaintCanvas)).GetComponent<RectTransform>().sizeDelta = new Vector2(640f, 640f);
                Child(go, "Outline", typeof(OutlineCanvas));
                // Held disabled until the shape is under the canvas root.
                foreach (CanvasBase canvas in go.GetComponentsInChildren<CanvasBase>(true))
                {
                    canvas.enabled = false;
                }
            });
        }

        Scene("UI/UIColorPicture", go =>
        {
            UIColorPicture ui = go.GetComponent<UIColorPicture>();
            ui.GuidePos = new[] { Child(go, "GuidePos0").transform, Child(go, "GuidePos1").transform };

            ColorScrollView colorScroll = Scroll<ColorScrollView>(go);
            ColorItem[] colors = new ColorItem[12];
            GameObject[] colorObjs = new GameObject[colors.Length];
            // Colour i gets Swatch(i) and id 10001+i, so the twelve ids run from 10001 to 10012;
            // only entry 0 starts switched on.
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Item<ColorItem>(colorScroll, "Color" + i, i == 0);
                colors[i]._icon.color = Swatch(i);
                Inspect(colors[i], "_colorId", 10001 + i);
                colorObjs[i] = colors[i].gameObject;
            }
            // The same twelve entries go to the screen and, as GameObjects, to the scroll's Items.
            Inspect(ui, "_colorTges", colors);
            Inspect(colorScroll, "Items", colorObjs);
            // Colour 0 replaces the scroll's own blank defaultItem, and the blank is taken out of
            // the hierarchy.
            Detach(Inspect(colorScroll, "defaultItem", colors[0]));

            ToolScrollView toolScroll = Scroll<ToolScrollView>(go);
            ToolItem[] tools = new ToolItem[7];
            for (int i = 0; i < tools.Length; i++)
            {
                // Tools are named and typed by ETOOLNAME values 0 to 6, and each texture name is
                // tool_ plus that name.
                tools[i] = Item<ToolItem>(toolScroll, ((ETOOLNAME)i).ToString(), i == 0);
                Inspect(tools[i], "_toolName", (ETOOLNAME)i);
                Inspect(tools[i], "_toolTex", new Texture[] { Resources.Load<Texture2D>("tool_" + (ETOOLNAME)i) });
                tools[i].Lock.SetActive(false);
            }
            // Only the Rainbow tool gets a lock button and an expend count of 6.
            Inspect(tools[(int)ETOOLNAME.Rainbow], "LockObj", Child(tools[(int)ETOOLNAME.Rainbow].gameObject, "Lock", typeof(Button)));
            Inspect(tools[(int)ETOOLNAME.Rainbow], "expendCount", 6);
            Inspect(ui, "_toolTges", tools);
            Inspect(toolScroll, "toolGroup", tools);
            Detach(Inspect(toolScroll, "defaultItem", tools[0]));

            TagScrollView tagScroll = Scroll<TagScrollView>(go);
            TagItem[] tags = new TagItem[3];
            for (int i = 0; i < tags.Length; i++)
            {
                tags[i] = Item<TagItem>(tagScroll, "Tag" + i, i == 0);
                Inspect(tags[i], "_tagSprite", Resources.Load<Sprite>("tag_" + i));
                // LockIndex is i−1, so tag 0 gets −1 and tags 1 and 2 get 0 and 1; only tags 1 and
                // 2 get a lock button.
                Inspect(tags[i], "LockIndex", i - 1);
                Inspect(tags[i], "expendCount", 10);
                tags[i].Lock.SetActive(false);
                if (i > 0)
                {
                    Inspect(tags[i], "LockObj", Child(tags[i].gameObject, "Lock", typeof(Button)));
                }
            }
            Inspect(ui, "_tagTges", tags);
            Inspect(tagScroll, "tagGroup", tags);
            Detach(Inspect(tagScroll, "defaultTag", tags[0]));

            // The summary page starts hidden. Its page buttons get Images, and the picture
            // template under PicSummaryScroll stays inactive.
            ui.SummaryPage.gameObject.SetActive(false);
            foreach (string button in new[] { "PageDownBtn", "PageUpBtn" })
            {
                ui.SummaryPage.transform.Find(button).gameObject.AddComponent<Image>();
            }
            PicSummaryScroll summary = go.GetComponentInChildren<PicSummaryScroll>(true);
            GameObject picture = Child(summary.gameObject, "ImageTemp", typeof(ChoosePicObj));
            picture.SetActive(false);
            Inspect(summary, "ImageTemp", picture);
        });

        Scene("UI/UIUnLock", go =>
        {
            SongRecommendUI[] apps = new SongRecommendUI[4];
            for (int i = 0; i < apps.Length; i++)
            {
                apps[i] = Child(go, "App" + i, typeof(SongRecommendUI)).GetComponent<SongRecommendUI>();
                apps[i].gameObject.SetActive(false);
            }
            UIUnLock unlock = go.GetComponent<UIUnLock>();
            Inspect(unlock, "Apps", apps);
            // The continue button is on the success panel, hidden until a share succeeds.
            GameObject success = (GameObject)Field(unlock, "SuccessPannel").GetValue(unlock);
            ((Button)Field(unlock, "GoonBtn").GetValue(unlock)).transform.SetParent(success.transform);
            success.SetActive(false);
        });
    }

    private static Color Swatch(int i)
    {
        // Colour runs along twelve steps: i=0 gives (0, 1, 0.5) and i=6 gives (0.5, 0.5, 0.5).
        return new Color(i / 12f, 1f - i / 12f, 0.5f);
    }

    /// <summary>
    /// A horizontal list of the screen, fading as a whole.
    /// </summary>
    private static T Scroll<T>(GameObject ui) where T : BtnScrollView
    {
        T scroll = ui.GetComponentInChildren<T>(true);
        // Scroll views are found even when inactive, forced horizontal, and given a CanvasGroup
        // and a ScrollRect whose private m_Content is a new Content child.
        scroll.isHorizontal = true;
        scroll.gameObject.AddComponent<CanvasGroup>();
        Inspect(scroll.gameObject.AddComponent<ScrollRect>(), "m_Content", Child(scroll.gameObject, "Content").GetComponent<RectTransform>());
        return scroll;
    }

    /// <summary>
    /// A list entry of a scroll view: a toggle with the item script, on when it is the default one.
    /// </summary>
    private static T Item<T>(BtnScrollView scroll, string name, bool isOn) where T : Component
    {
        // Entries go directly under the scroll view object, not under its Content child.
        GameObject item = Child(scroll.gameObject, name, typeof(Toggle), typeof(T));
        item.GetComponent<Toggle>().isOn = isOn;
        return item.GetComponent<T>();
    }

    /// <summary>
    /// Sets a serialized field, as the inspector does.
    /// </summary>
    private static object Inspect(object target, string name, object value)
    {
        // The name must match a field found on the runtime type, and private fields of base
        // classes are not searched. An unknown name leaves field null, so the next line throws.
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // The old value is returned so callers can detach the blank it held.
        object before = field.GetValue(target);
        field.SetValue(target, value);
        return before;
    }

    /// <summary>
    /// Takes a blank child that an entry replaces out of the prefab.
    /// </summary>
    private static void Detach(object blank)
    {
        ((Component)blank).transform.SetParent(null);
    }
}
