/*
 * Holds Inspector-set fade colors and durations for moving between gameplay and cutscenes, plus a
 * start point for the movie fade-in.
 */
using UnityEngine;

public class CutsceneTransition : MonoBehaviour {
    [Header("MovieFadeIn")]
    public float startMovieFadeInPoint = 0f;

    [Header("GameFadeIn")]
    public Color gameFadeInColor = Color.black;
    public float gameFadeInTime = 0.5f;

    [Header("MovieFadeOut")]
    public Color movieFadeOutColor = Color.black;
    public float movieFadeOutTime = 0.5f;

    /// <summary>
    /// These two fields have no header of their own, so the Inspector shows them under
    /// MovieFadeOut.
    /// </summary>
    public Color movieFadeInColor = Color.black;
    public float movieFadeInTime = 0.5f;

    [Header("GameFadeOut")]
    public Color gameFadeOutColor = Color.black;
    public float gameFadeOutTime = 0.5f;
}
