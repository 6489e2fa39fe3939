/*
 * Spins a coin object every physics step and stores a coin id that other code sets and reads back.
 */
using UnityEngine;

public class BitcoinController : MonoBehaviour
{
	public bool NewCoin;
	private int CoinId;

	// Update is called once per frame
	void FixedUpdate () {
		// NewCoin picks the axis: new coins turn about the vertical axis, others about X, at 100
		// degrees per second.
		if (NewCoin){
			transform.Rotate (Vector3.up * 100 * Time.deltaTime);
		} else {
			transform.Rotate (Vector3.right * 100 * Time.deltaTime);
		}
	}

	public void SetCoinId(int coinId)
	{
		this.CoinId = coinId;
		print ("CoinId in BitCoin Controller : "+coinId);
	}

	public int GetCoinId()
	{
		return this.CoinId;
	}

    
}
