/*
 * A string-data, int-result dialog whose override only calls the base.
 */
namespace DALVERO.Core.UI {
	using System;

	[Obsolete]
	public class UIDialog_SelectInteger : BaseUIDialog<string, int> {

		public override void SetDialogData(string dat_) {
			base.SetDialogData(dat_);
		}
	}

}
