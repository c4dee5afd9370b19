using UnityEngine;

namespace game
{
//the bat shooting mini game: score, shots, end of game
public class BatShootingController : MonoBehaviour
{
	public void addScore(int score, Vector3 position)
	{
	}
}
}
