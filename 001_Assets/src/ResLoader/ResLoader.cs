/*
 * Loads and drives battle animations. ResCollection.Init maps each resource id to a ResAniConfig
 * and picks the name and type for the current skin. It then creates an inactive GameObject
 * carrying an AnimatorFx or Animator2d handle and starts its asynchronous Create, reporting the
 * slot index when loading finishes. Pause, Resume and Destroy fan out to the handles, and SetTrans
 * places one in the scene. Destroy clears m_Invalid, and the load callbacks and GameAnimation
 * setters check it first, so work arriving after Destroy is dropped.
 */
using System;
using UnityEngine;
using dalmetor;

class ResCollection {
    /// <summary>
    /// Slot i belongs to resIds[i]; a slot stays null when its resource type is neither Tk2dAni nor
    /// FxAni.
    /// </summary>
    ResLoader.GameAnimation[] m_Anis;

    /// <summary>
    /// Receives the slot index once that slot's resource has loaded, which can happen well after
    /// Init returns.
    /// </summary>
    Action<int> m_AniCallback;

    int[] m_ResIds;

    /// <summary>
    /// Left at 0 by the one-argument constructor, so the first configured entry is used.
    /// </summary>
    int m_SkinIdx;

    public ResCollection(Action<int> aniCallback, int skinIdx) {
        m_AniCallback = aniCallback;
        m_SkinIdx = skinIdx;
    }

    public ResCollection(Action<int> aniCallback) {
        m_AniCallback = aniCallback;
    }

    public ResLoader.GameAnimation[] aAnis {
        get { return m_Anis; }
    }

    public void Init(int[] resIds) {
        m_Anis = new ResLoader.GameAnimation[resIds.Length];
        m_ResIds = resIds;
        // Each id fills the slot of the same index, e.g. ids {101, 205} put 101 in m_Anis[0] and
        // 205 in m_Anis[1].
        for (int i = 0; i < resIds.Length; i++) {
            OtherUtil.CheckCollectionContain(ResAniConfig.dic, resIds[i]);
            Init(ResAniConfig.dic[resIds[i]], i);
        }
    }

    void Init(ResAniConfig resConf, int idx) {
        // Skin fallback: with two names and m_SkinIdx 1 the second name is used, with m_SkinIdx 3
        // the first; the type below applies the same rule to its own array.
        string Rname = resConf.aniResName.Length > m_SkinIdx ? resConf.aniResName[m_SkinIdx] : resConf.aniResName[0];
        SkillResType resType =
            (SkillResType) (resConf.aniResType.Length > m_SkinIdx ? resConf.aniResType[m_SkinIdx] : resConf.aniResType[0]);
        // Only these two types create and load a handle; Pause and Resume skip the null slot any
        // other type leaves, and Destroy logs a warning for it.
        switch (resType) {
            case SkillResType.Tk2dAni:
                m_Anis[idx] = ResLoader.GameAnimation.Create2d(Rname);
                LoadRes(resConf, idx);
                break;
            case SkillResType.FxAni:
                m_Anis[idx] = ResLoader.GameAnimation.CreateFx(Rname);
                LoadRes(resConf, idx);
                break;
        }
    }

    /// <summary>
    /// Single-id form; the handle ends up in slot 0.
    /// </summary>
    public void Init(int resId) {
        Init(new[] {resId});
    }

    private void LoadRes(ResAniConfig resConf, int idx) {
        ResLoader.GameAnimation aniHandle = m_Anis[idx];
        // The name is chosen by the same skin rule as in Init, so the loaded resource matches the
        // created object's name.
        string Rname = resConf.aniResName.Length > m_SkinIdx ? resConf.aniResName[m_SkinIdx] : resConf.aniResName[0];
        aniHandle.Create(Rname, 14, () => {
            // The cast to UnityEngine.Object uses Unity's equality, so a slot whose component was
            // already destroyed also counts as null; the fresh handle then destroys itself instead
            // of reporting.
            if (m_Anis == null || (m_Anis[idx] as UnityEngine.Object) == null) {
                aniHandle.Destroy();
                return;
            }
            if (m_AniCallback != null) {
                m_AniCallback(idx);
            }
            // Drops the closure's hold on the handle after a successful report.
            aniHandle = null;
        });
    }

    public void Pause() {
        if (m_Anis != null) {
            foreach (var item in m_Anis) {
                // Unity null check: skips empty slots and handles already destroyed.
                if (item as UnityEngine.Object == null) continue;
                item.Pause();
            }
        }
    }

    public void Resume() {
        if (m_Anis != null) {
            foreach (var item in m_Anis) {
                if (item as UnityEngine.Object == null) continue;
                item.Resume();
            }
        }
    }

    public void Destroy() {
        if (m_Anis != null) {
            foreach (var item in m_Anis) {
                // The bool conversion is Unity's, true only for a live object, so null and
                // destroyed slots log a warning instead of being destroyed twice.
                if (!item) {
                    Logger.LogWarning("the item is null");
                }
                else {
                    item.Destroy();
                }
            }
        }
    }

    public Vector3 GetIdx0Pos() {
        if (m_ResIds == null)
            return Vector3.zero;
        return m_Anis[0].aPostion;
    }

    /// <summary>
    /// Parents the handle, places it at worldPos, faces it by the target's side and sets its camera
    /// layer and depth; the handle should have finished loading so aObj exists.
    /// </summary>
    public void SetTrans(ResAniConfig resConf, Transform parent, Vector2 worldPos,
        UnitLeftOrRight targetLor, ResLoader.GameAnimation entity, float layerY) {
        entity.SetParent(parent);
        OtherUtil.NormalGameObj(entity.aObj);
        entity.SetAniWorldPos(worldPos);

        // Scale is reset first, so the reflect cases below leave x at exactly 1 or -1.
        entity.aLocalScale = Vector3.one;
        ResLoader.AniLOR lor = ResLoader.AniLOR.LeftReflect;
        // rotationZ180 resources turn 180° on Y to face left, the rest mirror the X scale: a Left
        // target gets RightRotation or LeftReflect, a Right target LeftRotation or RightReflect.
        if (resConf.rotationZ180) {
            lor = targetLor == UnitLeftOrRight.Left ? ResLoader.AniLOR.RightRotation : ResLoader.AniLOR.LeftRotation;
        }
        else {
            lor = targetLor == UnitLeftOrRight.Left ? ResLoader.AniLOR.LeftReflect : ResLoader.AniLOR.RightReflect;
        }
        entity.SetAniLOR(lor);

        int layer = resConf.cameraLayer;
        // NGUITools.SetLayer applies the layer to the object and all its children.
        NGUITools.SetLayer(entity.aObj, layer);
        // The position is re-read so only z changes; the earlier Vector2 call had left z at 0.
        Vector3 pos = entity.aPostion;
        pos.z = LayerMgr.GetLayer(layer, layerY);
        entity.SetAniWorldPos(pos);
    }
}
namespace ResLoader {
    /// <summary>
    /// Base handle whose Play, Pause, Resume and Create do nothing; AnimatorFx and Animator2d
    /// supply the behaviour.
    /// </summary>
    public class GameAnimation : Entity, IGameAnimation {
        public GameAnimation() {

        }

        public virtual void Play(string name) {
        }

        public virtual void Play(string name, dalmetorAnimator.WrapMode mode) {
        }

        public virtual void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted) {
        }

        public virtual void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted,
            Action<string, string> aniEventTriggered) {
        }

        public virtual void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted,
            Action<string, string> aniEventTriggered, bool forceSwitch) {
        }

        public virtual void Pause() {
        }

        public virtual void Resume() {
        }

        public virtual void Create(string name, int layer, Action callback) {
        }



        /// <summary>
        /// Rotation cases overwrite the whole euler angle and keep the scale; reflect cases only
        /// change the sign of x scale and keep the angle, e.g. x scale 1.5 becomes -1.5 for
        /// LeftReflect and 1.5 again for RightReflect.
        /// </summary>
        public void SetAniLOR(AniLOR ori) {
            switch (ori) {
                case AniLOR.RightRotation:
                    aEluerAngle = new Vector3(0, 0, 0);
                    break;
                case AniLOR.RightReflect:
                    aLocalScaleX = Mathf.Abs(aLocalScaleX);
                    break;
                case AniLOR.LeftRotation:
                    aEluerAngle = new Vector3(0, 180, 0);
                    break;
                case AniLOR.LeftReflect:
                    aLocalScaleX = -Mathf.Abs(aLocalScaleX);
                    break;
            }
        }


        public void SetAniLocalPos(Vector3 localPos) {
            // Ignored once Destroy has cleared m_Invalid.
            if (!m_Invalid) {
                return;
            }
            aLocalPostion = localPos;
        }

        public void SetAniWorldPos(Vector3 worldPos) {
            if (!m_Invalid) {
                return;
            }
            aPostion = worldPos;
        }

        public void SetParent(Transform parent) {
            if (!m_Invalid) {
                return;
            }
            if (aTrans != null) {
                aTrans.parent = parent;
            }
        }

        /// <summary>
        /// Only clears the flag; subclasses destroy their objects first and then call this.
        /// </summary>
        public virtual void Destroy() {
            m_Invalid = false;
        }

        /// <summary>
        /// Nothing is loaded here; the caller must still call Create on the returned handle.
        /// </summary>
        public static AnimatorFx CreateFx(string name) {
            GameObject go = CreateObj(name);
            return go.AddComponent<AnimatorFx>();
        }

        public static Animator2d Create2d(string name) {
            GameObject go = CreateObj(name);
            return go.AddComponent<Animator2d>();
        }

        private static GameObject CreateObj(string name) {
            GameObject go = new GameObject(name);
            // Created inactive; Play activates it later.
            go.SetActive(false);
            // Parented under the battle app object when one exists, otherwise left at the scene
            // root.
            if (BattleApp.aBattleApp != null) {
                go.transform.parent = BattleApp.aBattleApp.transform;
            }
            return go;
        }

    }

    public class AnimatorFx : GameAnimation {
        public AnimatorFx() {

        }

        /// <summary>
        /// Shorter overloads fill in Loop, no callbacks and forceSwitch false.
        /// </summary>
        public override void Play(string name) {
            Play(name, dalmetorAnimator.WrapMode.Loop);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode) {
            Play(name, mode, null);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted) {
            Play(name, mode, aniCompleted, null);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted,
            Action<string, string> aniEventTriggered) {
            Play(name, mode, aniCompleted, aniEventTriggered, false);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted,
            Action<string, string> aniEventTriggered, bool forceSwitch) {
            // Includes inactive children; only the first FxAni found gets the event callback.
            FxAni[] fxAnis = aObj.GetComponentsInChildren<FxAni>(true);
            if (fxAnis.Length == 0) {
                Debug.LogError("fxani script length is zero name:" + aObj.name);
                return;
            }
            FxAni fxAni = fxAnis[0];
            if (fxAni == null) {
                Debug.LogError("the fx effect fxAni Script is null name:" + aObj.name);
                return;
            }
            // An "end" message goes to aniCompleted as "end"; any other message goes to
            // aniEventTriggered as ("fx:" + object name, message).
            fxAni.EventCallback = delegate(string msg) {
                if (msg == "end") {
                    if (aniCompleted != null)
                    {
                        aniCompleted("end");
                    }  
                }
                else {
                    if (aniEventTriggered != null)
                    {
                        aniEventTriggered("fx:" + aObj.name, msg);
                    }  
                }
            };

            NGUITools.SetActive(aObj, true);
            aIsActive = true;
        }

        /// <summary>
        /// Freezes three kinds of children: legacy Animation clip state speed 0, FxAni.Pause, and
        /// ParticleSystem.Pause including sub-systems; particles carrying Ignore are left running.
        /// Resume mirrors each step.
        /// </summary>
        public override void Pause() {
            if (!m_Invalid) {
                return;
            }
            Animation[] anis = aTrans.GetComponentsInChildren<Animation>(true);
            if (anis != null) {
                foreach (var one in anis) {
                    if (one == null) continue;
                    if (one.clip == null) continue;
                    // The Animation indexer returns null when no state exists for that clip name.
                    if (one[one.clip.name] == null) continue;
                    one[one.clip.name].speed = 0;
                }
            }
            FxAni[] anis2 = aTrans.GetComponentsInChildren<FxAni>(true);
            if (anis2 != null) {
                foreach (var one in anis2) {
                    one.Pause();
                }
            }
            ParticleSystem[] particles = aTrans.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem one in particles) {
                if (one.GetComponent<Ignore>())
                    continue;
                one.Pause(true);
            }
        }

        public override void Resume() {
            if (!m_Invalid) {
                return;
            }
            Animation[] anis = aTrans.GetComponentsInChildren<Animation>(true);
            if (anis != null) {
                foreach (var one in anis) {
                    if (one == null) continue;
                    if (one.clip == null) continue;
                    if (one[one.clip.name] == null) continue;
                    // Speed is set back to 1, not to a stored value.
                    one[one.clip.name].speed = 1;
                }
            }
            FxAni[] anis2 = aTrans.GetComponentsInChildren<FxAni>(true);
            if (anis2 != null) {
                foreach (var one in anis2) {
                    one.Resume();
                }
            }
            ParticleSystem[] particles = aTrans.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem one in particles) {
                if (one.GetComponent<Ignore>())
                    continue;
                one.Play(true);
            }
        }

        public override void Create(string name, int layer, Action callback) {
            // ResManager hands back the cached FX prefab at once if present, otherwise after
            // loading it.
            ResManager.ReqFXGameObjectAnimation(name, delegate(GameObject obj) {
                if (!m_Invalid) {
                    return;
                }
                // Without a callback the prefab is never instantiated.
                if (callback != null) {
                    FxAni[] fxAnis = obj.GetComponentsInChildren<FxAni>(true);
                    if (fxAnis.Length == 0){
                        // Added to the shared prefab so Play always finds an FxAni in the clone.
                        obj.AddComponent<FxAni>();
                    }
                    
                    // Deactivating the prefab makes the clone start inactive, so nothing shows
                    // until Play.
                    obj.SetActive(false);
                    GameObject prefabObj = Instantiate(obj) as GameObject;
                    prefabObj.transform.parent = aTrans;
                    prefabObj.transform.localScale = Vector3.one;
                    prefabObj.transform.localRotation = Quaternion.identity;

                    callback();
                    // Clearing the captured callback makes any later run of this delegate skip
                    // instantiation.
                    callback = null;
                }
            });
        }

        public override void Destroy() {
            if (aObj != null) {
                // Destroying the handle's own object also removes the cloned prefab parented under
                // it.
                Destroy(aObj);
            }
            base.Destroy();
        }

        
    }

    public class Animator2d : GameAnimation {
        /// <summary>
        /// Null until Create runs; Play, Pause and Resume use it without a null check.
        /// </summary>
        private dalmetorAnimator m_dalmetorAnimator; //解析出来的2dair 动画

        public Animator2d() {

        }

        public override void Play(string name) {
            Play(name, dalmetorAnimator.WrapMode.Loop);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode) {
            Play(name, mode, null);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted) {
            Play(name, mode, aniCompleted, null);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted,
            Action<string, string> aniEventTriggered) {
            Play(name, mode, aniCompleted, aniEventTriggered, false);
        }

        public override void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted,
            Action<string, string> aniEventTriggered, bool forceSwitch) {
            aIsActive = true;
            m_dalmetorAnimator.Play(name, mode, aniCompleted, aniEventTriggered);
        }

        public override void Pause() {
            if (!m_Invalid) {
                return;
            }
            m_dalmetorAnimator.Pause();
        }

        public override void Resume() {
            if (!m_Invalid) {
                return;
            }
            m_dalmetorAnimator.Resume();
        }

        public override void Create(string name, int layer, Action callback) {
            // The animator is created before loading and parented under this handle, so it follows
            // the handle's transform.
            m_dalmetorAnimator = dalmetorFactory.Get().CreateAnimator<dalmetorAnimator>(name + ":" + name, 14, LibraryType.TK2D);
            m_dalmetorAnimator.aParent = aTrans;
            m_dalmetorAnimator.Load(name, delegate {
                if (!m_Invalid) {
                    return;
                }
                if (callback != null) {
                    if (BattleApp.aBattleApp != null) {
                        // Once loaded, the handle moves under the battle app object and is kept
                        // inactive until Play sets aIsActive.
                        aParent = BattleApp.aBattleApp.transform;
                    }
                    OtherUtil.NormalGameObj(aObj);
                    aIsActive = false;
                    callback();
                    callback = null;

                }
            });
        }

        public override void Destroy() {
            // The object is destroyed only when Create has run; the flag is cleared either way.
            if (m_dalmetorAnimator != null) {
                m_dalmetorAnimator.Destroy();
                Destroy(aObj);
            }
            base.Destroy();
        }
    }

    /// <summary>
    /// Its SetAniLocalPos and SetAniWorldPos are empty and hide the base methods rather than
    /// override them, so they only apply through a Sprite2d-typed reference.
    /// </summary>
    public class Sprite2d : GameAnimation{

       

        public Sprite2d() {
           
        }

        public void SetAniLocalPos(Vector3 localPos) {
            
        }



        public void SetAniWorldPos(Vector3 worldPos) {
            
        }
    }
}
