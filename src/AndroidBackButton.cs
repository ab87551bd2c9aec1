using System;
using UnityEngine;

/// <summary>
/// Tells its listeners when the Android back button (the Escape key to the engine) goes down. Made on first use and
/// kept across scenes.
/// </summary>
public class AndroidBackButton : MonoBehaviour
{
    static AndroidBackButton _instance;

    public static AndroidBackButton instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("AndroidBackButton");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AndroidBackButton>();
            }
            return _instance;
        }
    }

    public event Action OnButtonDown;

    public void ClearAll()
    {
        OnButtonDown = null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnButtonDown != null)
            OnButtonDown();
    }
}
