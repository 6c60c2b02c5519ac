/*
 * Marked obsolete; an empty subclass that adds nothing to its base.
 */
using UnityEngine;

[System.Obsolete]
public class ARWaterfall : REAdditionalGroundBlockPart
{

}
