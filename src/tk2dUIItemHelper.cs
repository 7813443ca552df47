/*
 * Editor helper that fits a UI item's box or sphere collider to the meshes beneath it. The
 * recursive worker turns each mesh's bounds into the root's local space and keeps a shared minimum
 * and maximum. The wrapper seeds those with sentinels and returns empty Bounds when no mesh was
 * found. FixColliderBounds merges the main bounds with the extra bounds and writes the result into
 * the collider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

public class tk2dUIItemHelper
{
    /// <summary>
    /// Sign multipliers for the eight corners of a box. Each is scaled by the mesh extents and
    /// added to the mesh center.
    /// </summary>
    static readonly Vector3[] boxExtents = new Vector3[] {
			// Front
			new Vector3(-1, -1, -1),
	new Vector3(1, -1, -1),
	new Vector3(-1, 1, -1),
	new Vector3(1, 1, -1),
			// Back
			new Vector3(-1,-1, 1),
	new Vector3(1,-1, 1),
	new Vector3(-1,1, 1),
	new Vector3(1, 1, 1),
	};

    static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems,
            Transform t, bool includeAllChildren)
    {
        // Returning here skips the ignored transform and its whole subtree.
        if (ignoreItems.Contains(t))
            return;

        MeshFilter mf = t.GetComponent<MeshFilter>();
        if (mf != null && mf.sharedMesh != null)
        {
            var meshBounds = mf.sharedMesh.bounds;

            // Maps mesh-local points into the root's local space, so the bounds line up with a
            // collider on the root.
            Matrix4x4 localToRoot = rootWorldToLocal * t.localToWorldMatrix;

            for (int j = 0; j < 8; ++j)
            {
                Vector3 s = meshBounds.center + Vector3.Scale(meshBounds.extents, boxExtents[j]);
                Vector3 sw = localToRoot.MultiplyPoint(s);

                minMax[0] = Vector3.Min(minMax[0], sw);
                minMax[1] = Vector3.Max(minMax[1], sw);
            }
        }

        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            // When includeAllChildren is false, a child with its own collider is skipped with all
            // its descendants, so nested items do not widen this one.
            if (!includeAllChildren && c.GetComponent<Collider>() != null)
                continue;

            GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, c, includeAllChildren);
        }
    }

    static Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren)
    {
        var bounds = new Bounds();
        var min = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        var max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        // The minimum starts at float.MaxValue and the maximum at float.MinValue, so the first
        // corner replaces both.
        var minMax = new Vector3[] { max, min };

        GetRendererBoundsInChildren(root.worldToLocalMatrix, minMax, ignoreItems, transform, includeAllChildren);
        // If both sentinels are unchanged, no mesh was seen, and the default Bounds with zero
        // center and zero size is returned.
        if (minMax[0] != max && minMax[1] != min)
        {
            bounds.SetMinMax(minMax[0], minMax[1]);
        }

        return bounds;
    }

    public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform)
    {
        return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform, true);
    }

    public static void FixColliderBounds(tk2dUIItem item)
    {
        HashSet<Transform> ignoreItems = new HashSet<Transform>(item.editorIgnoreBounds);
        Transform transform = item.transform;
        Collider collider = item.GetComponent<Collider>();

        var bounds = GetRendererBoundsInChildren(transform, ignoreItems, transform, false);
        foreach (Transform extraItem in item.editorExtraBounds)
        {
            if (extraItem != null)
            {
                Bounds extraBounds = GetRendererBoundsInChildren(transform, ignoreItems, extraItem, false);
                // Zero-size bounds are skipped so that Encapsulate does not pull the origin into
                // the result.
                if (extraBounds.size != Vector3.zero)
                {
                    bounds.Encapsulate(extraBounds);
                }
            }
        }

        BoxCollider boxCollider = collider as BoxCollider;
        if (boxCollider != null)
        {
            // Only x and y are fitted. The box keeps its own depth and z center.
            bounds.size = new Vector3(bounds.size.x, bounds.size.y, boxCollider.size.z);
            bounds.center = new Vector3(bounds.center.x, bounds.center.y, boxCollider.center.z);
            boxCollider.size = bounds.size;
            boxCollider.center = bounds.center;
        }

        SphereCollider sphereCollider = collider as SphereCollider;
        if (sphereCollider != null)
        {
            sphereCollider.center = new Vector3(bounds.center.x, bounds.center.y, 0);
            // The radius is half the larger of width and height. For example, bounds of 4 by 2
            // give a radius of 2.
            sphereCollider.radius = 0.5f * Mathf.Max(bounds.size.x, bounds.size.y);
        }
    }
}
