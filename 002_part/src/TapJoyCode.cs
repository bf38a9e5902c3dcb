using UnityEngine;

// The coin balance of the Tapjoy offer wall, for the lite edition's world unlock.
public class TapJoyCode : MonoBehaviour
{
	public int tapPoints = 0;
	
	public void Polling()
	{
		tapPoints = TapjoyService.GetTapPoints();
	}
}
