/*
 * Opens a native purchase view through a linked native function, and does nothing in the macOS
 * editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IAPView{
	[DllImport ("__Internal", EntryPoint = "showIAPView")]
	static extern void showIAPView();	
	public static void showInAppPurchaseView(){
		if (Application.platform != RuntimePlatform.OSXEditor){
			showIAPView();
		}
	}
}
