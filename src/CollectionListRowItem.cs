/*
 * Holds one row's card objects and lets callers show, hide or fetch a card's CollectionListItem by
 * position.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#region Collection List
public class CollectionListRowItem : MonoBehaviour
{
    public List<GameObject> m_totalCard;

    public void SetCardActiveAt(int index, bool active)
    {
        // An index outside the list throws rather than being ignored.
        m_totalCard[index].SetActive(active);
    }


    public CollectionListItem GetCardAt(int index)
    {
        return m_totalCard[index].GetComponent<CollectionListItem>();
    }
}

#endregion
