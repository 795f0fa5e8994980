/// <summary>
/// Delegate signatures for tk2d sprite animation completion and per-frame event callbacks.
/// </summary>
internal class DelegateDef
{
    public delegate void AnimationCompleted(tk2dSpriteAnimator animator,tk2dSpriteAnimationClip clip);
    public delegate void AnimationEventTriggered(tk2dSpriteAnimator animator,tk2dSpriteAnimationClip clip,int frame);
}
