using UnityEngine;

namespace game
{
//a mark over an object, shown while its current stage can be paid
public class Exclamation : MonoBehaviour
{
	public GameObject mark;

	private Stage stage;

	void Start()
	{
		CLevelController.Instance.OnResourceCountChange.AddListener(updateMark);
		resetEvents();
	}

	//follow the object's new stage and price
	public void resetEvents()
	{
		stage = GetComponent<CUniversalObject>().config.getCurrentStage();
		updateMark();
	}

	private void updateMark()
	{
		mark.SetActive(stage != null && !stage.not_press && CLevelController.Instance.EnoughResources(stage.Need.Resources));
	}
}
}
