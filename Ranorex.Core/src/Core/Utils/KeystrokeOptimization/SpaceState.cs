using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
	/// <summary>
	/// Space input state.
	/// </summary>
	internal class SpaceState : IState
	{
		private readonly KeyEventArgs specialKey;

		/// <summary>
		/// Initializes a new instance of the SpaceState class.
		/// </summary>
		/// <param name="specialKey">A special key.</param>
		public SpaceState(KeyEventArgs specialKey)
		{
			this.specialKey = specialKey;
		}

		/// <summary>
		/// Execute the state.
		/// </summary>
		/// <param name="transitionContext">The context of the state transition.</param>
		/// <returns>Result of the state transition.</returns>
		public OptimizationStateResult Execute(StateContext transitionContext)
		{
			var builder = transitionContext.Output;

			if (transitionContext.KeyEventHelper.IsLastKeyDead)
			{
				builder.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown));
			}
			else
			{
				for (var i = 0; i < transitionContext.DownCount; i++)
				{
					builder.Append(' ');
				}
			}

			switch (specialKey?.KeyCode)
			{
				case Keys.CapsLock:
					return new OptimizationStateResult(KeySignal.CapitalLetter, specialKey);

				case Keys.LShiftKey:
				case Keys.RShiftKey:
					return new OptimizationStateResult(KeySignal.Shift, specialKey);
			}

			return new OptimizationStateResult(KeySignal.Default);
		}
	}
}
