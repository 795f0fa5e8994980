 /// <summary>
 /// Scene IDs, with UNKNOWN at 0 and NORMAL at 1.
 /// </summary>
 enum SceneID
{
    UNKNOWN = 0,
    NORMAL = 1
}
