using DALVERO.Core;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;

/// <summary>
/// A typewriter in the house: gazing at it types its page into its text panel; gazing again puts the page away.
/// </summary>
public class Typewriter : MonoBehaviour
{
    [RequireType(typeof(LocalizedStringEntry))]
    [SerializeField]
    public ManagedEntryRef text = default(ManagedEntryRef);
    public TextPanel panel;
    public float timeBetweenCharacters = 0.15f;

    public void Trigger()
    {
        if (panel == null)
        {
            return;
        }
        if (panel.gameObject.activeSelf)
        {
            panel.Deactivate();
        }
        else if (text.IsValid)
        {
            panel.MakeActive(text.As<LocalizedStringEntry>(), timeBetweenCharacters);
        }
    }
}
