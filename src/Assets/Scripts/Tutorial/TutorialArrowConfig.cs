using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Container for data for displaying an arrow while in the tutorial.
/// </summary>
namespace game
{
    /// <summary>
    /// A container class for tutorial arrow data used in the tutorial. 
    /// </summary>
    [System.Serializable]
    public struct TutorialArrowConfig
    {
        public Button tipButton;
        public string tipObjectName;
        public CUniversalObject universalObject;
        public int stopCount;
        public bool isHide;
    } // TutorialArrowConfig

} // game
