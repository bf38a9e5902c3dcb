using UnityEngine;

public enum TRAIN_COLOR { red, blue, green, yellow, violet }

// The state of a train that WorldUpdater.checkFinal reads; the rails that move it live in the level scenes.
public class TrainMovement : MonoBehaviour
{
	public TRAIN_COLOR color;
	public bool is_wagon;
	public bool finalizado; // reached a station
	public bool finalizado_ok; // the station of its colour
	public int descarrilado; // 1 when derailed
	public float tiempo_descarrilado; // seconds since it derailed
	
	void Update()
	{
		if(descarrilado == 1)
			tiempo_descarrilado += Time.deltaTime;
	}
}
