/*
 * Callback signature taking one REJumpInfo argument and returning nothing.
 */
using UnityEngine;

public delegate void OnJumpStartedDelegate (REJumpInfo jumpInfo);
