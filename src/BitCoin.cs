using UnityEngine;

/// <summary>
/// Forwards collisions to one handler. Each setBitCoinDelegate call replaces the previous handler.
/// </summary>
public class BitCoin : MonoBehaviour {
 
	public delegate void OnCollisionEnter_BitCoin(Collision collision);
	private OnCollisionEnter_BitCoin bitCoinDelegate;

 
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void setBitCoinDelegate(OnCollisionEnter_BitCoin pDelegate){
		bitCoinDelegate  = pDelegate;
	}

	void OnCollisionEnter(Collision collision){
		if(bitCoinDelegate!=null){
			bitCoinDelegate(collision);
		}
	}
}
