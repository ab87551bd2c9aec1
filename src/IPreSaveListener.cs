/*
 * Global-namespace hook with a single parameterless PreSave method.
 */
using UnityEngine;

public interface IPreSaveListener
{
	void PreSave();
}
