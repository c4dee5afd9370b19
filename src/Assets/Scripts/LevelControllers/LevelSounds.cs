/*
 * Holds two shared clips for the level, reached through Instance, which the most recent Awake
 * sets.
 */
using UnityEngine;

namespace game
{
    // the level's common sounds
    public class LevelSounds : MonoBehaviour
    {
        public AudioClip add_resource;
        public AudioClip show_panel;

        public static LevelSounds Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }
    }
}
