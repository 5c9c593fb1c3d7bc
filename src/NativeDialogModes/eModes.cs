/*
 * Picks a native dialog mode; values are pinned explicitly at 0 and 1.
 */
namespace NativeDialogModes {
    public enum eModes {
        WEBVIEW_DIALOG_MODE = 0,    		//! webviewを利用したnativeDialogモード
        FAST_APP_SWITCH_SHARE_DIALOG = 1,	//! fastAppSwitchを利用したnativeDialogモード
    }
}
