/*
 * Base for global actions that drive a UI Image; FindTarget fills targetImage, only if it is still
 * unset, from the active scene object named targetName.
 */
namespace CinemaDirector
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class TSCinemaGlobalAction : CinemaGlobalAction
    {
        public Image targetImage;
        public string targetName = "ChangePanel";

        [ContextMenu("Find Target")]
        public void FindTarget()
        {
            if (null == targetImage) {
                GameObject tempObj = GameObject.Find(targetName);
                // Leaves targetImage null when no object is found or the object has no Image.
                if (null != tempObj) {
                    targetImage = tempObj.GetComponent<Image>();
                }
            }
        }
    }
}
