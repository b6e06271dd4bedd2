// Stand-in for the engine's Android bridge and the app's activity. currentActivity logs each call
// and answers as the activity would, by a message to the object Config: getVersionName with
// GetVersion(version), supportIAB with ReturnCheckIAB("false"). The store and billing answer
// unpaid: nothing is bought, and BuyCoins and ReturnBuyCount are never sent from here.

namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public void Dispose() { }

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("activity " + methodName + "(" + string.Join(", ", args) + ")");
			GameObject config = GameObject.Find("Config");
			if (config == null) return;
			if (methodName == "getVersionName")
				config.SendMessage("GetVersion", Engine.ActivityVersion);
			else if (methodName == "supportIAB")
				config.SendMessage("ReturnCheckIAB", "false");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(className + "." + fieldName);
		}
	}
}
