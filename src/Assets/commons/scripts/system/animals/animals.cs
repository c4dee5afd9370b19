/*
 * Declares the three movement modes an animal's motion can be given.
 */
using UnityEngine;

public enum ANIMAL_MOVE_TYPE
{
    LOOP,
    SINGLE,
    PING_PONG
}
