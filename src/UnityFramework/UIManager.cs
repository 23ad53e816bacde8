/*
 * Keeps created screens in _uiDic by type, open ones in _openList in opening order, and those
 * still running their entry animation in _appearList. OpenUI creates or reuses a screen, moves it
 * under its level node and starts its entry coroutine. CloseUI runs the exit animation, then
 * OnStop and, if required, destruction. After each change RefreshFocus compares the top screen
 * with _focusUI and issues OnPause and OnResume. Init must run first, since CreateUI and OpenUI
 * index _levelRoots, which only Init fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityFramework
{
    /// <summary>
    /// 界面管理器：界面预设在 Resources 的 UIPath(界面类型) 下，实例放在 UIRoot 下它所在层级的节点里。
    /// 最上面的界面（层级最高、同层最后打开）获得输入焦点（OnResume），失去时 OnPause；返回键交给它的 OnBackPressed。
    /// </summary>
    public class UIManager : MonoSingleton<UIManager>
    {
        /// <summary>
        /// 已创建的界面
        /// </summary>
        private Dictionary<EUITYPE, UIBase> _uiDic = new Dictionary<EUITYPE, UIBase>();
        /// <summary>
        /// 打开着的界面，按打开顺序
        /// </summary>
        private List<UIBase> _openList = new List<UIBase>();
        /// <summary>
        /// 正在播放进场动画的界面
        /// </summary>
        private List<UIBase> _appearList = new List<UIBase>();
        /// <summary>
        /// The screen that last received OnResume; it is cleared without OnPause when that screen
        /// closes, and is null while the top screen is still appearing.
        /// </summary>
        private UIBase _focusUI;
        /// <summary>
        /// Indexed by (int)EUILEVELTYPE, which matches the Enum.GetNames order only when the enum
        /// values run 0, 1, 2 and so on.
        /// </summary>
        private Transform[] _levelRoots;

        /// <summary>
        /// 最后一次通过 PlayCommonSound 播放的背景音乐名
        /// </summary>
        public string LastMusic { get; private set; }

        /// <summary>
        /// 有界面在进场时为 Loading，这时不处理返回键
        /// </summary>
        public EUIMANAGERSTAGE Stage
        {
            get { return _appearList.Count > 0 ? EUIMANAGERSTAGE.Loading : EUIMANAGERSTAGE.Normal; }
        }

        /// <summary>
        /// 界面预设在 Resources 下的路径，如 UI/UIMainMenu
        /// </summary>
        public static string UIPath(EUITYPE type)
        {
            return "UI/UI" + type;
        }

        /// <summary>
        /// 建立 UIRoot、各层级节点和 EventSystem
        /// </summary>
        public IEnumerator Init()
        {
            Transform root = new GameObject("UIRoot", typeof(RectTransform)).transform;
            root.SetParent(transform, false);
            string[] levels = Enum.GetNames(typeof(EUILEVELTYPE));
            _levelRoots = new Transform[levels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                _levelRoots[i] = new GameObject(levels[i], typeof(RectTransform)).transform;
                _levelRoots[i].SetParent(root, false);
            }
            new GameObject("EventSystem", typeof(EventSystem)).transform.SetParent(root, false);
            yield return null;
        }

        /// <summary>
        /// 预先创建界面（不显示）
        /// </summary>
        public void LoadUI(EUITYPE type)
        {
            UIBase ui;
            // A stored entry that compares null, such as a destroyed screen, is rebuilt like a
            // missing one.
            if (!_uiDic.TryGetValue(type, out ui) || ui == null)
            {
                ui = CreateUI(type);
                if (ui != null)
                {
                    ui.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 打开界面；已打开的界面移到最上面。进场动画结束后调用 callback
        /// </summary>
        public void OpenUI(EUITYPE type, Callback<UIBase> callback = null)
        {
            UIBase ui;
            if (!_uiDic.TryGetValue(type, out ui) || ui == null)
            {
                ui = CreateUI(type);
                if (ui == null)
                {
                    return;
                }
            }

            // Remove reports whether the screen was already open; adding it again puts it last, so
            // it wins ties within its level in TopUI.
            bool opened = _openList.Remove(ui);
            _openList.Add(ui);
            ui.transform.SetParent(_levelRoots[(int)ui.UILevelType], false);
            if (ui.FloatingWindow)
            {
                // A floating window goes to its own SiblingIndex instead of last, so its place
                // among siblings can differ from its TopUI rank.
                ui.transform.SetSiblingIndex(ui.SiblingIndex);
            }
            else
            {
                ui.transform.SetAsLastSibling();
            }

            // An already open screen gets no OnVisible and no animation, only focus and the
            // callback. Example: reopening A while B is top on the same level moves A last, so B
            // gets OnPause and A gets OnResume.
            if (opened)
            {
                RefreshFocus();
                if (callback != null)
                {
                    callback(ui);
                }
            }
            else
            {
                Debug.Log("UIManager: 打开 " + type);
                // The screen is listed as appearing before RefreshFocus. So if it becomes top, the
                // old top gets OnPause but nobody gets OnResume until Appear ends.
                _appearList.Add(ui);
                RefreshFocus();
                ui.OnVisible();
                StartCoroutine(Appear(ui, callback));
            }
        }

        public void CloseUI(EUITYPE type, Callback callback = null)
        {
            UIBase ui;
            if (_uiDic.TryGetValue(type, out ui) && ui != null)
            {
                CloseUI(ui, callback);
            }
            else if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 关闭界面：退场动画后 OnStop，按 DestoryType 销毁或留着下次再开；新的最上面界面获得焦点后调用 callback
        /// </summary>
        public void CloseUI(UIBase ui, Callback callback = null)
        {
            if (!_openList.Remove(ui))
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            // Closing mid-entry lets Stage return to Normal, but the Appear coroutine still
            // finishes later, calling RefreshFocus and the open callback.
            _appearList.Remove(ui);
            if (_focusUI == ui)
            {
                // No screen has focus until the exit animation ends and RefreshFocus resumes the
                // new top.
                _focusUI = null;
            }
            if (ui.DestoryType == UIDestroyType.Destory)
            {
                // The screen leaves _uiDic before the exit animation, so opening the same type in
                // the meantime builds a fresh instance.
                _uiDic.Remove(ui.UIType);
            }

            Debug.Log("UIManager: 关闭 " + ui.UIType);
            ui.DisappearAnimation(delegate
            {
                ui.OnStop();
                // 销毁时由 Unity 调用界面的 OnDestroy
                if (ui.DestoryType == UIDestroyType.Destory)
                {
                    Destroy(ui.gameObject);
                }
                RefreshFocus();
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 播放公用声音（Resources 下 sound/common/名字）：bgm 开头的是背景音乐，记为 LastMusic；其它是音效，stopSound 为真时先停掉正在播的音效
        /// </summary>
        public void PlayCommonSound(string name, bool stopSound = false)
        {
            AudioClip clip = Resources.Load<AudioClip>("sound/common/" + name);
            // Example: "bgm_main" goes to PlayMusic and becomes LastMusic, while "click" goes to
            // PlaySound; a clip that is not found is passed on as null.
            if (name.StartsWith("bgm"))
            {
                LastMusic = name;
                AudioManager.Instance.PlayMusic(clip);
            }
            else
            {
                if (stopSound)
                {
                    AudioManager.Instance.StopSound();
                }
                AudioManager.Instance.PlaySound(clip);
            }
        }

        private void Update()
        {
            // The back key is ignored while any screen is appearing, and when nothing is open.
            if (Input.GetKeyDown(KeyCode.Escape) && Stage == EUIMANAGERSTAGE.Normal)
            {
                UIBase top = TopUI();
                if (top != null)
                {
                    top.OnBackPressed();
                }
            }
        }

        /// <summary>
        /// 实例化界面预设，放到它的层级下，调用一次 OnCreate
        /// </summary>
        private UIBase CreateUI(EUITYPE type)
        {
            GameObject prefab = Resources.Load<GameObject>(UIPath(type));
            if (prefab == null)
            {
                Debug.LogError("UIManager: 找不到界面 " + UIPath(type));
                return null;
            }
            GameObject go = Instantiate(prefab);
            go.ReplaceNameWithoutClone();
            // The prefab's root object must carry a UIBase component.
            UIBase ui = go.GetComponent<UIBase>();
            ui.UIType = type;
            go.transform.SetParent(_levelRoots[(int)ui.UILevelType], false);
            // The screen is registered before OnCreate, so code run from OnCreate already finds it
            // in _uiDic.
            _uiDic[type] = ui;
            ui.OnCreate();
            return ui;
        }

        private IEnumerator Appear(UIBase ui, Callback<UIBase> callback)
        {
            yield return ui.AppearAnimation();
            _appearList.Remove(ui);
            RefreshFocus();
            if (callback != null)
            {
                callback(ui);
            }
        }

        /// <summary>
        /// 层级最高、同层最后打开的界面
        /// </summary>
        private UIBase TopUI()
        {
            UIBase top = null;
            for (int i = 0; i < _openList.Count; i++)
            {
                // The >= lets later entries win ties. Example: open screens with levels 2, 0, 2
                // give top = first, then the second fails, then the third ties and wins.
                if (top == null || _openList[i].UILevelType >= top.UILevelType)
                {
                    top = _openList[i];
                }
            }
            return top;
        }

        /// <summary>
        /// 焦点交给最上面的界面；它还在进场时等进场结束
        /// </summary>
        private void RefreshFocus()
        {
            UIBase top = TopUI();
            if (top == _focusUI)
            {
                return;
            }
            if (_focusUI != null)
            {
                _focusUI.OnPause();
            }
            _focusUI = null;
            if (top != null && !_appearList.Contains(top))
            {
                _focusUI = top;
                top.OnResume();
            }
        }
    }
}
