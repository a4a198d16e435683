/// <summary>
/// How a GameObjectFinder looks up its target: by the object's name or by its tag.
/// </summary>
public enum EnumGameObjectFindType
{
    NAME,
    TAG
}
