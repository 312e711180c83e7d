using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aim arrow: a row of pooled line segments along its local x axis, as long as the drag asks.
/// BattleCtrl turns it to the aim angle.
/// </summary>
public class ArrowCtrl : MonoBehaviour
{
    /// <summary>
    /// Distance between two segments, so a length of 3 shows 6 of them.
    /// </summary>
    private const float SegmentGap = 0.5f;

    private List<GameObject> segments = new List<GameObject>();

    #region Public Method

    /// <summary>
    /// An empty arrow means the drag is too short or points up, so a release cancels the aim.
    /// </summary>
    public void SetEmpty()
    {
        SetLength(0f);
    }

    public void SetLength(float length)
    {
        int count = Mathf.FloorToInt(length / SegmentGap);
        while (segments.Count > count)
        {
            GameObject segment = segments[segments.Count - 1];
            segment.transform.SetParent(null);
            PoolCtrl.Instance.ReleaseObject(segment);
            segments.RemoveAt(segments.Count - 1);
        }
        while (segments.Count < count)
        {
            GameObject segment = PoolCtrl.Instance.GetObject(EntityType.LineSegment);
            segment.transform.SetParent(transform, false);
            segment.transform.localPosition = new Vector3((segments.Count + 1) * SegmentGap, 0f, 0f);
            segments.Add(segment);
        }
    }

    public bool IsEmpty()
    {
        return segments.Count == 0;
    }

    /// <summary>
    /// Unit vector along the arrow's rotation.
    /// </summary>
    public Vector3 GetDirection()
    {
        return transform.rotation * Vector3.right;
    }

    #endregion
}
