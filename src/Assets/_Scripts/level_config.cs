using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
//скрипт представляющий структуру одного уровня. устанавливается глобально без изменений на всех уровнях. для настрйокии дополнительных параметров уровня следует использовать CLevelsConfig
public class CLevelConfig : MonoBehaviour {

	[Header("Day/Night")]
	//длительность светла 
	public float	day_time;
	//длительность тмы
	public float night_time;

	[Header("Upgrade")]
	//количество аплгрейдов для еды
	public int  food_upgrade_count;
	//количество аплгрейдов для дерева
	public int  wood_upgrade_count;
    //количество аплгрейдов для золота
    public int gold_upgrade_count;
    //количество аплгрейдов для маны
    public int mana_upgrade_count;
    //количество аплгрейдов для базового дома
    public int house_upgrade_count;
    //количество аплгрейдов для казарм
    public int barrack_upgrade_count;
    public int tower_upgrade_count;

    [Header("Resource")]
	//стартовые ресурсы
	public ResourceList start_resorce;

	[Header("Objectives")]
	//список целей, исползуемых на уровнях
	public List<CObective>  objectives;

	[Header("MUSIC")]
	//тип музыки уровня
	public LEVEL_MUSIC_TYPE music;

	[Header("Level Timing")]
	//время колдовства которое будет доступно на данном уровне
	float gold_time = 180;
	//метод возвращающий время колдованья в зависимости от текущего уровня
	public float Gold_time{
		get{
            if (!CLevelsConfig.Instance)
                return 550;
			return CLevelsConfig.Instance.getGoldTime (GameController.Current_level_number);
		}
	}


	[Header("Worker count")]
	public int start_worker_count = 2;

	[Header("Dialog")]
	public Sprite[] DialogSprites;
	public List<string> dialog_names;
	//левое имя диалога
	public string dialog_left_name;
	//правое имя диалога
	public string dialog_right_name;
    //ключ перевода диалога
	public string dialog_key;
	public string end_dialog_key;

	[Header ("CARTOON")]
	//название мультика который следует запустить для текущего уровня
	public string next_cartoon = string.Empty;


	//индекс левого диалога для первый запуска диалога
	public bool dialog_left_first = true;

	[Header("Other")]
	//время между созданием салюта когда открнывается сундук
	public float firework_timer = 3;

	void OnEnable()
	{
		Instance = this;
	}

	//уникальный объект класса
	public static CLevelConfig Instance{ get; private set;}
}
}
