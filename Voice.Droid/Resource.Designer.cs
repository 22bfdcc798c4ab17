#pragma warning disable 1591

namespace Voice.Droid {
    
    
    /// <summary>
    ///  Resource定义
    /// </summary>
    public partial class Resource {
        
        public class Drawable {
            
            public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
            
            public const int abc_action_bar_item_background_material = 2131165191;
            
            public const int abc_btn_borderless_material = 2131165192;
            
            public const int abc_btn_check_material = 2131165193;
            
            public const int abc_btn_check_material_anim = 2131165194;
            
            public const int abc_btn_check_to_on_mtrl_000 = 2131165195;
            
            public const int abc_btn_check_to_on_mtrl_015 = 2131165196;
            
            public const int abc_btn_colored_material = 2131165197;
            
            public const int abc_btn_default_mtrl_shape = 2131165198;
            
            public const int abc_btn_radio_material = 2131165199;
            
            public const int abc_btn_radio_material_anim = 2131165200;
            
            public const int abc_btn_radio_to_on_mtrl_000 = 2131165201;
            
            public const int abc_btn_radio_to_on_mtrl_015 = 2131165202;
            
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131165203;
            
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131165204;
            
            public const int abc_cab_background_internal_bg = 2131165205;
            
            public const int abc_cab_background_top_material = 2131165206;
            
            public const int abc_cab_background_top_mtrl_alpha = 2131165207;
            
            public const int abc_control_background_material = 2131165208;
            
            public const int abc_dialog_material_background = 2131165209;
            
            public const int abc_edit_text_material = 2131165210;
            
            public const int abc_ic_ab_back_material = 2131165211;
            
            public const int abc_ic_arrow_drop_right_black_24dp = 2131165212;
            
            public const int abc_ic_clear_material = 2131165213;
            
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131165214;
            
            public const int abc_ic_go_search_api_material = 2131165215;
            
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165216;
            
            public const int abc_ic_menu_cut_mtrl_alpha = 2131165217;
            
            public const int abc_ic_menu_overflow_material = 2131165218;
            
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165219;
            
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131165220;
            
            public const int abc_ic_menu_share_mtrl_alpha = 2131165221;
            
            public const int abc_ic_search_api_material = 2131165222;
            
            public const int abc_ic_star_black_16dp = 2131165223;
            
            public const int abc_ic_star_black_36dp = 2131165224;
            
            public const int abc_ic_star_black_48dp = 2131165225;
            
            public const int abc_ic_star_half_black_16dp = 2131165226;
            
            public const int abc_ic_star_half_black_36dp = 2131165227;
            
            public const int abc_ic_star_half_black_48dp = 2131165228;
            
            public const int abc_ic_voice_search_api_material = 2131165229;
            
            public const int abc_item_background_holo_dark = 2131165230;
            
            public const int abc_item_background_holo_light = 2131165231;
            
            public const int abc_list_divider_material = 2131165232;
            
            public const int abc_list_divider_mtrl_alpha = 2131165233;
            
            public const int abc_list_focused_holo = 2131165234;
            
            public const int abc_list_longpressed_holo = 2131165235;
            
            public const int abc_list_pressed_holo_dark = 2131165236;
            
            public const int abc_list_pressed_holo_light = 2131165237;
            
            public const int abc_list_selector_background_transition_holo_dark = 2131165238;
            
            public const int abc_list_selector_background_transition_holo_light = 2131165239;
            
            public const int abc_list_selector_disabled_holo_dark = 2131165240;
            
            public const int abc_list_selector_disabled_holo_light = 2131165241;
            
            public const int abc_list_selector_holo_dark = 2131165242;
            
            public const int abc_list_selector_holo_light = 2131165243;
            
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131165244;
            
            public const int abc_popup_background_mtrl_mult = 2131165245;
            
            public const int abc_ratingbar_indicator_material = 2131165246;
            
            public const int abc_ratingbar_material = 2131165247;
            
            public const int abc_ratingbar_small_material = 2131165248;
            
            public const int abc_scrubber_control_off_mtrl_alpha = 2131165249;
            
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165250;
            
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165251;
            
            public const int abc_scrubber_primary_mtrl_alpha = 2131165252;
            
            public const int abc_scrubber_track_mtrl_alpha = 2131165253;
            
            public const int abc_seekbar_thumb_material = 2131165254;
            
            public const int abc_seekbar_tick_mark_material = 2131165255;
            
            public const int abc_seekbar_track_material = 2131165256;
            
            public const int abc_spinner_mtrl_am_alpha = 2131165257;
            
            public const int abc_spinner_textfield_background_material = 2131165258;
            
            public const int abc_switch_thumb_material = 2131165259;
            
            public const int abc_switch_track_mtrl_alpha = 2131165260;
            
            public const int abc_tab_indicator_material = 2131165261;
            
            public const int abc_tab_indicator_mtrl_alpha = 2131165262;
            
            public const int abc_textfield_activated_mtrl_alpha = 2131165270;
            
            public const int abc_textfield_default_mtrl_alpha = 2131165271;
            
            public const int abc_textfield_search_activated_mtrl_alpha = 2131165272;
            
            public const int abc_textfield_search_default_mtrl_alpha = 2131165273;
            
            public const int abc_textfield_search_material = 2131165274;
            
            public const int abc_text_cursor_material = 2131165263;
            
            public const int abc_text_select_handle_left_mtrl_dark = 2131165264;
            
            public const int abc_text_select_handle_left_mtrl_light = 2131165265;
            
            public const int abc_text_select_handle_middle_mtrl_dark = 2131165266;
            
            public const int abc_text_select_handle_middle_mtrl_light = 2131165267;
            
            public const int abc_text_select_handle_right_mtrl_dark = 2131165268;
            
            public const int abc_text_select_handle_right_mtrl_light = 2131165269;
            
            public const int abc_vector_test = 2131165275;
            
            public const int actionIcon1 = 2131165276;
            
            public const int actionIcon2 = 2131165277;
            
            public const int actionIcon3 = 2131165278;
            
            public const int actionIcon4 = 2131165279;
            
            public const int ad16 = 2131165280;
            
            public const int adolescentIcon = 2131165281;
            
            public const int Alipay = 2131165282;
            
            public const int appleid_button = 2131165283;
            
            public const int applyIcon = 2131165284;
            
            public const int arrayNum = 2131165285;
            
            public const int AuditIcon = 2131165286;
            
            public const int AuthIcon = 2131165287;
            
            public const int avd_hide_password = 2131165288;
            
            public const int avd_show_password = 2131165289;
            
            public const int Back = 2131165290;
            
            public const int backIcon = 2131165291;
            
            public const int backIcon2 = 2131165292;
            
            public const int backIcon3 = 2131165293;
            
            public const int backIcon4 = 2131165294;
            
            public const int backIcon5 = 2131165295;
            
            public const int backIcon6 = 2131165296;
            
            public const int Backpack = 2131165297;
            
            public const int badgeIcon = 2131165298;
            
            public const int badgeIcon1 = 2131165299;
            
            public const int bankIcon2 = 2131165300;
            
            public const int bankIcon3 = 2131165301;
            
            public const int bankIcon4 = 2131165302;
            
            public const int bg_splash = 2131165303;
            
            public const int biggodIcon = 2131165304;
            
            public const int BirthdayVipIcon = 2131165305;
            
            public const int BirthdayVipIcon2 = 2131165306;
            
            public const int BirthdayVipIcon3 = 2131165307;
            
            public const int bossNull = 2131165308;
            
            public const int bsBG = 2131165309;
            
            public const int bsIcon = 2131165310;
            
            public const int btdaycouponbg = 2131165311;
            
            public const int btn_checkbox_checked_mtrl = 2131165312;
            
            public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165313;
            
            public const int btn_checkbox_unchecked_mtrl = 2131165314;
            
            public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165315;
            
            public const int btn_radio_off_mtrl = 2131165316;
            
            public const int btn_radio_off_to_on_mtrl_animation = 2131165317;
            
            public const int btn_radio_on_mtrl = 2131165318;
            
            public const int btn_radio_on_to_off_mtrl_animation = 2131165319;
            
            public const int cacheIcon = 2131165320;
            
            public const int calendar_bg_selector = 2131165321;
            
            public const int card2Img = 2131165322;
            
            public const int card_gift = 2131165323;
            
            public const int card_hi = 2131165324;
            
            public const int card_id = 2131165325;
            
            public const int card_msg = 2131165326;
            
            public const int card_nogift = 2131165327;
            
            public const int card_ta = 2131165328;
            
            public const int CartVipIcon = 2131165329;
            
            public const int CartVipIcon2 = 2131165330;
            
            public const int CartVipIcon3 = 2131165331;
            
            public const int cgIcon = 2131165332;
            
            public const int chatvideo = 2131165334;
            
            public const int Chat_off = 2131165333;
            
            public const int chenbaobg1 = 2131165335;
            
            public const int chenbaobg2 = 2131165336;
            
            public const int chuanbg1 = 2131165337;
            
            public const int clearButton = 2131165338;
            
            public const int clearIcon2 = 2131165339;
            
            public const int CommentIcon = 2131165340;
            
            public const int CommentIconW = 2131165341;
            
            public const int CommentSelectedIcon = 2131165342;
            
            public const int copyIcon = 2131165343;
            
            public const int crop_image_menu_crop = 2131165344;
            
            public const int crop_image_menu_flip = 2131165345;
            
            public const int crop_image_menu_rotate_left = 2131165346;
            
            public const int crop_image_menu_rotate_right = 2131165347;
            
            public const int DanIcon = 2131165348;
            
            public const int DayIcon = 2131165349;
            
            public const int design_bottom_navigation_item_background = 2131165350;
            
            public const int design_fab_background = 2131165351;
            
            public const int design_ic_visibility = 2131165352;
            
            public const int design_ic_visibility_off = 2131165353;
            
            public const int design_password_eye = 2131165354;
            
            public const int design_snackbar_background = 2131165355;
            
            public const int Down = 2131165356;
            
            public const int dressIcon = 2131165357;
            
            public const int editInfo = 2131165358;
            
            public const int emoji = 2131165359;
            
            public const int EmojiIcon = 2131165360;
            
            public const int emojiIcon2 = 2131165361;
            
            public const int emojiIcon3 = 2131165362;
            
            public const int emojiSIcon = 2131165363;
            
            public const int enjoyvip = 2131165364;
            
            public const int enterText = 2131165365;
            
            public const int exo_controls_fastforward = 2131165366;
            
            public const int exo_controls_fullscreen_enter = 2131165367;
            
            public const int exo_controls_fullscreen_exit = 2131165368;
            
            public const int exo_controls_next = 2131165369;
            
            public const int exo_controls_pause = 2131165370;
            
            public const int exo_controls_play = 2131165371;
            
            public const int exo_controls_previous = 2131165372;
            
            public const int exo_controls_repeat_all = 2131165373;
            
            public const int exo_controls_repeat_off = 2131165374;
            
            public const int exo_controls_repeat_one = 2131165375;
            
            public const int exo_controls_rewind = 2131165376;
            
            public const int exo_controls_shuffle_off = 2131165377;
            
            public const int exo_controls_shuffle_on = 2131165378;
            
            public const int exo_controls_vr = 2131165379;
            
            public const int exo_edit_mode_logo = 2131165380;
            
            public const int exo_icon_circular_play = 2131165381;
            
            public const int exo_icon_fastforward = 2131165382;
            
            public const int exo_icon_fullscreen_enter = 2131165383;
            
            public const int exo_icon_fullscreen_exit = 2131165384;
            
            public const int exo_icon_next = 2131165385;
            
            public const int exo_icon_pause = 2131165386;
            
            public const int exo_icon_play = 2131165387;
            
            public const int exo_icon_previous = 2131165388;
            
            public const int exo_icon_repeat_all = 2131165389;
            
            public const int exo_icon_repeat_off = 2131165390;
            
            public const int exo_icon_repeat_one = 2131165391;
            
            public const int exo_icon_rewind = 2131165392;
            
            public const int exo_icon_shuffle_off = 2131165393;
            
            public const int exo_icon_shuffle_on = 2131165394;
            
            public const int exo_icon_stop = 2131165395;
            
            public const int exo_icon_vr = 2131165396;
            
            public const int exo_media_action_repeat_all = 2131165397;
            
            public const int exo_media_action_repeat_off = 2131165398;
            
            public const int exo_media_action_repeat_one = 2131165399;
            
            public const int exo_notification_fastforward = 2131165400;
            
            public const int exo_notification_next = 2131165401;
            
            public const int exo_notification_pause = 2131165402;
            
            public const int exo_notification_play = 2131165403;
            
            public const int exo_notification_previous = 2131165404;
            
            public const int exo_notification_rewind = 2131165405;
            
            public const int exo_notification_small_icon = 2131165406;
            
            public const int exo_notification_stop = 2131165407;
            
            public const int fab_shadow = 2131165408;
            
            public const int fab_shadow_mini = 2131165409;
            
            public const int FfimageError = 2131165410;
            
            public const int FfimageLoading = 2131165411;
            
            public const int FileImg = 2131165412;
            
            public const int FirstLoginbg = 2131165413;
            
            public const int firstPay = 2131165414;
            
            public const int floatOff = 2131165415;
            
            public const int Foundtab1 = 2131165416;
            
            public const int FoundTab2 = 2131165417;
            
            public const int friends = 2131165418;
            
            public const int gameDWimg = 2131165419;
            
            public const int GameMatch = 2131165420;
            
            public const int gamesMore = 2131165421;
            
            public const int geebackIcon2 = 2131165422;
            
            public const int geeOffIcon4 = 2131165423;
            
            public const int geetestAuthButtonBG = 2131165424;
            
            public const int giftIcon = 2131165425;
            
            public const int giftNumIcon = 2131165426;
            
            public const int giftselNum = 2131165427;
            
            public const int GuanIcon = 2131165428;
            
            public const int helpIcon = 2131165429;
            
            public const int helpwhite = 2131165430;
            
            public const int homeBg = 2131165435;
            
            public const int Hometab02 = 2131165436;
            
            public const int home_01 = 2131165431;
            
            public const int home_02 = 2131165432;
            
            public const int home_03 = 2131165433;
            
            public const int home_04 = 2131165434;
            
            public const int hot01 = 2131165437;
            
            public const int HotIcon = 2131165438;
            
            public const int httpImgIcon = 2131165439;
            
            public const int icon = 2131165455;
            
            public const int ic_arrow_back = 2131165440;
            
            public const int ic_errorstatus = 2131165441;
            
            public const int ic_game_result_me_draw = 2131165442;
            
            public const int ic_game_result_me_fail = 2131165443;
            
            public const int ic_game_result_me_win = 2131165444;
            
            public const int ic_lobby_pk = 2131165445;
            
            public const int ic_lobby_pkb = 2131165446;
            
            public const int ic_lobby_pkr = 2131165447;
            
            public const int ic_lobby_selected = 2131165448;
            
            public const int ic_lobby_yy = 2131165449;
            
            public const int ic_mtrl_chip_checked_black = 2131165450;
            
            public const int ic_mtrl_chip_checked_circle = 2131165451;
            
            public const int ic_mtrl_chip_close_circle = 2131165452;
            
            public const int ic_successstatus = 2131165453;
            
            public const int ic_voice_live_room_pk_spark = 2131165454;
            
            public const int IDCardIcon = 2131165456;
            
            public const int IDFront1 = 2131165457;
            
            public const int IDReverse1 = 2131165458;
            
            public const int norletia = 2131165459;
            
            public const int incomeIcon = 2131165460;
            
            public const int index = 2131165461;
            
            public const int Infotab02 = 2131165462;
            
            public const int invitationIcon = 2131165463;
            
            public const int jbIcon = 2131165464;
            
            public const int jbIcon01 = 2131165465;
            
            public const int jyIcon = 2131165466;
            
            public const int keyboardIcon = 2131165467;
            
            public const int kfVipIcon = 2131165468;
            
            public const int kfVipIcon2 = 2131165469;
            
            public const int kfVipIcon3 = 2131165470;
            
            public const int labelIcon = 2131165471;
            
            public const int likeIcon = 2131165472;
            
            public const int LikeIconW = 2131165473;
            
            public const int LikeSelectedIcon = 2131165474;
            
            public const int lineItemIcon = 2131165475;
            
            public const int loading = 2131165476;
            
            public const int loadinggif = 2131165477;
            
            public const int lobbytop1 = 2131165485;
            
            public const int lobbytop2 = 2131165486;
            
            public const int lobbytop3 = 2131165487;
            
            public const int Lobby_allMC = 2131165478;
            
            public const int Lobby_allMCnull = 2131165479;
            
            public const int lobby_chat = 2131165480;
            
            public const int lobby_gg = 2131165481;
            
            public const int lobby_more = 2131165482;
            
            public const int lobby_off = 2131165483;
            
            public const int lobby_share = 2131165484;
            
            public const int lockIcon = 2131165488;
            
            public const int lockIcon1 = 2131165489;
            
            public const int lockIcon2 = 2131165490;
            
            public const int loding = 2131165491;
            
            public const int loginIcon = 2131165492;
            
            public const int lotterybg = 2131165494;
            
            public const int lotterygiftbg = 2131165502;
            
            public const int lotterygift_01 = 2131165495;
            
            public const int lotterygift_01on = 2131165496;
            
            public const int lotterygift_02 = 2131165497;
            
            public const int lotterygift_02on = 2131165498;
            
            public const int lotterygift_03 = 2131165499;
            
            public const int lotterygift_03on = 2131165500;
            
            public const int lotterygift_bg = 2131165501;
            
            public const int lotterytitle = 2131165503;
            
            public const int lottery_sj = 2131165493;
            
            public const int matchChat = 2131165504;
            
            public const int matchChatIcon = 2131165505;
            
            public const int matchChatReward = 2131165506;
            
            public const int matchInput = 2131165507;
            
            public const int matchMore = 2131165508;
            
            public const int matchTalk = 2131165509;
            
            public const int memberIcon = 2131165510;
            
            public const int moneyicon = 2131165511;
            
            public const int moneysicon = 2131165512;
            
            public const int MonthIcon = 2131165513;
            
            public const int MonWelfareIcon = 2131165514;
            
            public const int MonWelfareIcon2 = 2131165515;
            
            public const int MonWelfareIcon3 = 2131165516;
            
            public const int more2 = 2131165517;
            
            public const int MoreIcon2 = 2131165518;
            
            public const int MsgIcon = 2131165519;
            
            public const int mtrl_snackbar_background = 2131165520;
            
            public const int mtrl_tabs_default_indicator = 2131165521;
            
            public const int muteIcon = 2131165522;
            
            public const int mybg = 2131165523;
            
            public const int Mytab02 = 2131165524;
            
            public const int MyUserIcon = 2131165525;
            
            public const int myVipProIcon = 2131165526;
            
            public const int Naming_Day01 = 2131165527;
            
            public const int Naming_Day02 = 2131165528;
            
            public const int Naming_Month01 = 2131165529;
            
            public const int Naming_Month02 = 2131165530;
            
            public const int Naming_Week01 = 2131165531;
            
            public const int Naming_Week02 = 2131165532;
            
            public const int Naming_Year01 = 2131165533;
            
            public const int Naming_Year02 = 2131165534;
            
            public const int navigation_empty_icon = 2131165535;
            
            public const int newuser02 = 2131165536;
            
            public const int newuser07 = 2131165537;
            
            public const int newuser08 = 2131165538;
            
            public const int Next = 2131165539;
            
            public const int NoCommentIcon = 2131165540;
            
            public const int NofriendIcon = 2131165541;
            
            public const int NoLikeIcon = 2131165542;
            
            public const int NoneAvatar = 2131165543;
            
            public const int NoOrederIcon = 2131165544;
            
            public const int NoRewardIcon = 2131165545;
            
            public const int NoSearchIcon = 2131165546;
            
            public const int noticebg = 2131165547;
            
            public const int noticetIcon = 2131165548;
            
            public const int notification_action_background = 2131165549;
            
            public const int notification_bg = 2131165550;
            
            public const int notification_bg_low = 2131165551;
            
            public const int notification_bg_low_normal = 2131165552;
            
            public const int notification_bg_low_pressed = 2131165553;
            
            public const int notification_bg_normal = 2131165554;
            
            public const int notification_bg_normal_pressed = 2131165555;
            
            public const int notification_icon_background = 2131165556;
            
            public const int notification_template_icon_bg = 2131165557;
            
            public const int notification_template_icon_low_bg = 2131165558;
            
            public const int notification_tile_bg = 2131165559;
            
            public const int notify_panel_notification_icon_bg = 2131165560;
            
            public const int NoTitleIcon = 2131165561;
            
            public const int nullIcon = 2131165562;
            
            public const int nullplayIcon = 2131165563;
            
            public const int nullVipIcon = 2131165564;
            
            public const int nx = 2131165565;
            
            public const int offIcon3 = 2131165567;
            
            public const int OffIcon4 = 2131165568;
            
            public const int off_white = 2131165566;
            
            public const int oneGift = 2131165569;
            
            public const int oneIcon = 2131165570;
            
            public const int OrderIcon = 2131165572;
            
            public const int OrderIcon2 = 2131165573;
            
            public const int order_del = 2131165571;
            
            public const int PasswordIcon = 2131165574;
            
            public const int PayIcon2 = 2131165575;
            
            public const int PayIcon3 = 2131165576;
            
            public const int playIcon = 2131165577;
            
            public const int playnull = 2131165578;
            
            public const int Playtab02 = 2131165579;
            
            public const int Prev = 2131165580;
            
            public const int privateChatIcon = 2131165581;
            
            public const int PrivilegeIcon = 2131165582;
            
            public const int PrivilegeIcon2 = 2131165583;
            
            public const int PrivilegeIcon3 = 2131165584;
            
            public const int processbg = 2131165585;
            
            public const int psw_biyan = 2131165586;
            
            public const int publishIcon = 2131165588;
            
            public const int pub_phoneIcon = 2131165587;
            
            public const int pullbg = 2131165589;
            
            public const int qq = 2131165590;
            
            public const int qqIcon = 2131165591;
            
            public const int qqW = 2131165592;
            
            public const int quanBG = 2131165593;
            
            public const int quanBG1 = 2131165594;
            
            public const int quanIcon = 2131165595;
            
            public const int quanIcon1 = 2131165596;
            
            public const int quanVipIcon = 2131165597;
            
            public const int quanVipIcon2 = 2131165598;
            
            public const int quanVipIcon3 = 2131165599;
            
            public const int queue = 2131165600;
            
            public const int redpackbtn = 2131165601;
            
            public const int redpacketbg = 2131165602;
            
            public const int RefundIcon = 2131165603;
            
            public const int RewardIcon = 2131165604;
            
            public const int RewardIconW = 2131165605;
            
            public const int RewardSelectedIcon = 2131165606;
            
            public const int roomMoreIcon = 2131165607;
            
            public const int roundedbg = 2131165608;
            
            public const int roundedbgdark = 2131165609;
            
            public const int rzcgIcon = 2131165610;
            
            public const int SearchIcocn2 = 2131165611;
            
            public const int SearchIcocn3 = 2131165612;
            
            public const int SearchIcon = 2131165613;
            
            public const int SearchIcon2 = 2131165614;
            
            public const int SelectIcon2 = 2131165615;
            
            public const int SeriveOredersIcon = 2131165616;
            
            public const int serviceIcon2 = 2131165617;
            
            public const int SettingIcon = 2131165618;
            
            public const int sexIcon = 2131165619;
            
            public const int SexManIcon = 2131165620;
            
            public const int SexManIcon2 = 2131165621;
            
            public const int sexMIcon = 2131165622;
            
            public const int sexWIcon = 2131165623;
            
            public const int SexWmanIcon = 2131165624;
            
            public const int SexWmanIcon2 = 2131165625;
            
            public const int shareCof = 2131165626;
            
            public const int shareicon = 2131165627;
            
            public const int ShareIconW = 2131165628;
            
            public const int singIcon = 2131165629;
            
            public const int siteIcon = 2131165630;
            
            public const int skillIcon = 2131165631;
            
            public const int skillIcon2 = 2131165632;
            
            public const int societyIcon = 2131165633;
            
            public const int sortB = 2131165634;
            
            public const int sortBIcon = 2131165635;
            
            public const int sortBSIcon = 2131165636;
            
            public const int sortT = 2131165637;
            
            public const int sortTIcon = 2131165638;
            
            public const int sortTSIcon = 2131165639;
            
            public const int splash = 2131165640;
            
            public const int srBG = 2131165641;
            
            public const int srIcon = 2131165642;
            
            public const int succeedIcon = 2131165643;
            
            public const int supernatant = 2131165644;
            
            public const int SysIcon = 2131165645;
            
            public const int tabBPIcon = 2131165646;
            
            public const int tabBPIconS = 2131165647;
            
            public const int tabCameraIcon = 2131165648;
            
            public const int tabCameraIcon2 = 2131165649;
            
            public const int tabCameraIconS = 2131165650;
            
            public const int tabEmojiIcon = 2131165651;
            
            public const int tabEmojiIconS = 2131165652;
            
            public const int tabGiftsIcon = 2131165653;
            
            public const int tabGiftsIconS = 2131165654;
            
            public const int tabMoreIcon = 2131165655;
            
            public const int tabPhotoIcon = 2131165656;
            
            public const int tabPhotoIcon2 = 2131165657;
            
            public const int tabPhotoIconS = 2131165658;
            
            public const int tabVoiceIcon = 2131165659;
            
            public const int tabVoiceIconS = 2131165660;
            
            public const int TeenagerIcon = 2131165661;
            
            public const int TextIcon = 2131165662;
            
            public const int textview_style = 2131165663;
            
            public const int ThreeIcon = 2131165664;
            
            public const int TitleIcon = 2131165665;
            
            public const int ToastsIcon = 2131165666;
            
            public const int tooltip_frame_dark = 2131165667;
            
            public const int tooltip_frame_light = 2131165668;
            
            public const int Toplist = 2131165669;
            
            public const int Toplist2 = 2131165670;
            
            public const int touxiang = 2131165671;
            
            public const int trophyIcon = 2131165672;
            
            public const int TwoIcon = 2131165673;
            
            public const int ucrop_ic_angle = 2131165674;
            
            public const int ucrop_ic_crop = 2131165675;
            
            public const int ucrop_ic_cross = 2131165676;
            
            public const int ucrop_ic_done = 2131165677;
            
            public const int ucrop_ic_next = 2131165678;
            
            public const int ucrop_ic_reset = 2131165679;
            
            public const int ucrop_ic_rotate = 2131165680;
            
            public const int ucrop_ic_scale = 2131165681;
            
            public const int ucrop_shadow_upside = 2131165682;
            
            public const int ucrop_vector_ic_crop = 2131165683;
            
            public const int ucrop_vector_loader = 2131165684;
            
            public const int ucrop_vector_loader_animated = 2131165685;
            
            public const int uncheckIcon = 2131165686;
            
            public const int Up = 2131165687;
            
            public const int uploadIcon = 2131165688;
            
            public const int uploadIcon2 = 2131165689;
            
            public const int uploadImg = 2131165690;
            
            public const int uploadPhotoIcon = 2131165691;
            
            public const int uploadPhotoIcon2x = 2131165692;
            
            public const int userBImg02 = 2131165693;
            
            public const int userBImg03 = 2131165694;
            
            public const int UserIcon3 = 2131165695;
            
            public const int UserVipIcon = 2131165696;
            
            public const int UserVipIcon2 = 2131165697;
            
            public const int UserVipIcon3 = 2131165698;
            
            public const int V0 = 2131165699;
            
            public const int V1 = 2131165700;
            
            public const int V10 = 2131165701;
            
            public const int V11 = 2131165702;
            
            public const int V12 = 2131165703;
            
            public const int V13 = 2131165704;
            
            public const int V14 = 2131165705;
            
            public const int V15 = 2131165706;
            
            public const int V16 = 2131165707;
            
            public const int V17 = 2131165708;
            
            public const int V18 = 2131165709;
            
            public const int V19 = 2131165710;
            
            public const int V2 = 2131165711;
            
            public const int V3 = 2131165712;
            
            public const int V4 = 2131165713;
            
            public const int V5 = 2131165714;
            
            public const int V6 = 2131165715;
            
            public const int V7 = 2131165716;
            
            public const int V8 = 2131165717;
            
            public const int V9 = 2131165718;
            
            public const int verticalIcon = 2131165719;
            
            public const int voice2Icon = 2131165720;
            
            public const int VoiceBtn02 = 2131165721;
            
            public const int VoiceBtn03 = 2131165722;
            
            public const int voiceIcon = 2131165723;
            
            public const int voiceOff = 2131165724;
            
            public const int voiceOn = 2131165725;
            
            public const int volumeOff = 2131165726;
            
            public const int volumeOn = 2131165727;
            
            public const int WalletIcon = 2131165728;
            
            public const int watchVideo = 2131165729;
            
            public const int wechat = 2131165730;
            
            public const int WechatIcon = 2131165731;
            
            public const int wechatIcon2 = 2131165732;
            
            public const int wechatW = 2131165733;
            
            public const int WeekIcon = 2131165734;
            
            public const int YearIcon = 2131165735;
            
            public const int YLikeIcon = 2131165736;
            
            public const int ysVipIcon = 2131165737;
            
            public const int ysVipIcon2 = 2131165738;
            
            public const int ysVipIcon3 = 2131165739;
            
            public const int zcnull = 2131165740;
            
            public const int PlaceholderEditText_CursorColor = 2131165741;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            public const int itemTitle = 2131230720;
            
            private Id() {
            }
        }
    }
}
#pragma warning restore 1591
