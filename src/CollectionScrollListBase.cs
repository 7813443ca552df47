/*
 * Base component whose overridable StartGame coroutine by default just waits one frame.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

public class CollectionScrollListBase : MonoBehaviour
{
    public virtual IEnumerator StartGame()
    {
        yield return null;
    }
}
