/*
 * Gathers the JSON property names used when posting data to the game server, grouped by the
 * request each set serves, alongside two app version values. Every member is a compile-time
 * constant, so callers embed the text directly, and renaming a string changes the key that gets
 * sent. Several keys have generic numbered names such as user_state01 or action_state02, whose
 * meaning comes only from how each request fills them.
 */
using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	public static class Post	//プロパティ名定数
	{
        		

		public const string DeviceID			= "device_id";				//!param_str
		public const string CountryCode			= "country_code";			//!param_str

		// プレイヤー情報
		public const string UserName			= "user_name";				//!param_str
		public const string UserValue01			= "user_value01";			//!param_str lv情報
		public const string UserValue02			= "user_value02";			//!param_str コイン
		public const string UserValue03			= "user_value03";			//!param_str 友達数
		public const string UserValue04			= "user_value04";			//!param_str ステージ進捗数

		// ランキング取得情報
		public const string Period				= "period";					//!param_str 期間Type
		public const string SortType		    = "sort_type";				//!param_str ソートType
		public const string TotalPlaytime		= "total_playtime";			//!param_str 総プレイ秒数
		
		// WEBAPI-03 ユーザ状態更新
		public const string UserState1			= "user_state01";
		public const string UserState2			= "user_state02";
		public const string UserState3			= "user_state03";
		public const string UserState4			= "user_state04";
		public const string UserState5			= "user_state05";

		// WEBAPI-07 アクションログ
		public const string ActionCategory		= "action_category";		//!param_str
		public const string ActionState01		= "action_state01";			//!param_str
		public const string ActionState02		= "action_state02";			//!param_str
		public const string ActionState03		= "action_state03";			//!param_str

		// WEBAPI-08 広告ステータス取得
        public const string DispType              = "disp_type";

		// アプリバージョン
		public const string AppVerStr            = "app_ver";
		/// <summary>
		/// Unlike the snake_case key strings around it, AppVer is the bare string "2" and
		/// AppVerCode the integer 15; AppVerStr supplies the app_ver key name.
		/// </summary>
		public const string AppVer               = "2";
		public const int    AppVerCode           = 15;


        // アイテム保持情報取得
        public const string ItemCategory  = "item_category";    //☆ 0 = コイン / 1 = 星
        public const string ItemRank      = "item_rank";        //☆ ステージID

        /// <summary>
        /// Together these record one change: spending 3 from a total of 10 gives item_before 10 and
        /// item_after 7.
        /// </summary>
        public const string ItemBefore    = "item_before";      //☆ 使う前の総数
        public const string ItemAfter     = "item_after";       //☆ 使った分が引かれた総数→今のデータの総数との差分チェック

		public const string CompleteStatus			= "complete_status";		//!param_str
		public const string ProductId				= "pruduct_id";				//!param_str
		public const string CashValue				= "cash_value";				//!param_str
		public const string OrderNumber				= "order_number";			//!param_str

		public const string Id						= "id";
		public const string ItemId					= "item_id";
		public const string CoinType				= "coin_type";
		public const string CoinUsage				= "coin_usage";
		public const string CoinBefore				= "coin_before";
		public const string CoinAfter				= "coin_after";
		public const string PresentId				= "present_id";
		public const string EventId					= "event_id";
		public const string TypeId					= "type_id";
		/// <summary>
		/// UserValue1 through UserValue4 hold the same strings as UserValue01 through UserValue04
		/// above, so either name yields the identical key; UserValue5 through UserValue7 have no
		/// two-digit counterpart.
		/// </summary>
		public const string UserValue1				= "user_value01";
		public const string UserValue2				= "user_value02";
		public const string UserValue3				= "user_value03";
		public const string UserValue4				= "user_value04";
		public const string UserValue5				= "user_value05";
		public const string UserValue6				= "user_value06";
		public const string UserValue7				= "user_value07";
		public const string LoginDateTime			= "login_datetime";
    }
}
