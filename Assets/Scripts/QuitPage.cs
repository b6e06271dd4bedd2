/*
 * Draws a quit dialog and a small promo banner in the top-left corner with the immediate-mode GUI,
 * using icons of a randomly picked recommended item when they exist. On Start, if the persistent
 * data folder exists, the network is reachable and the shared recommendation list is empty, a
 * worker thread fills that list through RecommandHandler and caches each item's two icons as
 * files. The worker then raises the static isRecommand flag. Update sees the flag on the main
 * thread, clears it and starts a coroutine that picks an item and loads its icon files into
 * textures. Until then OnGUI falls back to the default textures and a fixed store link.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuitPage : MonoBehaviour {
	
	public Texture2D quitBg;
	public Texture2D tryBtn;
	public Texture2D exitBtn;
	public Texture2D cannelBtn;
	
	public Texture2D defaultRecommandIcon1;
	public Texture2D defaultRecommandIcon2;
	
	private Rect imageThumbRect;
	private Rect tryRect;
	private Rect exitRect;
	private Rect cancelRect;
	
	public GUIStyle recommandIconStyle;
	public GUIStyle tryBtnStyle;
	public GUIStyle exitBtnStyle;
	public GUIStyle cannelBtnStyle;
	
	/// <summary>
	/// Static, so the picked item outlives this component; it is only assigned in
	/// GetRecommandField, and the buttons open its url.
	/// </summary>
	private static FieldModel fieldModel = null;
	
	private Texture2D recommandIcon1;
	private Texture2D recommandIcon2;
	
	private string dataPath;

	private bool isReachableNetwork = true;
	
	private Thread thread;
	
	/// <summary>
	/// Set by the worker thread and read by Update, so the texture loading after a fetch runs on
	/// the main thread rather than on the worker.
	/// </summary>
	public static bool isRecommand;
	// Use this for initialization
	void Start () {
		InitRect();
		
		dataPath = Application.persistentDataPath;
		
		if(Application.internetReachability != NetworkReachability.NotReachable){
			isReachableNetwork =  true;
		}else{
			isReachableNetwork = false;
		}
		
		// The empty-list check means a list fetched earlier is reused and not fetched again.
		if(Directory.Exists(dataPath) && isReachableNetwork && RecommandModel.fieldList.Count == 0){
			
			thread = new Thread(GetRecommand);
			thread.Start();
		}
		
	}
	
	void Update(){
		if(QuitPage.isRecommand){
			StartCoroutine(GetRecommandField());
			QuitPage.isRecommand = false;
		}
	}
	
	
	void InitRect(){
		ScreenConfig.getScreenScale();
		
		// Each size is the texture's pixel size times the screen proportion, e.g. a 200-pixel-wide
		// texture at proportionScreenX 1.5 gives 300.
		int tryBtn_Width = (int)(ScreenConfig.proportionScreenX*this.tryBtn.width);
		int tryBtn_Height = (int)(ScreenConfig.proportionScreenY*tryBtn.height);
		
		int exitBtn_Width = (int)(ScreenConfig.proportionScreenX*this.exitBtn.width);
		int exitBtn_Height = (int)(ScreenConfig.proportionScreenY*exitBtn.height);
		
		int cancelBtn_Width = (int)(ScreenConfig.proportionScreenX*this.cannelBtn.width);
		int cancelBtn_Height = (int)(ScreenConfig.proportionScreenY*cannelBtn.height);
		
		int image_Width = (int)(ScreenConfig.proportionScreenX*460);
		int image_Height = (int)(ScreenConfig.proportionScreenY*266);
		
		
		
		// All three buttons share one y computed from the try button's height, e.g. screen height
		// 480 and try height 80 give 288 + 60 - 5 = 343. Try starts at one eighth of the width,
		// exit is centred and cancel ends at seven eighths.
		tryRect = new Rect(Screen.width/8,Screen.height * 3 /5 + tryBtn_Height * 3 /4-5,tryBtn_Width,tryBtn_Height);
		exitRect = new Rect(Screen.width / 2 - exitBtn_Width/2,Screen.height * 3 /5 + tryBtn_Height * 3 /4-5,exitBtn_Width,exitBtn_Height);
		cancelRect = new Rect(Screen.width * 7 / 8 - cancelBtn_Width,Screen.height * 3 /5 + tryBtn_Height * 3 /4-5,cancelBtn_Width,cancelBtn_Height);
		
		
		// The thumbnail sits 6 pixels right of the try button's left edge and is centred
		// vertically.
		imageThumbRect = new Rect(Screen.width/8+6,Screen.height/2 - image_Height/2,image_Width,image_Height);
		
	}

	
	void OnGUI () {
		
		// The small banner at the top left also shows on the rate panel and the quit page. The
		// full quit page only draws in QuitMode.
		if(Config.ScreenMode == Config.HomePageMode || Config.ScreenMode == Config.RateMode || Config.ScreenMode == Config.QuitMode){
			// The downloaded icon is drawn at its own pixel size, unscaled.
			if(recommandIcon1 != null){
				if(GUI.Button(new Rect(0,0,recommandIcon1.width,recommandIcon1.height),recommandIcon1,recommandIconStyle)){
					Config.isToAndroid = true;
					Application.OpenURL(fieldModel.url);
	        	}
			}else{
				
				if(GUI.Button(new Rect(0,0,defaultRecommandIcon1.width,defaultRecommandIcon1.height),defaultRecommandIcon1,recommandIconStyle)){
					Config.isToAndroid = true;
					Application.OpenURL("http://market.android.com/details?id=com.melrarel.games.freecell");
	        	}
			}
		}
		
		
		if(Config.ScreenMode == Config.QuitMode){
			
			// The background is stretched over the whole screen first so the buttons drawn after
			// it appear on top.
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),quitBg);
			
			if(GUI.Button(tryRect,string.Empty,tryBtnStyle)){
				// This choice depends on the thumbnail icon, not on the banner icon.
				if(recommandIcon2 != null){
					Config.isToAndroid = true;
					Application.OpenURL(fieldModel.url);
				}else{
					Config.isToAndroid = true;
					Application.OpenURL("http://market.android.com/details?id=com.melrarel.games.freecell");
				}
			}
			
			if(GUI.Button(exitRect,string.Empty,exitBtnStyle)){
				// The close time is recorded and saved before the application quits.
				VariableBank.Current.CloseGameTime = DateTime.Now;
    			DataHandler.Current.SaveData(VariableBank.Current);
    			Application.Quit();
			}
			
			if(GUI.Button(cancelRect,string.Empty,cannelBtnStyle)){
				// Leaving QuitMode hides the dialog on the next GUI pass, while the banner keeps
				// drawing in HomePageMode.
				Config.ScreenMode =Config.HomePageMode;
			}
			
			if(recommandIcon2 != null){
				if(GUI.Button(imageThumbRect,recommandIcon2,recommandIconStyle)){
					Config.isToAndroid = true;
					Application.OpenURL(fieldModel.url);
	        	}
			}else{
				if(GUI.Button(imageThumbRect,defaultRecommandIcon2,recommandIconStyle)){
						Config.isToAndroid = true;
						Application.OpenURL("http://market.android.com/details?id=com.melrarel.games.freecell");
		        }
			}
		}
	}
	
	/// <summary>
	/// Runs on the worker thread, so the list fetch and downloads block only that thread.
	/// </summary>
	void GetRecommand(){
		RecommandHandler.ObtainRecommand();
		
		if(RecommandModel.fieldList.Count > 0){
				foreach(FieldModel field in RecommandModel.fieldList){
					// Items with this exact name get no icons; GetRecommandField also skips
					// loading for them.
					if(!field.name.Equals("AE Gun Ball")){
						
							string iconFile = IconPath(field.name + ".png");
							// A null path means the name resolved outside the data folder. An
							// existing file counts as already cached.
							if(iconFile != null && !File.Exists(iconFile)){
								DownLoadWebImage(field.icon,iconFile);
							}
							
							string iconFile2 = IconPath(field.name + "2.png");
							if(iconFile2 != null && !File.Exists(iconFile2)){
								DownLoadWebImage(field.icon2,iconFile2);
							}
						
					}
					
				}
			// The flag is raised only when the list is not empty, so an empty fetch leaves the
			// default icons in place.
			QuitPage.isRecommand = true;	
		}
		
	}
	
	/// <summary>
	/// If the list is empty, the previous fieldModel and icons are kept. Texture2D.LoadImage
	/// resizes each texture to the decoded image, so the given sizes are only initial.
	/// </summary>
	IEnumerator GetRecommandField(){
		if(RecommandModel.fieldList.Count > 0){
			int index = UnityEngine.Random.Range(0,RecommandModel.fieldList.Count);
			fieldModel = RecommandModel.fieldList[index];
			recommandIcon1 = null;
			recommandIcon2 = null;
		}
		
		
		if(fieldModel != null && !fieldModel.name.Equals("AE Gun Ball")){
			string file1 = IconPath(fieldModel.name + ".png");
			if(file1 != null && File.Exists(file1)){
				recommandIcon1 = LoadLocalRGBA32Image(file1,165,225);
			}
			
			string file2 = IconPath(fieldModel.name + "2.png");
			if(file2 != null && File.Exists(file2)){
				recommandIcon2 = LoadLocalRGBA32Image(file2,346,200);
			}
		}
		// Both icons are loaded before this wait, so the wait only delays the coroutine's end.
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Returns the absolute path of fileName inside dataPath, or null. For example, "../x.png"
	/// resolves outside and gives null, as does any exception from invalid characters. The trailing
	/// separator in prefix keeps a sibling folder whose name starts with the same text from
	/// matching.
	/// </summary>
	string IconPath(string fileName){
		try{
			string baseDir = System.IO.Path.GetFullPath(dataPath);
			string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, fileName));
			string prefix = baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + System.IO.Path.DirectorySeparatorChar;
			if(!full.StartsWith(prefix, StringComparison.Ordinal)){
				return null;
			}
			return full;
		}catch(Exception){
			return null;
		}
	}
	
	
	/// <summary>
	/// On a read failure the error is printed and null is returned, so the caller keeps its
	/// previous or default texture.
	/// </summary>
	Texture2D LoadLocalRGBA32Image(string file, int width ,int height)
    {   
    		try{
	            byte[] readBinary = File.ReadAllBytes(file);
	            Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
	            tex.LoadImage(readBinary);
	            return tex;
        	}catch(Exception e){
        		print(e.ToString());
        		return null;
        	}
    }
    
    
//  --------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// webimage save to local 
	/// </summary>
	/// <param name='Url'>
	/// image url
	/// </param>
	/// <param name='Path'>
	/// local image path
	/// </param>
	bool DownLoadWebImage(string Url,string Path)
	    {
	        // Streams the response into the file in 1024-byte chunks until Read returns 0.
	        // FileMode.Create truncates any existing file.
	        try
	        {
	                WebRequest wReq = WebRequest.Create(Url);
	               
	                using (WebResponse wResp = wReq.GetResponse())
	                {
	                	
	                    using (Stream responseStream = wResp.GetResponseStream())
	                    {
	                        using (FileStream fs = File.Open(Path, FileMode.Create))
	                        {
	                            byte[] buffer = new byte[1024];
	                            // Starting at 1 only enters the loop; the final pass writes zero
	                            // bytes.
	                            int length = 1;
	                            while (length > 0)
	                            {
	                                length = responseStream.Read(buffer, 0, 1024);
	                                fs.Write(buffer, 0, length);
	                            }
	                        }
	                    }
	                    
	                    
	                } 
	                
	                return true;
	                
	        }
	        catch (Exception e)
	        {
	        	print("!!!!!!!!!!!Exception DownLoadWebImage: " + e.ToString());
	        	// The partial file is deleted so the File.Exists check in GetRecommand does not
	        	// treat it as cached next time.
	        	if(File.Exists(Path)){
	        		File.Delete(Path);
	        	}
	            return false;
	        }
	    }
}
