/*
 * Holds static hooks for analytics and banner ads plus the store link; Start picks MARKET_URL from
 * LevelSelection, checking the lite flag first, then isAmazon, and otherwise using the full
 * version.
 */
using UnityEngine;

public class  mobileIntegration: MonoBehaviour {

	public static bool initialized = false;
	public const string PREFS_NAME = "TrainCrisisPrefs";
	public const string ANALYTICS_KEY = "ANALYTICS_KEY_PLACEHOLDER";
	public const string BANNERS_KEY = "BANNERS_KEY_PLACEHOLDER";
	
	public static string MARKET_URL = "market://details?id=com.melrotia.traincrisis";

	void Start () 
	{
		if(LevelSelection.isLite)
			MARKET_URL = LevelSelection.market_url_lite;
		else if(LevelSelection.isAmazon)
			MARKET_URL = LevelSelection.amazon_url;
		else
			MARKET_URL = LevelSelection.market_url_full;
	}
	
	/// <summary>
	/// The initialized flag makes initGame run at most once while the static state lives, however
	/// often this is called.
	/// </summary>
	public static void inicializar()
	{
		if(!initialized)
		{
			
			initGame ();
			initialized= true;
		}
	}

	public static void initGame()
	{
	}

	public static void trackPageView(string page)
	{
		// Use flurry or other code here
	}

	public static void trackStop()
	{
		// Use flurry or other code here
	}


	void Update ()
	{
	}
	
	public static void showAd()
	{
	}
	
	public static void hideAd()
	{
	}
}
