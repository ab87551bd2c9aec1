/*
 * Shows a localized line through a child typewriter effect that reveals characters at a set
 * interval, and hides the panel again on request.
 */
using DALVERO.Core;
using DALVERO.Core.UI;
using UnityEngine;

public class TextPanel : MonoBehaviour
{

    string idealText;
    int currentCharacter = 0;
    public float timeBetweenCharacters = 0.15f;
    UIText uiText;
    TypewriterShader typing;

    float timer = 0f;

    private void Awake()
    {
        uiText = GetComponentInChildren<UIText>();
        typing = GetComponentInChildren<TypewriterShader>();
    }

    public void MakeActive(LocalizedStringEntry text, float timeBetween = 0.15f)
    {
        if (text == null) return;

        timeBetweenCharacters = timeBetween;
        // Activating first lets Awake run on a panel that started inactive, so typing is assigned
        // before it is used.
        gameObject.SetActive(true);
        typing.timeBetweenCharacters = timeBetweenCharacters;
        typing.BeginDisplayMode(text.GetLocalizedString(), null);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
