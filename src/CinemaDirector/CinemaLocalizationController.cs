namespace CinemaDirector
{
    using UnityEngine;

    /// <summary>
    /// Holds the localized text a cinema item on the same object shows.
    /// </summary>
    public class CinemaLocalizationController : MonoBehaviour
    {
        public string localizationStringData;
    }
}
