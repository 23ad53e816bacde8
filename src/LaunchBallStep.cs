/*
 * Runs a cannon mini-game step. Prepare loads color and step voice clips through asset callbacks.
 * BeginStep builds a queue of 30 colors, lays out the upcoming shells and starts the barrel swing
 * and eye tweens. Each press and release fires one bullet along the barrel's current angle, a
 * random distance between the board's bottom edge and its far edge. Landing is handed to
 * drawBoard, and after the last shot a screenshot sequence with voice clips runs. QuitStep removes
 * the broadcast listeners that BeginStep adds, destroys the shells and, unless restarting, unloads
 * the audio.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityFramework;
using DG.Tweening;
using System;

public class LaunchBallStep : GameStepBase, IGameStep {
    #region 属性
    /// <summary>
    /// Every color entry from XmlManager's ColorData list. BeginStep pads from indices 0 to 11, so
    /// it needs at least 12 entries.
    /// </summary>
    List<Colordata> _colordata;
    #endregion

    #region UI对象
    #region 游戏非UI
    public DrawBoard drawBoard;
    public RectTransform PointInfo;
    public Transform MouthTrans;
    public GameObject Cannon;
    public GameObject CannonB;
    public GameObject CannonM;
    public GameObject Eyes;
    public Image Shell;
    public Transform BulletFlyParent;
    public ColorBullet ColorBulletTemp;
    public Vector3[] CannonRotate;
    #endregion
    #endregion

    #region 变量
    /// <summary>
    /// Colors in firing order. _launchSchedule indexes the next one to fire, and the cannon's Shell
    /// image shows that entry.
    /// </summary>
    List<Colordata> _flowPath = new List<Colordata>();


    /// <summary>
    /// Signed angles from this object's up axis to the board's top-left, top-right, bottom-left and
    /// bottom-right corners, measured from PointInfo. ClickUp uses the first two to tell a top-edge
    /// hit from a side hit.
    /// </summary>
    float[] angleRange = new float[4];
    /// <summary>
    /// Perpendicular distances from PointInfo to the board's top, bottom and left edges, filled by
    /// InitPosInfo.
    /// </summary>
    float disUp;
    float disDown;
    float disLeft;
    Vector3 eyesPos;
    int _totalCount = 30;
    /// <summary>
    /// Press duration of the last shot. It is set in ClickUp, handed to drawBoard when the bullet
    /// lands, then cleared.
    /// </summary>
    float _clickTime = 0;
    int _launchSchedule = 0;
    protected Sequence _mySequence;
    bool _isInit = false;
    #endregion


    #region 公共函数
    /// <summary>
    /// Must run before BeginStep. It fills the angle and distance data that ClickUp relies on and
    /// creates ShellOutList, which InitShellOut reads.
    /// </summary>
    public override void Init() {
        base.Init();
        InitPosInfo();
        drawBoard.DrawBoardInit();
        ShellOutList = new List<GameObject>();
        _flowPath = new List<Colordata>();
    }
    string _colorSoundHead = "color_";
    string _stepSoundHead = "s1_";
    string[] _clipName = new string[] { "welcome", "guide", "click", "lunch", "camera", "end0", "end1", "end2" };
    AudioClip[] _colorClip;
    AssetItem _colorSoundAsset;
    public override IEnumerator Prepare(object customPar = null) {
        UIManager.Instance.OpenUI(EUITYPE.Waiting, UIWaitingAppeared);
        ColorXToData colortodata = XmlManager.Instance.ColorData;
        _colordata = new List<Colordata>();
        _colordata = colortodata.List;
        // The asset items are built once and reused, so later Prepare calls pass the existing
        // items to LoadAssetIfNeed. Each color clip name is the prefix plus the color Id.
        if (_colorSoundAsset == null) {
            List<string> soundNames = new List<string>();
            for (int i = 0; i < _colordata.Count; i++) {
                soundNames.Add(_colorSoundHead + _colordata[i].Id);
            }
            _colorSoundAsset = new AssetItem("sound/color", soundNames.ToArray()).SetHotUpdate()
                .SetFinishCallBack(LoadColorSoundAssetDone);
        }
        LoadAssetIfNeed(_colorSoundAsset);
        if (_stepSoundAsset == null) {
            List<string> soundNames = new List<string>();
            for (int i = 0; i < _clipName.Length; i++) {
                soundNames.Add(_stepSoundHead + _clipName[i]);
            }
            _stepSoundAsset = new AssetItem("sound/step1", soundNames.ToArray()).SetHotUpdate()
                .SetFinishCallBack(LoadStepSoundAssetDone);
        }
        LoadAssetIfNeed(_stepSoundAsset);
        // Each finished load callback decrements _needLoadResCount, a failed one too (its error
        // is logged), so this loop ends once both are done.
        while (_needLoadResCount > 0) {
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }
    AssetItem _stepSoundAsset;
    /// <summary>
    /// Filled by LoadStepSoundAssetDone. Update, HideUIWaiting and ScreenShot index it directly, so
    /// they need the step clips to have loaded.
    /// </summary>
    Dictionary<string, AudioClip> _stepClicp;
    public override void ReleaseAsset() {
    }

    public override void BeginStep() {
        UIManager.Instance.OpenUI(EUITYPE.Waiting, UIWaitingAppeared);
        drawBoard.CleanDrawBoard();
        _launchSchedule = 0;
        guideTime = 0;
        operateTime = 0;
        // The queue starts with every color entry once and is then padded to _totalCount. The
        // first 16 padding entries come from indices 0 to 4, the rest from 5 to 11. With 12
        // entries, 18 are added: 16 from the first range and 2 from the second.
        _flowPath.Clear();
        _flowPath.AddRange(_colordata);
        int i = 0;
        for (int j = _flowPath.Count; j < _totalCount; j++) {
            if (i < 16) {
                _flowPath.Add(_colordata[UnityEngine.Random.Range(0, 5)]);
            }
            else {
                _flowPath.Add(_colordata[UnityEngine.Random.Range(5, 12)]);
            }
            i++;
        }
        // The whole list, fixed entries included, goes through RandomList before the first color
        // is shown in Shell.
        _flowPath.RandomList();
        Shell.transform.localScale = Vector3.one;
        Shell.color = _flowPath[0].Color;
        InitShellOut();
        BeginRotate();
        EyesAni();
        // The tip animation is shown only when ProxyPlayer.Guide(0) returns false. OnPointerDown
        // calls BeGuide(0) when a press interrupts the guide.
        if (!ProxyPlayer.Instance.Guide(0)) {
            Guide.gameObject.SetActive(true);
            Guide.Play();
        }
        else {
            Guide.gameObject.SetActive(false);
        }
        // Reset so ScreenShot can run once for this round. The three listeners added here are
        // removed again in QuitStep.
        _screenShot = false;
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.LaunchBallScreenShotKey, ScreenShot);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.LaunchBallStep_HomeBtnClick, OnHomeClick);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.LaunchBallStep_ScreenShotOver, ScreenShotOver);
    }
    public override void QuitStep(bool isRestart = false) {
        // Cancels pending Invoke calls such as StepEnd, CameraEnd, PlayColorSound and
        // HideUIWaiting, so none of them fire after the step has ended.
        CancelInvoke();

        _mySequence.Kill();
        EyesTween_1.Kill();
        EyesTween_2.Kill();
        // The barrel is reset to no rotation; BeginRotate then adds 45 degrees on top.
        CannonM.transform.rotation = Quaternion.identity;
        if (ShellOutList.Count > 0) {
            for (int i = 0; i < ShellOutList.Count; i++) {
                Destroy(ShellOutList[i]);
            }
            ShellOutList.Clear();
        }
        drawBoard.CleanDrawBoard();
        _flowPath.Clear();
        _stepBegin = false;
        _isGuide = false;
        welcomeAudio = false;
        UIManager.Instance.CloseUI(EUITYPE.LaunchBall);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.LaunchBallScreenShotKey, ScreenShot);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.LaunchBallStep_HomeBtnClick, OnHomeClick);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.LaunchBallStep_ScreenShotOver, ScreenShotOver);
        // On restart the loaded clips are kept. Otherwise their audio data is unloaded and the
        // references cleared, so the null checks in the load callbacks rebuild them when those run
        // again.
        if (!isRestart) {
            if (_stepClicp != null) {
                for (int i = 0; i < _clipName.Length; i++) {
                    if (_stepClicp.ContainsKey(_clipName[i])) {
                        _stepClicp[_clipName[i]].UnloadAudioData();
                    }
                }
                _stepClicp = null;
            }
            if (_colorClip != null) {
                for (int i = 0; i < _colorClip.Length; i++) {
                    _colorClip[i].UnloadAudioData();
                }
                _colorClip = null;
            }
        }
    }
    public override void Finish() {
    }

    /// <summary>
    /// Clips are stored in _colordata order, so clip i belongs to entry i. PlayColorSound finds a
    /// clip by Id minus 10001, which matches only when entry i has Id 10001 + i.
    /// </summary>
    void LoadColorSoundAssetDone(AssetItem item) {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED) {
            if (_colorClip == null) {
                _colorClip = new AudioClip[_colordata.Count];
                for (int i = 0; i < _colorClip.Length; i++) {
                    _colorClip[i] = item.AssetObjectDic[_colorSoundHead + _colordata[i].Id] as AudioClip;
                }
            }
            _needLoadResCount--;
        }
        else {
            Debug.LogError(StepName + " 加载音频资源失败");
            _needLoadResCount--;
        }
    }
    void LoadStepSoundAssetDone(AssetItem item) {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED) {
            // Keys are the short names from _clipName; for example, asset "s1_guide" is stored
            // under "guide". The dictionary is built only while it is null.
            if (_stepClicp == null) {
                _stepClicp = new Dictionary<string, AudioClip>();
            for (int i = 0; i < _clipName.Length; i++) {
                    string name = _stepSoundHead + _clipName[i];
                    _stepClicp.Add(_clipName[i], item.AssetObjectDic[name] as AudioClip);
                }
            }
            _needLoadResCount--;
        }
        else {
            Debug.LogError(StepName + " 加载音频资源失败");
            _needLoadResCount--;
        }
    }
    private void InitPosInfo() {
        // Each corner direction is taken from PointInfo's position.
        angleRange[0] = Angle_360(transform.up, drawBoard.TopLeft.position - PointInfo.transform.position);
        angleRange[1] = Angle_360(transform.up, drawBoard.TopRight.position - PointInfo.transform.position);
        angleRange[2] = Angle_360(transform.up, drawBoard.BottomLeft.position - PointInfo.transform.position);
        angleRange[3] = Angle_360(transform.up, drawBoard.BottomRight.position - PointInfo.transform.position);
        disUp = DisPoint2Line(PointInfo.transform.position, drawBoard.TopLeft.position, drawBoard.TopRight.position);
        disDown = DisPoint2Line(PointInfo.transform.position, drawBoard.BottomLeft.position, drawBoard.BottomRight.position);
        disLeft = DisPoint2Line(PointInfo.transform.position, drawBoard.TopLeft.position, drawBoard.BottomLeft.position);
        eyesPos = Eyes.transform.localPosition;
    }

    /// <summary>
    /// 炮筒左右摇动动画
    /// </summary>
    private void BeginRotate() {
        if (_mySequence != null) {
            _mySequence.Kill();
        }
        CannonM.transform.Rotate(new Vector3(0, 0, 45));
        // CannonRotate needs at least two entries. The sequence alternates between them, two
        // seconds each, looping without end at linear speed. It is paused during a shot and
        // resumed in AniDone.
        _mySequence = DOTween.Sequence();
        _mySequence.Append(CannonM.transform.DORotate(CannonRotate[0], 2, RotateMode.Fast));
        _mySequence.Append(CannonM.transform.DORotate(CannonRotate[1], 2, RotateMode.Fast));
        _mySequence.SetLoops(-1);
        _mySequence.SetEase(Ease.Linear);
        _mySequence.Play();
    }

    private void InitShellOut() {
        if (ShellOutList.Count > 0) {
            for (int i = 0; i < ShellOutList.Count; i++) {
                Destroy(ShellOutList[i]);
            }
            ShellOutList.Clear();
        }
        // The loop starts at 1, so there is one shell per anchor after the first. Shell i shows
        // _flowPath[i], the colors after the one in the cannon's Shell image. Anchor 0 is where
        // BulletMove sends the front shell to vanish.
        for (int i = 1; i < ShellOutAnchor.Length; i++) {
            GameObject item = Instantiate(ShellOutTemp);
            item.ReplaceNameWithoutClone();
            item.transform.SetParent(ShellOutParent);
            item.transform.localScale = Vector3.one;
            item.transform.position = ShellOutAnchor[i].position;
            item.SetActive(true);
            GetBulletColor(item, i);
            ShellOutList.Add(item);
        }

    }
    private float Angle_360(Vector3 from_, Vector3 to_) {
        // Vector3.Angle is unsigned, 0 to 180, and the cross product's z supplies the side. For
        // example, from (0,1,0) to (-1,1,0) gives cross z 1 and returns -45, while to (1,1,0) it
        // returns 45.
        if (Vector3.Cross(from_, to_).z > 0) {
            return -Vector3.Angle(from_, to_);
        }
        else
            return Vector3.Angle(from_, to_);
    }
    /// <summary>
    /// Gives the distance from point to the infinite line through the two points, using Pythagoras.
    /// It subtracts the squared length of the projection onto the line from the squared length of
    /// point minus linePoint1. Example: point (0,0,0) and a line through (0,3,0) and (4,3,0) give
    /// sqrt(9 - 0) = 3.
    /// </summary>
    public static float DisPoint2Line(Vector3 point, Vector3 linePoint1, Vector3 linePoint2) {
        Vector3 point2SplitPoint = point - linePoint1;
        Vector3 lineDir = linePoint2 - linePoint1;
        Vector3 projPoint2SplitPoint = Vector3.Project(point2SplitPoint, lineDir);
        float crossLen = Mathf.Sqrt(Mathf.Pow(Vector3.Magnitude(point2SplitPoint), 2) -
            Mathf.Pow(Vector3.Magnitude(projPoint2SplitPoint), 2));
        return crossLen;
    }

    private void Launch(float Angles, float minDis, float maxDis, bool isRight) {
        // The random distance lies between the bottom edge and the far edge along the firing line,
        // and sine and cosine split it into offsets from the mouth. Example: angle 30 and distance
        // 10 give x 5 and y about 8.66. x is added for a right tilt and subtracted otherwise.
        float distance = UnityEngine.Random.Range(minDis, Mathf.Abs(maxDis));
        float x = distance * Mathf.Sin(Mathf.Abs(Angles * Mathf.Deg2Rad));
        float y = distance * Mathf.Cos(Mathf.Abs(Angles * Mathf.Deg2Rad));
        Vector3 pos;
        if (isRight) {
            pos = new Vector3(MouthTrans.position.x + x, MouthTrans.position.y + y, MouthTrans.position.z);
        }
        else
            pos = new Vector3(MouthTrans.position.x - x, MouthTrans.position.y + y, MouthTrans.position.z);
        // The cannon's shell vanishes while the bullet flies. If colors remain, it regrows with
        // the next color after _launchSchedule advances.
        Shell.transform.localScale = Vector3.zero;
        ColorBullet _bullet = Instantiate(ColorBulletTemp.gameObject).GetComponent<ColorBullet>();
        _bullet.transform.SetParent(BulletFlyParent);
        _bullet.BulletGoOff(MouthTrans.transform.position, pos, _flowPath[_launchSchedule].Color, BulletFlyOver);
        _launchSchedule += 1;
        if (_launchSchedule < _totalCount) {
            Shell.color = _flowPath[_launchSchedule].Color;
            Shell.transform.DOScale(1, 0.1f);
        }
    }
    void BulletFlyOver(ColorBullet _bullet) {
        // AniDone is passed to drawBoard as its completion callback. _clickTime is cleared for the
        // next shot.
        drawBoard.GetBullet(_bullet, _clickTime, AniDone);
        _clickTime = 0;
    }
    void AniDone() {
        _mySequence.Play();
        // Clearing _isAni is what lets OnPointerDown accept the next press.
        _isAni = false;
        Shell.gameObject.SetActive(true);
        // _launchSchedule already counts the bullet just fired, so 15 means the fifteenth shot has
        // landed. _totalCount means the last shot has landed, and StepEnd follows half a second
        // later.
        if (_launchSchedule == 15) {
            BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.LaunchBallScheduleKey);
        }
        else if (_launchSchedule == _totalCount) {
            Invoke("StepEnd", 0.5f);
        }
    }
    void StepEnd() {
        _mySequence.Pause();
        ScreenShot();
    }
    #endregion

    #region 事件
    bool isPointerDown = false;
    bool longPressTriggered = false;
    /// <summary>
    /// Seconds a press may be held before Update fires the shot on its own.
    /// </summary>
    public float durationThreshold = 5f;
    private float timePressStarted;

    private float guideTime = 0;
    private float operateTime = 0;

    private void Update() {
        if (_stepBegin) {
            if (isPointerDown && !longPressTriggered) {
                operateTime = 0;
                // While the press is held, the guide animation is stopped and the idle timer is
                // reset every frame.
                if (!longPressTriggered && Guide.IsPlaying) {
                    _isGuide = false;
                    Guide.Stop();
                    Guide.gameObject.SetActive(false);
                }
                // Check for holding down the touch
                if (Time.time - timePressStarted > durationThreshold) {
                    // Trigger long press event
                    longPressTriggered = true;
                    // ClickUp clears isPointerDown, so the real release that comes later does
                    // nothing in OnPointerUp.
                    ClickUp();
                }
            }            
            // While guiding, the guide clip repeats every clip length plus 5 seconds. Otherwise,
            // after clip length plus 15 seconds without a press, guiding restarts with both the
            // animation and the clip. With a 3-second clip, it repeats every 8 seconds and
            // restarts after 18 idle seconds.
            if (_isGuide) {
                guideTime += Time.deltaTime;
                if (guideTime >= _stepClicp["guide"].length + 5) {
                    guideTime = 0;
                    AudioManager.Instance.PlaySound(_stepClicp["guide"]);
                }
            }
            else {
                if (operateTime > _stepClicp["guide"].length + 15) {
                    operateTime = 0;
                    guideTime = 0;
                    _isGuide = true;
                    Guide.Play();
                    AudioManager.Instance.PlaySound(_stepClicp["guide"]);
                }
            }
            operateTime += Time.deltaTime;
        }
    }

    Tween CannonMTween_1, CannonMTween_2;
    public void OnPointerDown() {
        if (_isGuide) {
            _isGuide = false;
            Guide.Stop();
            Guide.gameObject.SetActive(false);
            ProxyPlayer.Instance.BeGuide(0);
        }
        // _isAni stays true from the press until AniDone, so presses during a bullet's flight or
        // the board animation are ignored. Such presses still dismiss the guide.
        if (_isAni)
            return;

        if (_launchSchedule >= _totalCount)
            return;

        _isAni = true;
        _mySequence.Pause();
        timePressStarted = Time.time;
        isPointerDown = true;
        longPressTriggered = false;
        // Squashes the barrel while the press is held. The tweens are stored so ClickUp can kill
        // them before restoring the scale.
        CannonMTween_1 = CannonM.transform.DOScaleX(0.95f, 0.3f);
        CannonMTween_2 = CannonM.transform.DOScaleY(0.8f, 0.3f);
        AudioManager.Instance.PlaySound(_stepClicp["click"]);
    }
    public void OnPointerUp() {
        if (isPointerDown) {
            isPointerDown = false;
            ClickUp();
        }
    }
    private void ClickUp() {
        CannonMTween_1.Kill();
        CannonMTween_2.Kill();
        bool isRight = false;
        // eulerAngles.z lies in [0, 360). Values above 90 are tilts to the right and are mirrored;
        // for example, 330 becomes 30 with isRight true. A left tilt such as 20 keeps its value.
        float Angles = CannonM.transform.eulerAngles.z;
        if (Angles > 90) {
            Angles = 360 - Angles;
            isRight = true;
        }
        // Slanted distance from PointInfo to the bottom edge along the barrel: the perpendicular
        // distance divided by the cosine. For example, disDown 2 at 60 degrees gives 4.
        float DisDown = disDown / Mathf.Cos(Angles * Mathf.Deg2Rad);

        float DisMax;
        // Between the first two corner angles the firing line meets the top edge, reached at disUp
        // divided by the cosine. Otherwise it meets the left edge, at disLeft divided by the sine,
        // written as cos(90 - angle).
        if (Angles > angleRange[0] && Angles < angleRange[1]) {
            DisMax = disUp / Mathf.Cos(Angles * Mathf.Deg2Rad);
        }
        else {
            DisMax = disLeft / Mathf.Cos((90 - Angles) * Mathf.Deg2Rad);
        }
        Launch(Angles, DisDown, Mathf.Abs(DisMax), isRight);
        // Measured after Launch but read only when the bullet lands, in BulletFlyOver.
        _clickTime = Time.time - timePressStarted;
        timePressStarted = 0;
        isPointerDown = false;
        // 30 equals _totalCount, so the shell strip advances only while shots remain.
        if (_launchSchedule < 30) {
            BulletMove();
        }
        CannonM.transform.DOScale(Vector3.one, 0.1f).OnComplete(TrembleAni);
        AudioManager.Instance.PlaySound(_stepClicp["lunch"]);
        // The color's name clip plays once the launch clip has ended.
        Invoke("PlayColorSound", _stepClicp["lunch"].length);
    }
    
    void PlayColorSound() {
        // Launch already advanced _launchSchedule, so minus 1 is the color just fired.
        AudioManager.Instance.PlaySound(_colorClip[_flowPath[_launchSchedule - 1].Id - 10001]);
    }
    #endregion

    #region Shell动画
    public GameObject ShellOutTemp;
    public Transform ShellOutParent;
    public Transform[] ShellOutAnchor;
    List<GameObject> ShellOutList;
    /// <summary>
    /// Shll子弹移动动画
    /// </summary>
    private void BulletMove() {
        // Shell i sits at anchor i + 1, so each shell moves one anchor forward. The front shell
        // also shrinks to zero at anchor 0 and is then recycled by FirstShellHanle.
        for (int i = 0; i < ShellOutList.Count; i++) {
            ShellOutList[i].transform.DOMove(ShellOutAnchor[i].position, 0.3f);
            if (i == 0) {
                ShellOutList[i].transform.DOScale(0, 0.3f).OnComplete(FirstShellHanle);
            }
        }
    }
    /// <summary>
    /// 子弹第一个隐藏后重置位置大小(仅用于模拟无限子弹)
    /// </summary>
    private void FirstShellHanle() {
        // The front shell moves to the last anchor and the back of the list, taking the color at
        // _launchSchedule + 5. With six anchors, the five shells start on indices 1 to 5, and
        // after the first shot the recycled one takes index 6.
        GameObject target = ShellOutList[0];
        target.transform.position = ShellOutAnchor[ShellOutAnchor.Length - 1].position;
        target.transform.localScale = Vector3.one;
        GetBulletColor(target, _launchSchedule + 5);
        ShellOutList.RemoveAt(0);
        ShellOutList.Add(target);
    }
    /// <summary>
    /// 获取子弹的颜色
    /// </summary>
    private void GetBulletColor(GameObject Shell, int index) {
        // Indices at or past _totalCount have no color, so the shell is hidden and the strip
        // empties over the last shots.
        if (index < _totalCount) {
            ColorBullet currentBullet = Shell.GetComponent<ColorBullet>();
            if (currentBullet != null) {
                currentBullet._img.color = _flowPath[index].Color;
            }
        }
        else {
            Shell.SetActive(false);
        }
    }
    #endregion

    #region TIPS动画
    public FrameAnima Guide;
    private bool _screenShot;
    #endregion



    #region UI
    public GameObject Mask;

    /// <summary>
    /// Loading chain: the waiting screen opens, then the LaunchBall UI, and two seconds after that
    /// UI appears HideUIWaiting closes the waiting screen.
    /// </summary>
    private void UIWaitingAppeared(UIBase uibase) {
        UIManager.Instance.OpenUI(EUITYPE.LaunchBall, UILaunchBallAppeared);
    }
    void UILaunchBallAppeared(UIBase uibase) {
        Invoke("HideUIWaiting", 2.0f);
    }
    void HideUIWaiting() {
        // Resumes the game music if it was the last one playing, otherwise starts it by name.
        if(UIManager.Instance.LastMusic == "bgm_game") {
            AudioManager.Instance.PlayMusic();
        }
        else
            UIManager.Instance.PlayCommonSound("bgm_game");
        // welcomeAudio keeps the welcome clip from playing twice before WelcomeEnd. Mask stays
        // active until WelcomeEnd, which also sets _stepBegin so that Update starts handling
        // presses and timers.
        if (!welcomeAudio) {
            welcomeAudio = true;
            AudioManager.Instance.PlaySound(_stepClicp["welcome"]);
        }
        Invoke("WelcomeEnd", _stepClicp["welcome"].length);
        Mask.SetActive(true);
        UIManager.Instance.CloseUI(EUITYPE.Waiting);
    }
    bool welcomeAudio = false;
    void WelcomeEnd() {

        welcomeAudio = false;
        _stepBegin = true;
        Mask.SetActive(false);
        // Players for whom Guide(0) is false hear the guide clip here. Update then repeats it
        // while _isGuide holds.
        if (!ProxyPlayer.Instance.Guide(0) && !_isGuide) {
            AudioManager.Instance.PlaySound(_stepClicp["guide"]);
            _isGuide = true;
        }
    }
    #endregion
    protected bool _isAni = false;
    bool _isGuide = false;
    bool _stepBegin = false;

    /// <summary>
    /// Short squash-and-stretch on the cannon body, 0.4 seconds in all, run once the barrel is back
    /// at full scale.
    /// </summary>
    void TrembleAni() {
        Sequence _seq = DOTween.Sequence();
        _seq.Append(CannonB.transform.DOScale(new Vector3(0.95f, 1.05f, 1), 0.1f));
        _seq.Append(CannonB.transform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.1f));
        _seq.Append(CannonB.transform.DOScale(new Vector3(1.0f, 1.0f, 1), 0.2f));
        _seq.Play();
    }
    Tween EyesTween_1, EyesTween_2;
    void EyesAni() {
        float currX = UnityEngine.Random.Range(-8f, 8f);
        float currY = UnityEngine.Random.Range(-8f, 8f);
        EyesTween_1 = Eyes.transform.DOLocalMoveX(eyesPos.x + currX, 1);
        // Chains itself on completion so the eyes wander in random ±8 offsets around their start
        // position until QuitStep kills the chain; BeginStep starts it again.
        EyesTween_2 = Eyes.transform.DOLocalMoveY(eyesPos.y + currY, 1).OnComplete(EyesAni);
    }

    private void ScreenShot() {
        // Reached from the screenshot key broadcast or from StepEnd; _screenShot lets it run only
        // once per round. drawBoard gets the camera and end1 clip lengths plus 0.5 seconds. Input,
        // the barrel swing and the guide are stopped before the camera clip plays.
        if (_screenShot)
            return;
        _screenShot = true;
        drawBoard.ScreenShot(_stepClicp["camera"].length + _stepClicp["end1"].length+0.5f);
        _mySequence.Pause();
        _stepBegin = false;
        if (_isGuide) {
            _isGuide = false;
            Guide.Stop();
            Guide.gameObject.SetActive(false);
        }
        AudioManager.Instance.PushMusic();
        AudioManager.Instance.PlaySound(_stepClicp["camera"]);
        Invoke("CameraEnd", _stepClicp["camera"].length);
    }
    private void CameraEnd() {
        AudioManager.Instance.PlaySound(_stepClicp["end1"],true);
        AudioManager.Instance.PlaySound(_stepClicp["end0"],true);
    }
    void OnHomeClick() {
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.JumpToStep, 0);
    }
    /// <summary>
    /// Runs on drawBoard's screenshot-over broadcast: it plays end2 and opens the transition UI.
    /// </summary>
    private void ScreenShotOver() {
        AudioManager.Instance.PlaySound(_stepClicp["end2"],true);
        UIManager.Instance.OpenUI(EUITYPE.Transition);
    }
}
