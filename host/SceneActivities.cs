/*
 * Fills in the scene data for the LaunchBall and CleanUp step prefabs and the CleanUp screen:
 * field values, positions, sprites and child objects that the step scripts read. Each setup goes
 * in through Scene, so it runs after the prefab's script component is on the object. Anchors
 * builds rows of empty, positioned children, and Question fills in one question's box sprites and
 * its options.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;

/// <summary>
/// Scene data for LaunchBall, CleanUp and the transition.
/// </summary>
public static partial class Host
{
    private static void SceneActivities()
    {
        Scene("pfb/step/LaunchBall", go =>
        {
            LaunchBallStep step = go.GetComponent<LaunchBallStep>();
            step.StepName = "LaunchBall";
            DrawBoard board = step.drawBoard;
            // The corners make a board 1200 wide and 600 high, running from y −100 to 500.
            board.TopLeft.localPosition = new Vector3(-600f, 500f, 0f);
            board.TopRight.localPosition = new Vector3(600f, 500f, 0f);
            board.BottomLeft.localPosition = new Vector3(-600f, -100f, 0f);
            board.BottomRight.localPosition = new Vector3(600f, -100f, 0f);
            board.ShapeArr = new Sprite[] { Resources.Load<Sprite>("Step1_Shape_0"), Resources.Load<Sprite>("Step1_Shape_1") };
            step.PointInfo.localPosition = new Vector3(0f, -450f, 0f);
            step.MouthTrans.localPosition = new Vector3(0f, -300f, 0f);
            step.CannonRotate = new Vector3[] { new Vector3(0f, 0f, -60f), new Vector3(0f, 0f, 60f) };
            // The bullet's _img is the Image added to the same template object.
            step.ShellOutTemp.AddComponent<ColorBullet>()._img = step.ShellOutTemp.AddComponent<Image>();
            // Six anchors from x 300 to 800, 100 apart.
            step.ShellOutAnchor = Anchors(go, "ShellOutAnchor", 300f, 400f, 500f, 600f, 700f, 800f);
        });
        Scene("pfb/step/CleanUp", go =>
        {
            CleanUpStep step = go.GetComponent<CleanUpStep>();
            step.StepName = "CleanUp";
            step.QuestionPos = Anchors(go, "QuestionPos", -2000f, 0f, 2000f);
            step.MxsAni = new FrameAnima[3];
            for (int i = 0; i < step.MxsAni.Length; i++)
            {
                step.MxsAni[i] = Child(go, "Mxs" + i, typeof(FrameAnima)).GetComponent<FrameAnima>();
            }
            Question(step.ArticaleQus_1);
            Question(step.ArticaleQus_2);
        });
        Scene(UIManager.UIPath(EUITYPE.CleanUp), go => go.GetComponent<UICleanUp>().ScheduleText.text = "1/20");
    }

    private static void Question(ArticaleQuestion question)
    {
        // Five box sprites, Step2_ClearUp_Box_0 to _4, load from Resources, and any that is
        // missing stays null.
        question.BoxSprite = new Sprite[5];
        for (int i = 0; i < question.BoxSprite.Length; i++)
        {
            question.BoxSprite[i] = Resources.Load<Sprite>("Step2_ClearUp_Box_" + i);
        }
        Transform[] slots = Anchors(question.gameObject, "OptionPos", -300f, 0f, 300f);
        // Each option's index matches its slot, so option i pairs with optionPosList[i]: three
        // options, at x −300, 0 and 300.
        for (int i = 0; i < slots.Length; i++)
        {
            ArticaleOption option = Child(question.gameObject, "Option" + i, typeof(Button), typeof(ArticaleOption)).GetComponent<ArticaleOption>();
            option.index = i;
            question.articaleOption.Add(option);
            question.optionPosList.Add(slots[i]);
        }
    }

    /// <summary>
    /// Empty children placed along x, as the prefab's anchors are.
    /// </summary>
    private static Transform[] Anchors(GameObject parent, string name, params float[] xs)
    {
        // One child per x value, named by the name plus its index; with no xs the array is empty.
        Transform[] points = new Transform[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            points[i] = Child(parent, name + i).transform;
            points[i].localPosition = new Vector3(xs[i], 0f, 0f);
        }
        return points;
    }
}
