// Stand-in for SmoothMoves' BoneAnimation: a bone-animated figure played through Unity's Animation
// on the same object (Play, CrossFade, IsPlaying, Stop, this[clip] as an AnimationState), with user
// triggers sent to the delegates registered with RegisterUserTriggerDelegate, and the mesh colour and
// materials the game reads. Art is not shipped, so a clip asked for by name is a blank one
// (tk2dRuntime.BlankClips): 6 frames at 12 fps, looping for poses such as idle/move, with one user
// trigger ("attack", "dead") halfway through an action.
// Written for this project from the game's calls; not SmoothMoves' code.
using System;
using UnityEngine;

namespace SmoothMoves
{
    public class UserTriggerEvent
    {
        public string animationName;
        public string boneName;
        public string tag;
        public int frame;
        public float normalizedTime;
    }

    public class BoneAnimation : MonoBehaviour
    {
        public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

        // The animation event a blank clip carries for its user trigger.
        const string TriggerFunction = nameof(SmoothMovesUserTrigger);

        public Renderer mRenderer;
        public Material[] mMaterials = new Material[0];
        public Material[] mMaterialSource = new Material[0];
        public TextureAtlas[] textureAtlases = new TextureAtlas[0];
        public Color mMeshColor = Color.white;

        [NonSerialized] UserTriggerDelegate m_UserTrigger;

        void Awake()
        {
            if (GetComponent<MeshFilter>() == null) gameObject.AddComponent<MeshFilter>();
            if (mRenderer == null) mRenderer = GetComponent<MeshRenderer>() ?? gameObject.AddComponent<MeshRenderer>();
            if (GetComponent<Animation>() == null) gameObject.AddComponent<Animation>();
        }

        Animation Anim
        {
            get
            {
                Animation a = GetComponent<Animation>();
                return a != null ? a : gameObject.AddComponent<Animation>();
            }
        }

        public bool playAutomatically
        {
            get { return Anim.playAutomatically; }
            set { Anim.playAutomatically = value; }
        }

        public AnimationState this[string animationName]
        {
            get
            {
                if (string.IsNullOrEmpty(animationName)) return null;
                Animation anim = Anim;
                AnimationState state = anim[animationName];
                if (state == null)
                {
                    anim.AddClip(BlankClip(animationName), animationName);
                    state = anim[animationName];
                }
                return state;
            }
        }

        public bool isPlaying { get { return Anim.isPlaying; } }

        public bool IsPlaying(string animationName) { return Anim.IsPlaying(animationName); }

        public bool Play(string animationName) { return this[animationName] != null && Anim.Play(animationName); }

        public bool Play(string animationName, PlayMode mode) { return this[animationName] != null && Anim.Play(animationName, mode); }

        public void CrossFade(string animationName) { if (this[animationName] != null) Anim.CrossFade(animationName); }

        public void CrossFade(string animationName, float fadeLength) { if (this[animationName] != null) Anim.CrossFade(animationName, fadeLength); }

        public void Stop() { Anim.Stop(); }

        public void Stop(string animationName) { Anim.Stop(animationName); }

        public void RegisterUserTriggerDelegate(UserTriggerDelegate handler) { m_UserTrigger += handler; }

        public void UnregisterUserTriggerDelegate(UserTriggerDelegate handler) { m_UserTrigger -= handler; }

        public void SetMeshColor(Color color)
        {
            mMeshColor = color;
            if (mRenderer != null && mRenderer.sharedMaterial != null) mRenderer.sharedMaterial.color = color;
        }

        static AnimationClip BlankClip(string animationName)
        {
            var clip = new AnimationClip
            {
                name = animationName,
                frameRate = tk2dRuntime.BlankClips.Fps,
                length = tk2dRuntime.BlankClips.FrameCount / tk2dRuntime.BlankClips.Fps,
                wrapMode = tk2dRuntime.BlankClips.IsLoop(animationName) ? WrapMode.Loop : WrapMode.Once,
            };
            string tag = tk2dRuntime.BlankClips.EventFor(animationName);
            if (tag != null)
            {
                clip.AddEvent(new AnimationEvent
                {
                    functionName = TriggerFunction,
                    time = tk2dRuntime.BlankClips.EventFrame / tk2dRuntime.BlankClips.Fps,
                    stringParameter = tag,
                    intParameter = tk2dRuntime.BlankClips.EventFrame,
                    messageOptions = SendMessageOptions.DontRequireReceiver,
                });
            }
            return clip;
        }

        // Called by the Animation on this object when a clip reaches a user trigger.
        void SmoothMovesUserTrigger(AnimationEvent e)
        {
            if (m_UserTrigger == null) return;
            AnimationState state = e.animationState;
            m_UserTrigger(new UserTriggerEvent
            {
                animationName = state != null ? state.name : "",
                boneName = "root",
                tag = e.stringParameter,
                frame = e.intParameter,
                normalizedTime = state != null && state.length > 0f ? e.time / state.length : 0f,
            });
        }
    }
}
