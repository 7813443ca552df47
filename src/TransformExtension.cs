/*
 * Extension methods on Transform that change one or two position components, in world or local
 * space, while keeping the others.
 */
using UnityEngine;


public static class TransformExtension {
    #region Extension of Vector3
    /// <summary>
    /// The vector is rebuilt because Transform.position returns a struct copy, so assigning a
    /// single component of it directly would not compile.
    /// </summary>
    public static void SetX(this Transform transform, float x) {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public static void SetY(this Transform transform, float y) {
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    public static void SetZ(this Transform transform, float z) {
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }

    /// <summary>
    /// The local variants work in the parent's space, so for an object with no parent they match
    /// the world ones.
    /// </summary>
    public static void SetLocalX(this Transform transform, float x) {
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }

    public static void SetLocalY(this Transform transform, float y) {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }

    public static void SetLocalZ(this Transform transform, float z) {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }
    public static void SetLocalXY(this Transform transform, float x, float y) {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
    #endregion


}
