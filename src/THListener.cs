/*
 * Forwards Unity pointer enter, exit, down, up and drag callbacks on this object to assignable
 * delegates, so other code can react to input by setting a field.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System;

public class THListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IDragHandler,IPointerDownHandler,IPointerUpHandler
{
    /// <summary>
    /// Each delegate is a plain public field, so assigning one replaces any earlier handler; a
    /// field left null makes that event do nothing.
    /// </summary>
    public Action<PointerEventData> OnDragClick;   //拖拽
    public Action<PointerEventData> OnDownClick;    //按下
    public Action<PointerEventData> OnUpClick;  //放开
    public Action<PointerEventData> OnEnterClick;  //进入
    public Action<PointerEventData> OnExitClick;    //离开
    public void OnDrag(PointerEventData eventData)
    {
        if (OnDragClick != null)
        {
            OnDragClick(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnDownClick != null)
        {
            OnDownClick(eventData);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnEnterClick != null)
        {
            OnEnterClick(eventData);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnExitClick != null)
        {
            OnExitClick(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (OnUpClick != null)
        {
            OnUpClick(eventData);
        }
    }
}
