// Stand-in for the in-app billing wrapper (BecomeInappManager). No store is reached: every purchase
// answers "not paid" and nothing is granted. The game's code receives no purchase callback from it.
using UnityEngine;

public class BecomeInappManager : SA_Singleton<BecomeInappManager>
{
	public void InappPurchase (string productId)
	{
		Debug.Log ("[Billing] purchase requested: " + productId);
		Debug.Log ("[Billing] purchase not completed: " + productId + " (not paid)");
	}
}
