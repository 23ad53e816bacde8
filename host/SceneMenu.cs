/*
 * Supplies scene data for the main menu, parent lock, more-apps and settings screens: the list
 * entries and child objects their scripts index into. The settings setup builds six tabs as
 * parallel lists, one entry per SettingChildPanelType 1 to 6. It then reaches into the panels by
 * list position, so the order of the panels array decides whether the casts at indexes 0, 3, 4 and
 * 5 succeed. Field reads non-public instance fields by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// Scene data for the main menu, parent lock, settings, rest reminder and my works.
/// </summary>
public static partial class Host
{
    private static void SceneMenu()
    {
        Scene("UI/UIMainMenu", go => go.GetComponent<UIMainMenu>().DestoryType = UIDestroyType.Hide);
        Scene("UI/UIParentLock", go =>
        {
            UIParentLock parentLock = go.GetComponent<UIParentLock>();
            for (int i = 0; i < 3; i++)
            {
                parentLock.ImageList.Add(Child(go, "Image" + i, typeof(Image)).GetComponent<Image>());
            }
            // Ten shapes, each a SpriteRenderer child whose sprite is UI_ParentLock_ plus its
            // name, are added to SpriteList in this order.
            foreach (string path in new[] { "circle", "square", "triangle", "star", "heart", "rectangle", "ellipse", "diamond", "crescent", "hexagon" })
            {
                GameObject shape = Child(go, path, typeof(SpriteRenderer));
                shape.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI_ParentLock_" + path);
                parentLock.SpriteList.Add(shape);
            }
        });
        Scene("UI/UIMoreApp", go =>
        {
            UIMoreApp moreApp = go.GetComponent<UIMoreApp>();
            foreach (string template in new[] { "AppTemp1", "AppTemp2" })
            {
                // The blank object in each template field is replaced by a new UIMoreAppRecIcon
                // child.
                Swap(moreApp, template, Child(go, template, typeof(UIMoreAppRecIcon)).transform);
            }
        });
        Scene("UI/UISetting", go =>
        {
            UISetting setting = go.GetComponent<UISetting>();
            ToggleGroup tabs = go.AddComponent<ToggleGroup>();
            // Index 1 uses the base panel type. Each panel's type matches its list position, and
            // the casts below rely on that.
            Type[] panels = { typeof(PersonCenterPanel), typeof(SettingChildPanelBase), typeof(FeedBackPanel), typeof(SettingRestTimePanel), typeof(RecFriendPanel), typeof(RecAppPanel) };
            for (int i = 0; i < panels.Length; i++)
            {
                // Adding one skips the enum's value 0, so the tabs are types 1 to 6.
                SettingChildPanelType type = (SettingChildPanelType)(i + 1);
                setting.TypeList.Add(type);
                setting.ToggleList.Add(Child(go, type + "Toggle", typeof(Toggle)).GetComponent<Toggle>());
                // All tab toggles share one ToggleGroup on the settings object.
                setting.ToggleList[i].group = tabs;
                GameObject panel = Child(go, type + "Panel", panels[i]);
                panel.SetActive(false);
                setting.UIPanelList.Add(panel.GetComponent<SettingChildPanelBase>());
                setting.MenuBtnImgList.Add(Child(go, type + "Img", typeof(Image)).GetComponent<Image>());
                Text title = Child(go, type + "Title", typeof(Text)).GetComponent<Text>();
                title.text = type.ToString();
                setting.TitleList.Add(title);
            }

            // Index 0 is the PersonCenterPanel built above.
            PersonCenterPanel person = (PersonCenterPanel)setting.UIPanelList[0];
            Child(person.NameBtn.gameObject, "Text", typeof(Text));
            // The blank DateP and NameInput are swapped for new children, and DateP starts hidden.
            Swap(person.BabyPanel, "DateP", Child(person.BabyPanel.gameObject, "DateP", typeof(DatePanel)).GetComponent<DatePanel>());
            person.BabyPanel.DateP.gameObject.SetActive(false);
            Swap(person.BabyPanel, "NameInput", Child(person.BabyPanel.gameObject, "NameInput", typeof(InputFieldWrapper)).GetComponent<InputFieldWrapper>());
            // The prince and princess toggles share one group on the baby panel.
            ToggleGroup sex = person.BabyPanel.gameObject.AddComponent<ToggleGroup>();
            person.BabyPanel.TogglePrince.group = sex;
            person.BabyPanel.TogglePrincess.group = sex;

            Child(setting.UIPanelList[1].gameObject, "Scroll", typeof(ScrollRect), typeof(ScrollAboutUs));

            SettingRestTimePanel rest = (SettingRestTimePanel)setting.UIPanelList[3];
            ToggleGroup times = rest.gameObject.AddComponent<ToggleGroup>();
            // Each value gets a grouped toggle and a hidden chosen-marker image, so the three
            // lists stay aligned by index; GameRest treats a time of −1 as no limit.
            foreach (int minutes in new[] { -1, 15, 30, 45, 60, 90 })
            {
                rest.TimeList.Add(minutes);
                rest.ToggleList.Add(Child(rest.gameObject, "Time" + minutes, typeof(Toggle)).GetComponent<Toggle>());
                rest.ToggleList[rest.ToggleList.Count - 1].group = times;
                GameObject choosed = Child(rest.gameObject, "Choosed" + minutes, typeof(Image));
                choosed.SetActive(false);
                rest.ChoosedImg.Add(choosed.GetComponent<Image>());
            }

            RecFriendPanel friend = (RecFriendPanel)setting.UIPanelList[4];
            friend.DownLoadQRBtn.gameObject.AddComponent<Image>();
            friend.WeChatQRBtn.gameObject.AddComponent<Image>();

            RecAppPanel apps = (RecAppPanel)setting.UIPanelList[5];
            // The recommended-apps view is swapped for a new RecAppScroll, and one SongRecommendUI
            // ad under its Ads object is added to its private list.
            Swap(apps, "RecAppView", Child(apps.gameObject, "RecAppView", typeof(RecAppScroll)).GetComponent<RecAppScroll>());
            ((List<SongRecommendUI>)Field(apps.RecAppView, "ParentCenterAdObj").GetValue(apps.RecAppView)).Add(Child(apps.RecAppView.Ads, "Ad", typeof(SongRecommendUI)).GetComponent<SongRecommendUI>());
            setting.ImgPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// A serialized private field, as the inspector shows it.
    /// </summary>
    private static FieldInfo Field(object target, string name)
    {
        // Only non-public instance fields are searched. A public or unknown name returns null, and
        // the caller throws when it uses the result.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
