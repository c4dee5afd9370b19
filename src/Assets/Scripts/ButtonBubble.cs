using UnityEngine;

namespace game
{
//the bubble text that its button shows on hover
public class ButtonBubble : MonoBehaviour
{
	public string Title;

	//the pointer enters the button
	public void showBubble()
	{
		CLevelController.Instance.Bubble.ShowBubble(new BubbleInfo(Title, transform.position, null, null, string.Empty), 0);
	}

	//the pointer leaves it
	public void hideBubble()
	{
		CLevelController.Instance.Bubble.hideBubble();
	}
}
}
