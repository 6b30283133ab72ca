using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Ranorex.Controls.Properties;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Path;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs.IO;
using UserControl = System.Windows.Forms.UserControl;

namespace Ranorex.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
	using Form = System.Windows.Forms.Form;
	using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
	using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
	using ToolTip = System.Windows.Forms.ToolTip;
	/// <summary>
	/// <para>An extended singleline textbox used to display Ranorex xpaths.
	/// Provides features for syntax highlighting and
	/// a way to show selector lists. This enables
	/// the user to select an element if an element
	/// is not specified in the element dictionary.
	/// <b>DataProvider:</b> Update the data provider whenever the controller or the active workspace change. <br/>
	/// <b>Text:</b> Updating the text is equivalent to setting the Path. <br/>
	/// </para>
	/// </summary>
	public class RxPathEditor : UserControl
	{
		#region Native methods

		// ReSharper disable InconsistentNaming
		private static class NM
		{
			/// <summary>
			/// Retrieves the result string and/or reading string of the
			/// composition string.
			/// </summary>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1401:PInvokesShouldNotBeVisible")]
			[DllImport("imm32.dll", EntryPoint = "ImmGetCompositionStringW")]
			public static extern int ImmGetCompositionString(IntPtr himc, int dwIndex, byte[] lpBuf, int dwBufLen);
			/// <summary>
			/// Retrieves the input context associated with the specified window. If 
			/// necessary, this function associates the default input context with 
			/// the window.
			/// </summary>
			[DllImport("imm32.dll", EntryPoint = "ImmGetContext")]
			public static extern IntPtr ImmGetContext(IntPtr hWnd);
			/// <summary>
			/// Releases the specified input context.
			/// </summary>
			[DllImport("imm32.dll", EntryPoint = "ImmReleaseContext")]
			public static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);
			/// <summary>
			/// Sets the IME context attributes.
			/// </summary>
			[DllImport("imm32.dll", EntryPoint = "ImmSetCandidateWindow")]
			public static extern bool ImmSetCandidateWindow(IntPtr himc, ref CANDIDATEFORM lpCandidate);

			/// <summary>
			/// Represents a candidate list 
			/// </summary>
			public struct CANDIDATEFORM
			{
				/// <summary>
				/// Specifies which candidate list area is being set.
				/// </summary>
				[MarshalAs(UnmanagedType.U4)]
				public uint dwIndex;
				/// <summary>
				/// Contains the style of the candidate window.
				/// </summary>
				[MarshalAs(UnmanagedType.U4)]
				public uint dwStyle;
				/// <summary>
				/// Specifies the position of the candidate window.
				/// </summary>
				[MarshalAs(UnmanagedType.Struct)]
				public Point ptCurrentPos;
				/// <summary>
				/// Specifies the excluded rectangle .
				/// </summary>
				[MarshalAs(UnmanagedType.Struct)]
				public Rectangle rcArea;
			}

			public const int GCS_COMPSTR = 0x0008;
			public const int CFS_CANDIDATEPOS = 0x0040;
			public const int WM_IME_COMPOSITION = 0x010f;
			
			public const int WM_IME_STARTCOMPOSITION = 0x010D;
			public const int WM_IME_ENDCOMPOSITION = 0x010E;
		}
		// ReSharper restore InconsistentNaming
		#endregion

		/// <summary>
		/// DrawToken stores the painting information for the control
		/// </summary>
		private class DrawToken : RxPathToken
		{
			#region Public variables

			/// <summary>
			/// The font for the token
			/// </summary>
			public readonly Font Font;

			/// <summary>
			/// The foreground color
			/// </summary>
			public readonly Color ForeColor;
			/// <summary>
			/// The background color
			/// </summary>
			public readonly Color BackColor;

			/// <summary>
			/// The padding between the text and the borders
			/// </summary>
			public readonly int TextPadding;

			/// <summary>
			/// Indicates if the token is protected and can not be modified.
			/// </summary>
			public readonly bool IsProtected;

			/// <summary>
			/// The draw rectangle
			/// </summary>
			public Rectangle Rect;

			#endregion

			#region Constructor

			/// <summary>
			/// Constructor from an RxPathEditor parser token
			/// </summary>
			/// <param name="baseToken">The base token to be drawn</param>
			/// <param name="r">The drawing rect</param>
			/// <param name="font">The font</param>
			/// <param name="foreColor">The foreground color</param>
			/// <param name="backColor">The background color</param>
			/// <param name="isProtected">Indicates if the token is protected and can not be modified</param>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
			public DrawToken(RxPathToken baseToken, Rectangle r, Font font, Color foreColor, Color backColor, bool isProtected)
				: base(baseToken.Type, baseToken.Start, baseToken.End, baseToken.Text)
			{
				Font = font;
				ForeColor = foreColor;
				BackColor = backColor;
				Rect = r;
				IsProtected = isProtected;
			}

			#endregion
		}

		#region Constructor

		/// <summary>
		/// Constructs a new RxPath editor
		/// </summary>
		public RxPathEditor()
		{
			InitializeComponent();

			MouseMove += RxPathEditor_MouseMove;
			MouseEnter += RxPathEditor_MouseEnter;
			MouseLeave += RxPathEditor_MouseLeave;
			MouseDown += RxPathEditor_MouseDown;
			MouseUp += RxPathEditor_MouseUp;

			Enter += RxPathEditor_Enter;
			Leave += RxPathEditor_Leave;

			KeyDown += RxPathEditor_KeyDown;
			KeyUp += RxPathEditor_KeyUp;
			KeyPress += RxPathEditor_KeyPress;

			Click += RxPathEditor_Click;
			MouseDoubleClick += RxPathEditor_MouseDoubleClick;

			Resize += RxPathEditor_Resize;

			caretTimer.Interval = 500;
			caretTimer.Tick += caretTimer_Tick;

			editCloseButton.Visible = false;
			editCloseButton.BackColor = BackColorEdit;
			editCloseButton.BackgroundImage = Images.Spy_RXPathEditModeExit16;
			editCloseButton.Location = new Point(3, 1);
			editCloseButton.Click += editCloseButton_Click;
			editCloseButton.Size = new Size(16, 16);
			editCloseButton.BackgroundImageLayout = ImageLayout.Center;
			Controls.Add(editCloseButton);

			tt = new System.Windows.Forms.ToolTip { ShowAlways = true, InitialDelay = 200, AutomaticDelay = 200 };
			applyButton.Visible = false;
			applyButton.BackgroundImage = Images.Spy_ApplyButton16;
			applyButton.BackColor = Color.Transparent;

			applyButton.Location = new Point(Width - Padding.Right - applyButtonWidth, 1);
			applyButton.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			applyButton.Click += applyButton_Click;
			applyButton.Size = new Size(applyButtonWidth, 16);
			applyButton.BackgroundImageLayout = ImageLayout.Center;
			tt.SetToolTip(applyButton, Ranorex.Controls.Properties.Resources.RxPathEditorApplyToolTip);
			Controls.Add(applyButton);

			SetStyle(ControlStyles.Selectable, true);
		}

		#endregion


		#region Public interfaces

		#region Events

		/// <summary>
		/// Raised when the RxPathEditor has changed its text
		/// </summary>
		public event EventHandler RxTextChanged;

		/// <summary>
		/// Raised when the RxPathEditor has updated its text. (When this event is raised,
		/// the text did not have to change as the text is also updated while e.g. navigating.)
		/// </summary>
		public event EventHandler RxTextUpdated;

		/// <summary>
		/// The "RxPathEditor Editing" event is raised if the RxPathEditor editing mode starts.
		/// </summary>
		public event EventHandler EnterEditMode;

		/// <summary>
		/// The "RxPathEditor Editing" event is raised if the RxPathEditor editing mode is left.
		/// </summary>
		public event EventHandler LeaveEditMode;

		/// <summary>
		/// Raised when the apply button has been clicked.
		/// </summary>
		public event EventHandler ApplyButtonClicked;

		/// <summary>
		/// Raised when the TAB key has been pressed.
		/// </summary>
		public event EventHandler TabPressed;

		#endregion

		/// <summary>
		/// Gets/Sets the data provider to be used for value completion
		/// </summary>
		[Browsable(false)]
		public IDataProvider DataProvider
		{
			get { return dataProvider; }
			set
			{
				dataProvider = value;
			}
		}

		/// <summary>
		/// Gets/sets the value to be used as context for value completion
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RxPath BasePathHint
		{
			get { return basePathHint; }
			set
			{
				basePathHint = value;
			}
		}

		/// <summary>
		/// The color to be used for drawing path keywords
		///</summary>
		public Color ColorKeyword
		{
			get { return colorKeyword; }
			set
			{
				colorKeyword = value;
			}
		}

		/// <summary>
		/// The color to be used for drawing literals
		///</summary>
		public Color ColorLiteral
		{
			get { return colorLiteral; }
			set
			{
				colorLiteral = value;
			}
		}

		/// <summary>
		/// The color to be used for drawing vars
		///</summary>
		public Color ColorVariable
		{
			get { return colorVariable; }
			set
			{
				colorVariable = value;
			}
		}

		/// <summary>
		/// The color to be used for drawing other special characters
		///</summary>
		public Color ColorSpecialChars
		{
			get { return colorSpecialChars; }
			set
			{
				colorSpecialChars = value;
			}
		}

		/// <summary>
		/// Background color for disabled control
		/// </summary>
		public Color BackColorDisabled
		{
			get { return backColorDisabled; }
			set
			{
				backColorDisabled = value;
			}
		}

		/// <summary>
		/// Background color for edit mode
		/// </summary>
		public Color BackColorEdit
		{
			get { return backColorEdit; }
			set
			{
				backColorEdit = value;
			}
		}

		/// <summary>
		/// Background color for error output
		/// </summary>
		public Color BackColorError
		{
			get { return backColorError; }
			set
			{
				backColorError = value;
			}
		}

		/// <summary>
		/// Forecolor for disabled control
		/// </summary>
		public Color ForeColorDisabled
		{
			get { return foreColorDisabled; }
			set
			{
				foreColorDisabled = value;
			}
		}

		/// <summary>
		/// Indicates if current path can be resolved
		/// </summary>
		public bool PathOk
		{
			get { return pathOk; }
			set
			{
				pathOk = value;
			}
		}

		/// <summary>
		/// Indicates if the edit mode is supported.
		/// </summary>
		public bool SupportEditMode
		{
			get { return supportEditMode; }
			set
			{
				supportEditMode = value;
			}
		}

		/// <summary>
		/// If true, the apply button will be shown
		/// </summary>
		public bool ShowApplyButton
		{
			get
			{
				return applyButton.Visible;
			}
			set
			{
				applyButton.Visible = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the ability to close the control is via escape when in edit mode.
		/// </summary>
		public bool AllowEditModeClose
		{
			get { return allowEditModeClose; }
			set
			{
				allowEditModeClose = value;
			}
		}

		/// <summary>
		/// Indicates if the RxPathEditor is in edit mode
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EditMode
		{
			get
			{
				return editMode;
			}
			set
			{
				if (!supportEditMode)
					return;

				editMode = value;

				editCloseButton.Visible = editMode && this.allowEditModeClose;

				Invalidate();

				if (LeaveEditMode != null && !editMode)
					LeaveEditMode(this, EventArgs.Empty);

				if (EnterEditMode != null && editMode)
					EnterEditMode(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns the current RxPath as constructed by the RxPath editor
		/// </summary>
		public RxPath CurrentPath
		{
			get
			{
				if (pathOk == false)
					return null;

				RxPath result = RxPath.Parse(text);
				result.DataProvider = dataProvider;
				return result;
			}
		}

		/// <summary>
		/// The length of the (unmodifiable) protected path string prefix.
		/// </summary>
		public int ProtectedPrefixLength
		{
			get
			{
				return protectedPrefixLength;
			}
			set
			{
				protectedPrefixLength = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets/Sets the completion provider
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRxPathCompletionProvider CompletionProvider
		{
			get { return completionProvider; }
			set
			{
				completionProvider = value;
			}
		}

		/// <summary>
		/// Gets/sets the horizontal scroll offset in pixels
		/// </summary>
		public int ScrollOffset
		{
			get { return scrollOffset; }
			set
			{
				scrollOffset = value;
				UpdateTokenInfo();
				Invalidate();
			}
		}

		/// <summary>
		/// Returns true while the test case value completion form is opened
		/// </summary>
		public bool CompletionFormOpened
		{
			get { return completionFormOpened; }
		}

		/// <summary>
		/// Gets/sets the exposed Text property
		/// </summary>
		public override string Text
		{
			get { return GetText(GetFirstCharPos(), GetLastCharPos()); }
			set
			{
				SetNewText(value, false, true);
				if (!IsDisposed && !Disposing)
				{
					SetSelectionStart(GetLastCharPos());
					SetSelectionEnd(GetLastCharPos());
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Applies theme to the control
		/// </summary>
		public void ApplyTheme()
		{
			BackColor = WinFormsThemeManager.Get(ThemeColors.ControlBackground).Color;
			BackColorEdit = WinFormsThemeManager.Get(ThemeColors.RxPathEditBackground).Color;

			ColorKeyword = WinFormsThemeManager.Get(ThemeColors.RxPathKeyword).Color;
			BackColorError = WinFormsThemeManager.Get(ThemeColors.BackgroundError).Color;
			BackColorDisabled = WinFormsThemeManager.Get(ThemeColors.ControlBackgroundDisabled).Color;

			ColorVariable = WinFormsThemeManager.Get(ThemeColors.RxPathVar).Color;	
			ColorSpecialChars = WinFormsThemeManager.Get(ThemeColors.RxPathRegular).Color;
			ColorLiteral = WinFormsThemeManager.Get(ThemeColors.RxPathLiteral).Color;

			ForeColor = WinFormsThemeManager.Get(ThemeColors.RxPathRegular).Color;

		}

		/// <summary>
		/// Retrieves a rectangle for a LocationStep out of the CurrentPath
		/// </summary>
		/// <param name="locationStepIndex">The index of the LocationStep</param>
		/// <returns>Returns the Rect of the LocationStep</returns>
		public Rectangle GetLocationStepRect(int locationStepIndex)
		{
			Rectangle r = Rectangle.Empty;
			int startLocStepIdx = GetLocationStepFirstCharIndex(locationStepIndex);
			string locStepString = CurrentPath.LocationSteps[locationStepIndex].ToString();
			int endLocStepIdx = startLocStepIdx + locStepString.Length - 1;

			int cIdx;
			Rectangle sr = GetDrawTokenForCharPos(startLocStepIdx, out cIdx).Rect;
			Rectangle er = GetDrawTokenForCharPos(endLocStepIdx, out cIdx).Rect;
			r.X = sr.X;
			r.Y = sr.Y;
			r.Width = (er.X + er.Width) - (sr.X);
			r.Height = sr.Height;
			return r;
		}

		/// <summary>
		/// Ensures that the LocationStep is visible in the RxPathEditor
		/// </summary>
		/// <param name="locationStepIndex">The index of the LocationStep</param>
		public void EnsureStepVisible(int locationStepIndex)
		{
			if (!this.PathOk)
				return;
			this.text = CurrentPath.ToString();
			this.UpdateTokenInfo();
			Rectangle r = this.GetLocationStepRect(locationStepIndex);
			if (r.X < 0)
			{
				this.scrollOffset = this.scrollOffset - (-r.X);
				this.UpdateTokenInfo();
				this.Invalidate();
				return;
			}
			if (r.Right > this.Width)
			{
				this.scrollOffset = this.scrollOffset - (this.Width - r.Right);
				this.UpdateTokenInfo();
				this.Invalidate();
				return;
			}
		}

		/// <summary>
		/// Places the cursor at the start of the textbox
		/// 
		/// </summary>
		public void SetCursorToBegin()
		{
			selectionStart = 0;
			selectionEnd = 0;
			ScrollOffset = 0;
			Invalidate();
		}

		/// <summary>
		/// Moves the cursor to the end of the editing textbox
		/// </summary>
		public void ScrollToEnd()
		{
			SetSelectionStart(0);
			SetSelectionEnd(0);
			SetSelectionStart(GetLastCharPos());
			SetSelectionEnd(GetLastCharPos());
			Invalidate();
		}

		/// <summary>
		/// Moves the cursor to the beginning of the editing textbox
		/// </summary>
		public void ScrollToStart()
		{
			SetSelectionStart(0);
			SetSelectionEnd(0);
			SetSelectionStart(GetFirstCharPos());
			SetSelectionEnd(GetFirstCharPos());
			scrollOffset = 0;
			Invalidate();
		}

        /// <summary>
        /// Places the cursor at the character under the given horizontal pixel offset.
        /// </summary>
        public void SetCursorAtPos(int x)
		{
			if (grayed == false)
			{
				int pos = GetPosForPixelOffsetShifted(x);
				SetSelectionStart(pos);
				SetSelectionEnd(pos);
				Invalidate();
			}
		}

		/// <summary>
		/// Raises the RxTextUpdated event
		/// </summary>
		protected internal virtual void OnRxTextUpdated(EventArgs e)
		{
			if (RxTextUpdated != null)
				RxTextUpdated(this, e);
		}

		/// <summary>
		/// Raises the RxTextChanged event
		/// </summary>
		protected internal virtual void OnRxTextChanged(EventArgs e)
		{
			if (RxTextChanged != null)
				RxTextChanged(this, e);
		}

		/// <summary>
		/// Raises the TabPressed event
		/// </summary>
		protected internal virtual void OnTabPressed()
		{
			if (TabPressed != null)
				TabPressed(this, EventArgs.Empty);
		}

		///<summary>
		///<see cref="Control.ProcessDialogKey"/>
		///</summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool shift = (keyData & Keys.Shift) != 0;
			bool control = (keyData & Keys.Control) != 0;
			keyData &= ~Keys.Shift;
			keyData &= ~Keys.Control;

			if (keyData == Keys.Left)
			{
				if (!control)
				{
					SetSelectionEnd(PrevCharPos(selectionEnd));
				}
				else if (selectionEnd > 0)
				{
					// jump to the start of the previous token
					int tokenIndex;
					if (selectionEnd == int.MaxValue)
						tokenIndex = drawTokens.Count - 1;
					else
						GetDrawTokenForCharPos(selectionEnd - 1, out tokenIndex);

					if (tokenIndex >= 0)
					{
						selectionEnd = drawTokens[tokenIndex].Start;
						SetSelectionEnd(selectionEnd);
					}
				}
				if (!shift)
					SetSelectionStart(selectionEnd);
				caretOn = true;
				Invalidate();
				return true;
			}

			if (keyData == Keys.Right)
			{
				if (!control)
				{
					SetSelectionEnd(NextCharPos(selectionEnd));
				}
				else if (selectionEnd != int.MaxValue)
				{
					// jump to the start of the next token
					int tokenIndex;
					GetDrawTokenForCharPos(selectionEnd, out tokenIndex);
					if (tokenIndex != -1)
					{
						selectionEnd = (drawTokens.Count == tokenIndex + 1) ? int.MaxValue : drawTokens[tokenIndex + 1].Start;
						SetSelectionEnd(selectionEnd);
					}
				}
				if (!shift)
					SetSelectionStart(selectionEnd);
				caretOn = true;
				Invalidate();
				return true;
			}

			if ((keyData == Keys.Up & shift) && !control)
			{
				// select the whole token at the cursor
				int tokenIndex;
				GetDrawTokenForCharPos(selectionEnd, out tokenIndex);
				if (tokenIndex != -1)
				{
					selectionStart = drawTokens[tokenIndex].Start;
					selectionEnd = drawTokens[tokenIndex].End;
					SetSelectionStart(selectionStart);
					SetSelectionEnd(NextCharPos(selectionEnd));
				}
				caretOn = true;
				Invalidate();
				return true;
			}

			return false;
		}

		/// <summary>
		/// The padding for the edit close button
		/// </summary>
		/// <value>
		/// </value>
		int EffectiveLeftPadding
		{
			get
			{
				return this.Padding.Left + ((editMode && this.allowEditModeClose) ? 22 : 0);
			}
		}

		/// <summary>
		/// The padding for the Ranorex editor
		/// </summary>
		int EffectiveRightPadding
		{
			get
			{
				return this.Padding.Right + 4 + (applyButton.Visible ? applyButtonWidth + 4 : 0);
			}
		}

		///<summary>
		///<see cref="Control.OnPaint"/>
		///</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (!grayedOnLeave)
				grayed = false;

			Graphics g = e.Graphics;
			g.CompositingQuality = CompositingQuality.HighSpeed;
			// paint background and border
			if (Enabled)
			{
				g.FillRectangle(editMode ? new SolidBrush(BackColorEdit) : pathOk ? new SolidBrush(BackColor) : new SolidBrush(backColorError), 0, 0, Width, Height);
			}
			else
			{
				g.FillRectangle(new SolidBrush(BackColorDisabled), 0, 0, Width, Height);
			}

			// paint text
			if (DesignMode == false)
			{
				// update token info
				UpdateTokenInfo();
				// we might have to readjust ourselves
				CalcHeight();

				if (tokens.Count != 0)
				{
					if (EditMode)
					{
						g.SetClip(new Rectangle(EffectiveLeftPadding, 0, Width - EffectiveLeftPadding - EffectiveRightPadding, Height));
					}
					else
					{
						g.SetClip(new Rectangle(Padding.Left, 0, Width - EffectiveRightPadding - Padding.Left, Height));
					}

					int tokenCount = 0;
					foreach (DrawToken f in drawTokens)
					{
						Color backGround = f.BackColor;
						bool isProtected = f.IsProtected;

						int startChar;
						int endChar;

						if (GetTokenSubstringForInterval(tokenCount, selectionStart, selectionEnd, out startChar, out endChar))
						{
							// partial draw - start and/or end within the token

							string nonSelAstr = f.Text.Substring(0, startChar);
							string selStr = (endChar != int.MaxValue) ? f.Text.Substring(startChar, endChar - startChar) : f.Text.Substring(startChar);
							string nonSelZstr = (endChar <= (f.Length - 1)) ? f.Text.Substring(endChar, (f.Length) - endChar) : "";

							int fromX = f.Rect.Left + f.TextPadding;

							// draw unselected start
							if (nonSelAstr.Length > 0)
							{
								int widthAString = TextRenderer.MeasureText(g, nonSelAstr, f.Font, Size,
									TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;

								TextRenderer.DrawText(e.Graphics, nonSelAstr, f.Font, new Rectangle(fromX, Padding.Top, Width - fromX, Height),
									(grayed || isProtected) ? ForeColorDisabled : f.ForeColor, backGround, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);

								fromX += widthAString;
							}

							// draw selected
							if (selStr.Length > 0)
							{
								int widthSel = TextRenderer.MeasureText(g, selStr, f.Font, Size,
									TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;

								TextRenderer.DrawText(e.Graphics, selStr, f.Font, new Rectangle(fromX, Padding.Top, Width - fromX, Height),
									Color.White, Color.DarkBlue, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);

								fromX += widthSel;
							}

							// draw unselected rest
							if (nonSelZstr.Length > 0)
							{
								int widthSel = TextRenderer.MeasureText(g, nonSelZstr, f.Font, Size,
									TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;

								TextRenderer.DrawText(e.Graphics, nonSelZstr, f.Font, new Rectangle(fromX, Padding.Top, Width - fromX, Height),
									(grayed || isProtected) ? ForeColorDisabled : f.ForeColor, backGround, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
							}

							// now the cases where one side was empty
							if (nonSelAstr.Length == 0 && selStr.Length > 0)
							{
								// draw selected 1. char
								g.FillRectangle(new SolidBrush(Color.DarkBlue), f.Rect.Left, Padding.Top, f.TextPadding, fontHeight);
							}
							if (nonSelZstr.Length == 0 && selStr.Length > 0)
							{
								// draw selected last char
								g.FillRectangle(new SolidBrush(Color.DarkBlue), f.Rect.Right - f.TextPadding, Padding.Top, f.TextPadding, fontHeight);
							}
						}
						else
						{
							TextRenderer.DrawText(e.Graphics, f.Text, f.Font, new Rectangle(f.Rect.Left + f.TextPadding, Padding.Top, Width - (f.Rect.Left + f.TextPadding), Height),
									(grayed || isProtected) ? ForeColorDisabled : f.ForeColor, backGround, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
						}

						++tokenCount;
					}
				}

				// draw caret
				if (Focused && caretOn && !grayed)
				{
					int caretPos = CalculateCaretPos();

					g.DrawLine(new Pen(ForeColor), caretPos, Padding.Top, caretPos, fontHeight + 2);
				}
			}
		}

		///<summary>
		///<see cref="Control.WndProc"/>
		///</summary>
		protected override void WndProc(ref Message m)
		{
			const int WM_KILLFOCUS = 0x0008;

			// keep the focus while the completion form is shown
			if (suppressFocus && m.Msg == WM_KILLFOCUS)
				return;

			if (HandleImeMessage(ref m))
				base.WndProc(ref m);
		}

		#endregion

		#region Private interfaces

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		#region Methods

		private static void RxPathEditor_MouseEnter(object sender, EventArgs e)
		{			
		}
	
		private static int GetFirstCharPos()
		{
			return 0;
		}

		private void applyButton_Click(object sender, EventArgs e)
		{
			if (ApplyButtonClicked != null)
				ApplyButtonClicked(sender, e);
		}

		private int CalculateCaretPos()
		{
			// calculate positions
			int caretLeft;

			if (selectionEnd != int.MaxValue)
			{
				caretLeft = GetCharRect(selectionEnd).Left;
			}
			else
			{
				caretLeft = GetTailCharPos();
			}
			return caretLeft;
		}

		private void RxPathEditor_Resize(object sender, EventArgs e)
		{
			if (Width > 0)
				widthHint = Width;
			Invalidate();
		}

		/// <summary>
		/// Handles control dispose
		/// </summary>
		private void OnDispose()
		{
			caretTimer.Enabled = false;
			Capture = false;
		}


		/// <summary>
		/// Gets the index of the first character of the locationstep
		/// </summary>
		/// <param name="idx">1-based index of locationstep</param>
		/// <returns>0-based index of the loctionstep</returns>
		private int GetLocationStepFirstCharIndex(int idx)
		{
			if (CurrentPath == null)
				return -1;
			RxPath tmpPath = RxPath.Parse(CurrentPath.ToString());
			while (tmpPath.LocationSteps.Count > idx && idx != -1)
			{
				tmpPath.LocationSteps.RemoveAt(tmpPath.LocationSteps.Count - 1);
			}
			string tmpPathString = tmpPath.ToString();
			int locIdx = tmpPathString.Length;
			int locIdxOffset = 0;
			if (idx <= 0 && !tmpPath.IsAbsolute)
				locIdxOffset = 0;
			else
				locIdxOffset = 1;
			locIdx = locIdx + locIdxOffset;
			if (tmpPathString.EndsWith("//"))
				locIdx--;
			return locIdx;
		}

		private void editCloseButton_Click(object sender, EventArgs e)
		{
			EditMode = false;
		}

		private void RxPathEditor_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.ControlKey) ctrlDown = false;
		}

		private void SetNewText(string newText, bool undoable, bool clearUndo)
		{
			if (text != newText)
			{
				if (clearUndo)
				{
					undoStack.Clear();
					undoStack.UpdateState(newText);
				}
				else
				{
					if (undoable)
						undoStack.UpdateState(newText);
				}

				text = newText;
				UpdateTokenInfo();
				// the "text" _may_ be changed (typically append) by the selector context
				// as some information is lost in the RxPath to string conversion e.g. reference to controller source
				// etc
				text = GetAllText();

				caretOn = true;
				caretTimer.Enabled = false;
				caretTimer.Enabled = true;
			}
		}

		private void RxPathEditor_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			int pos = GetPosForPixelOffsetShifted(e.Location.X);
			if (pos != int.MaxValue)
			{
				DrawToken curToken = GetDrawTokenForCharPos(pos);
				if (curToken != null)
				{
					SetSelectionStart(curToken.Start);
					SetSelectionEnd(curToken.End + 1);
					Invalidate();
				}
			}
			else
			{
				SetSelectionStart(GetFirstCharPos());
				SetSelectionEnd(GetLastCharPos());
				Invalidate();
			}
		}

		private void SetSelectionEnd(int pos)
		{
			selectionEnd = pos;

			if (text.Length == 0)
				return;

			Rectangle charRect = GetCharRect(pos);

			// scroll to end?
			int newScrollPos = 0;
			if (tokens.Count == 0)
			{
				ScrollOffset = 0;
			}

			var renderWidth = Width == 0 ? widthHint : Width;
			// scroll left
			if (charRect.Left <= EffectiveLeftPadding)
			{	
				int diff = EffectiveLeftPadding - charRect.Left;
				newScrollPos = this.scrollOffset - diff - (inSelectMode ? 0 : renderWidth / 10);
				if (newScrollPos < 0)
					newScrollPos = 0;
				if (newScrollPos != ScrollOffset)
				{
					var tmp = newScrollPos;
					logger.Trace(() => "Scroll Left: " + tmp + " " + scrollOffset + " (" + diff + ") (" + (tmp - scrollOffset) + ")");
					ScrollOffset = newScrollPos;
				}
			}
			// scroll right
			if (charRect.Right >= renderWidth - EffectiveRightPadding)
			{
				int diff = charRect.Right - renderWidth + EffectiveRightPadding + (inSelectMode ? 0 : renderWidth / 10);
				if (diff < 0)
					diff = 0;
				newScrollPos = scrollOffset + diff;
				if (newScrollPos != ScrollOffset)
				{
					logger.Trace(() => "Scroll Right: " + newScrollPos + " " + scrollOffset + " (" + diff + ") (" + (newScrollPos - scrollOffset) + ")");
					ScrollOffset = newScrollPos;
				}
			}
		}


		private IList<string> GetKeyFollowSetValues(int token)
		{
			bool isInPredicate = RxPathToken.IsTokenInPredicate(tokens, token);
			IList<PathTokenType> tokenSet = RxPathToken.GetFollowSetForTokenType(tokens[token].Type, isInPredicate);
			List<string> l = new List<string>();
			foreach (PathTokenType tok in tokenSet)
			{
				string[] s = RxPathToken.GetValuesForTokenType(tok);
				if (s != null)
					foreach (string selVal in s)
						l.Add(selVal);
			}
			return l;
		}

		private IList<PathTokenType> GetValueFollowSet(int token)
		{
			bool isInPredicate = RxPathToken.IsTokenInPredicate(tokens, token);
			IList<PathTokenType> tokenSet = RxPathToken.GetFollowSetForTokenType(tokens[token].Type, isInPredicate);
			var l = new List<PathTokenType>();
			foreach (PathTokenType tok in tokenSet)
			{
				string[] s = RxPathToken.GetValuesForTokenType(tok);
				if (s == null)
					l.Add(tok);
			}
			return l;
		}

		private void SetSelectionStart(int pos)
		{
			if (pos < 0)
				pos = 0;
			selectionStart = pos;
		}

		private void RxPathEditor_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (Char.IsControl(e.KeyChar) || (ctrlDown && e.KeyChar == ' '))
				return;

			if (IsProtectedCharPos(selectionStart) || IsProtectedCharPos(selectionEnd))
			{
				// ignore
			}
			else
			{
				ReplaceText(selectionStart, selectionEnd, e.KeyChar.ToString());
			}
			e.Handled = true;
		}

		private bool IsProtectedCharPos(int pos)
		{
			return (protectedPrefixLength == int.MaxValue) || (pos < protectedPrefixLength);
		}

		private void RxPathEditor_KeyDown(object sender, KeyEventArgs e)
		{
			bool shift = e.Shift;

			if (e.KeyCode == Keys.ControlKey)
			{
				ctrlDown = true;
			}
			// start
			if (e.KeyCode == Keys.Home)
			{
				SetSelectionEnd(GetFirstCharPos());
				if (!shift)
					SetSelectionStart(selectionEnd);
				caretOn = true;
				Invalidate();
				e.Handled = true;
			}
			// end
			else if (e.KeyCode == Keys.End)
			{
				if (shift == false)
					SetSelectionStart(int.MaxValue);
				SetSelectionEnd(int.MaxValue);

				caretOn = true;
				Invalidate();
				e.Handled = true;
			}
			// backspace
			else if (e.KeyCode == Keys.Back)
			{
				// clear token before
				if (selectionStart.Equals(selectionEnd))
				{
					if (!IsProtectedCharPos(PrevCharPos(selectionStart)))
						ReplaceText(selectionStart, PrevCharPos(selectionStart), "");
				}
				else
				{
					if (!IsProtectedCharPos(selectionStart) && !IsProtectedCharPos(selectionEnd))
						ReplaceText(selectionStart, selectionEnd, "");
				}

				caretOn = true;
				Invalidate();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Delete)
			{
				// clear next
				if (selectionStart.Equals(selectionEnd))
				{
					if (!IsProtectedCharPos(selectionStart) && !(IsProtectedCharPos(NextCharPos(selectionStart))))
						ReplaceText(selectionStart, NextCharPos(selectionStart), "");
				}
				else
				{
					if (!IsProtectedCharPos(selectionStart) && !IsProtectedCharPos(selectionEnd))
						ReplaceText(selectionStart, selectionEnd, "");
				}
				caretOn = true;
				Invalidate();
				e.Handled = true;
			}
			else if (ControlsUtil.IsCopyShortcut(e))
			{
				string toClip = GetText(selectionStart, selectionEnd);
				if (toClip.Length > 0)
				{
					ClipboardUtil.TryClipboardSetText(toClip);
				}
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.X && e.Modifiers == Keys.Control)
			{
				if (IsProtectedCharPos(selectionStart) || IsProtectedCharPos(selectionEnd))
				{
					// ignore
				}
				else
				{
					string toClip = GetText(selectionStart, selectionEnd);
					if (toClip.Length > 0)
					{
						ClipboardUtil.TryClipboardSetText(toClip);
						ReplaceText(selectionStart, selectionEnd, "");
					}
				}
				Invalidate();
				e.Handled = true;
			}
			else if (ControlsUtil.IsPasteShortcut(e))
			{
				if (IsProtectedCharPos(selectionStart) || IsProtectedCharPos(selectionEnd))
				{
					// ignore
				}
				else
				{
					string toClip = ClipboardUtil.TryClipboardGetText();
					if (!String.IsNullOrEmpty(toClip))
					{
						ReplaceText(selectionStart, selectionEnd, toClip);
					}
				}
				Invalidate();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
			{
				SetSelectionStart(GetFirstCharPos());
				SetSelectionEnd(GetLastCharPos());
				Invalidate();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Z && e.Modifiers == Keys.Control)
			{
				if (undoStack.CanUndo)
				{
					this.SetNewText(undoStack.Undo(s => s), false, false);
					this.SetSelectionEnd(this.selectionStart);
					Invalidate();
				}
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Y && e.Modifiers == Keys.Control)
			{
				if (undoStack.CanRedo)
				{
					this.SetNewText(undoStack.Redo(s => s), false, false);
					this.SetSelectionEnd(this.selectionStart);
				}
				Invalidate();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape && (EditMode) && (this.allowEditModeClose))
			{
				EditMode = false;
			}
			else if (e.KeyData == Keys.Tab)
			{
				OnTabPressed();
			}
			// show auto completion list
			else if (e.KeyCode == Keys.Space && ((e.Modifiers == Keys.Control)))
			{
				e.Handled = true;
				// perform completion
				if (IsProtectedCharPos(selectionStart) || IsProtectedCharPos(selectionEnd))
				{
					// ignore
				}
				else
				{
					int tokenIndex;
					RxPathToken token = GetDrawTokenForCharPos(PrevCharPos(selectionEnd), out tokenIndex);

					// an unknown token is completed based on the preceding token
					if (tokenIndex > 0 && tokens[tokenIndex].Type == PathTokenType.NonParsed)
					{
						tokenIndex--;
						token = tokens[tokenIndex];
					}

					try
					{
						var completionList = new List<string>();

						// no token at the cursor
						if (token == null)
						{
							// append an empty token
							tokens.Add(new RxPathToken(PathTokenType.End, 0, 0, ""));
							tokenIndex = 0;
						}
						completionList = BuildCompletionListForTokenIndex(tokenIndex);

						this.OnRxTextUpdated(EventArgs.Empty);

						RxPathCompletionForm form = new RxPathCompletionForm(completionList, completionProvider);

						if (completionProvider != null)
						{
							completionProvider.ListComplete += completionProvider_ListComplete;
						}

						form.Location = PointToScreen(new Point(GetCharRect(selectionEnd).Left, Height));

						Form parentForm = ParentForm;


						completionFormOpened = true;
						suppressFocus = true;
						form.ShowDialog();
						completionFormOpened = false;
						suppressFocus = false;

						// the CTRL key release is not received while the dialog is open
						ctrlDown = false;

                        form.Owner = null;

                        bool replacement = form.SelectedValue != null && form.SelectedValue.IsReplacement;

						if (form.SelectedValue != null)
						{
							if (!replacement || token == null)
								ReplaceText(selectionStart, selectionEnd, form.SelectedValue.Text);
							else
								ReplaceText(token.Start, token.End + 1, form.SelectedValue.Text);
						}

						Focus();

						form.Dispose();
					}
					catch (RxPathException)
					{
					}
				}
			}
			else if (e.KeyCode == Keys.Enter)
			{
				if (protectedPrefixLength != int.MaxValue)
				{
					EditMode = true;
					OnRxTextChanged(EventArgs.Empty);
				}
			}
			e.Handled = false;
		}

		private void completionProvider_ListComplete(object sender, EventArgs e)
		{
			completionProvider.ListComplete -= completionProvider_ListComplete;
		}

		private List<string> BuildCompletionListForTokenIndex(int index)
		{
			RxPath path = GetBestPrefixPath();
			List<string> l = new List<string>();

			// on which follow set are we?
			bool isInPredicate =  RxPathToken.IsTokenInPredicate(tokens, index);

			//get list here...
			if (completionProvider != null)
				completionProvider.ConfigureValueCompletionListAsync(path, GetValueFollowSet(index), index, tokens, isInPredicate, dataProvider);

			l.AddRange(GetKeyFollowSetValues(index));

			return l;
		}

		private RxPath GetBestPrefixPath()
		{
			// text cannot be null cause selection is at "end"
			// backtrack until we have an OK path
			string baseText = "/";
			bool alsoRemoveLastChar = true;
			bool valid = false;
			string errorMessage = null;
			int errorCharPos = 0;

			for (int cur = (selectionEnd != int.MaxValue) ? selectionEnd : (text.Length) - 1; cur > 0; --cur)
			{
				string curText = GetText(0, cur);
				IList<RxPathToken> curTokens = selectorContext.GetRxPathTokens(curText, out valid, out errorMessage, out errorCharPos);
				if (valid)
				{
					RxPathToken checkTok = curTokens[curTokens.Count - 1];
					if ((alsoRemoveLastChar && checkTok.Type == PathTokenType.Sep))
					{
						// remove last char from the end to prevent leading "/"
						curText = curText.Substring(0, checkTok.Start);
					}
					baseText = curText;
					break;
				}
				else
				{
					alsoRemoveLastChar = false;
				}
			}

			return new RxPath(baseText);
		}

		private void RxPathEditor_Leave(object sender, EventArgs e)
		{
			caretTimer.Enabled = false;
			if (grayedOnLeave)
			{
				grayed = true;
				Invalidate();
			}
			if (caretOn)
			{
				caretOn = false;
				Invalidate();
			}
		}

		private void RxPathEditor_Enter(object sender, EventArgs e)
		{
			caretTimer.Enabled = true;
			if (grayedOnLeave)
			{
				grayed = false;
				Invalidate();
			}
			if (Enabled)
				Focus();
		}

		private void caretTimer_Tick(object sender, EventArgs e)
		{
			caretOn = !caretOn;
			if (Focused)
				Invalidate();
		}

		private void RxPathEditor_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (inSelectMode && !grayed)
				{
					inSelectMode = false;
					Capture = false;
				}
			}
			Invalidate();
		}

		private void RxPathEditor_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (!grayed)
				{
					int pos = GetPosForPixelOffsetShifted(e.Location.X);
					inSelectMode = true;
					SetSelectionStart(pos);
					SetSelectionEnd(pos);
					Invalidate();
					Capture = true;
				}
			}
		}

		private void RxPathEditor_MouseLeave(object sender, EventArgs e)
		{
			inSelectMode = false;
		}

		private void RxPathEditor_Click(object sender, EventArgs e)
		{
			if (grayedOnLeave)
			{
				grayed = false;
				Invalidate();
			}
			Focus();
		}

		private void RxPathEditor_MouseMove(object sender, MouseEventArgs e)
		{
			int x = e.Location.X;
			int pos = GetPosForPixelOffsetShifted(x);

			if (inSelectMode)
			{
				if (x < EffectiveLeftPadding && pos == int.MaxValue)
				{
					SetSelectionEnd(GetFirstCharPos());
				}
				else
				{
					SetSelectionEnd(pos);
				}
				Invalidate();
			}
		}

		private int GetPosForPixelOffsetShifted(int x)
		{
			int t;
			int w;
			return GetPosForPixelOffset(x, out t, out w);
		}

		private void RxPathEditor_Load(object sender, EventArgs e)
		{
			CalcHeight();
		}

		private void RxPathEditor_FontChanged(object sender, EventArgs e)
		{
			CalcHeight();
		}

		/// <summary>
		/// A call to this method ensures that the controls height is large enough for a single line of text
		/// (adjusts padding if necessary)
		/// </summary>
		private void CalcHeight()
		{
			// the sample text
			fontHeight = TextRenderer.MeasureText("g/[]", Font, Size, TextFormatFlags.SingleLine).Height;
			int adjust = fontHeight + Padding.Vertical + 3 - Height;
			if (adjust > 0)
			{
				Padding = new Padding(Padding.Left,
					Math.Max(0, Padding.Top - (adjust / 2)),
					Padding.Right,
					Math.Max(0, Padding.Bottom - (adjust / 2)));
			}
		}

		private int GetTailCharPos()
		{
			if (this.tokens.Count == 0)
			{
				return EffectiveLeftPadding;
			}
			return GetCharRect((text.Length) - 1).Right + 1;
		}

		private bool GetTokenSubstringForInterval(
			int token, int left, int right, out int startChar, out int endChar)
		{
			startChar = 0;
			endChar = 0;
			if (left > right)
			{
				int temp = left;
				left = right;
				right = temp;
			}

			DrawToken tok = drawTokens[token];

			// check if in there
			if (left == int.MaxValue && right == int.MaxValue)
			{
				return false;
			}

			if (tok.Start >= right || tok.End < left)
			{
				return false;
			}

			// calculate startChar
			if (tok.Start >= left)
			{
				startChar = 0;
			}
			else
			{
				startChar = (left - tok.Start);
			}

			// calculate endChar
			if (tok.End < right)
			{
				endChar = int.MaxValue;
			}
			else
			{
				endChar = (right - tok.Start);
			}

			return true;
		}

		private void UpdateTokenInfo()
		{
			if (IsDisposed || Disposing)
				return;
			tokens = selectorContext.GetRxPathTokens(text, out pathOk, out pathErrorMessage, out pathErrorCharPos);
			drawTokens = new List<DrawToken>();

			int x = EffectiveLeftPadding;

			Font boldFont = new Font(Font, FontStyle.Bold);
			Font boldUnderlineFont = new Font(Font, FontStyle.Underline);

			int tokenIndex = 0;

			using (Graphics g = CreateGraphics())
			{
				foreach (RxPathToken t in tokens)
				{
					Font font = Font;
					Color textColor = ForeColor;
					Color backColor = (editMode) ? BackColorEdit : (pathOk) ? BackColor : BackColorError;

					if (t.Type == PathTokenType.LBrace || t.Type == PathTokenType.RBrace ||
						t.Type == PathTokenType.AxisSep || t.Type == PathTokenType.AxisDesc ||
						t.Type == PathTokenType.StepAll ||
						t.Type == PathTokenType.AttributePrefix || t.Type == PathTokenType.Sep ||
						t.Type == PathTokenType.FullTextPrefix || t.Type == PathTokenType.UidPrefix ||
						t.Type == PathTokenType.NodeTestNode || t.Type == PathTokenType.FuncId ||
						t.Type == PathTokenType.ConcatOp || t.Type == PathTokenType.WeakOp)
					{
						// major keywords
						textColor = ColorKeyword;
					}
					if (t.Type == PathTokenType.StringLiteral || t.Type == PathTokenType.Double ||
						t.Type == PathTokenType.Integer)
					{
						// normal keywords
						textColor = ColorLiteral;
					}
					if (t.Type == PathTokenType.VarId)
					{
						// normal keywords
						textColor = ColorVariable;
					}
					if (t.Type == PathTokenType.LBracket || t.Type == PathTokenType.StrongOp ||
						t.Type == PathTokenType.End || t.Type == PathTokenType.RBracket)
					{
						// small keywords
						textColor = ColorSpecialChars;
					}
					// set bold font
					if (t.Type == PathTokenType.End)
					{
						font = boldFont;
					}
					// set bold font
					if (t.Type == PathTokenType.Sep && RxPathToken.IsTokenInPredicate(tokens, tokenIndex) == false)
					{
						font = boldFont;
					}
					// set error font
					if (t.Type == PathTokenType.NonParsed ||
						(pathOk == false && t.Start >= pathErrorCharPos))
					{
						textColor = Color.Red;
						if (t.Text.Trim().Length > 0)
						{
							font = boldUnderlineFont;
						}
					}


					// calcuate width
					int tokenWidth = TextRenderer.MeasureText(g, t.Text, font, Size,
						TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;
					var r = new Rectangle(x - scrollOffset,
											 Padding.Top,
											 tokenWidth,
											 Height - Padding.Vertical);
					DrawToken curDrawToken = new DrawToken(t, r, font, textColor, backColor, (t.Start < protectedPrefixLength));
					drawTokens.Add(curDrawToken);

					x += tokenWidth;
					++tokenIndex;
				}
			}
		}

		private Rectangle GetCharRect(int pos)
		{
			int startPos = 0;
			int lastX = -scrollOffset;
			Font font = Font;
			if (drawTokens.Count == 0)
			{
				return new Rectangle(EffectiveLeftPadding, 0, 0, 0);
			}
			else
			{
				// last x-coord as recorded
				if (pos < (text.Length))
				{

					for (int i = 0; i < drawTokens.Count; ++i)
					{
						DrawToken token = drawTokens[i];
						if (pos >= token.Start && pos <= token.End)
						{
							lastX = token.Rect.Left;
							startPos = token.Start;
							font = token.Font;
						}
					}
				}
				else
				{
					DrawToken lastToken = drawTokens[drawTokens.Count - 1];
					lastX = lastToken.Rect.Right;
					startPos = 0;
					font = lastToken.Font;
				}
			}

			using (Graphics g = CreateGraphics())
			{
				// calculate character width
				// if pos is past end char, since there is no char at this position, only there is a space provided
				if (pos < (text.Length))
				{
					// char before pos and width of requested char
					Size fromStart = TextRenderer.MeasureText(g,
						(pos != int.MaxValue) ? text.Substring(startPos, Math.Min(pos - startPos, text.Length - startPos)) : text.Substring(startPos),
						font, Size,
						TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
					Size thisChar = TextRenderer.MeasureText(g, text.Substring(pos, 1), font, Size,
						TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);

					return new Rectangle(lastX + fromStart.Width, Padding.Top, thisChar.Width, Height - Padding.Vertical);
				}
				else
				{
					return new Rectangle(lastX, Padding.Top, 0, Height - Padding.Vertical);
				}
			}
		}

		private DrawToken GetDrawTokenForCharPos(int charPos, out int index)
		{
			for (int i = 0; i < drawTokens.Count; ++i)
			{
				DrawToken t = drawTokens[i];
				if (charPos >= t.Start && charPos <= t.End)
				{
					index = i;
					return t;
				}
			}
			index = -1;
			return null;
		}

		// version without out parameter
		private DrawToken GetDrawTokenForCharPos(int charPos)
		{
			int foo;
			return GetDrawTokenForCharPos(charPos, out foo);
		}

		private int GetPosForPixelOffset(int offset, out int cWidth, out int cOff)
		{
			int zeroTok = -1;
			cWidth = 0;
			cOff = 0;
			int thisOff = offset;
			for (int i = 0; i < drawTokens.Count; ++i)
			{
				if (drawTokens[i].Rect.Left <= thisOff && drawTokens[i].Rect.Right > thisOff)
				{
					return GetCharIndexForOffset(drawTokens[i], offset, out cWidth, out cOff) + drawTokens[i].Start;
				}
				else
				{
					if (thisOff < drawTokens[i].Rect.Left)
					{
						if (zeroTok == -1)
						{
							zeroTok = i;
						}
					}
				}
			}
			return int.MaxValue;
		}

		private int GetCharIndexForOffset(DrawToken t, int offset, out int charWidth, out int charOff)
		{
			string s = t.Text;
			int left = t.Rect.Left;
			charWidth = 0;
			charOff = 0;
			using (Graphics g = CreateGraphics())
			{
				if (offset >= t.Rect.Left && offset < (t.Rect.Left + t.TextPadding))
				{
					// first char
					return 0;
				}
				else
				{
					if (offset >= (t.Rect.Right - t.TextPadding) && offset < t.Rect.Right)
					{
						return t.Length - 1;
					}
					else
					{
						int lastW = 0;
						for (int i = 0; i < t.Length; ++i)
						{
							Size cSize = TextRenderer.MeasureText(g, s.Substring(i, 1), t.Font, Size,
								TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
							int padding = t.TextPadding;
							if (offset >= (left + padding - (lastW / 2)) && offset <= (left + padding + (cSize.Width / 2)))
							{
								charWidth = cSize.Width;
								charOff = -(left + padding) + offset;
								return i;
							}
							lastW = cSize.Width;
							left += cSize.Width;
						}
					}
				}
			}
			return t.Length - 1;
		}

		private string GetText(int start, int end)
		{
			if (start > end)
			{
				int temp = end;
				end = start;
				start = temp;
			}
			if (end > text.Length)
				end = text.Length;
			if (start >= text.Length)
			{
				start = Math.Max(text.Length - 1, 0);
			}
			return text.Substring(start, end - start);
		}

		private void ReplaceText(int start, int end, string textToInsert)
		{
			if ((text.Length == 0) && (textToInsert.Length == 0))
			{
				return;
			}
			if (start > end)
			{
				int temp = end;
				end = start;
				start = temp;
			}
			if (end > text.Length)
				end = text.Length;

			int startPos = (start != int.MaxValue) ? start : text.Length;
			int endPos = end;
			int length = (endPos != int.MaxValue) ? endPos - startPos : text.Length - startPos;
			string tempText = GetAllText();

			// delete old
			if (length > 0 && startPos < tempText.Length)
				tempText = tempText.Remove(startPos, length);

			// insert new
			if (tempText.Length > startPos)
			{
				tempText = tempText.Insert(startPos, textToInsert);
			}
			else
			{
				tempText += textToInsert;
			}
			// update selection
			int insertEnd = startPos + textToInsert.Length;
			SetNewText(tempText, true, false);
			SetSelectionStart(insertEnd);

			SetSelectionEnd(insertEnd);

			OnRxTextUpdated(EventArgs.Empty);
			Invalidate();
		}

		private string GetAllText()
		{
			return GetText(GetFirstCharPos(), NextCharPos(GetLastCharPos()));
		}

		private int GetLastCharPos()
		{
			if (text.Length == 0)
				return 0;
			return (text.Length);
		}

		private int NextCharPos(int p)
		{
			if (p == int.MaxValue)
				return int.MaxValue;

			if (p < (text.Length - 1))
			{
				return p + 1;
			}
			return text.Length;
		}

		private int PrevCharPos(int p)
		{
			if (p == int.MaxValue || p > text.Length) { return (text.Length) - 1; }
			if (p == 0) { return 0; }
			return p - 1;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			OnDispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by the Windows Form Designer
		/// </summary>
		private System.ComponentModel.IContainer components;


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RxPathEditor));
			this.SuspendLayout();
			// 
			// RxPathEditor
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "RxPathEditor";
			this.Load += new System.EventHandler(this.RxPathEditor_Load);
			this.FontChanged += new System.EventHandler(this.RxPathEditor_FontChanged);
			this.ResumeLayout(false);

		}

		private readonly UndoStack<string, string> undoStack = new UndoStack<string, string>(s => s, 42);

		private IDataProvider dataProvider;
		private bool inSelectMode;
		private int widthHint;
		private int scrollOffset;
		private string text = "";
		private int selectionStart;
		private int selectionEnd = int.MaxValue;
		private Timer caretTimer = new Timer();
		private IList<RxPathToken> tokens = new List<RxPathToken>();
		private IList<DrawToken> drawTokens = new List<DrawToken>();
		private bool caretOn = true;
		private bool pathOk = false;
		private string pathErrorMessage = null;
		private int pathErrorCharPos = 0;
		private PictureBox editCloseButton = new PictureBox();
		private bool grayed = false;
		private readonly bool grayedOnLeave;
		private bool editMode = false;
		private RxPath basePathHint = RxPath.Parse("/");
		private IRxPathCompletionProvider completionProvider = null;
		private bool completionFormOpened = false;
		private bool supportEditMode = true;
		private bool allowEditModeClose = true;
		private Color colorKeyword = Color.FromArgb(44, 101, 147);
		private Color colorLiteral = Color.FromArgb(204, 18, 62);
		private Color colorVariable = Color.FromArgb(66, 160, 110);
		private Color colorSpecialChars = Color.Black;
		private Color backColorDisabled = Color.White;
		private Color backColorEdit = Color.FromArgb(252, 252, 240);
		private Color backColorError = Color.FromArgb(255, 230, 230);

		private PictureBox applyButton = new PictureBox();
		private readonly int applyButtonWidth = Images.Spy_ApplyButton16.Width;

		private Color foreColorDisabled = Color.Gainsboro;
		private int protectedPrefixLength = 0;
		private Color stepBackgroundHiliteColor = Color.FromArgb(220, 230, 255);

		private int fontHeight = 8;
		private ToolTip tt;

		private bool ctrlDown = false;

		private SelectorContext selectorContext = SelectorContext.Create();
		private bool suppressFocus = false;
		#endregion
		#endregion
		protected override bool CanEnableIme
		{
			get { return true; }
		}

		private bool HandleImeMessage(ref Message m)
		{
			switch (m.Msg)
			{
				case NM.WM_IME_STARTCOMPOSITION:
					// 当IME开始输入时,清空已有的内容
					ReplaceText(selectionStart, selectionEnd, "");
					SetSelectionStart(selectionEnd);
					return false;
				case NM.WM_IME_ENDCOMPOSITION:
					// 当IME结束输入时,移除预览文本
					ReplaceText(selectionStart, selectionEnd, "");
					return false;
				case NM.WM_IME_COMPOSITION:
					// 获取IME的上下文
					IntPtr context = NM.ImmGetContext(Handle);
					if (context == IntPtr.Zero)
					{
						return true;
					}
					try
					{
						var result = NM.ImmGetCompositionString(context, NM.GCS_COMPSTR, null, 0);
						if (result > 0)
						{
							byte[] arr = new byte[result];
							NM.ImmGetCompositionString(context, NM.GCS_COMPSTR, arr, arr.Length);
							// We are using UNICODE
							string s = Encoding.Unicode.GetString(arr);
							ReplaceText(selectionStart, selectionEnd, s);

							// keep the composition text selected
							int compositionStart = selectionStart;
							for (int i = 0; i < s.Length; i++)
							{
								compositionStart = PrevCharPos(compositionStart);
							}
							SetSelectionStart(compositionStart);
						}

						// 更新候选窗口的位置
						UpdateImeCandidateFormPosition(context);
					}
					finally
					{
						NM.ImmReleaseContext(Handle, context);
					}
					return true;
				default:
					return true;
			}
		}

		private void UpdateImeCandidateFormPosition(IntPtr contextHandle)
		{
			// 计算光标位置
			int caretPos = CalculateCaretPos();

			// 创建候选表格
			var candidateForm = new NM.CANDIDATEFORM
			{
				dwIndex = 0,
				dwStyle = NM.CFS_CANDIDATEPOS,
				ptCurrentPos = new Point(caretPos, 8)
			};

			// 更新候选窗口的位置
			NM.ImmSetCandidateWindow(contextHandle, ref candidateForm);
		}
	}
}
