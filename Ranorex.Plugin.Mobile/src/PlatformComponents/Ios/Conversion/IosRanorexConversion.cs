/*
 * Converts the raw property dictionary of one iOS element, from a UIKit class or a Flutter
 * material widget, into a Ranorex role, a list of capabilities and some added properties. Two
 * static tables keyed by the reported platform class name drive all of it: ClassToRoleMap for
 * roles and ClassToCapabilityMap for capabilities. GetRanorexRole tries the base lookup with the
 * role table first, then falls back on whether the class has capability entries. GetCapabilities
 * prefers the known-control class over the real class and appends two generic element
 * capabilities. AddAdditionalProperties edits the dictionary in place in three ordered passes:
 * clean accessibility values, remap keys, then fill a missing container type.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities;
using Ranorex.Plugin.Mobile.Capabilities.Ios;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;

namespace Ranorex.Plugin.Mobile.PlatformComponents.Ios.Conversion
{
	/// <summary>
	/// Declares no instance fields of its own, so every result here depends only on the dictionary
	/// passed in, the static tables and what the base class provides.
	/// </summary>
	internal class IosRanorexConversion : ConversionBase, IPlatformRanorexConversion
	{
		/// <summary>
		/// Keys of attributes in the element's property dictionary. In the code shown, the three
		/// accessibility keys are cleaned by FixProperties. Those keys, along with RxId and the two
		/// segment keys, are passed as the second argument of AddRemappedProperty next to a new
		/// property name. Being protected, they are visible to derived conversions.
		/// </summary>
		protected const string ATTRIBUTE_CAPTION = "caption";
		protected const string ATTRIBUTE_CONTAINER_TYPE = "containertype";
		protected const string ATTRIBUTE_IS_CHECKED = "ischecked";
		protected const string ATTRIBUTE_TEXT = "Text";
		protected const string ATTRIBUTE_ACCESSIBILITY_ID = "AccId";
		protected const string ATTRIBUTE_ACCESSIBILITY_LABEL = "AccLabel";
		protected const string ATTRIBUTE_ACCESSIBILITY_HINT = "AccHint";
		protected const string ATTRIBUTE_CHECKED = "Checked";
		protected const string ATTRIBUTE_RXID = "RxId";
		protected const string ATTRIBUTE_SELECTED_SEGMENT_INDEX = "SegIndex";
		protected const string ATTRIBUTE_NUMBER_OF_SEGMENTS = "SegNumber";

		/// <summary>
		/// Platform class names as reported for each element. They are the keys of the role and
		/// capability tables, so a value here must match the reported class string: ignoring case
		/// for roles, exactly for capabilities.
		/// </summary>
		private const string CLASS_UIWINDOW = "UIWindow";

		private const string CLASS_UI_LAYOUT_CONTAINER_VIEW = "UILayoutContainerView";

		private const string CLASS_NAVIGATION_TRANS_VIEW = "UINavigationTransitionView";

		private const string CLASS_CONTROLLER_WRAPPVER_VIEW = "UIViewControllerWrapperView";

		private const string CLASS_VIEW = "UIView";

		private const string CLASS_BUTTON = "UIRoundedRectButton";

		private const string CLASS_BUTTON_LABEL = "UIButtonLabel";

		private const string CLASS_SEGMENT = "UISegment";

		private const string CLASS_SEGMENT_LABEL = "UISegmentLabel";

		private const string CLASS_SEGMENT_CONTROL = "UISegmentedControl";

		private const string CLASS_UI_TEXT_FIELD = "UITextField";

		private const string CLASS_TEXTFIELD_BACKGROUND = "UITextFieldRoundedRectBackgroundView";

		private const string CLASS_IMAGE_VIEW = "UIImageView";

		private const string CLASS_SLIDER = "Slider";

		private const string CLASS_INTERNAL_BUTTON = "UIButton";

		private const string CLASS_NAV_BAR = "UINavigationBar";

		private const string CLASS_UI_NAV_BACKGROUND = "UINavigationBarBackground";

		private const string CLASS_UI_NAVIGATION_ITEM_VIEW = "UINavigationItemView";

		/// <summary>
		/// UISwitch has only a capability entry (ToggleButtonCapability) and no role entry, so when
		/// the base lookup finds no role it gets Role.Unknown.
		/// </summary>
		private const string CLASS_UI_SWITCH = "UISwitch";

		private const string CLASS_UI_PROGRESS_VIEW = "UIProgressView";

		private const string CLASS_UI_INDICATOR_VIEW = "UIActivityIndicatorView";

		private const string CLASS_UI_SLIDER = "UISlider";

		private const string CLASS_LABEL = "UILabel";

		private const string CLASS_NAV_BAR_BUTTON = "UINavigationItemButtonView";

		private const string CLASS_TABLE = "UITableView";

		private const string CLASS_TAB_BAR = "UITabBar";

		private const string CLASS_TABBAR_BUTTON = "UITabBarButton";

		private const string CLASS_ACTION_SHEET = "UIActionSheet";

		private const string CLASS_ALERT_BUTTON = "UIAlertButton";

		private const string CLASS_NAV_BUTTON = "UINavigationButton";

		private const string CLASS_TABLE_HEADER_FOOTER_VIEW = "UITableViewHeaderFooterView";

		private const string CLASS_TABLE_VIEW_CELL = "UITableViewCell";

		private const string CLASS_TABLE_VIEW_LABEL = "UITableViewLabel";

		private const string CLASS_TABLE_VIEW_CELL_CONTENT = "UITableViewCellContentView";

		/// <summary>
		/// The leading underscore is part of the reported class name and must stay for the lookup
		/// to match.
		/// </summary>
		private const string CLASS_TABLE_HEADER_FOOTER_LABEL = "_UITableViewHeaderFooterViewLabel";

		private const string CLASS_WEB_VIEW = "UIWebView";

		private const string CLASS_TEXT_VIEW = "UITextView";

		private const string CLASS_SCROLL_VIEW = "UIScrollView";

		private const string CLASS_TOOL_BAR = "UIToolbar";

		private const string CLASS_TOOLBAR_TEXT_BUTTON = "UIToolbarTextButton";

		private const string CLASS_TOOLBAR_BUTTON = "UIToolbarButton";

		/// <summary>
		/// Mapped to Role.Form like UIWindow, so this overlay window is treated as a top-level form
		/// rather than a container.
		/// </summary>
		private const string CLASS_ALERT_OVERLAY = "_UIAlertOverlayWindow";
		private const string CLASS_DIMMING_VIEW = "UIDimmingView";

		private const string CLASS_SWAPPABLE_IMAGE_VIEW = "UISwappableImageView";

		private const string CLASS_SEARCH_BAR = "UISearchBar";

		private const string CLASS_TABLE_DELETE_CONFIRM = "UITableViewCellDeleteConfirmationControl";
		private const string CLASS_TABLE_EDIT_CONTROL = "UITableViewCellEditControl";

		private const string CLASS_POPOVER_VIEW = "_UIPopoverView";

		private const string CLASS_DATE_PICKER = "UIDatePicker";

		/// <summary>
		/// UIPickerView has no role entry, only IosUIPickerCapability, so an otherwise unresolved
		/// picker gets Role.Unknown from GetRanorexRole.
		/// </summary>
		private const string CLASS_PICKER = "UIPickerView";

		private const string CLASS_PAGE_CONTROL = "UIPageControl";

		private const string CLASS_TABLE_HEADER_BACK = "_UITableViewHeaderFooterViewBackground";

		private const string CLASS_TABLE_HEADER_FOOTER_CONT = "_UITableViewHeaderFooterContentView";

		private const string CLaSS_NAV_BAR_BACKGROUND = "_UINavigationBarBackground";

		private const string CLASS_MPVOLUME_VIEW = "MPVolumeView";

		private const string CLASS_MPMOVIE_VIEW = "MPMovieView";

		private const string CLASS_MPSWIPABLE_VIEW = "MPSwipableView";

		private const string CLASS_MPVIDEOCONTAINER_VIEW = "MPVideoContainerView";

		private const string CLASS_MPVIDEOVIEW = "MPVideoView";

		private const string CLASS_MPPADFULLSCREENVIDOVERLAY = "MPPadFullScreenVideoOverlay";

		private const string CLASS_MPPADFULLSCREENNAVBAR = "MPPadFullScreenNavigationBar";

		private const string CLASS_MPDETAIL_SLIDER = "MPDetailSlider";

		private const string CLASS_MPPADFULLSCREENTRASPORTC = "MPPadFullScreenTransportControls";

		private const string CLASS_MPTRANSPORTBUTTON = "MPTransportButton";

		private const string CLASS_MPVOLUMESLIDER = "MPVolumeSlider";

		private const string CLASS_MPPLAYING_INFO_BUTTON = "MPNowPlayingItemQueueInfoButton";

		private const string CLASS_MPVIDEO_BACKGROUND_VIEW = "MPVideoBackgroundView";

		private const string CLASS_MPFULLSCREENVIDOVERLAY = "MPFullScreenVideoOverlay";

		private const string CLASS_UITEXTLABEL = "UITextLabel";

		private const string CLASS_MPCENTERING_NAV_BAR = "MPCenteringNavigationBar";

		private const string CLASS_MPFULLSCREEN_TRANSC = "MPFullScreenTransportControls";

		private const string CLASS_MPINLINEVIDOVERLAY = "MPInlineVideoOverlay";

		private const string CLASS_MPINLINE_TRANSPORT_CTRL = "MPInlineTransportControls";

		private const string CLASS_TWO_PART_TEXT_LABEL = "TwoPartTextLabel";
		private const string CLASS_EKSTRIKETROUGH_LABEL = "EKStrikethroughLabel";

		private const string CLASS_EKEVENTINFO_HEADER_VIEW = "EKEventInfoHeaderView";
		private const string CLASS_PREF_DOUBLE_TWO_PART_VALUE_CELL = "PreferencesDoubleTwoPartValueCell";

		private const string CLASS_UITABLE_BACKGROUND_VIEW = "UITableViewBackgroundView";
		private const string CLASS_EKCALITEM_TABLE_VIEW = "EKCalendarItemEditorTableView";

		private const string CLASS_CALENDAR_URL_CELL = "CalendarURLCell";
		private const string CLASS_CALENDAR_NOTES_CELL = "CalendarNotesCell";
		private const string CLASS_PREF_TWO_PART_VALUE_CELL = "PreferencesTwoPartValueCell";
		private const string CLASS_TABLE_CONTROL_CELL = "PreferencesTableControlCell";

		private const string CLASS_EKPICKER_TABLE_VIEW = "EKPickerTableView";

		private const string CLASS_CALENDAR_STORE_GROUP_CELL = "CalendarStoreGroupCell";
		private const string CLASS_CAL_CHOOSER_CELL = "EKCalendarChooserCell";

		private const string CLASS_AB_PERSON_CONTAINER_VIEW = "ABPersonContainerView";
		private const string CLASS_AB_PERSON_TABLE_VIEW = "ABPersonTableView";
		private const string CLASS_PERSON_TABLE_HEADER_VIEW = "ABPersonTableHeaderView";
		private const string CLASS_AB_PERSON_IMAGE_VIEW = "ABPersonImageView";
		private const string CLASS_AB_PERSON_NAME_DISPLAY_VIEW = "ABPersonNameDisplayView";

		private const string CLASS_AB_MULTI_CELL = "ABMultiCell";
		private const string CLASS_AB_MULTICELL_CONTENT_VIEW_NAME = "ABMultiCellContentView_Name";

		private const string CLASS_AB_MEMBER_CELL = "ABMemberCell";

		private const string CLASS_AB_HIGHLIGHT_TEXT_FIELD = "ABHighlightingTextField";
		private const string CLASS_AB_DIVIDER_VIEW = "ABDividerView";
		private const string CLASS_AB_STEADFAST_LINE_VIEW = "ABSteadfastLineView";
		private const string CLASS_AB_MULTI_CELL_CONTENT_VIEW_ADDRESS = "ABMultiCellContentView_Address";

		private const string CLASS_MK_MAP_VIEW = "MKMapView";
		private const string CLASS_MK_SCROLL_CONTAINER_VIEW = "MKScrollContainerView";
		private const string CLASS_MK_ANNOTATION_CONTAINER_VIEW = "MKAnnotationContainerView";
		private const string CLASS_MK_VK_MAP_VIEW = "VKMapView";
		private const string CLASS_MK_MAP_CANVAS = "VKMapCanvas";
		private const string CLASS_MK_ATTRIBUTION_LABEL = "MKAttributionLabel";

		private const string CLASS_UI_WEB_SELECT_PICKER = "UIWebSelectPicker";
		private const string CLASS_UI_INPUT_VIEW_CONTENT = "_UIInputViewContent";
		private const string CLASS_UI_WEB_FORM_ACCESSORY = "UIWebFormAccessory";
		private const string CLASS_UI_PERIPHERAL_HOST_VIEW = "UIPeripheralHostView";
		private const string CLASS_UI_TEXT_EFFECTS_WINDOW = "UITextEffectsWindow";

		private const string CLASS_RX_VIRTUAL_LIST = "RxVirtualList";
		private const string CLASS_RX_VIRTUAL_LIST_ITEM = "RxVirtualListItem";

		/// <summary>
		/// Collection views are handled as tables: Role.Table plus IosTableCapability for the view,
		/// and Role.Cell for its cells.
		/// </summary>
		private const string CLASS_UI_COLLECTION_VIEW = "UICollectionView";
		private const string CLASS_UI_COLLECTION_VIEW_CELL = "UICollectionViewCell";

		/// <summary>
		/// Flutter material widgets are reported with a dotted prefix, so they are keyed by the
		/// full dotted name. Both the role table and, for switches, toggle buttons and scroll
		/// views, the capability table use these.
		/// </summary>
		private const string CLASS_FLUTTER_MATERIAL_BOTTOM_NAVIGATION_BAR_ITEM = "ios.flutter.material.BottomNavigationBarItem";
		private const string CLASS_FLUTTER_MATERIAL_ELEVATE_BUTTON = "ios.flutter.material.ElevatedButton";
		private const string CLASS_FLUTTER_MATERIAL_FLOATING_ACTION_BUTTON = "ios.flutter.material.FloatingActionButton";
		private const string CLASS_FLUTTER_MATERIAL_ICON_BUTTON = "ios.flutter.material.IconButton";
		private const string CLASS_FLUTTER_MATERIAL_MATERIAL_BUTTON = "ios.flutter.material.MaterialButton";
		private const string CLASS_FLUTTER_MATERIAL_NAVIGATION_DESTINATION = "ios.flutter.material.NavigationDestination";
		private const string CLASS_FLUTTER_MATERIAL_POPUP_MENU_BUTTON = "ios.flutter.material.PopupMenuButton";
		private const string CLASS_FLUTTER_MATERIAL_TEXT_BUTTON = "ios.flutter.material.TextButton";
		private const string CLASS_FLUTTER_MATERIAL_SEGMENTED_BUTTON = "ios.flutter.material.SegmentedButton";
		/// <summary>
		/// Besides Role.Button this widget gets Capability.Checkable from the capability table, as
		/// do ToggleButtons.
		/// </summary>
		private const string CLASS_FLUTTER_MATERIAL_SWITCH = "ios.flutter.material.Switch";
		private const string CLASS_FLUTTER_MATERIAL_TOGGLE_BUTTONS = "ios.flutter.material.ToggleButtons";
		
		private const string CLASS_FLUTTER_MATERIAL_ACTION_CHIP = "ios.flutter.material.ActionChip";
		private const string CLASS_FLUTTER_MATERIAL_CHECKBOX = "ios.flutter.material.Checkbox";
		private const string CLASS_FLUTTER_MATERIAL_CHECKBOX_LIST_TILE = "ios.flutter.material.CheckboxListTile";
		private const string CLASS_FLUTTER_MATERIAL_CHIP = "ios.flutter.material.Chip";
		private const string CLASS_FLUTTER_MATERIAL_CHOICE_CHIP = "ios.flutter.material.ChoiceChip";
		private const string CLASS_FLUTTER_MATERIAL_FILTER_CHIP = "ios.flutter.material.FilterChip";
		private const string CLASS_FLUTTER_MATERIAL_INPUT_CHIP = "ios.flutter.material.InputChip";
		
		private const string CLASS_FLUTTER_MATERIAL_DROPDOWN_BUTTON = "ios.flutter.material.DropdownButton";
		
		private const string CLASS_FLUTTER_MATERIAL_ALERT_DIALOG = "ios.flutter.material.AlertDialog";
		private const string CLASS_FLUTTER_MATERIAL_BOTTOM_NAVIGATION_BAR = "ios.flutter.material.BottomNavigationBar";
		private const string CLASS_FLUTTER_MATERIAL_BOTTOM_SHEET = "ios.flutter.material.BottomSheet";
		private const string CLASS_FLUTTER_MATERIAL_BUTTON_BAR = "ios.flutter.material.ButtonBar";
		private const string CLASS_FLUTTER_MATERIAL_CARD = "ios.flutter.material.Card";
		/// <summary>
		/// Besides Role.Container the carousel gets IosScrollViewCapability, as does
		/// SingleChildScrollView.
		/// </summary>
		private const string CLASS_FLUTTER_MATERIAL_CAROUSEL_VIEW = "ios.flutter.material.CarouselView";
		private const string CLASS_FLUTTER_MATERIAL_COLUMN = "ios.flutter.material.Column";
		private const string CLASS_FLUTTER_MATERIAL_CONTAINER = "ios.flutter.material.Container";
		private const string CLASS_FLUTTER_MATERIAL_DIALOG = "ios.flutter.material.Dialog";
		private const string CLASS_FLUTTER_MATERIAL_DIVIDER = "ios.flutter.material.Divider";
		private const string CLASS_FLUTTER_MATERIAL_DRAWER = "ios.flutter.material.Drawer";
		private const string CLASS_FLUTTER_MATERIAL_DRAWER_HEADER = "ios.flutter.material.DrawerHeader";
		private const string CLASS_FLUTTER_MATERIAL_FORM = "ios.flutter.material.Form";
		private const string CLASS_FLUTTER_MATERIAL_GRID_TILE = "ios.flutter.material.GridTile";
		private const string CLASS_FLUTTER_MATERIAL_GRID_TILE_BAR = "ios.flutter.material.GridTileBar";
		private const string CLASS_FLUTTER_MATERIAL_GRID_VIEW = "ios.flutter.material.GridView";
		private const string CLASS_FLUTTER_MATERIAL_INK_WELL = "ios.flutter.material.InkWell";
		private const string CLASS_FLUTTER_MATERIAL_LIST_TILE = "ios.flutter.material.ListTile";
		private const string CLASS_FLUTTER_MATERIAL_NAVIGATION_BAR = "ios.flutter.material.NavigationBar";
		private const string CLASS_FLUTTER_MATERIAL_NAVIGATION_DRAWER = "ios.flutter.material.NavigationDrawer";
		private const string CLASS_FLUTTER_MATERIAL_OVERFLOW_BAR = "ios.flutter.material.OverflowBar";
		private const string CLASS_FLUTTER_MATERIAL_POPUP_MENU_DIVIDER = "ios.flutter.material.PopupMenuDivider";
		private const string CLASS_FLUTTER_MATERIAL_ROW = "ios.flutter.material.Row";
		private const string CLASS_FLUTTER_MATERIAL_SCAFFOLD = "ios.flutter.material.Scaffold";
		private const string CLASS_FLUTTER_MATERIAL_SINGLE_CHILD_SCROLL_VIEW = "ios.flutter.material.SingleChildScrollView";
		private const string CLASS_FLUTTER_MATERIAL_SNACK_BAR = "ios.flutter.material.SnackBar";
		private const string CLASS_FLUTTER_MATERIAL_STACK = "ios.flutter.material.Stack";
		private const string CLASS_FLUTTER_MATERIAL_TAB_BAR = "ios.flutter.material.TabBar";
		private const string CLASS_FLUTTER_MATERIAL_TOOL_TIP = "ios.flutter.material.Tooltip";
		
		private const string CLASS_FLUTTER_MATERIAL_CALENDAR_DATE_PICKER = "ios.flutter.material.CalendarDatePicker";
		private const string CLASS_FLUTTER_MATERIAL_DATE_PICKER = "ios.flutter.material.DatePickerDialog";
		private const string CLASS_FLUTTER_MATERIAL_TIME_PICKER = "ios.flutter.material.TimePickerDialog";
		
		private const string CLASS_FLUTTER_MATERIAL_LISTVIEW = "ios.flutter.material.ListView";
		
		private const string CLASS_FLUTTER_MATERIAL_ICON = "ios.flutter.material.Icon";
		private const string CLASS_FLUTTER_MATERIAL_IMAGE = "ios.flutter.material.Image";
		
		private const string CLASS_FLUTTER_MATERIAL_CIRCULAR_PROGRESS_INDICATOR = "ios.flutter.material.CircularProgressIndicator";
		private const string CLASS_FLUTTER_MATERIAL_LINEAR_PROGRESS_INDICATOR = "ios.flutter.material.LinearProgressIndicator";
		
		private const string CLASS_FLUTTER_MATERIAL_RADIO = "ios.flutter.material.Radio";
		private const string CLASS_FLUTTER_MATERIAL_RADIO_LIST_TILE = "ios.flutter.material.RadioListTile";

		private const string CLASS_FLUTTER_MATERIAL_SLIDER = "ios.flutter.material.Slider";
		
		private const string CLASS_FLUTTER_MATERIAL_DATA_TABLE = "ios.flutter.material.DataTable";
		private const string CLASS_FLUTTER_MATERIAL_TABLE = "ios.flutter.material.Table";
		
		private const string CLASS_FLUTTER_MATERIAL_TAB = "ios.flutter.material.Tab";
		
		private const string CLASS_FLUTTER_MATERIAL_BADGE = "ios.flutter.material.Badge";
		private const string CLASS_FLUTTER_MATERIAL_EDITABLE_TEXT = "ios.flutter.material.EditableText";
		private const string CLASS_FLUTTER_MATERIAL_TEXT = "ios.flutter.material.Text";
		private const string CLASS_FLUTTER_MATERIAL_TEXT_FIELD = "ios.flutter.material.TextField";
		private const string CLASS_FLUTTER_MATERIAL_TEXT_FORM_FIELD = "ios.flutter.material.TextFormField";
		
		private const string CLASS_FLUTTER_MATERIAL_APP_BAR = "ios.flutter.material.AppBar";

		/// <summary>
		/// Failures in capability lookup are written here as warnings instead of being thrown to
		/// the caller.
		/// </summary>
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Empty fallback used when neither class attribute maps to capabilities. GetCapabilities
		/// only copies it into a new list and never returns it directly, so it stays empty across
		/// calls.
		/// </summary>
		private static readonly List<Capability> NoCapabilities = new List<Capability>();

		/// <summary>
		/// Maps a platform class name to the Ranorex role used for it. Lookup ignores case, so
		/// "uiview" and "UIView" both give Container. Keys must stay distinct under that
		/// comparison, because the collection initializer calls Add and a duplicate would throw
		/// while the type is initialized, which leaves the whole class unusable. Many classes share
		/// a role; for example, every Flutter chip maps to CheckBox.
		/// </summary>
		private static readonly Dictionary<string, Role> ClassToRoleMap = new Dictionary<string, Role>(StringComparer.InvariantCultureIgnoreCase)
		{
			{CLASS_FLUTTER_MATERIAL_BOTTOM_NAVIGATION_BAR_ITEM, Role.Button},
			{CLASS_FLUTTER_MATERIAL_ELEVATE_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_FLOATING_ACTION_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_ICON_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_MATERIAL_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_NAVIGATION_DESTINATION, Role.Button},
			{CLASS_FLUTTER_MATERIAL_POPUP_MENU_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_TEXT_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_SEGMENTED_BUTTON, Role.Button},
			{CLASS_FLUTTER_MATERIAL_SWITCH, Role.Button},
			{CLASS_FLUTTER_MATERIAL_TOGGLE_BUTTONS, Role.Button},
			
			{CLASS_FLUTTER_MATERIAL_ACTION_CHIP, Role.CheckBox},
			{CLASS_FLUTTER_MATERIAL_CHECKBOX_LIST_TILE, Role.CheckBox},
			{CLASS_FLUTTER_MATERIAL_CHECKBOX, Role.CheckBox},
			{CLASS_FLUTTER_MATERIAL_CHIP, Role.CheckBox},
			{CLASS_FLUTTER_MATERIAL_CHOICE_CHIP, Role.CheckBox},
			{CLASS_FLUTTER_MATERIAL_FILTER_CHIP, Role.CheckBox},
			{CLASS_FLUTTER_MATERIAL_INPUT_CHIP, Role.CheckBox},
			
			{CLASS_FLUTTER_MATERIAL_DROPDOWN_BUTTON, Role.ComboBox},
			
			{CLASS_FLUTTER_MATERIAL_ALERT_DIALOG, Role.Container},
			{CLASS_FLUTTER_MATERIAL_BOTTOM_NAVIGATION_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_BOTTOM_SHEET, Role.Container},
			{CLASS_FLUTTER_MATERIAL_BUTTON_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_CARD, Role.Container},
			{CLASS_FLUTTER_MATERIAL_CAROUSEL_VIEW, Role.Container},
			{CLASS_FLUTTER_MATERIAL_COLUMN, Role.Container},
			{CLASS_FLUTTER_MATERIAL_CONTAINER, Role.Container},
			{CLASS_FLUTTER_MATERIAL_DIALOG, Role.Container},
			{CLASS_FLUTTER_MATERIAL_DIVIDER, Role.Container},
			{CLASS_FLUTTER_MATERIAL_DRAWER_HEADER, Role.Container},
			{CLASS_FLUTTER_MATERIAL_DRAWER, Role.Container},
			{CLASS_FLUTTER_MATERIAL_FORM, Role.Container},
			{CLASS_FLUTTER_MATERIAL_GRID_TILE_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_GRID_TILE, Role.Container},
			{CLASS_FLUTTER_MATERIAL_GRID_VIEW, Role.Container},
			{CLASS_FLUTTER_MATERIAL_INK_WELL, Role.Container},
			{CLASS_FLUTTER_MATERIAL_LIST_TILE, Role.Container},
			{CLASS_FLUTTER_MATERIAL_NAVIGATION_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_NAVIGATION_DRAWER, Role.Container},
			{CLASS_FLUTTER_MATERIAL_OVERFLOW_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_POPUP_MENU_DIVIDER, Role.Container},
			{CLASS_FLUTTER_MATERIAL_ROW, Role.Container},
			{CLASS_FLUTTER_MATERIAL_SCAFFOLD, Role.Container},
			{CLASS_FLUTTER_MATERIAL_SINGLE_CHILD_SCROLL_VIEW, Role.Container},
			{CLASS_FLUTTER_MATERIAL_SNACK_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_STACK, Role.Container},
			{CLASS_FLUTTER_MATERIAL_TAB_BAR, Role.Container},
			{CLASS_FLUTTER_MATERIAL_TOOL_TIP, Role.Container},

			{CLASS_FLUTTER_MATERIAL_CALENDAR_DATE_PICKER, Role.DateTime},
			{CLASS_FLUTTER_MATERIAL_DATE_PICKER, Role.DateTime},
			{CLASS_FLUTTER_MATERIAL_TIME_PICKER, Role.DateTime},
			
			{CLASS_FLUTTER_MATERIAL_LISTVIEW, Role.List},
			
			{CLASS_FLUTTER_MATERIAL_ICON, Role.Picture},
			{CLASS_FLUTTER_MATERIAL_IMAGE, Role.Picture},
			
			{CLASS_FLUTTER_MATERIAL_CIRCULAR_PROGRESS_INDICATOR, Role.ProgressBar},
			{CLASS_FLUTTER_MATERIAL_LINEAR_PROGRESS_INDICATOR, Role.ProgressBar},
			
			{CLASS_FLUTTER_MATERIAL_RADIO, Role.RadioButton},
			{CLASS_FLUTTER_MATERIAL_RADIO_LIST_TILE, Role.RadioButton},
			
			{CLASS_FLUTTER_MATERIAL_SLIDER, Role.Slider},
			
			{CLASS_FLUTTER_MATERIAL_DATA_TABLE, Role.Table},
			{CLASS_FLUTTER_MATERIAL_TABLE, Role.Table},
			
			{CLASS_FLUTTER_MATERIAL_TAB, Role.TabPage},
			
			{CLASS_FLUTTER_MATERIAL_BADGE, Role.Text},
			{CLASS_FLUTTER_MATERIAL_EDITABLE_TEXT, Role.Text},
			{CLASS_FLUTTER_MATERIAL_TEXT_FIELD, Role.Text},
			{CLASS_FLUTTER_MATERIAL_TEXT_FORM_FIELD, Role.Text},
			{CLASS_FLUTTER_MATERIAL_TEXT, Role.Text},
			
			{CLASS_FLUTTER_MATERIAL_APP_BAR, Role.TitleBar},
			
			{CLASS_UIWINDOW, Role.Form},
			{CLASS_UI_LAYOUT_CONTAINER_VIEW, Role.Container},
			{CLASS_NAVIGATION_TRANS_VIEW, Role.Container},
			{CLASS_CONTROLLER_WRAPPVER_VIEW, Role.Container},
			{CLASS_VIEW, Role.Container},
			{CLASS_BUTTON, Role.Button},
			{CLASS_BUTTON_LABEL, Role.Text},
			{CLASS_SEGMENT, Role.Button},
			{CLASS_SEGMENT_LABEL, Role.Text},
			{CLASS_SEGMENT_CONTROL, Role.Container},
			{CLASS_UI_TEXT_FIELD, Role.Text},
			{CLASS_TEXTFIELD_BACKGROUND, Role.Container},
			{CLASS_IMAGE_VIEW, Role.Picture},
			{CLASS_SLIDER, Role.Slider},
			{CLASS_INTERNAL_BUTTON, Role.Button},
			{CLASS_NAV_BAR, Role.TitleBar},
			{CLASS_UI_NAV_BACKGROUND, Role.Picture},
			{CLASS_UI_NAVIGATION_ITEM_VIEW, Role.Text},
			{CLASS_UI_PROGRESS_VIEW, Role.ProgressBar},
			{CLASS_UI_INDICATOR_VIEW, Role.Indicator},
			{CLASS_UI_SLIDER, Role.Slider},
			{CLASS_LABEL, Role.Text},
			{CLASS_NAV_BAR_BUTTON, Role.Button},
			{CLASS_TABLE, Role.Table},
			{CLASS_TAB_BAR, Role.TabPageList},
			{CLASS_TABBAR_BUTTON, Role.TabPage},
			{CLASS_ACTION_SHEET, Role.Container},
			{CLASS_ALERT_BUTTON, Role.Button},
			{CLASS_NAV_BUTTON, Role.Button},
			{CLASS_TABLE_VIEW_CELL, Role.Cell},
			{CLASS_TABLE_VIEW_LABEL, Role.Text},
			{CLASS_TABLE_VIEW_CELL_CONTENT, Role.Cell},
			{CLASS_TABLE_HEADER_FOOTER_VIEW, Role.Container},
			{CLASS_TABLE_HEADER_FOOTER_LABEL, Role.Text},
			{CLASS_TEXT_VIEW, Role.Text},
			{CLASS_TOOL_BAR, Role.ToolBar},
			{CLASS_TOOLBAR_BUTTON, Role.Button},
			{CLASS_TOOLBAR_TEXT_BUTTON, Role.Button},
			{CLASS_ALERT_OVERLAY, Role.Form},
			{CLASS_DIMMING_VIEW, Role.Container},
			{CLASS_SWAPPABLE_IMAGE_VIEW, Role.Picture},
			{CLASS_SEARCH_BAR, Role.Text},
			{CLASS_TABLE_DELETE_CONFIRM, Role.Button},
			{CLASS_TABLE_EDIT_CONTROL, Role.Button},
			{CLASS_POPOVER_VIEW, Role.Container},
			{CLASS_DATE_PICKER, Role.DateTime},
			{CLASS_PAGE_CONTROL, Role.Indicator},
			{CLASS_TABLE_HEADER_BACK, Role.Container},
			{CLASS_TABLE_HEADER_FOOTER_CONT, Role.Container},
			{CLaSS_NAV_BAR_BACKGROUND, Role.Container},

			//Media Player bar items
			{CLASS_MPVOLUME_VIEW, Role.Slider},
			{CLASS_MPMOVIE_VIEW, Role.Container},
			{CLASS_MPVIDEOCONTAINER_VIEW, Role.Container},
			{CLASS_MPVIDEOVIEW,Role.Container},
			{CLASS_MPPADFULLSCREENVIDOVERLAY, Role.Container},
			{CLASS_MPPADFULLSCREENNAVBAR, Role.Container },
			{CLASS_MPDETAIL_SLIDER, Role.Slider },
			{CLASS_MPPADFULLSCREENTRASPORTC, Role.Container },
			{CLASS_MPTRANSPORTBUTTON,Role.Button},
			{CLASS_MPVOLUMESLIDER, Role.Slider },
			{ CLASS_MPSWIPABLE_VIEW, Role.Container },
			{ CLASS_MPVIDEO_BACKGROUND_VIEW, Role.Container },
			{ CLASS_MPPLAYING_INFO_BUTTON, Role.Button},
			{CLASS_MPFULLSCREENVIDOVERLAY,Role.Container},
			{CLASS_UITEXTLABEL, Role.Text},
			{CLASS_MPCENTERING_NAV_BAR, Role.Container },
			{CLASS_MPFULLSCREEN_TRANSC, Role.Container },
			{CLASS_MPINLINE_TRANSPORT_CTRL, Role.Container },
			{CLASS_MPINLINEVIDOVERLAY, Role.Container },

			//Eventkit bar Items
			{CLASS_TWO_PART_TEXT_LABEL, Role.Text},
			{CLASS_EKEVENTINFO_HEADER_VIEW, Role.Container},
			{CLASS_EKSTRIKETROUGH_LABEL, Role.Text},
			{CLASS_PREF_TWO_PART_VALUE_CELL, Role.Cell},
			{ CLASS_UITABLE_BACKGROUND_VIEW, Role.Container },
			{ CLASS_EKCALITEM_TABLE_VIEW, Role.Table },
			{CLASS_CALENDAR_URL_CELL, Role.Cell},
			{CLASS_CALENDAR_NOTES_CELL, Role.Cell},
			{CLASS_PREF_DOUBLE_TWO_PART_VALUE_CELL, Role.Cell},
			{CLASS_TABLE_CONTROL_CELL, Role.Cell},
			{CLASS_EKPICKER_TABLE_VIEW, Role.Table},
			{CLASS_CALENDAR_STORE_GROUP_CELL, Role.Cell},
			{CLASS_CAL_CHOOSER_CELL, Role.Cell},

			//AddressBook class Items
			{CLASS_AB_PERSON_CONTAINER_VIEW, Role.Container},
			{CLASS_AB_PERSON_TABLE_VIEW, Role.Table},
			{CLASS_PERSON_TABLE_HEADER_VIEW, Role.Container},
			{CLASS_AB_PERSON_IMAGE_VIEW, Role.Picture},
			{CLASS_AB_PERSON_NAME_DISPLAY_VIEW, Role.Container },
			{CLASS_AB_MULTI_CELL, Role.Cell },
			{CLASS_AB_MULTICELL_CONTENT_VIEW_NAME, Role.Container },
			{CLASS_AB_MEMBER_CELL, Role.Cell },
			{CLASS_AB_HIGHLIGHT_TEXT_FIELD, Role.Text },
			{CLASS_AB_DIVIDER_VIEW, Role.Container },
			{CLASS_AB_STEADFAST_LINE_VIEW, Role.Container },
			{ CLASS_AB_MULTI_CELL_CONTENT_VIEW_ADDRESS, Role.Cell},

			//MapKit class Items
			{ CLASS_MK_MAP_VIEW, Role.Container },
			{ CLASS_MK_SCROLL_CONTAINER_VIEW, Role.ScrollBar },
			{ CLASS_MK_ANNOTATION_CONTAINER_VIEW, Role.Container },
			{CLASS_MK_VK_MAP_VIEW, Role.Container},
			{CLASS_MK_MAP_CANVAS, Role.Container},
			{CLASS_MK_ATTRIBUTION_LABEL, Role.Text},

			//Input Views and input panels
			{CLASS_UI_WEB_SELECT_PICKER, Role.Container },
			{CLASS_UI_INPUT_VIEW_CONTENT, Role.Container },
			{CLASS_UI_WEB_FORM_ACCESSORY, Role.Container },
			{CLASS_UI_PERIPHERAL_HOST_VIEW, Role.Container },
			{CLASS_UI_TEXT_EFFECTS_WINDOW, Role.Container },

			//Additional Classes
			{CLASS_RX_VIRTUAL_LIST, Role.List},
			{CLASS_RX_VIRTUAL_LIST_ITEM, Role.ListItem},
			{CLASS_UI_COLLECTION_VIEW, Role.Table},
			{CLASS_UI_COLLECTION_VIEW_CELL, Role.Cell},
			{"_UINavigationItemButtonView", Role.Button},
		};

		/// <summary>
		/// Maps a platform class name to extra capabilities. Unlike ClassToRoleMap it uses the
		/// default case-sensitive comparer, so the class string must match exactly. Each Capability
		/// object is created once, and the same instances go into the list returned for every
		/// matching element. A class found here but not in the role table, such as UISwitch,
		/// UIPickerView, UIScrollView or UIWebView, gets Role.Unknown when the base lookup returns
		/// null.
		/// </summary>
		private static readonly Dictionary<string, List<Capability>> ClassToCapabilityMap = new Dictionary<string, List<Capability>>
		{
			{CLASS_UI_SWITCH, new List<Capability>{new ToggleButtonCapability()}},
			{CLASS_FLUTTER_MATERIAL_SWITCH, new List<Capability>{Capability.Checkable}},
			{CLASS_FLUTTER_MATERIAL_TOGGLE_BUTTONS, new List<Capability>{Capability.Checkable}},
			
			{CLASS_PICKER, new List<Capability>{new IosUIPickerCapability()}},
			{CLASS_UI_WEB_SELECT_PICKER, new List<Capability>{new IosUIPickerCapability()}},

			{CLASS_SCROLL_VIEW, new List<Capability>{new IosScrollViewCapability()}},
			{CLASS_FLUTTER_MATERIAL_CAROUSEL_VIEW, new List<Capability>{new IosScrollViewCapability()}},
			{CLASS_FLUTTER_MATERIAL_SINGLE_CHILD_SCROLL_VIEW, new List<Capability>{new IosScrollViewCapability()}},

			{CLASS_TABLE, new List<Capability>{new IosTableCapability()}},
			{CLASS_UI_COLLECTION_VIEW, new List<Capability>{new IosTableCapability()}},

			{CLASS_WEB_VIEW, new List<Capability>{new MobileWebDocumentCapability()}},

			{CLASS_SEGMENT_CONTROL, new List<Capability>{new IosSegmentedControlCapability()}},
		};

		/// <summary>
		/// Resolves the role for one element. The base lookup with the role table is tried first.
		/// Only when it returns null does the class name decide the fallback: classes with
		/// capability entries get Role.Unknown, and everything else becomes Role.Container,
		/// including a missing or empty class name.
		/// </summary>
		public Role GetRanorexRole(Dictionary<string, object> properties)
		{
			var classRole = GetRanorexRole(properties, ClassToRoleMap);

			if (classRole != null)
			{
				return classRole;
			}
			// Example: a "UISwitch" element that the base lookup leaves unresolved is a key of
			// ClassToCapabilityMap and returns Unknown, while an unlisted class such as
			// "MyCustomView" returns Container.
			var className = ConversionBase.GetClassName(properties);
			// The null-or-empty test comes first because ContainsKey throws on a null key;
			// short-circuiting keeps the capability table from ever being asked about null.
			if (string.IsNullOrEmpty(className) || !ClassToCapabilityMap.ContainsKey(className))
			{
				return Role.Container;
			}
			return Role.Unknown;
		}

		/// <summary>
		/// Builds the capability list for one element: class-specific capabilities from the table,
		/// followed by IosUIElementCapability and MobileUiElementCapability. Each call returns a
		/// fresh list, so callers may change it without touching the shared table entries.
		/// </summary>
		public List<Capability> GetCapabilities(Dictionary<string, object> dictionary)
		{
			try
			{

				// The known-control class takes precedence. The real class is consulted only when
				// the first lookup gives null: the attribute is absent, its value is not a table
				// key, or reading it failed. Example: a known class "UITableView" yields
				// IosTableCapability even if the real class is "UIScrollView".
				var capabilities = TryGetCapabilitiesFromMap(AttributeKnownControlClass, dictionary) ?? TryGetCapabilitiesFromMap(AttributeRealClass, dictionary) ?? NoCapabilities;

				// The generic capabilities are appended after the class-specific ones, so the
				// specific ones come first in the returned list.
				var supportedCapabilities = new List<Capability>()
				                            {
					                            new IosUIElementCapability(),
					                            new MobileUiElementCapability(),
				                            };

				// Copying before AddRange keeps the static table lists and NoCapabilities
				// unchanged. Adding to them directly would grow those shared lists on every call.
				var newList = new List<Capability>(capabilities);
				newList.AddRange(supportedCapabilities);

				return newList;
			}
			catch (Exception exc)
			{
				// Any failure falls back to a single generic capability instead of propagating, so
				// conversion of the element can go on.
				logger.Warn(() => exc.ToString());
				return new List<Capability>() {new MobileUiElementCapability()};
			}
		}

		/// <summary>
		/// Looks up the capabilities for the class name stored under propertyName. It returns null
		/// when the key is absent or the name is not a table key, because TryGetValue leaves the
		/// out value null. It also returns null when the value is unusable: a non-string value
		/// makes the cast throw and a null value makes TryGetValue throw, and both are logged and
		/// swallowed here.
		/// </summary>
		private static List<Capability> TryGetCapabilitiesFromMap(string propertyName, Dictionary<string, object> properties)
		{
			List<Capability> capabilities = null;
			try
			{
				if (properties.ContainsKey(propertyName))
				{
					ClassToCapabilityMap.TryGetValue((string) properties[propertyName], out capabilities);
				}
			}
			catch (Exception e)
			{
				logger.Warn(e, "Failed to get capabilities for ios element.");
			}
			return capabilities;
		}

		/// <summary>
		/// Adds derived properties to the dictionary in place, in an order that matters. Blank
		/// accessibility values are nulled first, so the remapping, which is given those same keys,
		/// works on cleaned values. AddNewProperties runs last and only fills a container type that
		/// is still null.
		/// </summary>
		public void AddAdditionalProperties(ref Dictionary<string, object> dictionary)
		{
			FixProperties(ref dictionary);
			AddRemappedProperties(ref dictionary);
			AddNewProperties(ref dictionary);
		}

		/// <summary>
		/// Turns accessibility label, hint and id values that are empty or only whitespace into
		/// null. Values with visible text, absent keys and non-string values are left as they are.
		/// Example: "  " becomes null, while " OK " is kept unchanged and untrimmed.
		/// </summary>
		private static void FixProperties(ref Dictionary<string, object> properties)
		{
			// The fix ignores its input and always returns null; the predicates below decide when
			// it is applied.
			FixFunc<string> fix = (s) => null;
			FixProperty(ATTRIBUTE_ACCESSIBILITY_LABEL, ref properties, obj => (obj != null && obj.Trim().Length <= 0), fix);
			FixProperty(ATTRIBUTE_ACCESSIBILITY_HINT, ref properties, obj => (obj != null && obj.Trim().Length <= 0), fix);
			FixProperty(ATTRIBUTE_ACCESSIBILITY_ID, ref properties, obj => (obj != null && obj.Trim().Length <= 0), fix);
		}

		/// <summary>
		/// Overwrites the value under prop with the result of fixFunc when needsFix accepts it. The
		/// value is read with 'as T', so a value of another type reaches needsFix as null. The
		/// predicates used here reject null, so such values stay untouched. A key is never added or
		/// removed, only overwritten.
		/// </summary>
		private static void FixProperty<T>(string prop, ref Dictionary<string, object> properties, EvalFunc<T> needsFix, FixFunc<T> fixFunc) where T: class
		{
			if (properties.ContainsKey(prop))
			{
				var obj = properties[prop] as T;
				if (needsFix(obj))
				{
					var fixedObj = fixFunc(obj);
					properties[prop] = fixedObj;
				}
			}
		}

		/// <summary>
		/// Predicate deciding whether a property value needs fixing; it receives null for
		/// absent-typed values.
		/// </summary>
		private delegate bool EvalFunc<T>(T obj);

		private delegate T FixFunc<T>(T obj);

		/// <summary>
		/// Fills in a container type only for elements whose real class maps to Role.Container in
		/// the role table, read directly rather than through GetRanorexRole. It also requires a
		/// "ContainerType" entry that already exists with a null value; a missing entry or one with
		/// a value is left alone. The real-class entry must be present, because it is read with the
		/// indexer and cast before any check. Example: "_UIPopoverView" with ContainerType null
		/// gets "Popover".
		/// </summary>
		private static void AddNewProperties(ref Dictionary<string, object> properties)
		{
			if (ClassToRoleMap.TryGetValue((string) properties[AttributeRealClass], out Role role) && role == Role.Container && properties.TryGetValue("ContainerType", out object containerType) && containerType == null)
			{
				string className = null;
				if (properties.TryGetValue(AttributeRealClass, out object classObject))
				{
					className = TransformClassToContainerType(classObject);
				}

				// The derived name is written back under the same key that was found null.
				properties["ContainerType"] = className ?? "Unknown";
			}
		}

		/// <summary>
		/// Derives a container type name from a class name. It removes every "UI", then a trailing
		/// "View", then every underscore; non-string input gives null. Examples:
		/// "UILayoutContainerView" gives "LayoutContainer" and "_UIPopoverView" gives "Popover".
		/// "ios.flutter.material.GridView" gives "ios.flutter.material.Grid", because the lowercase
		/// "ios" is not matched by the case-sensitive Replace.
		/// </summary>
		private static string TransformClassToContainerType(object obj)
		{
			var val = obj as string;
			if (val != null)
			{
				// Replace removes "UI" wherever it occurs in the name, not only as a prefix.
				val = val.Replace("UI", string.Empty);
				// The suffix test runs after the "UI" removal, so it sees the shortened name. A
				// name with an inner "View", such as "_UIInputViewContent", keeps it and ends up
				// as "InputViewContent".
				if (val.EndsWith("View"))
				{
					val = val.Substring(0, val.Length - "View".Length);
				}

				val = val.Replace("_", string.Empty);
				if (val.StartsWith("_"))
				{
					val = val.Remove(0, 1);
				}
			}
			return val;
		}

		/// <summary>
		/// Each call pairs a new property name with an existing attribute key and a value type:
		/// long for element ids, string for class and accessibility values, int for segment values.
		/// </summary>
		private void AddRemappedProperties(ref Dictionary<string, object> properties)
		{
			// TemporaryElementId is paired with two sources, the id attribute here and RxId
			// further down. The two calls target the same name, so their order is part of the
			// behaviour and should be kept when editing.
			AddRemappedProperty<long>("TemporaryElementId", AttributeId, ref properties);
			AddRemappedProperty<string>("PlatformClass", AttributeRealClass, ref properties);
			AddRemappedProperty<string>("AccessibilityLabel", ATTRIBUTE_ACCESSIBILITY_LABEL, ref properties);
			AddRemappedProperty<string>("AccessibilityHint", ATTRIBUTE_ACCESSIBILITY_HINT, ref properties);
			AddRemappedProperty<long>("TemporaryElementId", ATTRIBUTE_RXID, ref properties);
			AddRemappedProperty<string>("AccessibilityId", ATTRIBUTE_ACCESSIBILITY_ID, ref properties);
			AddRemappedProperty<int>("SelectedSegmentIndex", ATTRIBUTE_SELECTED_SEGMENT_INDEX, ref properties);
			AddRemappedProperty<int>("NumberOfSegments", ATTRIBUTE_NUMBER_OF_SEGMENTS, ref properties);
		}
	}
}
