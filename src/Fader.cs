using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the renderers and UI graphics of its object and children in and out. Renderers get the tint with the
/// current alpha as their "_Color"; graphics keep their own colour, multiplied by the tint, with the alpha applied.
/// </summary>
public class Fader : MonoBehaviour
{
    [SerializeField]
    string colorPropertyName = "_Color";

    /// <summary>
    /// Current opacity, 0 hidden to 1 fully shown.
    /// </summary>
    public float alpha = 1f;
    Color tint = Color.white;

    float from;
    float to;
    float duration;
    float timer;

    Renderer[] renderers;
    Graphic[] graphics;
    Color[] graphicColors;
    MaterialPropertyBlock block;

    /// <summary>
    /// True while a fade is running.
    /// </summary>
    public bool Fading { get; private set; }

    void Awake()
    {
        Collect();
    }

    /// <summary>
    /// Gathers the renderers and graphics once, remembering each graphic's own colour. Runs from Awake, or from the
    /// first call when a caller reaches this fader before it woke.
    /// </summary>
    void Collect()
    {
        if (renderers != null)
        {
            return;
        }
        block = new MaterialPropertyBlock();
        renderers = GetComponentsInChildren<Renderer>(true);
        graphics = GetComponentsInChildren<Graphic>(true);
        graphicColors = new Color[graphics.Length];
        for (int i = 0; i < graphics.Length; i++)
        {
            graphicColors[i] = graphics[i].color;
        }
    }

    /// <summary>
    /// Makes everything invisible at once and stops any fade.
    /// </summary>
    public void Hide()
    {
        Fading = false;
        alpha = 0f;
        Apply();
    }

    public void FadeIn(float duration)
    {
        FadeIn(tint, duration);
    }

    /// <summary>
    /// Fades from the current alpha to fully shown in the given tint; a duration of 0 shows it at once.
    /// </summary>
    public void FadeIn(Color tint, float duration)
    {
        this.tint = tint;
        StartFade(alpha, 1f, duration);
    }

    /// <summary>
    /// Fades to invisible. With fromCurrent the fade starts at the current alpha, so a fade-in cut short fades back
    /// from where it was; otherwise it starts fully shown.
    /// </summary>
    public void FadeOut(float duration, bool fromCurrent)
    {
        StartFade(fromCurrent ? alpha : 1f, 0f, duration);
    }

    void StartFade(float from, float to, float duration)
    {
        this.from = from;
        this.to = to;
        this.duration = duration;
        timer = 0f;
        if (duration <= 0f)
        {
            Fading = false;
            alpha = to;
        }
        else
        {
            Fading = true;
            alpha = from;
        }
        Apply();
    }

    void Update()
    {
        if (!Fading)
        {
            return;
        }
        timer += Time.deltaTime;
        float t = Mathf.Clamp01(timer / duration);
        alpha = Mathf.Lerp(from, to, t);
        if (t >= 1f)
        {
            Fading = false;
        }
        Apply();
    }

    void Apply()
    {
        Collect();
        Color c = tint;
        c.a = tint.a * alpha;
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] == null)
            {
                continue;
            }
            renderers[i].GetPropertyBlock(block);
            block.SetColor(colorPropertyName, c);
            renderers[i].SetPropertyBlock(block);
        }
        for (int i = 0; i < graphics.Length; i++)
        {
            if (graphics[i] == null)
            {
                continue;
            }
            Color g = graphicColors[i];
            graphics[i].color = new Color(g.r * tint.r, g.g * tint.g, g.b * tint.b, g.a * c.a);
        }
    }
}
