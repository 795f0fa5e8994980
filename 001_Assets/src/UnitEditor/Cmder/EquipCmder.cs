/// <summary>
/// Forwards an equipment enhance success, by equip ID, to the active enhance frame.
/// </summary>
public class EquipCmder {

    public EquipCmder() { }

	internal void EquipEnhanceSucc(int equipID)
	{
		var frame = App.UI.GetActivedFrame(FrameID.EQUIP_ENHANCE_FRAME) as EquipEnhanceframe;
		if (null != frame)
		{
			frame.OnEnhanceSucc(equipID);
		}
	}
}
