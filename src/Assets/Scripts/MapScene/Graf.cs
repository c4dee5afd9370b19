using System.Collections.Generic;
using UnityEngine;

namespace game
{

//the points of a path on the map
public class Graf : MonoBehaviour
{
	public List<Vector3> points;
}
}
