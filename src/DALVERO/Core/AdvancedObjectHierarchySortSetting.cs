/*
 * Four sort orders; Reverse_Both's value 3 equals Reverse_Column | Reverse_Row numerically.
 */
namespace DALVERO.Core
{
	public enum AdvancedObjectHierarchySortSetting
	{
		Normal = 0,
		Reverse_Column = 1,
		Reverse_Row = 2,
		Reverse_Both = 3,
	}
}
