using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gaze target that travels: while enabled it walks its object along the path points at a steady speed, and its
/// LookyLoo is listed with PlayerNodeController.movingLoos so taps reach it wherever it is.
/// </summary>
public class MovingThing : MonoBehaviour
{
    public List<Transform> path = new List<Transform>();
    public float speed = 1f;
    /// <summary>
    /// After the last point it starts over at the first; otherwise it stops there.
    /// </summary>
    public bool loop = true;

    int nextPoint;
    LookyLoo looky;

    void Awake()
    {
        looky = GetComponent<LookyLoo>();
    }

    void OnEnable()
    {
        PlayerNodeController controller = PlayerNodeController.instance;
        if (looky != null && controller != null && !controller.movingLoos.Contains(looky))
        {
            controller.movingLoos.Add(looky);
        }
    }

    void OnDisable()
    {
        PlayerNodeController controller = PlayerNodeController.instance;
        if (looky != null && controller != null)
        {
            controller.movingLoos.Remove(looky);
        }
    }

    /// <summary>
    /// Its LookyLoo was switched off, so it stops moving until the LookyLoo enables it again.
    /// </summary>
    public void OnLookyLooDisabled()
    {
        enabled = false;
    }

    void Update()
    {
        if (path.Count == 0 || nextPoint >= path.Count)
        {
            return;
        }
        if (Progression.instance != null && Progression.instance.paused)
        {
            return;
        }
        Vector3 toTarget = path[nextPoint].position - transform.position;
        float step = speed * Time.deltaTime;
        if (toTarget.magnitude > step)
        {
            transform.position += toTarget.normalized * step;
        }
        else
        {
            transform.position = path[nextPoint].position;
            nextPoint++;
            if (loop && nextPoint >= path.Count)
            {
                nextPoint = 0;
            }
        }
    }
}
