/*
 * Points an arrow transform from a main node toward the nearest tracked target, and shows it only
 * when that target is farther away than a limit. AddTarget and RemoveTarget keep the list and its
 * counter in step, then call UpdateTarget to pick the nearest target again. LateUpdate moves and
 * rotates the arrow each frame. Init must run first: it creates the list and caches the starting
 * rotation, whose x and y stay fixed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowHelp_Controller : MonoBehaviour
{
    public bool allowShow;
    public Transform tr;
    public List<Transform> targets;
    private int countTarget;

    public Transform nowTarget;
    public Transform mainNode;
    public float limitDistance;

    public void Init()
    {
        targets = new List<Transform>();
        _cashDegree = tr.localEulerAngles;
    }

    private Vector2 _cashDistance;
    private Vector3 _cashDegree;
    private const float radToDeg = 57.295776f;    //180/pi
    private void LateUpdate()
    {
        tr.position = mainNode.position;
        // Assigning to a Vector2 drops z, so only the x and y offsets feed the angle.
        _cashDistance = nowTarget.position - mainNode.position;
        // Atan only returns angles from -90 to 90 degrees, so targets to the left get 180 added;
        // an offset of (-1, 1) gives -45 + 180 = 135 degrees.
        if (nowTarget.position.x > mainNode.position.x)
        {
            _cashDegree.z = Mathf.Atan(_cashDistance.y / _cashDistance.x) * radToDeg;
        }
        else
        {
            _cashDegree.z = Mathf.Atan(_cashDistance.y / _cashDistance.x) * radToDeg + 180;
        }
        tr.localEulerAngles = _cashDegree;
    }

    /// <summary>
    /// Add a target in to targets List and check distance
    /// </summary>
    /// <param name="_newTarget">Target transform that need to add in to  targets List</param>
    public void AddTarget(Transform _newTarget)
    {
        targets.Add(_newTarget);
        ++countTarget;
        UpdateTarget();
    }
    /// <summary>
    /// Remove target from targets list and check distance
    /// </summary>
    /// <param name="_target">Target transform that need to remove</param>
    public void RemoveTarget(Transform _target)
    {
        targets.Remove(_target);
        --countTarget;
        UpdateTarget();
    }
    /// <summary>
    /// Check distance of all target in target list
    /// </summary>
    public void UpdateTarget()
    {
        // With no targets left, the arrow is hidden and nearest-target selection is skipped.
        if (countTarget == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        float tempMinDis = Vector2.Distance(mainNode.position, targets[0].position);
        nowTarget = targets[0];
        // Distances are compared in 2D, and a tie keeps the earlier entry because the test is
        // strict.
        for (int i = 1; i < countTarget; ++i)
        {
            if (Vector2.Distance(mainNode.position, targets[i].position) < tempMinDis)
            {
                nowTarget = targets[i];
                tempMinDis = Vector2.Distance(mainNode.position, targets[i].position);
            }
        }

        // The arrow shows only when the target is strictly farther than limitDistance.
        SetShow(Vector2.Distance(nowTarget.position, mainNode.position) > limitDistance);
    }

    public void SetShow(bool _state)
    {
        // When allowShow is false, the object is always hidden, whatever the requested state.
        if (!allowShow)
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
            return;
        }

        if (_state)
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);
        }
        else
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }
}
