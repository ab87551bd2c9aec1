/*
 * Draws a full-screen black overlay whose opacity Update moves toward 0 or 1. The overlay starts
 * fully opaque, FadeIn clears it and FadeOut darkens it.
 */
using UnityEngine;

public class MergeFade : MonoBehaviour {

    public Texture2D blackTexture;
    /// <summary>
    /// A value of -1 lowers the alpha, 1 raises it and 0 leaves it unchanged. Update resets it to 0
    /// once a limit is reached.
    /// </summary>
    private int fadeDirection = 0;
    private float curAlpha = 1.0f;

	// Use this for initialization
    void Start()
    {
        // Replaces any assigned texture with a 1x1 opaque black one that DrawTexture stretches
        // over the whole screen.
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, new Color(0, 0, 0, 1));
        blackTexture.Apply();
	}

    void OnGUI()
    {
        GUI.color = new Color(1.0f, 1.0f, 1.0f, curAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);

    }
	
	// Update is called once per frame
    void Update()
    {
        if ((fadeDirection == -1) && (curAlpha > 0))
        {
            // Alpha changes by Time.deltaTime, so a full fade takes about one second whatever the
            // frame rate.
            curAlpha -= Time.deltaTime;

            if (curAlpha < 0)
            {
                curAlpha = 0.0f;
                fadeDirection = 0;
            }
        }

        if ((fadeDirection == 1) && (curAlpha < 1))
        {
            curAlpha += Time.deltaTime;

            if (curAlpha > 1)
            {
                curAlpha = 1f;
                fadeDirection = 0;
            }
        }
	}

    public void FadeIn()
    {
        fadeDirection = -1;
    }

    public void FadeOut()
    {
        fadeDirection = 1;
    }


}
