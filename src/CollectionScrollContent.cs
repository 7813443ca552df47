/*
 * Scrolls every listed tk2d scrollable area back to its start by setting each one's Value to zero.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#region Collection List
public class CollectionScrollContent : CollectionScrollListBase
{
    public List<tk2dUIScrollableArea> m_scrollContentList;

    public virtual void ResetScrollPosition()
    {
        foreach (tk2dUIScrollableArea area in m_scrollContentList)
        {
            area.Value = 0;
        }
    }
}

#endregion
