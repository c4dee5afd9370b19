using UnityEngine;

namespace game
{
//a mark over an object, shown while its current stage can be paid
public class Exclamation : MonoBehaviour
{
	//follow the object's new stage and price
	public void resetEvents()
	{
	}
}
}
