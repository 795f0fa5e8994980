using UnityEngine;

/// <summary>
/// Id combined with multiple ids.
/// </summary>
struct ChunkResId
{
    /// <summary>
    /// Pairs a resource id with a skin index; as a struct, it is copied on assignment.
    /// </summary>
    public int ResId;
    public int SkinIdx;

	public ChunkResId(int resId,int skinIdx)
	{
		ResId = resId;
		SkinIdx = skinIdx;
	}
}
