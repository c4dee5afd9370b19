using UnityEngine;

namespace game
{
//the bubble text that its button shows on hover
public class ButtonBubble : MonoBehaviour
{
	public string Title;
}
}
