/*
 * Keeps a name-to-Shader cache, seeded from the inspector array in Awake and filled on demand by
 * GetShader through Shader.Find. LoadShareShader starts one download coroutine per shader bundle.
 * Each successful download raises a shared counter, and onFinish fires when that counter reaches
 * the number of bundles requested.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GraphicsResMgr : MonoBehaviour
{
    public delegate void OnFinishLoaded();

    public Shader[] shaders;
    public OnFinishLoaded onFinish;
    public Texture2D LogoPridetra;

    /// <summary>
    /// Entries come only from the inspector array and from successful Shader.Find lookups, not from
    /// the downloaded bundles.
    /// </summary>
    private Dictionary<string, Shader> m_shaderDic = new Dictionary<string, Shader>();
    /// <summary>
    /// Never reset, so a second LoadShareShader call counts from 16 upward, never equals 15 again,
    /// and onFinish does not fire a second time.
    /// </summary>
    private int m_shaderCount = 0;

    void Awake()
    {
        foreach (Shader s in shaders)
        {
            // Null slots are skipped, and when two shaders share a name the first one in the array
            // is kept.
            if (s != null && !m_shaderDic.ContainsKey(s.name))
            {
                m_shaderDic.Add(s.name, s);
            }
        }
    }

    public void LoadShareShader()
    {
        Logger.LogMsg("start load shader!");
        // All fifteen downloads run at once and may finish in any order; the literal 15 in
        // CoroutineShader must equal the number of calls here.
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "Diffuse.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "fx_alphablendtint.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "fx_mask_additivetint.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "mobile_particles_additive.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "mobile_particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_additive.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_alphablendpmt.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "sm_particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "tk_blend_vertexcolor.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "unlit_premultiplied_colored.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "unlit_transparent_colored_two_texture.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_colormask.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_grayedmask.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_yellowmask.bundle")));
    }

    IEnumerator CoroutineShader(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed or empty bundle is not counted, so if any download fails the count stays below
        // 15 and onFinish is never called.
        if (www.isDone && www.assetBundle != null && www.assetBundle.mainAsset != null)
        {
            Logger.LogMsg(www.assetBundle.mainAsset.name);
            m_shaderCount += 1;
            if (m_shaderCount == 15)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            }
        }
    }

    public Shader GetShader(string name)
    {
        if (m_shaderDic.ContainsKey(name))
        {
            return m_shaderDic[name];
        }
        // On a cache miss only non-null results are stored, so a name Shader.Find cannot resolve
        // returns null and is searched again on every call.
        Shader s = Shader.Find(name);
        if (s != null)
        {
            m_shaderDic.Add(name, s);
        }
        return s;
    }
}
