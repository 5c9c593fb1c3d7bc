/*
 * Holds the full address of each game server REST operation as one string constant. Every address
 * other than Main is Main followed by a resource path under user, battle or history. The paths are
 * spelled out in full rather than built from Main, so moving to another host means editing every
 * line, not just Main. Being const, the strings are built into each caller at compile time.
 */
namespace ObveZa.MonoBehaviour.WWW.Json
{
    /// <summary>
    /// Constant names do not always mirror their paths: UtilFlags ends in checkUtil, and the three
    /// Load event endpoints use a capitalized final segment while every other path segment starts
    /// lowercase. The request goes out with the exact text, so check the string itself rather than
    /// assuming it follows the name.
    /// </summary>
    public static class URL
    {
        //! サーバメインURL
        public const string Main = "https://api.gameserver.example/web/rest";
        
        
        //! WEBAPI-03	ユーザステータス更新
        public const string UpdateUserStatus	= "https://api.gameserver.example/web/rest/user/updateUserStatus";

        //! WEBAPI-12 Metaスコアを登録
        public const string InsertUserScore     = "https://api.gameserver.example/web/rest/battle/insertUserScore";
         
        //! WEBAPI-14 MetaランキングリストをLoad
        public const string LoadRankingList     = "https://api.gameserver.example/web/rest/battle/loadRankingList";

        //! WEBAPI-18 ログインログを登録
        public const string InsertUserLogin     = "https://api.gameserver.example/web/rest/history/insertUserLogin";

        //! WEBAPI-19 アクションログを登録
        public const string InsertUserAction    = "https://api.gameserver.example/web/rest/history/insertUserAction";

        //! WEBAPI-20 広告リソース取得
        public const string LoadAdStatus        = "https://api.gameserver.example/web/rest/user/loadAdStatus";

        //! WEBAPI-22 課金アイテム取得
        public const string LoadAdStatusById    = "https://api.gameserver.example/web/rest/user/loadAdStatusById";

        //! WEBAPI-24 広告インセンティブ(終了)
        public const string LoadIncentiveFlgResource     = "https://api.gameserver.example/web/rest/user/loadIncentiveFlgResource";

        //! WEBAPI-26 共通フラグ取得
        public const string UtilFlags           = "https://api.gameserver.example/web/rest/user/checkUtil";

        //! WEBAPI-33 購入ログ登録
        public const string InsertUserPurchase  = "https://api.gameserver.example/web/rest/history/insertUserPurchase";

        //! WEBAPI-36 アイテム増減ログ
        public const string InsertUserItems     = "https://api.gameserver.example/web/rest/history/insertUserItems";

        //! WEBAPI-38 スターランキングリストをLoad
        public const string LoadStarRankingList = "https://api.gameserver.example/web/rest/battle/loadStarRankingList";


        //! WEBAPI-39 プレゼントリストを取得
        public const string RequestPresentList  = "https://api.gameserver.example/web/rest/user/requestPresentList";

        //! WEBAPI-40 プレゼント受け取り履歴
        public const string RequestPresentHistory  = "https://api.gameserver.example/web/rest/user/requestPresentHistory";

        //! WEBAPI-41 プレゼント受け取り
        public const string RequestPresentItem  = "https://api.gameserver.example/web/rest/user/requestPresentItem";
        
        //! DB時刻情報取得
        public const string LoadDateTime        = "https://api.gameserver.example/web/rest/battle/loadDateTime";


        //! イベント

        //! 開催イベント情報取得
        public const string LoadCurrentEvent    = "https://api.gameserver.example/web/rest/battle/LoadCurrentEvent";

        //! イベント報酬一覧取得
        public const string LoadEventRewards    = "https://api.gameserver.example/web/rest/battle/LoadEventRewards";

        //! ユーザーのイベントランキング結果取得
        public const string LoadEventUserRank   = "https://api.gameserver.example/web/rest/battle/LoadEventUserRank";

        //! イベントスコア登録
        public const string InsertEventUserScore = "https://api.gameserver.example/web/rest/battle/insertEventUserScore";
    }
}
