using UnityEngine;

/// <summary>
/// Splash logo and credits canvas. Init (REPanel) shows it at start, with its display animation
/// when it has an animator, until RESplashScreenManager fades it out.
/// </summary>
public class SplashScreenCanvas : REPanel
{
}
