/*
 * A pooled dialog that, on each spawn, binds left and right clicks on every serialized close
 * button to raise Event_Close if one is assigned; the class itself never despawns, so closing is
 * up to the event's handler.
 */
namespace DALVERO.Core.UI {
	using UnityEngine;
	using System;

	public class Dialog_Closable : PoolObject, IClosable {

		[SerializeField]
		protected UIButton[] _buttons_close;

		public Action Event_Close { get; set; }

		public override void OnSpawn() {
			base.OnSpawn();

			_SetupButtons();
		}

		protected virtual void _SetupButtons() {
			if(_buttons_close != null) {
				for(int i = 0; i < _buttons_close.Length; i++) {
					_buttons_close[i].SetClickEvent(_Event_Close, UnityEngine.EventSystems.PointerEventData.InputButton.Left);
					_buttons_close[i].SetClickEvent(_Event_Close, UnityEngine.EventSystems.PointerEventData.InputButton.Right);
				}
			}
		}

		protected virtual void _Event_Close() {
			if(Event_Close != null) {
				Event_Close();
			}
		}
	}
}
