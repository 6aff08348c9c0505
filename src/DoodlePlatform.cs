/*
 * Wraps calls from C# into the current Android activity: each method looks up UnityPlayer's static
 * currentActivity and invokes a Java method on it by string name, for ads, feature views,
 * purchases, rating, notifications, quests and device queries. Each call sits in its own
 * try/catch, so any failure goes to Logger.D and the method returns a fixed fallback value instead
 * of throwing. That includes a Java method missing under the exact name given. The methods are
 * static and keep no state, so every call repeats the class and activity lookup.
 */
using System;
using UnityEngine;
using Logger = jalriNor.Devs.Logger;

/// <summary>
/// 封装一下调用android方法的代码的类;可以调用android的Handle
/// </summary>
///
public class DoodlePlatform :BaseBehaviour
{
	/// <summary>
	/// Integer position codes, declared as mutable public statics rather than constants, so any
	/// code can reassign them.
	/// </summary>
	public static int LAND_BOTTOM = 1;
	public static int LAND_BOTTOM_LEFT = 2;
	public static int LAND_TOP_RIGHT = 3;
	public static int PORT_BOTTOM = 11;
	public static int PORT_TOP = 12;

	/// <summary>
	/// Returns false both when Java reports false and when the lookup or call throws, so callers
	/// cannot tell "not ready" from "call failed".
	/// </summary>
	public static bool IsFullScreenSmallIsReady(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			// The string must match the Java method name exactly, case included; a mismatch throws
			// and ends in the catch with false.
			bool b = jo.Call<bool>("isFullScreenSmallIsReady");
			return b;
		}catch(Exception e){
			Logger.D (e);
		}
		return false;
	}

	/// <summary>
	/// Same lookup pattern as IsFullScreenSmallIsReady; a thrown exception also yields false.
	/// </summary>
	public static bool IsFullScreenSmallIsShowing(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			bool b = jo.Call<bool>("isFullScreenSmallIsShowing");
			return b;
		}catch(Exception e){
			Logger.D (e);
		}
		return false;
	}

	public static bool IsFullScreenShowing(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			bool b = jo.Call<bool>("isFullScreenShowing");
			return b;
		}catch(Exception e){
			Logger.D (e);
		}
		return false;
	}

	//android调用
	public static void ShowExitAds(){
		// The void Call returns nothing, and a failure only reaches Logger.D, so the caller never
		// learns whether the ads were shown.
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("showExitAds");
		}catch(Exception e){
			Logger.D (e);
		}
	}
	//android调用
	public static void HideExitAds(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("hideExitAds");
		}catch(Exception e){
			Logger.D (e);
		}
	}

	//android调用
	public static void ShowAds(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("showAds");
		}catch(Exception e){
			Logger.D (e);
		}
	}
	//android调用
	public static void HideAds(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("hideAds");
		}catch(Exception e){
			Logger.D (e);
		}
	}

	public static void ShowFeatureview(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("showFeatureview");
		}catch(Exception e){
			Logger.D (e);
		}
	}

	/// <summary>
	/// type is forwarded unchecked as a Java int; nothing here limits it to the LAND_ or PORT_
	/// codes above.
	/// </summary>
	public static void ShowFeatureviewRect(int type){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("showFeatureviewRect", type);
		}catch(Exception e){
			Logger.D (e);
		}
	}

	public static void HideFeatureview(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("hideFeatureview");
		}catch(Exception e){
			Logger.D (e);
		}
	}

	/// <summary>
	/// id is forwarded unchanged; the call is void, so no purchase outcome comes back through this
	/// method.
	/// </summary>
	public static void Purchase(int id){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("purchase", id);
		}catch(Exception e){
			Logger.D (e);
		}
	}

	/// <summary>
	/// Unlike the other bool queries this falls back to true, so a failed call is treated as a
	/// working network.
	/// </summary>
	public static bool IsNetworkOk(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			bool b = jo.Call<bool>("isNetworkOk");
			return b;
		}catch(Exception e){
			Logger.D (e);
		}
		return true;
	}

	/// <summary>
	/// Both GetUuid and GetModelid return the literal "Test" on failure, so every failing device
	/// reports the same id.
	/// </summary>
	public static string GetUuid(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			string str = jo.Call<string>("getUuid");
			return str;
		}catch(Exception e){
			Logger.D (e);
		}
		return "Test";
	}

	public static string GetModelid(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			string str = jo.Call<string>("getModelid");
			return str;
		}catch(Exception e){
			Logger.D (e);
		}
		return "Test";
	}

	/// <summary>
	/// Falls back to string.Empty on failure, so callers building paths from it get an empty root
	/// rather than an exception.
	/// </summary>
	public static string GetStorageRoot(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			string str = jo.Call<string>("getStorageRoot");
			return str;
		}catch(Exception e){
			Logger.D (e);
		}
		return string.Empty;
	}

	/// <summary>
	/// packageName passes through as a Java string; it is not checked for null or empty here.
	/// </summary>
	public static void Rate(string packageName){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("rate", packageName);
		}catch(Exception e){
			Logger.D (e);
		}
	}
	//android调用
	public static void MoreGames(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("moreGames");
		}catch(Exception e){
			Logger.D (e);
		}
	}
	//android调用
	public static void GetTime(){
		// getTime is invoked as a void call, so no time value comes back through this method.
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("getTime");
		}catch(Exception e){
			Logger.D (e);
		}
	}

	public static void ClearNotification(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("clearNotification");
		}catch(Exception e){
			Logger.D (e);
		}
	}
	//打开Tapjoy任务页面
	public static void ShowQuests(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("showQuests");
		}catch(Exception e){
			Logger.D (e);
		}
	}
	//更新Tapjoy任务
	public static void UpdateQuest(string eventId,int incr){
		// eventId and incr are passed in this order as a string and an int, and Java matches them
		// to its signature by position.
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("updateQuest",eventId,incr);
		}catch(Exception e){
			Logger.D (e);
		}
	}
}
