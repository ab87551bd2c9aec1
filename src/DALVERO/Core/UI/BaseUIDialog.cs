/*
 * A pooled dialog that keeps data of type DATA and reports one RET answer or a cancel through the
 * callbacks set by SetDialogCallback. Both raise methods call their callback if one is set and
 * then Despawn. The one-parameter form fixes DATA to int.
 */
namespace DALVERO.Core.UI {
	using System;

	[Obsolete]
	public abstract class BaseUIDialog<RET> : BaseUIDialog<int, RET> {
		protected BaseUIDialog() : base() { }
	}

	[Obsolete]
	public abstract class BaseUIDialog<DATA, RET> : PoolObject {
		protected Action<RET> _returnCallback;
		protected Action _cancelCallback;

		protected DATA dialogData;

		protected BaseUIDialog() : base() { }


		/// <summary>
		/// Replaces both callbacks, so leaving out the cancel callback clears any earlier one.
		/// </summary>
		public void SetDialogCallback(Action<RET> successCallback_, Action cancelCallback_ = null) {
			_returnCallback = successCallback_;
			_cancelCallback = cancelCallback_;
		}

		public virtual void SetDialogData(DATA dat_) {
			dialogData = dat_;
		}

		protected virtual void _RaiseCallback_Return(RET value_) {
			if(_returnCallback != null) {
				_returnCallback(value_);
			}

			Despawn();
		}


		protected virtual void _RaiseCallback_Cancel() {
			if(_cancelCallback != null) {
				_cancelCallback();
			}

			Despawn();
		}

	}
}
