using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
	/// <summary>
	/// Shifted input state.
	/// </summary>
	internal class ShiftState : IState
	{
		private readonly KeyEventArgs shiftKeyCode;

		/// <summary>
		/// Initializes a new instance of the ShiftState class.
		/// </summary>
		/// <param name="shiftKeyCode">The shift key code.</param>
		public ShiftState(KeyEventArgs shiftKeyCode)
		{
			this.shiftKeyCode = shiftKeyCode;
		}

		/// <summary>
		/// Execute the state.
		/// </summary>
		/// <param name="transitionContext">The context of the state transition.</param>
		/// <returns>Result of the state transition.</returns>
		public OptimizationStateResult Execute(StateContext transitionContext)
		{
			var builder = transitionContext.Output;

			if (transitionContext.IsChar())
			{
				var str = transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, false);
				builder.Append(str);
				return new OptimizationStateResult(KeySignal.Shift, shiftKeyCode);
			}

			// ignore shift
			if (transitionContext.CurrentKey.KeyCode == shiftKeyCode.KeyCode)
				return new OptimizationStateResult(KeySignal.Default);

			if (transitionContext.CurrentKey.KeyCode == Keys.Space)
				return new OptimizationStateResult(KeySignal.Space, shiftKeyCode);

			// other: type something
			builder.Append(transitionContext.KeyEventHelper.KeyEventToString(shiftKeyCode, 0, true));

			if (transitionContext.IsSimpleKey())
			{
				builder.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown));
				return new OptimizationStateResult(KeySignal.Modifier, new HashSet<Keys> { shiftKeyCode.KeyCode });
			}

			// Complex keys/modifier keys with additional modifier keys pressed
			if (!transitionContext.IsDown)
			{
				builder.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown));
				return new OptimizationStateResult(KeySignal.Modifier, new HashSet<Keys> { shiftKeyCode.KeyCode });
			}

			builder.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, 0, transitionContext.IsDown));
			return new OptimizationStateResult(KeySignal.Modifier, new HashSet<Keys> { shiftKeyCode.KeyCode, transitionContext.CurrentKey.KeyCode });
		}
	}
}
