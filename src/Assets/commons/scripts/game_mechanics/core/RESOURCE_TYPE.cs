/*
 * Shared enums and small data structs for the game code under the game namespace. ROAD_CELL_TYPE
 * and BUILDS_TYPE are bit flags, so one value can hold several members joined with bitwise OR. The
 * serializable structs wrap a ResourceList for stage income and needs, or pair a worker type with
 * an animation name.
 */
using UnityEngine;
namespace game
{
    [System.Serializable]
    [System.Flags]
    public enum ROAD_CELL_TYPE
    {
        /// <summary>
        /// Zero means no bits set; a cell value of ROAD | BUILDING is 1 + 4 = 5.
        /// </summary>
        EMPTY = 0,
        ROAD = 1 << 0,
        WALL = 1 << 1,
        BUILDING = 1 << 2
    }

    public enum DIFFICULTY_NAMES
    {
        /// <summary>
        /// NORMAL is first, so it has value 0 and is what an unassigned field of this type holds.
        /// </summary>
        NORMAL,
        EASY,
        HARD
    }

    internal enum BAT_MOVE_TYPE
    {
        MOVE_DOWN,
        MOVE_UP,
    }

    public enum CURSOR_TYPE
    {
        /// <summary>
        /// Later members count up from this explicit 0, so HEAL_CURSOR is 6.
        /// </summary>
        SYSTEM_CURSOR = 0,
        GAME_CURSOR,
        HIT_CURSOR,
        FINGER_CURSOR,
        BUILD_CURSOR,
        ATTACK_CURSOR,
        HEAL_CURSOR
    }

    public enum LEVEL_MUSIC_TYPE
    {
        /// <summary>
        /// RANDOM takes 0, so each MUSICn has value n + 1, for example MUSIC0 = 1.
        /// </summary>
        RANDOM,
        MUSIC0,
        MUSIC1,
        MUSIC2,
        MUSIC3,
        MUSIC4,
        MUSIC5,
        MUSIC6,
        MUSIC7,
        MUSIC8,
        MUSIC9,
        MUSIC10,
        MUSIC11,
        MUSIC12,
        MUSIC13,
        MUSIC14
    }

    [System.Serializable]
    [System.Flags]
    public enum BUILDS_TYPE
    {
        /// <summary>
        /// Build kinds combine as bits, for example STANDART | CHEATS = 2 + 8 = 10.
        /// </summary>
        NONE = 0,
        APPSTORE = 1 << 0,
        STANDART = 1 << 1,
        COLLECTION = 1 << 2,
        CHEATS = 1 << 3,
        DEMO = 1 << 4,
        MAP_CHEATS = 1 << 5
    }

    public enum READ_PROFILE_RESULT
    {
        READ_SUCCESS,
        FILE_NOT_FOUND,
        HASH_NOT_FOUND,
        HASH_DOES_NOT_MATCH
    }

    /// <summary>
    /// Serializable lets Unity save and edit these struct fields in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct StageIncom
    {
        public ResourceList Resources;
    }

    [System.Serializable]
    public struct StageNeed
    {
        public ResourceList Resources;
    }

    [System.Serializable]
    public struct StageNeedWorker
    {
        public E_PEOPLE_TYPE workerType;
        public string Animation;
    }

	public enum E_PEOPLE_TYPE
	{
		E_WORKER,
		E_HERO,
		E_TIME,
		E_MERCENARY,
		E_WIFE,
		E_DOG,
		E_UNICORN,
        E_KNIGHT
	}

	public enum E_ENEMY_TYPES
	{
		ENEMY_SKELETON,
        ENEMY_GOBLIN,
        ENEMY_SUCCUB,
        ENEMY_BOSS,
        ENEMY_WITCH,
        ENEMY_BOAR
	}

    public enum E_UPGRADE_TYPE
    {
        E_FOOD_UPGRADE,
        E_MATER_UPGRADE,
        E_PUMP_UPGRADE,
        E_GOLD_UPGRADE,
        E_COLA_UPGRADE,
        E_TOOLS_UPGRADE,
        E_STORAGE_UPGRADE,
        E_WORKER_UPGRADE
    }

    public enum IMMUNE_TYPE
    {
        ABSOLUTE,
        ONLY_ALTAR_SPELL,
        NONE,
        EXCLUSIVE
    }

    [System.Serializable]
    public struct Interaction
    {
        public UnityEventFloat StartInteraction;
        public UnityEngine.Events.UnityEvent EndInteraction;
    }

}
