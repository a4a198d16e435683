/*
 * On Awake, or from the context menu, finds a scene object by name or tag and assigns its Camera
 * to the sibling CinemaShot's shotCamera.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent (typeof(CinemaShot))]
public class ShotFinder : GameObjectFinder {
    void Awake()
    {
        SetCinemaShot();
    }

    [ContextMenu ("Find Camera")]
    public void SetCinemaShot()
    {
        CinemaShot shot = GetComponent<CinemaShot>();
        shot.shotCamera = FindGameObject().GetComponent<Camera>();
    }
}
