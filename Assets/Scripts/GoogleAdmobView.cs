/*
 * Static wrappers send ad show and hide requests to native functions linked into the app, and skip
 * those calls in the macOS editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class GoogleAdmobView{
	[DllImport ("__Internal", EntryPoint = "_showAdmob")]
	static extern void _showAdmob(int posIndex);
	
	[DllImport ("__Internal", EntryPoint = "_hideAdmob")]
	static extern void _hideAdmob();

	public static void showAdmob(int posIndex){
		if (Application.platform != RuntimePlatform.OSXEditor){
			// posIndex is passed through unchanged, and the native side decides what it means.
			_showAdmob(posIndex);
		}
	}

	public static void hideAdmob(){
		if (Application.platform != RuntimePlatform.OSXEditor){
			_hideAdmob();
		}
	}
}
