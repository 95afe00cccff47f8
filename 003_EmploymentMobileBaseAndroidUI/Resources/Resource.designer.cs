// Made by tools/make-resources.py from the Resources folders with aapt: do not edit.
namespace Employment.Mobile.Base.AndroidUI
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int button_menu = 2130837504;
			public const int ic_launcher = 2130837505;
			public const int list_item_grey = 2130837506;
			public const int list_item_white = 2130837507;
		}

		public partial class Id
		{
			public const int LocalWebView = 2130968590;
			public const int base_main_layout = 2130968578;
			public const int btnApprovePDF = 2130968592;
			public const int btnGetDirections = 2130968588;
			public const int btnTapHere = 2130968587;
			public const int content_frame = 2130968579;
			public const int drawer_layout = 2130968577;
			public const int flContent = 2130968580;
			public const int icon = 2130968584;
			public const int itemDone = 2130968593;
			public const int itemPrint = 2130968596;
			public const int itemSave = 2130968595;
			public const int itemSend = 2130968594;
			public const int itvLinkedListIcon = 2130968585;
			public const int left_drawer = 2130968581;
			public const int list_item_section_text = 2130968582;
			public const int lvList = 2130968576;
			public const int mapview = 2130968589;
			public const int rltApprovePDF = 2130968591;
			public const int text1 = 2130968583;
			public const int tvDetails = 2130968586;
		}

		public partial class Layout
		{
			public const int drawer_base = 2130903040;
			public const int drawer_dual_pane_base = 2130903041;
			public const int drawer_menu_header = 2130903042;
			public const int drawer_menu_item = 2130903043;
			public const int link_grid_item = 2130903044;
			public const int link_list_item = 2130903045;
			public const int list_item_multiple_choice = 2130903046;
			public const int list_item_single_choice = 2130903047;
			public const int notification_details = 2130903048;
			public const int shared_footer_loading = 2130903049;
			public const int shared_map = 2130903050;
			public const int shared_pdf_layout = 2130903051;
			public const int toolbar = 2130903052;
		}

		public partial class Menu
		{
			public const int notification_Details_Fragment_Menu = 2131099648;
			public const int shared_pdfview_menu = 2131099649;
		}

		public partial class String
		{
			public const int DrawerClose = 2131034113;
			public const int DrawerOpen = 2131034112;
		}
	}
}
