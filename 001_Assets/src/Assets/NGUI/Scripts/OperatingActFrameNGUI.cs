/*
 * Holds listeners, grids, labels and root objects for one frame, with no methods.
 */
using UnityEngine;

class OperatingActFrameNGUI : MonoBehaviour
{
    public UILabel                  Title;
	public UIEventListener			ActItemListener;
	public UIGrid 					ActItemGridGrid;
	public GameObject 				SelectObj;
	public GameObject				NotHasAwardObj;
	public GameObject				HasAwardObj;
	
	public GameObject				OperaingAwardItemObj;
	public UIGrid					OperaingAwardItemGridGrid;
	public UILabel 					DescLabel;
	public UILabel 					DescLabel2;
    public GameObject               ParticleObj;

	/// <summary>
	/// The four UIDraggablePanel references are separate fields rather than an array, so each one
	/// is reached by name.
	/// </summary>
	public UIDraggablePanel 		dragPanel1;
	public UIDraggablePanel 		dragPanel2;
	public UIDraggablePanel 		dragPanel3;
	public UIDraggablePanel 		dragPanel4;
}
