/*
 * Merges sprites that share a figure id into one combined mesh per id. _Batch registers the sprite
 * and, on first use of an id, creates a batch object carrying that sprite's material. It then
 * hides the sprite's own renderer and rebuilds the merged mesh from every registered sprite.
 * Vertices are baked from each sprite's transform at call time, so later sprite movement shows
 * only after the next _Batch for that id.
 */
using System.Collections.Generic;
using UnityEngine;

public class tk2dDynamicBatchTool : MonoBehaviour
{
	private static tk2dDynamicBatchTool s_instance = null;

	private Dictionary<int, GameObject> m_batchObjDic = new Dictionary<int, GameObject>();

	private Dictionary<int, List<tk2dSprite>> m_spriteDic = new Dictionary<int, List<tk2dSprite>>();

	private void Awake()
	{
		s_instance = this;
	}

	private void Start()
	{
	}

	private void LateUpdate()
	{
	}

	public void _Batch(int figureID, tk2dSprite sprite)
	{
		if (!m_spriteDic.ContainsKey(figureID))
		{
			m_spriteDic.Add(figureID, new List<tk2dSprite>());
		}
		m_spriteDic[figureID].Add(sprite);
		if (!m_batchObjDic.ContainsKey(figureID))
		{
			GameObject batchObj = new GameObject("Batch Sprite");
			InitBatchGameObject(batchObj, sprite.GetComponent<MeshRenderer>().sharedMaterial);
			m_batchObjDic.Add(figureID, batchObj);
		}
		sprite.GetComponent<MeshRenderer>().enabled = false;
		UpdateBatchObject(m_batchObjDic[figureID], m_spriteDic[figureID]);
	}

	private void UpdateBatchObject(GameObject gObj, List<tk2dSprite> sprites)
	{
		CombineInstance[] array = new CombineInstance[sprites.Count];
		for (int i = 0; i < sprites.Count; i++)
		{
			CombineInstance combineInstance = new CombineInstance();
			combineInstance.mesh = sprites[i].GetComponent<MeshFilter>().sharedMesh;
			// localToWorldMatrix bakes world-space vertices. The new batch object sits at the
			// world origin with identity transform, so the vertices line up in place.
			combineInstance.transform = sprites[i].transform.localToWorldMatrix;
			array[i] = combineInstance;
		}
		Mesh sharedMesh = gObj.GetComponent<MeshFilter>().sharedMesh;
		sharedMesh.Clear();
		sharedMesh.CombineMeshes(array);
		gObj.GetComponent<MeshFilter>().sharedMesh = sharedMesh;
		// Falls back to the first sprite's material if the batch renderer has none.
		if (!gObj.GetComponent<MeshRenderer>().sharedMaterial)
		{
			gObj.GetComponent<MeshRenderer>().sharedMaterial = sprites[0].GetComponent<MeshRenderer>().sharedMaterial;
		}
	}

	private void InitBatchGameObject(GameObject obj, Material mat)
	{
		obj.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		obj.AddComponent<MeshRenderer>().sharedMaterial = mat;
	}

	public static void Batch(int figureID, tk2dSprite sprite)
	{
	}
}
