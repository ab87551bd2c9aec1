/*
 * Global-namespace hook with one PostImport method that takes and returns nothing.
 */
using UnityEngine;

public interface IPostImportListener
{
	void PostImport();
}
