// Made by tools/make-resources.py from the Resources folders with aapt: do not edit.
namespace Employment.Mobile.Base.AndroidUI
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int button_menu = 2130837504;
			public const int ic_launcher = 2130837521;
			public const int list_item_grey = 2130837524;
			public const int list_item_white = 2130837525;
		}

		public partial class Id
		{
			public const int LocalWebView = 2131099709;
			public const int base_main_layout = 2131099654;
			public const int btnApprovePDF = 2131099711;
			public const int btnGetDirections = 2131099707;
			public const int btnTapHere = 2131099697;
			public const int content_frame = 2131099666;
			public const int drawer_layout = 2131099665;
			public const int flContent = 2131099667;
			public const int home_frameLayout = 2131099670;
			public const int icon = 2131099690;
			public const int itemDone = 2131099727;
			public const int itemPrint = 2131099731;
			public const int itemSave = 2131099730;
			public const int itemSend = 2131099729;
			public const int itvLinkedListIcon = 2131099691;
			public const int left_drawer = 2131099671;
			public const int list_item_section_text = 2131099672;
			public const int lvList = 2131099649;
			public const int mapview = 2131099708;
			public const int rltApprovePDF = 2131099710;
			public const int singlepane_layout_left = 2131099669;
			public const int text1 = 2131099673;
			public const int top = 2131099668;
			public const int tvDetails = 2131099696;
		}

		public partial class Layout
		{
			public const int drawer_base = 2130903050;
			public const int drawer_dual_pane_base = 2130903051;
			public const int drawer_menu_header = 2130903052;
			public const int drawer_menu_item = 2130903053;
			public const int link_grid_item = 2130903058;
			public const int link_list_item = 2130903059;
			public const int list_item_multiple_choice = 2130903060;
			public const int list_item_single_choice = 2130903061;
			public const int notification_details = 2130903065;
			public const int shared_footer_loading = 2130903068;
			public const int shared_map = 2130903069;
			public const int shared_pdf_layout = 2130903070;
			public const int toolbar = 2130903071;
		}

		public partial class Menu
		{
			public const int notification_Details_Fragment_Menu = 2131296266;
			public const int shared_pdfview_menu = 2131296268;
		}

		public partial class String
		{
			public const int DrawerClose = 2131165186;
			public const int DrawerOpen = 2131165185;
		}
	}
}
