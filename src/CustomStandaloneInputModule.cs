/*
 * Extends Unity's StandaloneInputModule to expose its stored pointer data. Both methods take the
 * first pointer present in m_PointerData, checking left mouse, right mouse, then fake touch.
 * CheckOnUI reports whether that pointer is over UI; GetPointerData returns the record itself, or
 * null when no pointer exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomStandaloneInputModule : StandaloneInputModule
{

    public bool CheckOnUI()
    {
        int pointerId = 0;
        if (m_PointerData.ContainsKey(kMouseLeftId))
        {
            pointerId = kMouseLeftId;
        }
        else if (m_PointerData.ContainsKey(kMouseRightId))
        {
            pointerId = kMouseRightId;
        }
        else if (m_PointerData.ContainsKey(kFakeTouchesId))
        {
            pointerId = kFakeTouchesId;
        }
        else
        { // No pointer data exists
            return false;
        }
        // A pointer over no object also counts as on UI, as does one over an object tagged "UI".
        if (m_PointerData[pointerId].pointerEnter == null || m_PointerData[pointerId].pointerEnter.tag == "UI")
            return true;
        else
            return false;
    }

    // Returns the pointer data of the first pointer found, checking left mouse, right mouse, then touch.
    public PointerEventData GetPointerData()
    {
        int pointerId = 0;
        if (m_PointerData.ContainsKey(kMouseLeftId))
        {
            pointerId = kMouseLeftId;
        }
        else if (m_PointerData.ContainsKey(kMouseRightId))
        {
            pointerId = kMouseRightId;
        }
        else if (m_PointerData.ContainsKey(kFakeTouchesId))
        {
            pointerId = kFakeTouchesId;
        }
        else
        { // No pointer data exists
            return null;
        }
        return m_PointerData[pointerId];
    }
}
