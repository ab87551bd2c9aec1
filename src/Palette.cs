using UnityEngine;

/// <summary>
/// The game's shared colours and pulse timings: the glow of each kind of gaze target and the bling pulse of the
/// outline shaders.
/// </summary>
public static class Palette
{
    /// <summary>
    /// Length in seconds of one bling pulse cycle; the pulse shows only after MinPulseSpeed seconds of it.
    /// </summary>
    public const float MaxPulseSpeed = 3f;
    /// <summary>
    /// Seconds at the start of each pulse cycle during which the bling stays dark.
    /// </summary>
    public const float MinPulseSpeed = 1.5f;

    /// <summary>
    /// Tint of the ghost body shown on a hiding place.
    /// </summary>
    public static readonly Color GhostBodyColor = new Color(0.6f, 0.4f, 1f, 0.8f);

    static readonly Color walk1 = new Color(0.8f, 0.9f, 1f);
    static readonly Color walk2 = new Color(0.3f, 0.8f, 1f);
    static readonly Color run1 = new Color(1f, 0.7f, 0.4f);
    static readonly Color run2 = new Color(1f, 0.3f, 0.1f);

    /// <summary>
    /// The colour a target glows in when first noticed. A run move shows in warm colours whatever the target.
    /// </summary>
    public static Color GetLookyLooColor1(LookyLoo.LookyLooType type, bool run)
    {
        if (run)
        {
            return run1;
        }
        switch (type)
        {
            case LookyLoo.LookyLooType.FOOT_PRINTS:
                return walk1;
            case LookyLoo.LookyLooType.HIDING_PLACE:
                return new Color(0.75f, 0.6f, 1f);
            case LookyLoo.LookyLooType.MOVING_THING:
                return new Color(0.7f, 1f, 0.7f);
            case LookyLoo.LookyLooType.COLLECTIBLE:
                return new Color(1f, 0.95f, 0.6f);
            case LookyLoo.LookyLooType.DOOR:
                return new Color(0.9f, 0.8f, 0.6f);
            case LookyLoo.LookyLooType.LIGHT_SWITCH:
                return new Color(1f, 1f, 0.8f);
            case LookyLoo.LookyLooType.MONSTER:
                return new Color(1f, 0.6f, 0.6f);
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// The colour a target turns toward while the gaze dwells on it, which is also the reticle's fill colour.
    /// </summary>
    public static Color GetLookyLooColor2(LookyLoo.LookyLooType type, bool run)
    {
        if (run)
        {
            return run2;
        }
        switch (type)
        {
            case LookyLoo.LookyLooType.FOOT_PRINTS:
                return walk2;
            case LookyLoo.LookyLooType.HIDING_PLACE:
                return new Color(0.5f, 0.2f, 1f);
            case LookyLoo.LookyLooType.MOVING_THING:
                return new Color(0.2f, 1f, 0.3f);
            case LookyLoo.LookyLooType.COLLECTIBLE:
                return new Color(1f, 0.8f, 0f);
            case LookyLoo.LookyLooType.DOOR:
                return new Color(1f, 0.6f, 0.2f);
            case LookyLoo.LookyLooType.LIGHT_SWITCH:
                return new Color(1f, 1f, 0.3f);
            case LookyLoo.LookyLooType.MONSTER:
                return new Color(1f, 0.1f, 0.1f);
            default:
                return new Color(0.6f, 1f, 1f);
        }
    }
}
