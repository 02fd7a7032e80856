/*
 * Base for UI panels. SetWndState shows or hides the GameObject and then calls InitWnd or
 * ClearWnd, which subclasses override to reset or clean up their widgets. Init is the separate
 * hook for looking up child components. Pointer callbacks go through a THListener component that
 * is added to the target object the first time it is needed, and the SetActive overloads toggle
 * the GameObject behind a button, image or transform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
public class BasePanel : MonoBehaviour
{
    public virtual void Init()
    {

    }
    /// <summary>
    /// 页面打开时,初始化
    /// </summary>
    protected virtual void InitWnd() { }
    /// <summary>
    /// 页面关闭时,清空
    /// </summary>
    protected virtual void ClearWnd() { }
    /// <summary>
    /// 可选的页面正常显示时 每帧要做的事情
    /// </summary>
    public virtual void OnUpdate() { }
    /// <summary>
    /// 设置界面显示状态 -- 管理界面状态
    /// </summary>
    /// <param name="isActive"></param>
    public void SetWndState(bool isActive = true)
    {
        // The object is activated before InitWnd runs and deactivated before ClearWnd runs.
        this.gameObject.SetActive(isActive);

        if (isActive)
        {
            InitWnd();
        }
        else
        {
            ClearWnd();
        }
    }
    #region 没有使用EventTrigger 可以使用
    /// <summary>
    /// Returns the component of type T if the object already has one and adds it otherwise, so
    /// repeated calls share a single THListener per object.
    /// </summary>
    protected T GetOrAddComponet<T>(GameObject go) where T : UnityEngine.Component
    {
        T t = go.GetComponent<T>();
        if (t == null)
        {
            t = go.AddComponent<T>();
        }
        return t;
    }
    /// <summary>
    /// 按钮点击事件绑定
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="action"></param>
    public void SetBtnClick(Button btn, UnityAction action)
    {
        // AddListener appends, so binding the same action twice makes it run twice per click.
        btn.onClick.AddListener(action);
    }
    protected void OnClickDown(GameObject go, Action<PointerEventData> cb)
    {
        THListener listener = GetOrAddComponet<THListener>(go);
        // Assignment replaces any earlier down callback on that object instead of adding to it.
        // The drag, up, enter and exit setters below behave the same way.
        listener.OnDownClick = cb;
    }
    protected void OnClickDrag(GameObject go, Action<PointerEventData> cb)
    {
        THListener listener = GetOrAddComponet<THListener>(go);
        listener.OnDragClick = cb;
    }
    protected void OnClickUp(GameObject go, Action<PointerEventData> cb)
    {
        THListener listener = GetOrAddComponet<THListener>(go);
        listener.OnUpClick = cb;
    }

    protected void OnClickEnter(GameObject go, Action<PointerEventData> cb)
    {
        THListener listener = GetOrAddComponet<THListener>(go);
        listener.OnEnterClick = cb;
    }

    protected void OnClickExit(GameObject go, Action<PointerEventData> cb)
    {
        THListener listener = GetOrAddComponet<THListener>(go);
        listener.OnExitClick = cb;
    }
    #endregion
    protected void SetActive(GameObject go, bool isActive = true)
    {
        go.SetActive(isActive);
    }
    protected void SetActive(Button go, bool isActive = true)
    {
        go.gameObject.SetActive(isActive);
    }
    protected void SetActive(Image go, bool isActive = true)
    {
        go.gameObject.SetActive(isActive);
    }
    protected void SetActive(Transform go, bool isActive = true)
    {
        go.gameObject.SetActive(isActive);
    }
}
