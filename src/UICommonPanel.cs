/*
 * Provides two shared dialogs: a waiting box with a status text, and a message box whose buttons
 * are cloned from a hidden prefab. OnAdd must run first to cache the dialog nodes, and OnShow
 * caches the panel instance that the button handlers use. Each button is named "Item_<index>", and
 * a press parses the index back out of that name. A press or the back button hides the box,
 * destroys all button clones and calls the stored callback once, with the button index or -1.
 */
using UnityEngine;
using Base;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICommonPanel : UIPanel
{
    public static int ID = 692791000;

    ///////////////////////////////////////////////////////////////////
    // 等待框
    GameObject _objWaitingDlg;
    Text _txWaitingDlgStatus;

    ///////////////////////////////////////////////////////////////////
    // 消息框
    GameObject _objMessageBoxDlg;
    Text _txTitle;
    Text _txDesc;
    Transform _tfButtons;
    GameObject _objButton_Prefab;
    /// <summary>
    /// Set by ShowMessageBoxDlg1 and cleared after it is called, so each dialog reports its result
    /// at most once.
    /// </summary>
    Action<int> _messageDlgCallback;

    public UICommonPanel()
        : base(ID, "UICommonPanel")
    {

    }

    public void ToggleWaitingDlg(bool show, string status)
    {
        // 开
        if (show)
        {
            _txWaitingDlgStatus.text = status;
            _objWaitingDlg.SetActive(true);
            // The dialog can be shown even while the panel root is hidden; hiding the dialog later
            // leaves the root active.
            if (!PanelObj.gameObject.activeSelf)
            {
                PanelObj.gameObject.SetActive(true);
            }
        }
        // 关
        else
        {
            _objWaitingDlg.SetActive(false);
        }
    }

    // 显示1个按钮的提示框
    public void ShowMessageBoxDlg1(Action<int> callback, string title, string desc, string button1Desc)
    {
        _messageDlgCallback = callback;

        // Title
        _txTitle.text = title;

        // 内容
        _txDesc.text = desc;

        // 按钮
        List<string> btnDescList = new List<string>();
        // Only one button is added, so the callback receives index 0 when it is pressed.
        btnDescList.Add(button1Desc);
        for (int i = 0; i < btnDescList.Count; i++)
        {
            GameObject go = GameObject.Instantiate<GameObject>(_objButton_Prefab);
            go.name = "Item_" + i;
            go.transform.parent = _tfButtons;
            go.SetActive(true);
            // Reset after reparenting so each clone sits at the container's origin with unit scale
            // and no rotation.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.transform.Find("Text").GetComponent<Text>().text = btnDescList[i];

            ObjectEventListener.Get(go).PointerDownEvent += UICommonPanel_OnBtPointerDown;
        }

        _objMessageBoxDlg.SetActive(true);
        if (!PanelObj.gameObject.activeSelf)
        {
            PanelObj.gameObject.SetActive(true);
        }
    }

    public override List<int> ObserveDataIDs()
    {
        // Empty, so the panel observes no data and OnNotified has nothing to react to.
        List<int> dirtyList = new List<int>();

        return dirtyList;
    }

    public override void OnNotified(int dataID)
    {
        if (!IsShowing) return;
    }

    protected override void OnAdd()
    {
        // 收藏节点位置
        _objWaitingDlg = PanelObj.Find("WaittingDlg").gameObject;
        _txWaitingDlgStatus = PanelObj.Find("WaittingDlg/Frame/TX_Status").GetComponent<Text>();

        _objMessageBoxDlg = PanelObj.Find("MessageBoxDlg").gameObject;
        _txTitle = PanelObj.Find("MessageBoxDlg/Frame/Title/Text").GetComponent<Text>();
        _txDesc = PanelObj.Find("MessageBoxDlg/Frame/Content/TX_Desc").GetComponent<Text>();
        _tfButtons = PanelObj.Find("MessageBoxDlg/Frame/Content/Buttons");
        _objButton_Prefab = PanelObj.Find("MessageBoxDlg/Frame/Content/Button_Prefab").gameObject;
        PanelObj.Find("MessageBoxDlg/Frame/Title/BT_Back").GetComponent<Button>().onClick.AddListener(UICommonPanel_OnBtMessageDlgBack);
    }

    UICommonPanel commonPanel;
    protected override void OnShow()
    {
        if (commonPanel == null)
        {
            commonPanel = (UICommonPanel)Game.UIPanelMgr.GetPanel(ID);
        }
    }

    void UICommonPanel_OnBtPointerDown(Transform tf, PointerEventData data)
    {
        string name = tf.name;
        // "Item_0" becomes "0" and then index 0; the text after the first underscore must parse as
        // an int.
        name = name.Substring(name.IndexOf('_') + 1);
        int index = int.Parse(name);

        commonPanel._objMessageBoxDlg.SetActive(false);

        // Iterates backward because DestroyImmediate removes each child at once, which shifts the
        // indices of later children.
        for (int i = commonPanel._tfButtons.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(commonPanel._tfButtons.GetChild(i).gameObject);
        }

        if (_messageDlgCallback != null)
        {
            _messageDlgCallback(index);
            _messageDlgCallback = null;
        }
    }

    void UICommonPanel_OnBtMessageDlgBack()
    {
        commonPanel._objMessageBoxDlg.SetActive(false);

        for (int i = commonPanel._tfButtons.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(commonPanel._tfButtons.GetChild(i).gameObject);
        }

        if (_messageDlgCallback != null)
        {
            // -1 tells the caller that the box was closed with the back button instead of an
            // answer button.
            _messageDlgCallback(-1);
            _messageDlgCallback = null;
        }
    }
}
