using UnityEngine;

/// <summary>
/// This class is responsible for disabling the jump ability of a character when it
/// enters the associated (2D) trigger.
/// This class should only be used in an AR context.
/// </summary>
public class ARCharacterJumpDisabler : MonoBehaviour
{
    /// <summary>
    /// Handle the trigger enter event, and disable the character jumps if needed.
    /// </summary>
    /// <param name="other">Collider that entered this trigger.</param>
    public void OnTriggerEnter2D(Collider2D other)
    {
        // Any collider not belonging to a playable character is ignored.
        ARPlayableCharacter character = ARPlayableCharacter.GetCharacterFromCollider(other);

        if (character != null)
        {
            character.DisableJumps();
        }
    }
}
