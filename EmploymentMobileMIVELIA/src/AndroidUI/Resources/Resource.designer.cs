// Made by tools/make-resources.py from the Resources folders with aapt: do not edit.
namespace Employment.Mobile.MIVELIA.AndroidUI
{
	public partial class Resource
	{
		public partial class Color
		{
			public const int contact_phone_title = 2131034112;
		}

		public partial class Drawable
		{
			public const int button_menu = 2130837504;
			public const int data_10_circle = 2130837505;
			public const int data_1_circle = 2130837506;
			public const int data_2_circle = 2130837507;
			public const int data_3_circle = 2130837508;
			public const int data_4_circle = 2130837509;
			public const int data_5_circle = 2130837510;
			public const int data_6_circle = 2130837511;
			public const int data_7_circle = 2130837512;
			public const int data_8_circle = 2130837513;
			public const int data_9_circle = 2130837514;
			public const int demand_level = 2130837515;
			public const int Favourite_24dp = 2130837516;
			public const int Favourite_border_24dp = 2130837517;
			public const int ic_error_circle = 2130837518;
			public const int ic_heart = 2130837519;
			public const int ic_heart_empty = 2130837520;
			public const int ic_launcher = 2130837521;
			public const int ic_more_circle = 2130837522;
			public const int ic_tick_circle = 2130837523;
			public const int list_item_grey = 2130837524;
			public const int list_item_white = 2130837525;
			public const int mivelia_notification_icon = 2130837526;
			public const int pay_level = 2130837527;
			public const int pay_trend = 2130837528;
		}

		public partial class Id
		{
			public const int ButtonListMessage = 2131099650;
			public const int DocumentUploadActivity_Send = 2131099714;
			public const int IndicatorItem = 2131099676;
			public const int IndicatorItemDesc = 2131099677;
			public const int IndicatorTypeItem = 2131099675;
			public const int JobDetailsFavourite = 2131099717;
			public const int LocalWebView = 2131099709;
			public const int MenuProfile = 2131099728;
			public const int NotificationList = 2131099651;
			public const int action_appointment_add = 2131099712;
			public const int action_appointment_sync = 2131099713;
			public const int action_inbox = 2131099721;
			public const int action_info = 2131099716;
			public const int action_landing_favourite = 2131099719;
			public const int action_landing_news = 2131099720;
			public const int adjusted_actions_group = 2131099648;
			public const int base_main_layout = 2131099654;
			public const int btnApprovePDF = 2131099711;
			public const int btnCancel = 2131099688;
			public const int btnChoosePhoto = 2131099659;
			public const int btnDone = 2131099706;
			public const int btnGetDirections = 2131099707;
			public const int btnMoreInformation = 2131099703;
			public const int btnSendEmail = 2131099689;
			public const int btnTakePhoto = 2131099658;
			public const int btnTapHere = 2131099697;
			public const int btnTryAgain = 2131099663;
			public const int content_frame = 2131099666;
			public const int counter_textview = 2131099694;
			public const int drawer_layout = 2131099665;
			public const int flContent = 2131099667;
			public const int flIndicators = 2131099700;
			public const int fragment_base = 2131099655;
			public const int generic_list_menu_sort_by = 2131099715;
			public const int home_bottom_navigation_bar = 2131099652;
			public const int home_frameLayout = 2131099670;
			public const int ibClear = 2131099705;
			public const int ibClickable = 2131099693;
			public const int ibDeleteButton = 2131099664;
			public const int icon = 2131099690;
			public const int imageStatus = 2131099661;
			public const int imageView = 2131099660;
			public const int itemDone = 2131099727;
			public const int itemPrint = 2131099731;
			public const int itemSave = 2131099730;
			public const int itemSend = 2131099729;
			public const int itvLinkedListIcon = 2131099691;
			public const int jasEmailContactEmailText = 2131099681;
			public const int lblCoverLetter = 2131099685;
			public const int lblDescription = 2131099702;
			public const int lblEducation = 2131099701;
			public const int lblError = 2131099653;
			public const int lblJobID = 2131099678;
			public const int lblJobLocation = 2131099680;
			public const int lblJobName = 2131099679;
			public const int lblMessage = 2131099656;
			public const int lblStatusMessage = 2131099662;
			public const int lblTitle = 2131099699;
			public const int left_drawer = 2131099671;
			public const int list = 2131099657;
			public const int list_item_section_text = 2131099672;
			public const int lvList = 2131099649;
			public const int mapview = 2131099708;
			public const int mi_download = 2131099723;
			public const int mi_email = 2131099722;
			public const int mi_favourite = 2131099725;
			public const int mi_print = 2131099724;
			public const int mi_share = 2131099726;
			public const int newsItem = 2131099695;
			public const int newsPager = 2131099674;
			public const int rltApprovePDF = 2131099710;
			public const int shareMenuAction = 2131099718;
			public const int singlepane_layout_left = 2131099669;
			public const int spCoverLetter = 2131099686;
			public const int spResumes = 2131099684;
			public const int svContent = 2131099698;
			public const int text1 = 2131099673;
			public const int top = 2131099668;
			public const int tvDetails = 2131099696;
			public const int txtAdditionalInfo = 2131099687;
			public const int txtName = 2131099682;
			public const int txtPhone = 2131099683;
			public const int txtSearch = 2131099704;
			public const int txtTitle = 2131099692;
		}

		public partial class Layout
		{
			public const int activity_job_agency_notification_list = 2130903040;
			public const int activity_search_list = 2130903041;
			public const int activity_splash_screen = 2130903042;
			public const int activity_xamarinforms_web_page = 2130903043;
			public const int bottom_toolbar_dashboard = 2130903044;
			public const int bottom_toolbar_jobs = 2130903045;
			public const int bottom_toolbar_profile = 2130903046;
			public const int bottom_toolbar_tasks = 2130903047;
			public const int DocumentUploadActivity = 2130903048;
			public const int DocumentUploadItem = 2130903049;
			public const int drawer_base = 2130903050;
			public const int drawer_dual_pane_base = 2130903051;
			public const int drawer_menu_header = 2130903052;
			public const int drawer_menu_item = 2130903053;
			public const int HomeFragment = 2130903054;
			public const int indicator_item_number = 2130903055;
			public const int JobAlertListFragment = 2130903056;
			public const int JobApplyEmailLayout = 2130903057;
			public const int link_grid_item = 2130903058;
			public const int link_list_item = 2130903059;
			public const int list_item_multiple_choice = 2130903060;
			public const int list_item_single_choice = 2130903061;
			public const int ListItemWithButton = 2130903062;
			public const int menu_inbox_action = 2130903063;
			public const int news_list_item = 2130903064;
			public const int notification_details = 2130903065;
			public const int OccupationIndicatorsActivity = 2130903066;
			public const int SearchActionBar = 2130903067;
			public const int shared_footer_loading = 2130903068;
			public const int shared_map = 2130903069;
			public const int shared_pdf_layout = 2130903070;
			public const int toolbar = 2130903071;
		}

		public partial class Menu
		{
			public const int appointment_list_menu = 2131296256;
			public const int bottom_toolbar_menu = 2131296257;
			public const int document_upload = 2131296258;
			public const int generic_list = 2131296259;
			public const int graph_menu = 2131296260;
			public const int JobDetailsMenu = 2131296261;
			public const int landing_menu = 2131296262;
			public const int menu = 2131296263;
			public const int menu_pdf_docs = 2131296264;
			public const int menu_provider_details = 2131296265;
			public const int notification_Details_Fragment_Menu = 2131296266;
			public const int profile = 2131296267;
			public const int shared_pdfview_menu = 2131296268;
		}

		public partial class String
		{
			public const int DrawerClose = 2131165186;
			public const int DrawerOpen = 2131165185;
			public const int app_name = 2131165184;
		}

		public partial class Style
		{
			public const int Theme_Splash = 2131230720;
		}

		public partial class Xml
		{
			public const int file_paths = 2130968576;
		}
	}
}
