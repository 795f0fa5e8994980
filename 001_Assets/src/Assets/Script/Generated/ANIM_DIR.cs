/// <summary>
/// 引导提示的动画方向(TutorialItemConfig.tipAnimDir)
/// </summary>
 enum ANIM_DIR
{
}
