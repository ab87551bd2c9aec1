/*
 * Narrows the list-selection dialog to IDisplayImage data without adding members.
 */
namespace DALVERO.Core.UI {

	public class Dialog_SelectDataFromDisplayImages : Dialog_SelectDataFromDisplayImages<IDisplayImage> { }

	public class Dialog_SelectDataFromDisplayImages<DATA> : Dialog_SelectDataFromList<DATA> where DATA : IDisplayImage { }
}
