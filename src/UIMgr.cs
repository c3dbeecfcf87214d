using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens, finds and closes the screens. Every screen is a clone of the prefab Prefabs/UI/name
/// ("name(Clone)") under UIRoot, the canvas object this manager sits on. A screen is made once
/// and kept until it is closed with destroy; opening it again re-activates the same clone. TopUI
/// is the most recently opened screen that is still open; closing it falls back to the one
/// opened before.
/// </summary>
public class UIMgr : MonoSinglton<UIMgr>
{
    const string RESOURCES_PATH = "Prefabs/UI/";

    //画布设计尺寸
    const float REFERENCE_WIDTH = 750f;
    const float REFERENCE_HEIGHT = 1334f;

    //已加载的界面(打开或隐藏)
    private Dictionary<string, UIBase> loadedUIs = new Dictionary<string, UIBase>();

    //打开中的界面, 最后一个在最上层
    private List<UIBase> openUIs = new List<UIBase>();

    private GameObject uiRoot;

    /// <summary>
    /// The canvas the screens go under; the object this manager sits on unless set otherwise.
    /// </summary>
    public GameObject UIRoot
    {
        get { return uiRoot != null ? uiRoot : gameObject; }
        set { uiRoot = value; }
    }

    /// <summary>
    /// The last opened screen that is still open and shown, or null when none is. A screen that
    /// hid itself (OnDisview called by its own back button) is passed over.
    /// </summary>
    public UIBase TopUI
    {
        get
        {
            openUIs.RemoveAll(ui => ui == null);
            for (int i = openUIs.Count - 1; i >= 0; i--)
            {
                if (openUIs[i].gameObject.activeSelf)
                {
                    return openUIs[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Canvas width in canvas units. The canvas scaler matches the 750x1334 design size by height
    /// (matchWidthOrHeight 1) unless a screen switches it to width, so the width follows the
    /// screen's aspect: 1080x2340 gives 1334 * 1080 / 2340 ≈ 616.
    /// </summary>
    public float canvasWidth
    {
        get { return HasScreenSize() ? Screen.width / GetCanvasScale() : REFERENCE_WIDTH; }
    }

    public float canvasHeigth
    {
        get { return HasScreenSize() ? Screen.height / GetCanvasScale() : REFERENCE_HEIGHT; }
    }

    //没有屏幕尺寸时画布即设计尺寸
    private bool HasScreenSize()
    {
        return Screen.width > 0 && Screen.height > 0;
    }

    /// <summary>
    /// Screen pixels per canvas unit, blending width and height matching in log space as the
    /// canvas scaler does.
    /// </summary>
    private float GetCanvasScale()
    {
        float match = 1f;
        CanvasScaler scaler = UIRoot.GetComponent<CanvasScaler>();
        if (scaler != null)
        {
            match = scaler.matchWidthOrHeight;
        }
        float logWidth = (float)Math.Log(Screen.width / REFERENCE_WIDTH, 2);
        float logHeight = (float)Math.Log(Screen.height / REFERENCE_HEIGHT, 2);
        float logScale = logWidth + (logHeight - logWidth) * match;
        return (float)Math.Pow(2, logScale);
    }

    /// <summary>
    /// Opens the screen by name; an empty name means the name of T. A new screen is cloned from
    /// its prefab under UIRoot and a hidden one is re-activated; either goes on top (last sibling,
    /// TopUI). A screen that is already open keeps its place, so a guide that opens UI_Main to
    /// reach it stays above it. OnView runs on every call, after TopUI is settled. Returns null
    /// when the prefab cannot be loaded.
    /// </summary>
    public T OpenUI<T>(string uiName) where T : UIBase
    {
        if (string.IsNullOrEmpty(uiName))
        {
            uiName = typeof(T).Name;
        }

        UIBase ui = GetLoadedUI(uiName);
        if (ui == null)
        {
            ui = LoadUI<T>(uiName);
            if (ui == null)
            {
                return null;
            }
        }

        // A screen its own code has hidden counts as closed here.
        if (!openUIs.Contains(ui) || !ui.gameObject.activeSelf)
        {
            openUIs.Remove(ui);
            ui.gameObject.SetActive(true);
            ui.transform.SetAsLastSibling();
            openUIs.Add(ui);
        }
        ui.OnView();
        return ui as T;
    }

    /// <summary>
    /// Returns the loaded screen, open or hidden, or null when it was never opened or has been
    /// destroyed. An empty name means the name of T.
    /// </summary>
    public T FindUI<T>(string uiName) where T : UIBase
    {
        if (string.IsNullOrEmpty(uiName))
        {
            uiName = typeof(T).Name;
        }
        return GetLoadedUI(uiName) as T;
    }

    /// <summary>
    /// Closes an open screen: it leaves the open list (so TopUI falls back to the screen opened
    /// before it), OnDisview runs, then the screen is hidden, or destroyed when destroy is set
    /// (the next open then makes a fresh clone). Closing a hidden screen only destroys it when
    /// asked to; closing an unknown one does nothing.
    /// </summary>
    public void CloseUI(string uiName, bool destroy = false)
    {
        UIBase ui = GetLoadedUI(uiName);
        if (ui == null)
        {
            return;
        }

        if (openUIs.Remove(ui))
        {
            ui.OnDisview();
        }

        if (destroy)
        {
            loadedUIs.Remove(uiName);
            ui.gameObject.SetActive(false);
            Destroy(ui.gameObject);
        }
        else
        {
            ui.gameObject.SetActive(false);
        }
    }

    private UIBase GetLoadedUI(string uiName)
    {
        UIBase ui;
        if (!loadedUIs.TryGetValue(uiName, out ui))
        {
            return null;
        }
        // Drops a screen whose object was destroyed behind the manager's back.
        if (ui == null)
        {
            loadedUIs.Remove(uiName);
            openUIs.Remove(ui);
            return null;
        }
        return ui;
    }

    private UIBase LoadUI<T>(string uiName) where T : UIBase
    {
        GameObject prefab = Resources.Load<GameObject>(RESOURCES_PATH + uiName);
        if (prefab == null)
        {
            Debug.LogError("Can't Load UI By Name = " + uiName);
            return null;
        }

        GameObject go = Instantiate(prefab, UIRoot.transform);
        UIBase ui = go.GetComponent<UIBase>();
        if (ui == null)
        {
            Debug.LogWarning("UI prefab has no UIBase, name = " + uiName);
            ui = go.AddComponent<T>();
        }
        ui.Identity = uiName;
        loadedUIs[uiName] = ui;
        return ui;
    }
}
