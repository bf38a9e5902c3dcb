public class LevelSelection
{
	// One entry per world; the third world is announced and has no levels yet.
	public static int[] LevelCount = {6, 6, 0};
	public static string[] LevelButton = {"era1", "era2", "era3"};
	public static string[] LevelPath = {"era1_", "era2_", "era3_"};
	public static int[][] LevelNumbers = {new int[] {1, 2, 3, 4, 5, 6}, new int[] {7, 8, 9, 10, 11, 12}, new int[0]};
	// Free levels of each world in the lite edition; completing that level opens the next world.
	public static int[] LevelsUnlocked = {3, 3, 0};
	public static int[][] LevelStarsNeeded = {new int[] {0, 0, 0, 0, 6, 9}, new int[] {0, 0, 0, 0, 6, 9}, new int[0]};
	
	public static int era_unlock_price = 100;
	
	public static bool isLite = true;
	public static bool isAmazon = false;
	
	public static string market_url_lite = "market://details?id=com.examplegamestudio.trains.lite";
	public static string market_url_full = "market://details?id=com.examplegamestudio.trains";
	public static string amazon_url = "amzn://apps/android?p=com.examplegamestudio.trains";
	public static string appstore_url_full = "http://itunes.apple.com/app/examplegamestudio-trains/id000000000";
	public static string chrome_web_store_url_full = "https://chrome.google.com/webstore/detail/examplegamestudio-trains";
}
