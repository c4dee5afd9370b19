/*
 * Declares enums for jousting hit-menu states, per-side fight results, and which mouse buttons are
 * clicked.
 */
using UnityEngine;

namespace tournament
{
    public enum HitMenuState { TARGETING, MISS, HIT_SHILD, HIT_BODY, HIT_HEAD, HIT_HEAD_THROUGH_SHILD };

    public enum FightResult{NONE,RIGHT_FALL, RIGHT_SHILD, RIGHT_SPEAR, LEFT_FALL, LEFT_SHILD, LEFT_SPEAR};

    public enum MouseClick { left, right, both ,none};
}
