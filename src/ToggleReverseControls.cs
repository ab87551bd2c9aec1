/*
 * Keeps a UI toggle in step with LevelLogic's reverse-controls setting: it shows the current value
 * on start and forwards every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleReverseControls : MonoBehaviour {

    Toggle toggle;


    // Use this for initialization
    void Start () {
        toggle = GetComponent<Toggle>();
        toggle.isOn = LevelLogic.instance.reverseControls;
        toggle.onValueChanged.AddListener(ForwardToggleToLevelLogic);
    }

    public void ForwardToggleToLevelLogic(bool b)
    {
        LevelLogic.instance.SetReverseTouch(b);
    }
}
