/*
 * Holds a playable character together with its 2D default offset from the leader; the constructor
 * sets both fields, and both remain publicly writable.
 */
using UnityEngine;

public class ARPlayableCharacterGroupInfo
{
    public ARPlayableCharacter character = null;
    public Vector2 defaultOffsetFromLeader = Vector2.zero;

    //-----------------------------------------------------

    public ARPlayableCharacterGroupInfo(ARPlayableCharacter character, Vector2 defaultOffsetFromLeader)
    {
        this.character = character;
        this.defaultOffsetFromLeader = defaultOffsetFromLeader;
    }

}
