using UnityEngine;

namespace game
{
//скрипт для чит клавиш: 1..n - добавить 50 единиц ресурса; enter или numpad enter - сразу завершить уровень
public class CLevelCheats : MonoBehaviour {

	public Sprite[] cheatsResources;

	void Start()
	{
        // Stays active when CLevelsConfig.Instance is absent, even with cheats off.
        if (!GameController.isGamePlayCheats && CLevelsConfig.Instance)
        {
            Destroy(this);
        }
	}

	void Update()
	{
        for (int i = 0; i < cheatsResources.Length; ++i)
        {
            // Element 0 maps to key 1. Only the first nine elements land on digit keys.
            if (Input.GetKeyUp(KeyCode.Alpha1 + i))
            {
                CLevelController.Instance.AddResource(new ResourceList( cheatsResources[i], 50));//прибавить 50 ресурса
            }
        }
        if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Return))
        {
            CLevelController.Instance.setLevelComplete();
        }

    }

}
}
