/*
 * Observable collection that raises each change handler on the thread of the dispatcher object the
 * handler belongs to.
 */
namespace DravoVio.Device.Lorrotec
{
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Runtime.CompilerServices;
	using System.Windows.Threading;

	class ObservableCollectionEx<T> : ObservableCollection<T>
	{
		public override event NotifyCollectionChangedEventHandler CollectionChanged;

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			using (BlockReentrancy())
			{
				var eh = CollectionChanged;
				if (eh == null) return;

				var delegates = eh.GetInvocationList();
				foreach (NotifyCollectionChangedEventHandler handler in delegates)
				{
					var dispatcherObject = handler.Target as DispatcherObject;
					// Handlers owned by a DispatcherObject on another thread run synchronously
					// through its Dispatcher at DataBind priority, so the change call waits for
					// them; other handlers run directly.
					if (dispatcherObject != null && !dispatcherObject.CheckAccess())
						dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
					else
						handler(this, e);
				}
			}			
		}
	}
}
