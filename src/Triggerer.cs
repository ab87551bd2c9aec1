using UnityEngine;

/// <summary>
/// A gaze target that passes its activation on: when triggered, it sends its message to each target object (to
/// every component there that has a method of that name).
/// </summary>
public class Triggerer : MonoBehaviour
{
    public GameObject[] targets;
    public string message = "Trigger";

    public void Trigger()
    {
        if (targets == null)
        {
            return;
        }
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] != null && targets[i] != gameObject)
            {
                targets[i].SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
