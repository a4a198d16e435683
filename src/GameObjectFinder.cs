/*
 * Base for the finder components: FindGameObject looks up a scene object by name or by tag
 * according to findType, and returns null for any other findType value.
 */
using UnityEngine;

public class GameObjectFinder : MonoBehaviour
{
    public EnumGameObjectFindType findType;
    public string targetTag;
    public string targetName;

    protected GameObject FindGameObject()
    {
        switch (findType)
        {
            case EnumGameObjectFindType.NAME:
                return GameObject.Find(targetName);
            case EnumGameObjectFindType.TAG:
                return GameObject.FindGameObjectWithTag(targetTag);
        }
        return null;
    }
}
