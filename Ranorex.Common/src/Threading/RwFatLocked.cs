using System.Threading;

namespace Ranorex.Common.Threading
{
	/// <summary>
	/// Provides access to a value which is protected by a ReaderWriterLock.
	/// The <see cref="ReadScope"/> and the <see cref="WriteScope"/>
	/// provide thread safe access to the encapsulated <see cref="Value"/>.
	/// </summary>
	public sealed class RwFatLocked<T>
	{
		const int Infinite = unchecked((int)0xFFFFFFFF);

		private readonly ReaderWriterLock mutex;
		private T value;

		public RwFatLocked() : this(default(T)) { }

		public RwFatLocked(T value)
		{
			this.mutex = new ReaderWriterLock();
			this.value = value;
		}

		/// <summary>
		/// Returns a <see cref="IReadScope"/> to access <see cref="Value"/> in a thread safe read-only way.
		/// Lock is acquired in the constructor, released in the dispose.
		/// Blocks if a WriteScope is already held.
		/// </summary>
		public IReadScope<T> Readable()
		{
			return new ReadScope(this);
		}

		/// <summary>
		/// Returns a <see cref="IWriteScope"/> to access <see cref="Value"/> in a thread safe way.
		/// Lock is acquired in the constructor, released in the dispose.
		/// Blocked if another Read- or WriteScope is already acquired.
		/// </summary>
		public IWriteScope<T> Writable()
		{
			return new WriteScope(this);
		}


		private sealed class ReadScope : IReadScope<T>
		{
			private readonly RwFatLocked<T> outer;

			internal ReadScope(RwFatLocked<T> outer)
			{
				this.outer = outer;
				this.outer.mutex.AcquireReaderLock(RwFatLocked<T>.Infinite);
			}

			public T Value
			{
				get
				{
					return this.outer.value;
				}
			}

			public void Dispose()
			{
				this.outer.mutex.ReleaseReaderLock();
			}
		}

		private sealed class WriteScope : IWriteScope<T>
		{
			private readonly RwFatLocked<T> outer;
			private readonly LockCookie? cookie;

			internal WriteScope(RwFatLocked<T> outer)
			{
				this.outer = outer;

				if (this.outer.mutex.IsReaderLockHeld)
				{
					this.cookie = this.outer.mutex.UpgradeToWriterLock(RwFatLocked<T>.Infinite);
				}
				else
				{
					this.outer.mutex.AcquireWriterLock(RwFatLocked<T>.Infinite);
				}
			}

			public T Value
			{
				get
				{
					return this.outer.value;
				}
				set
				{
					this.outer.value = value;
				}
			}

			public void Dispose()
			{
				if (this.cookie != null)
				{
					var cook = this.cookie.Value;
					this.outer.mutex.DowngradeFromWriterLock(ref cook);
				}
				else
				{
					this.outer.mutex.ReleaseWriterLock();
				}
			}
		}
	}
}
