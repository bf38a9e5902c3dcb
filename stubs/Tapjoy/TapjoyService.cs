// Stand-in for the Tapjoy offer-wall service, an ad service that is not rebuilt. No offer can be
// completed here, so the balance stays 0; only a test's own call credits points.
public static class TapjoyService
{
	static int points;
	
	public static int GetTapPoints()
	{
		return points;
	}
	
	public static void CreditForTest(int amount)
	{
		points += amount;
	}
}
