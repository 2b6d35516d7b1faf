using UnityEngine;
using UnityEngine.EventSystems;

public delegate void ItemClick(object sender, GameObject senderGameObject);
public delegate void MouseEnter(object sender);
public delegate void MouseExit(object sender);

/// <summary>
/// 物品点击: raises click, enter and exit for the object it sits on, carrying sender.
/// </summary>
public class ItemClickCtrl : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// What the object shows (an item, a name, an index...), handed back to the handlers.
    /// </summary>
    public object sender;
    public GameObject senderGameObject;

    public event ItemClick ItemClickEvent;
    public event MouseEnter MouseEnterEvent;
    public event MouseExit MouseExitEvent;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ItemClickEvent != null) ItemClickEvent(sender, senderGameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MouseEnterEvent != null) MouseEnterEvent(sender);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MouseExitEvent != null) MouseExitEvent(sender);
    }
}
