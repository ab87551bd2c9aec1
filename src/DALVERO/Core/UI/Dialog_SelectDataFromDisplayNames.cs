/*
 * The same list dialog, limited to IDisplayName data, with nothing added.
 */
namespace DALVERO.Core.UI {

	public class Dialog_SelectDataFromDisplayNames : Dialog_SelectDataFromDisplayNames<IDisplayName> { }
	public class Dialog_SelectDataFromDisplayNames<DATA> : Dialog_SelectDataFromList<DATA> where DATA : IDisplayName { }
}
