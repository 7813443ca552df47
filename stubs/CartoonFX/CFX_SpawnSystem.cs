// Stand-in for Cartoon FX's spawn system (the effects package can't be had here): hands out pooled
// instances of an effect prefab. A pooled instance that is inactive (its effect has ended) is handed
// out again; a new one is made when none is free. The pools belong to the scene's spawn system
// object, made when first needed, so they go with the scene.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
	static CFX_SpawnSystem s_instance;
	readonly Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
	{
		if (s_instance == null) s_instance = FindObjectOfType<CFX_SpawnSystem>();
		if (s_instance == null) s_instance = new GameObject("CFX_SpawnSystem").AddComponent<CFX_SpawnSystem>();
		List<GameObject> pool;
		if (!s_instance.m_pools.TryGetValue(sourceObj, out pool)) s_instance.m_pools[sourceObj] = pool = new List<GameObject>();
		pool.RemoveAll(go => go == null);
		GameObject next = pool.Find(go => !go.activeSelf);
		if (next == null)
		{
			// Made inactive, so that it wakes only when handed out.
			bool wasActive = sourceObj.activeSelf;
			sourceObj.SetActive(false);
			next = (GameObject)Instantiate(sourceObj, s_instance.transform);
			sourceObj.SetActive(wasActive);
			pool.Add(next);
		}
		if (activateObject) next.SetActive(true);
		return next;
	}
}
