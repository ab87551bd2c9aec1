/*
 * Animates global shader values that any material can read. Property IDs are cached once, on the
 * first Awake. Each Update from any instance refreshes the globals, but a frame stamp limits the
 * work to once per frame however many instances exist. The pulse repeats every
 * Palette.MaxPulseSpeed seconds, stays transparent until Palette.MinPulseSpeed into the cycle,
 * then sweeps an offset and a triangular alpha; a separate sine drives the highlight pulse.
 */
using System;
using UnityEngine;
using SharedCore.Attributes;
using DALVERO.Analytics;

[AddComponentMenu("DALVERO/Simple Blinger")]
[Serializable]
public class SimpleBlinger : MonoBehaviour {
    private static bool idsInitialized = false;

    private static int globalOffsetParam;
    private static int globalAlphaParam;
    private static int globalHighlightPulse;

    static int globalShaderParamTimestamp = -1;
    private static void InitializeShaderIDs() {
        if (idsInitialized) {
            return;
        }
        globalOffsetParam = Shader.PropertyToID("_GlobalBlingOffset");
        globalAlphaParam = Shader.PropertyToID("_GlobalBlingAlpha");
        globalHighlightPulse = Shader.PropertyToID("_GlobalHighlightPulse");
        idsInitialized = true;
    }

    protected virtual void Awake() {
        InitializeShaderIDs();
    }

    protected virtual void Update() {
        // maybe refresh global shader bling params, if necessary (less redundant work that way, in case Update has discrepancy)
        RefreshGlobalShaderParams();
    }

    protected static void RefreshGlobalShaderParams() {
        int frameCount = Time.frameCount;
        if(globalShaderParamTimestamp == frameCount) {
            return;
        }
        globalShaderParamTimestamp = frameCount;

        // Do the pulsing bling thing
        float pulseSpeed = Time.timeSinceLevelLoad % Palette.MaxPulseSpeed;
        // Below the minimum only alpha is zeroed, and the offset keeps its last value.
        if(pulseSpeed < Palette.MinPulseSpeed) {
            Shader.SetGlobalFloat(globalAlphaParam, 0f);
        }
        else {
            // With Min 1 and Max 3, a time of 2 gives 0.5, offset (0,0) and alpha 1, while 2.5
            // gives 0.75, offset (0,0.25) and alpha 0.5.
            float normalizedPulse = Mathf.Clamp01((pulseSpeed - Palette.MinPulseSpeed) / (Palette.MaxPulseSpeed - Palette.MinPulseSpeed));
            Vector2 pulseOffset = Vector2.Lerp(new Vector2(0f, -0.5f), new Vector2(0f, 0.5f), normalizedPulse);
            float alpha = 1f - (Mathf.Abs(normalizedPulse - 0.5f) * 2f);
            Shader.SetGlobalFloat(globalAlphaParam, alpha);
            Shader.SetGlobalVector(globalOffsetParam, pulseOffset);
        }

        // Compute sinsoid for highlight
        float highlightOffset = Mathf.Sin(Time.timeSinceLevelLoad * Palette.MaxPulseSpeed);
        Shader.SetGlobalFloat(globalHighlightPulse, highlightOffset);
    }
}
