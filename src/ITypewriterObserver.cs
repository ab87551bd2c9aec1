/*
 * Observer notified with a trigger string when one is encountered.
 */
using DALVERO.SharedCore.Logging;

public interface ITypewriterObserver
{
    void OnTypewriterTrigger_Encountered(string trigger);
}
