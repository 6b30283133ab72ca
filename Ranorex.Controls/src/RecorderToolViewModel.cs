/*
 * Drives the recording tool window. It shows the four newest recorded items and lets the user
 * delete one, or start a new item, which pauses recording. Quick actions finish the new item by
 * adding a message, screenshot or delay and then resume recording. Callbacks registered on the
 * logic refresh the list when items are recorded, and update RecordingMode and ImageBased when the
 * recorder reports changes. Refreshes are routed through CoalescedUiThreadAction with a 200 ms
 * interval rather than run directly. Dispose releases that helper and the logic.
 */
using System;
using System.Collections.ObjectModel;
using Ranorex.Common.Validation;
using Ranorex.Controls.Recorder.RecordingWindow.ViewModels;
using Ranorex.Controls.Recorder.Utils;
using Ranorex.Core.Recorder;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls
{
	internal sealed class RecorderToolViewModel : ViewModel, IDisposable
	{
		private readonly IRecorderToolLogic logic;
		private readonly IRecordItemViewModelFactory riVmFactory;
		private readonly CoalescedUiThreadAction coalescedAction = new CoalescedUiThreadAction(TimeSpan.FromMilliseconds(200));
		private const int itemsToShow = 4;

		public ObservableCollection<RecordItemViewModel> Items { get; } = new ObservableCollection<RecordItemViewModel>();
		public ObservableCollection<QuickAction> QuickActions { get; } = new ObservableCollection<QuickAction>();

		RecordItemViewModel newItem;
		public RecordItemViewModel NewItem
		{
			get { return newItem; }
			set { SetProperty(ref newItem, value); }
		}

		private Core.Recorder.Recorder.RecordingMode recordingMode;
		public Core.Recorder.Recorder.RecordingMode RecordingMode
		{
			get { return recordingMode; }
			set { SetProperty(ref recordingMode, value); }
		}

		/// <summary>
		/// The value lives in the logic, and the change is raised here after setting it.
		/// </summary>
		public bool ImageBased
		{
			get { return logic.ImageBased; }
			set
			{
				logic.ImageBased = value;
				OnPropertyChanged();
			}
		}

		public bool HotkeysEnabled
		{
			get { return logic.HotkeysEnabled; }
			set
			{
				logic.HotkeysEnabled = value;
				OnPropertyChanged();
			}
		}

		public DelegateCommand<RecordItemViewModel> DeleteCommand { get; }
		public DelegateCommand AddNewCommand { get; }
		public DelegateCommand StopCommand { get; }
		public DelegateCommand<bool?> TogglePauseCommand { get; }
		public DelegateCommand ToggleValidationCommand { get; }

		public RecorderToolViewModel(IRecorderToolLogic logic, IRecordItemViewModelFactory riVmFactory)
		{
			this.logic = logic.CheckNotNull("logic");
			this.logic.SetOnNewRecordItemsAvailable(UpdateCoalesced);
			this.logic.SetOnRecordingModeChanged(m => RecordingMode = m);
			this.logic.SetOnCaptureImagesChanged(_ => OnPropertyChanged(nameof(ImageBased)));
			this.riVmFactory = riVmFactory.CheckNotNull("riVmFactory");
			DeleteCommand = new DelegateCommand<RecordItemViewModel>(i =>
			{
				this.logic.Delete(i.Item);
				UpdateCoalesced();
			});
			AddNewCommand = new DelegateCommand(_ =>
			{ NewItem = new RecordItemViewModel(string.Empty, this.logic.AvailableItems + 1);
				this.logic.Pause();
			});
			TogglePauseCommand = new DelegateCommand<bool?>(pause =>
			{
				// Only true pauses. Both false and null clear NewItem and resume recording.
				if(pause == true)
				{
					this.logic.Pause();
				}
				else
				{
					NewItem = null;
					this.logic.UnPause();
				}
			});
			ToggleValidationCommand = new DelegateCommand(this.logic.ToggleValidation);
			StopCommand = new DelegateCommand(this.logic.Stop);

			QuickActions.Add(new QuickAction(QuickActionType.Message, i => AddNewItem(i, (l, arg) => l.AddMessage(arg))));
			QuickActions.Add(new QuickAction(QuickActionType.Screenshot, i => AddNewItem(i, (l, arg) => l.AddScreenshot(arg))));
			// The Detail1 text is parsed as a Duration, and unparsable text falls back to 1000 ms.
			QuickActions.Add(new QuickAction(QuickActionType.Delay, i => AddNewItem(i, (l, arg) => l.AddDelay(ParseDurationOrDefault(arg, 1000)))));

			// Fills Items with whatever the recorder already holds.
			UpdateCoalesced();
		}

		public void Dispose()
		{
			coalescedAction.Dispose();
			logic.Dispose();
		}

		private static Duration ParseDurationOrDefault(string d, int defaultMs)
		{
			Duration duration;
			if(!Duration.TryParse(d, out duration))
			{
				duration = Duration.FromMilliseconds(defaultMs);
			}
			return duration;
		}

		void AddNewItem(RecordItemViewModel item, Action<IRecorderToolLogic, string> addAction)
		{
			// The edited item's Detail1 is the argument. NewItem is cleared and recording resumes
			// only after the item has been added.
			addAction(logic, item.Detail1);
			NewItem = null;
			logic.UnPause();
			UpdateCoalesced();
		}

		private void UpdateCoalesced()
		{
			coalescedAction.Invoke(Update);
		}

		private void Update()
		{
			// The list is rebuilt from scratch each time rather than updated item by item.
			Items.Clear();

			// Numbers count down from the total, so 10 items display as 10, 9, 8 and 7, matching
			// the newest-first order.
			var start = logic.AvailableItems;
			foreach(var i in logic.GetNewestItems(itemsToShow))
			{
				var vm = riVmFactory.FromRecordItem(i, start--);
				// The logic is asked per item whether it is new.
				vm.IsNew = logic.IsNew(i);
				Items.Add(vm);
			}
			OnPropertyChanged("Items");
		}
	}
}
