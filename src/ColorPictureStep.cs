/*
 * Runs the picture-colouring step. It loads step, colour, character and picture assets, shows a
 * waiting screen and then the colouring UI. It then cycles animated characters who ask for a
 * picture, wait while the player paints, and praise the result. UI and game events arrive through
 * BroadcastManager listeners added in BeginStep and removed in QuitStep, and the handlers drive
 * the Painter and the shape under _canvasBase. The character sequence and the painting timer are
 * chained through Invoke and InvokeRepeating by method name, so those methods must keep their
 * names. QuitStep cancels all of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityFramework;

public class ColorPictureStep : GameStepBase, IGameStep
{
    /// <summary>
    /// Paint surface whose brush texture, tool, colour, tag sprite and shape are set by the
    /// handlers below.
    /// </summary>
    [SerializeField]
    private Painter _painter;

    [SerializeField]
    private GameObject _paintCanvas;

    [SerializeField]
    private RectTransform _canvasBase;

    public RectTransform WalkRectOut;
    public RectTransform WalkRectIn;

    /// <summary>
    /// Indexed by _roleIndex, so it needs an entry for every value in roleIndexList, each matching
    /// the ask and praise clip of the same index.
    /// </summary>
    public CharControl[] charArr;

    /// <summary>
    /// The character on screen. ScreenShot and the animation chain dereference it, so they must run
    /// only after CharEnter has set it.
    /// </summary>
    private CharControl _currentChar;
    /// <summary>
    /// -1 means no character has been chosen yet, and GetEnterRole then has no previous character
    /// to exclude.
    /// </summary>
    private int _roleIndex = -1;
    private List<string> roleNameList = new List<string> { "猫小美", "小猪", "小猴", "小狼", "小兔", "萌萌" };
    /// <summary>
    /// Pool of candidate character indices. GetEnterRole takes the previous one out before the
    /// random pick and appends it back afterwards, so the order of this list shifts over time.
    /// </summary>
    private List<int> roleIndexList = new List<int> { 0, 1, 2, 3, 4, 5 };
    private string _picName = string.Empty;

    bool isOverTime = false;

    //声音资源
    string _charAskHead = "s3_ask_";
    string _charPraiseHead = "s3_praise_";
    string _stepSoundHead = "s3_";
    /// <summary>
    /// Keys of _stepClicp. Each asset path is _stepSoundHead plus the name, e.g. "s3_welcome".
    /// PlayUIAudio(_clipName[1]) relies on index 1 being "guide_1".
    /// </summary>
    string[] _clipName = { "welcome", "guide_1", "guide_2", "page", "choosepic", "end", "end_0", "end_1", "tool", "unlock" , "camera", "lack"};
    AssetItem _stepSoundAsset;
    AssetItem _charSoundAsset;
    AudioClip[] _askClip;
    AudioClip[] _praiseClip;
    Dictionary<string, AudioClip> _stepClicp;

    string _colorSoundHead = "color_";
    /// <summary>
    /// Ids sent with PictureStep_ColorChange. OnColorChanged looks the id up in _colorClip, so an
    /// id outside this list throws KeyNotFoundException. Asset paths are "color_" plus the id, e.g.
    /// "color_10001".
    /// </summary>
    int[] _colorId = { 10001, 10002, 10003, 10004, 10005, 10006, 10007, 10008, 10009, 10010, 10011, 10012 };
    Dictionary<int, AudioClip> _colorClip;
    AssetItem _colorSoundAsset;

    List<Picturedata> picData;
    AssetItem _pictureAsset;
    Texture[] _pictureTexture;

    /// <summary>
    /// Whole seconds of painting, counted by SetOverTime. ScreenShotOver reads it to choose the
    /// coin count.
    /// </summary>
    int colorTime = 0;
    /// <summary>
    /// Gates SetOverTime. It is true while a shape is on the canvas, false after Back, and can be
    /// switched by the PaintTimerSwitch broadcast through TimeSwich.
    /// </summary>
    bool setTime;

    /// <summary>
    /// Each character gets the out and in walk rectangles and stays hidden until CharEnter
    /// activates it.
    /// </summary>
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < charArr.Length; i++)
        {
            charArr[i].init(WalkRectOut,WalkRectIn);
            charArr[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds each asset bundle request only once and waits until every load callback has counted
    /// _needLoadResCount back down; a failed load counts down too (its error is logged).
    /// </summary>
    public override IEnumerator Prepare(object customPar = null)
    {
        if (_stepSoundAsset == null)
        {
            // Paths are built only together with the request; on later Prepare calls the existing
            // AssetItem is passed to LoadAssetIfNeed again.
            List<string> paths = new List<string>();

            for (int i = 0; i < _clipName.Length; i++)
            {
                paths.Add(_stepSoundHead + _clipName[i]);
            }

            _stepSoundAsset = new AssetItem("sound/step3", paths.ToArray()).SetHotUpdate(true).SetFinishCallBack(this.LoadStepSoundAssetDone, null, null);
        }

        LoadAssetIfNeed(_stepSoundAsset);

        if (_colorSoundAsset == null)
        {
            List<string> paths = new List<string>();

            for (int i = 0; i < _colorId.Length; i++)
            {
                paths.Add(_colorSoundHead + _colorId[i]);
            }

            _colorSoundAsset = new AssetItem("sound/color", paths.ToArray()).SetHotUpdate(true).SetFinishCallBack(this.LoadColorSoundAssetDone, null, null);
        }

        LoadAssetIfNeed(_colorSoundAsset);

        if (_charSoundAsset == null)
        {
            List<string> paths = new List<string>();

            // Two keys per role: role 0 gives "s3_ask_0" and "s3_praise_0". LoadCharSoundAssetDone
            // reads them back with the same pattern.
            for (int i = 0; i < roleNameList.Count; i++)
            {
                paths.Add(_charAskHead + i);
                paths.Add(_charPraiseHead + i);
            }

            _charSoundAsset = new AssetItem("sound/step3", paths.ToArray()).SetHotUpdate(true).SetFinishCallBack(this.LoadCharSoundAssetDone, null, null);
        }

        LoadAssetIfNeed(_charSoundAsset);

        if (_pictureAsset == null)
        {
            // picData fixes the order of _pictureTexture, which LoadPictureAssetDone fills by the
            // same index.
            picData = XmlManager.Instance.PictureData.List;

            List<string> paths = new List<string>();

            for (int i = 0; i < picData.Count; i++)
            {
                paths.Add(picData[i].Name);
            }

            _pictureAsset = new AssetItem("uitexture/step3", paths.ToArray()).SetHotUpdate(true).SetFinishCallBack(LoadPictureAssetDone, null, null);
        }

        LoadAssetIfNeed(_pictureAsset);

        // Polled once per fixed update; if a callback never lowers the counter, this coroutine
        // keeps waiting.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return null;

    }

    public override void ReleaseAsset()
    {
     
    }

    void Awake()
    {
 
    }

    /// <summary>
    /// Every listener added here is removed in QuitStep with the same type arguments and handler.
    /// After registration the Waiting UI opens, and its callback opens the colouring UI, which
    /// starts the character sequence.
    /// </summary>
    public override void BeginStep()
    {
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.PictureStep_HomeBtnClick, OnHomeClick);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.PictureStep_ReturnBtnClick, OnReturnBtnClicked);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.PictureStep_TakePhotoBtnClick, OnTakePhotoBtnClicked);
        BroadcastManager.AddListener<string>((ushort)EBROADCASTEVENT_UI.PictureStep_ChoosePicture, ChoosePic);
        BroadcastManager.AddListener<Color, int>((ushort)EBROADCASTEVENT_UI.PictureStep_ColorChange, OnColorChanged);
        BroadcastManager.AddListener<ETOOLNAME, Texture>((ushort)EBROADCASTEVENT_UI.PictureStep_ToolChange, OnToolChanged);
        BroadcastManager.AddListener<Sprite>((ushort)EBROADCASTEVENT_UI.PictureStep_TagChange, OnTagChanged);
        BroadcastManager.AddListener<Vector2>((ushort)EBROADCASTEVENT_GAME.SpawnTag, SpawnTag);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_GAME.ColorPicture_ScreenShotOver, ScreenShotOver);
        BroadcastManager.AddListener<bool>((ushort)BroadcastCmd.PaintTimerSwitch, TimeSwich);
        BroadcastManager.AddListener((ushort)EBROADCASTEVENT_UI.PictureStep_GetTime, SendTime);
        BroadcastManager.AddListener<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, PlayUIAudio);

        UIManager.Instance.OpenUI(EUITYPE.Waiting, UIWaitingAppeared);
    }

	public override void QuitStep(bool isRestart = false)
    {
        // Stops every pending Invoke on this component, including the character chain and the
        // repeating painting timer, so none of them fires after the step has quit.
        CancelInvoke();
        if (_currentChar != null)
        {
            _currentChar.gameObject.SetActive(false);
            _currentChar = null;
        }
        // Clears the selection so the next run starts with no previous character to exclude.
        _picName = string.Empty;
        _roleIndex = -1;
        UIManager.Instance.CloseUI(EUITYPE.ColorPicture);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.PictureStep_HomeBtnClick, OnHomeClick);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.PictureStep_ReturnBtnClick, OnReturnBtnClicked);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.PictureStep_TakePhotoBtnClick, OnTakePhotoBtnClicked);
        BroadcastManager.RemoveListener<string>((ushort)EBROADCASTEVENT_UI.PictureStep_ChoosePicture, ChoosePic);
        BroadcastManager.RemoveListener<Color, int>((ushort)EBROADCASTEVENT_UI.PictureStep_ColorChange, OnColorChanged);
        BroadcastManager.RemoveListener<ETOOLNAME, Texture>((ushort)EBROADCASTEVENT_UI.PictureStep_ToolChange, OnToolChanged);
        BroadcastManager.RemoveListener<Sprite>((ushort)EBROADCASTEVENT_UI.PictureStep_TagChange, OnTagChanged);
        BroadcastManager.RemoveListener<Vector2>((ushort)EBROADCASTEVENT_GAME.SpawnTag, SpawnTag);

        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_GAME.ColorPicture_ScreenShotOver, ScreenShotOver);
        BroadcastManager.RemoveListener<bool>((ushort)BroadcastCmd.PaintTimerSwitch, TimeSwich);
        BroadcastManager.RemoveListener((ushort)EBROADCASTEVENT_UI.PictureStep_GetTime, SendTime);
        BroadcastManager.RemoveListener<string, bool>((ushort)EBROADCASTEVENT_UI.PictureStep_PlayAudio, PlayUIAudio);

        // A restart keeps the loaded clips. Otherwise their audio data is unloaded and the fields
        // are set to null, and the load callbacks, which fill these fields only when they are
        // null, refill them when a later load completes.
        if (!isRestart)
        {
            ////资源
            if (_askClip != null)
            {
                for (int i = 0; i < _askClip.Length; i++)
                {
                    _askClip[i].UnloadAudioData();
                }

                _askClip = null;
            }

            if (_praiseClip != null)
            {
                for (int i = 0; i < _praiseClip.Length; i++)
                {
                    _praiseClip[i].UnloadAudioData();
                }

                _praiseClip = null;
            }

            // Iterates _clipName rather than the dictionary, and ContainsKey skips names that have
            // no entry.
            if (_stepClicp != null)
            {
                for (int i = 0; i < _clipName.Length; i++)
                {
                    if (_stepClicp.ContainsKey(_clipName[i]))
                    {
                        _stepClicp[_clipName[i]].UnloadAudioData();
                    }
                }

                _stepClicp = null;
            }

            if (_colorClip != null)
            {
                for (int i = 0; i < _colorId.Length; i++)
                {
                    if (_colorClip.ContainsKey(_colorId[i]))
                    {
                        _colorClip[_colorId[i]].UnloadAudioData();
                    }
                }

                _colorClip = null;
            }
        }
    }

    public override void Finish()
    {
        
    }

    void LoadStepSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            // The null check stops a repeated load from adding the same keys again, which
            // Dictionary.Add would reject with an exception.
            if (_stepClicp == null)
            {
                _stepClicp = new Dictionary<string, AudioClip>();

                for (int i = 0; i < _clipName.Length; i++)
                {
                    string clipPath = _stepSoundHead + _clipName[i];
                    AudioClip clip = item.AssetObjectDic[clipPath] as AudioClip;
                    _stepClicp.Add(_clipName[i], clip);
                }
            }

            // Decremented on success and on failure. Prepare and LoadCurrentShape wait for this
            // counter to reach zero.
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
            _needLoadResCount--;
        }
    }

    void LoadColorSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            if (_colorClip == null)
            {
                _colorClip = new Dictionary<int, AudioClip>();

                for (int i = 0; i < _colorId.Length; i++)
                {
                    string clipPath = _colorSoundHead + _colorId[i];
                    AudioClip clip = item.AssetObjectDic[clipPath] as AudioClip;
                    _colorClip.Add(_colorId[i], clip);
                }
            }

            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
            _needLoadResCount--;
        }
    }


    void LoadCharSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {

            // Both arrays are rebuilt together when either is null, with one slot per role name.
            if (_askClip == null || _praiseClip == null)
            {

                _askClip = new AudioClip[roleNameList.Count];
                _praiseClip = new AudioClip[roleNameList.Count];

                for (int i = 0; i < roleNameList.Count; i++)
                {
                    _askClip[i] = item.AssetObjectDic[_charAskHead + i] as AudioClip;
                    _praiseClip[i] = item.AssetObjectDic[_charPraiseHead + i] as AudioClip;
                }
            }

            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
            _needLoadResCount--;
        }
    }

    void LoadPictureAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            if (_pictureTexture == null)
            {
                _pictureTexture = new Texture[picData.Count];

                for (int i = 0; i < picData.Count; i++)
                {
                    _pictureTexture[i] = item.AssetObjectDic[picData[i].Name] as Texture;
                }
            }

            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
            _needLoadResCount--;
        }
    }

    void UIWaitingAppeared(UIBase uibase)
    {
        UIManager.Instance.OpenUI(EUITYPE.ColorPicture, UIAppeared);
    }

    void UIAppeared(UIBase uibase)
    {
        // The waiting screen stays for two seconds after the colouring UI appears; HideUIWaiting
        // then closes it and starts the welcome audio.
        Invoke("HideUIWaiting", 2);

        UIColorPicture uiColorPicture = (UIColorPicture)uibase;

        // Hands over the picture textures loaded in Prepare, in picData order.
        uiColorPicture.GetTexture(_pictureTexture);
    }

    void HideUIWaiting()
    {
        // Resumes the music if the game theme was the last one played; otherwise it starts that
        // theme.
        if (UIManager.Instance.LastMusic == "bgm_game")
        {
            AudioManager.Instance.PlayMusic();
        }
        else
        {
            UIManager.Instance.PlayCommonSound("bgm_game", false);
        }
        UIManager.Instance.CloseUI(EUITYPE.Waiting);
        

        AudioManager.Instance.PlaySound(_stepClicp["welcome"]);

        // The first character is chosen only once the welcome clip has had time to finish.
        Invoke("GetEnterRole", _stepClicp["welcome"].length);
    }

    IEnumerator PlayWelAudio()
    {
        while (_needLoadResCount > 0)
        {
            Debug.Log("_needLoadResCount = " + _needLoadResCount);
            yield return new WaitForFixedUpdate();
        }

        AudioManager.Instance.PlaySound(_stepClicp["welcome"]);

        Invoke("GetEnterRole", _stepClicp["welcome"].length);
    }

    void OnHomeClick()
    {
        // Asks the game to jump to step 0.
        BroadcastManager.Broadcast<int>((ushort)EBROADCASTEVENT_GAME.JumpToStep, 0);
    }

    void ChoosePic(string name)
    {
        _picName = name;

        // The shape loads asynchronously, while the choose-picture sound plays straight away.
        StartCoroutine(LoadCurrentShape());

        AudioManager.Instance.PlaySound(_stepClicp["choosepic"]);
    }

    void OnReturnBtnClicked()
    {
        // Stops the timer and drops the count, so leaving a picture gives no time credit. The
        // current character then asks again.
        CancelInvoke("SetOverTime");
        colorTime = 0;
        Back();
        CharExpectAni();
    }

    void OnTakePhotoBtnClicked()
    {
        // The timer stops but colorTime is kept, because ScreenShotOver reads it later to pick the
        // coin count.
        CancelInvoke("SetOverTime");
        ScreenShot();
        AudioManager.Instance.PlaySound(_stepClicp["camera"]);
        Invoke("PlayEndAudio", _stepClicp["camera"].length);//拍照保存
    }

    void PlayEndAudio()
    {
        // The upper bound is exclusive, so endIndex is 0 or 1 and picks "end_0" or "end_1".
        int endIndex = UnityEngine.Random.Range(0, 2);
        AudioManager.Instance.PlaySound(_stepClicp["end"], true);
        AudioManager.Instance.PlaySound(_stepClicp["end_" + endIndex], true);
    }

    void ScreenShotOver()
    {
        // Clears the canvas, then starts the happy, praise and walk-out sequence, which ends with
        // a new character arriving.
        Back();

        CharHappyAni();

        int coinCount;
        // Painting for more than 15 seconds gives a coin count in 6..10; 15 seconds or less gives
        // 1..5. Both upper bounds are exclusive. colorTime is then reset for the next picture.
        if (colorTime > 15)
        {
             coinCount =  UnityEngine.Random.Range(6, 11);
        }
        else
        {
            coinCount = UnityEngine.Random.Range(1, 6);
        }
        colorTime = 0;
        BroadcastManager.Broadcast<int>((ushort)EBROADCASTEVENT_GAME.ColorPictureCoinCount, coinCount);
    }

    public void ScreenShot()
    {
        // Needs _currentChar, because it sends that character's hand position along with the
        // canvas object before the photo is taken.
        BroadcastManager.Broadcast<GameObject, Vector3>((ushort)EBROADCASTEVENT_GAME.ColorPictureScreenShotKey, _canvasBase.gameObject, _currentChar.Hand.position);

        FixPNG.Instance.TakePhoto(_canvasBase.gameObject);
    }

    void OnToolChanged(ETOOLNAME toolName, Texture tex)
    {
        // A null texture keeps the brush texture that is already set.
        if (tex != null)
        {
            _painter.SetBrushTexture(tex);
        }

        _painter.SetBrushToolName(toolName);

        // Dragging is off for Paint and Seal, so they act on a single press. Eraser and Seal use
        // White, Rainbow uses Rainbown and the rest use OneColor. A tool not listed here keeps its
        // previous drag and colour settings.
        switch (toolName)
        {
            case ETOOLNAME.ThickPen:
                _painter.SetBrushCanDrag(true);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.OneColor);
                break;
            case ETOOLNAME.ThinPen:
                _painter.SetBrushCanDrag(true);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.OneColor);
                break;
            case ETOOLNAME.Eraser:
                _painter.SetBrushCanDrag(true);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.White);
                break;
            case ETOOLNAME.Paint:
                _painter.SetBrushCanDrag(false);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.OneColor);
                break;
            case ETOOLNAME.DazzlePen:
                _painter.SetBrushCanDrag(true);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.OneColor);
                break;
            case ETOOLNAME.Rainbow:
                _painter.SetBrushCanDrag(true);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.Rainbown);
                break;
            case ETOOLNAME.Seal:
                _painter.SetBrushCanDrag(false);
                _painter.SetBrushColorType(EBRUSHCOLORTYPE.White);
                break;
        }
    }

    void OnColorChanged(Color col, int id)
    {
        // Plays the sound for the colour before the brush takes the new colour; id must be one of
        // _colorId.
        AudioManager.Instance.PlaySound(_colorClip[id]);

        _painter.SetBrushColor(col);
    }

    void OnTagChanged(Sprite sprite)
    {
        _painter.SetBrushTagSprite(sprite);
    }

    void SpawnTag(Vector2 screenPos)
    {
        _painter.SpawnTag(screenPos);
    }

    IEnumerator LoadCurrentShape()
    {
        // Raised before the load request, so the wait below cannot end before the callback has
        // run.
        _needLoadResCount++;
        AssetItem shape = new AssetItem("gameobject/step3", _picName).SetHotUpdate(true).SetFinishCallBack(this.LoadCurrentShapeDone, null, null);

        ResourcesManager.Instance.Load(shape);

        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    void LoadCurrentShapeDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.RESOURCES_OBJECT_LOADED)
        {
            // Lowered before the setup below, so the waiting coroutine is released even if
            // instantiation throws.
            _needLoadResCount--;

            GameObject go = Instantiate((GameObject)item.AssetObjectDic[item.AssetNameList[0]]);

            go.ReplaceNameWithoutClone();
            // SetParent keeps the world transform by default, so scale and local position are
            // reset to fit the shape to _canvasBase.
            go.transform.SetParent(_canvasBase);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // The true argument also finds components on inactive children, so every CanvasBase in
            // the shape gets enabled.
            CanvasBase[] canvases = go.GetComponentsInChildren<CanvasBase>(true);
            for (int i = 0; i < canvases.Length; i++)
            {
                canvases[i].enabled = true;
            }

            _paintCanvas.SetActive(true);

            setTime = true;

            // Starts the once-per-second timer; SetOverTime counts only while setTime is true.
            InvokeRepeating("SetOverTime",1f,1f);
            

            _painter.SetShapeTrans(go.GetComponent<RectTransform>());
            // The loaded asset is unloaded once the instance exists.
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            // The counter is lowered on failure too, or LoadCurrentShape and the next Prepare wait
            // for it forever.
            _needLoadResCount--;
            Debug.LogError("涂色图形资源加载失败");
        }
    }

    void Back()
    {
        // Counts down from childCount so that GetChild(i - 1) covers indices childCount-1 down to
        // 0.
        for (int i = _canvasBase.childCount; i > 0; i--)
        {
            Destroy(_canvasBase.GetChild(i - 1).gameObject);
        }

        _paintCanvas.SetActive(false);
        setTime = false;
    }

    private void SetOverTime()
    {
        if (setTime)
        {
            // One tick per InvokeRepeating call, so colorTime counts whole seconds.
            colorTime += 1;
        }
    }

    void TimeSwich(bool isTime)
    {
        setTime = isTime;
    }

    void SendTime()
    {
        // Replies to PictureStep_GetTime with the current count.
        BroadcastManager.Broadcast<int>((ushort)EBROADCASTEVENT_GAME.ColorPictureTime,colorTime);
    }

    void GetEnterRole()
    {
        // Example: previous role 2 with pool {0,1,2,3,4,5} removes 2, picks from {0,1,3,4,5}, then
        // appends 2 to give {0,1,3,4,5,2}. The new role is therefore never the previous one. On
        // the first call oldIdx is -1, nothing is removed, and all roles can be picked.
        int oldIdx = _roleIndex;
        string name = string.Empty;
        _roleIndex = -1;
        if (oldIdx != -1)
        {
            name = roleNameList[roleIndexList[oldIdx]];
            roleIndexList.RemoveAt(roleIndexList.IndexOf(oldIdx));
        }
        _roleIndex = roleIndexList[UnityEngine.Random.Range(0, roleIndexList.Count)];
        if (!string.IsNullOrEmpty(name))
        {
            roleIndexList.Add(oldIdx);
        }
        CharEnter();
    }

    void CharEnter()
    {
        if (_currentChar != null)
        {
            _currentChar.gameObject.SetActive(false);
        }
        // _roleIndex selects the character here and the ask and praise clips later.
        _currentChar = charArr[_roleIndex];
        _currentChar.gameObject.SetActive(true);

        _currentChar.PlayAni(CharState.WalkFront);
        // The ask animation waits until the walk-in has finished.
        Invoke("CharExpectAni", _currentChar.walkTime);
        // The mask stays on during the entrance; CharWaitAni turns it off.
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureMask, true);
    }

    void CharExpectAni()
    {
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureMask, true);
        _currentChar.PlayAni(CharState.Expect);
        AudioManager.Instance.PlaySound(_askClip[_roleIndex]);
        // The wait pose starts when the ask clip ends.
        Invoke("CharWaitAni", _askClip[_roleIndex].length);
    }

    void CharWaitAni()
    {
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureMask, false);
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureResetGuideTime, true);
        _currentChar.PlayAni(CharState.Wait);

        // On the first visit, when guide 1 is not yet recorded, it is marked and the "guide_1"
        // clip plays.
        if (!ProxyPlayer.Instance.Guide(1))
        {
            BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureGuideFirst, true);
            ProxyPlayer.Instance.BeGuide(1);

            PlayUIAudio(_clipName[1]);
        }
    }

    void CharHappyAni()
    {
        BroadcastManager.Broadcast<bool>((ushort)EBROADCASTEVENT_GAME.ColorPictureMask, true);
        _currentChar.PlayAni(CharState.Happy);
        // Praise audio starts 0.5 s in, and the character walks out at 5.5 s.
        Invoke("CharOut", 5.5f);
        Invoke("PlayPraiseAudio", 0.5f);
    }

    void PlayPraiseAudio()
    {
        AudioManager.Instance.PlaySound(_praiseClip[_roleIndex]);
    }

    void CharOut()
    {
        // Coin movement is signalled as the walk-back starts.
        BroadcastManager.Broadcast((ushort)EBROADCASTEVENT_GAME.ColorPictureMoveCoin);
        _currentChar.PlayAni(CharState.WalkBack);
        Invoke("HaidChar", _currentChar.walkTime);
    }

    void HaidChar()
    {
        _currentChar.gameObject.SetActive(false);
        // The next character arrives one second after this one is hidden, which starts the cycle
        // again at GetEnterRole.
        Invoke("GetEnterRole", 1);
    }

    /// <summary>
    /// 请求播放UI音效
    /// </summary>
    void PlayUIAudio(string clipName, bool overlay = false)
    {
        if (!overlay)
        {
            // clipName must be a key of _stepClicp, that is one of _clipName; overlay true uses
            // the two-argument PlaySound form.
            AudioManager.Instance.PlaySound(_stepClicp[clipName]);
        }
        else
        {
            AudioManager.Instance.PlaySound(_stepClicp[clipName], true);
        }
    }
}
