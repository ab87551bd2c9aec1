using UnityEngine;

/// <summary>
/// The outline glow of a gaze target. It rides the global bling pulse of SimpleBlinger and writes its own
/// intensity, scaled by the gaze's activation progress, into the "_OutlineIntensity" of its renderers; 0 is no
/// outline. Disabled, it shows no outline.
/// </summary>
[AddComponentMenu("DALVERO/Outline Blinger")]
public class OutlineBlinger : SimpleBlinger {
    [SerializeField]
    string intensityPropertyName = "_OutlineIntensity";
    /// <summary>
    /// Intensity at the start of a look; it grows to maxIntensity as the activation completes.
    /// </summary>
    public float minIntensity = 0.25f;
    public float maxIntensity = 1f;

    /// <summary>
    /// The intensity written last.
    /// </summary>
    public float intensity { get; private set; }

    Renderer[] renderers;
    MaterialPropertyBlock block;

    /// <summary>
    /// Gathers the renderers to outline. LookyLoo calls it from its own Awake, which may come before this one's.
    /// </summary>
    public void Ready() {
        if (renderers != null) {
            return;
        }
        block = new MaterialPropertyBlock();
        renderers = GetComponentsInChildren<Renderer>(true);
    }

    protected override void Awake() {
        base.Awake();
        Ready();
    }

    /// <summary>
    /// Sets the outline for activation progress t (0 to 1); t of 0 turns the outline off.
    /// </summary>
    public void ScaleBling(float t) {
        SetIntensity(t <= 0f ? 0f : Mathf.Lerp(minIntensity, maxIntensity, Mathf.Clamp01(t)));
    }

    void OnDisable() {
        SetIntensity(0f);
    }

    void SetIntensity(float value) {
        Ready();
        intensity = value;
        for (int i = 0; i < renderers.Length; i++) {
            if (renderers[i] == null) {
                continue;
            }
            renderers[i].GetPropertyBlock(block);
            block.SetFloat(intensityPropertyName, value);
            renderers[i].SetPropertyBlock(block);
        }
    }
}
