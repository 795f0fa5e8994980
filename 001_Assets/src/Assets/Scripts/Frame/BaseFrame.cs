using System.Collections;

/// <summary>
/// For One UI Frame
/// See UIFrameManager
/// </summary>
internal class BaseFrame : IFrame
{
	/// <summary>
	/// Init when a UI Frame created
	/// </summary>
	/// <param name="id"></param>
	/// <param name="name"></param>
	public BaseFrame(FrameID id, string name)
	{
		_frameID = id;
		_name = name;
	}
	/// <summary>
	/// Get Frame ID
	/// </summary>
	public FrameID ID { get { return _frameID; } }
	private FrameID _frameID;
	/// <summary>
	/// Is Actived?
	/// </summary>
	private bool _actived;

	/// <summary>
	/// Get Frame Name
	/// </summary>
	public string Name { get { return _name; } }
	private string _name;

	/// <summary>
	/// Get Frame Resource Path
	/// </summary>
	private string _reqPath;
	/// <summary>
	/// Get Frame UI GameObject
	/// </summary>
	private UnityEngine.GameObject _frameObj;
	/// <summary>
	/// Bing data
	/// </summary>
	protected UIData _uiData;
	/// <summary>
	/// Is this Frame loadded?
	/// </summary>
	public bool Loaded { get { return _frameObj; } }
	/// <summary>
	/// Is this Frame actived?
	/// </summary>
	public bool Actived { get { return _actived; } }
	/// <summary>
	/// Get Frame UI GameObject
	/// </summary>
	public UnityEngine.GameObject FrameObj { get { return _frameObj; } }

	/// <summary>
	/// Reset UI data
	/// </summary>
	/// <param name="data"></param>
	public void ResetUIData(UIData data)
	{
		_uiData = data;
	}

	/// <summary>
	/// Get UI data
	/// </summary>
	/// <returns></returns>
	public UIData GetUIData()
	{
		if (_uiData != null)
		{
			return _uiData;
		}
		return null;
	}

	/// <summary>
	/// Load Frame
	/// </summary>
	public void Load()
	{
		// A non-empty _reqPath means a load request is pending, so repeated calls don't start a
		// second request.
		if (string.IsNullOrEmpty(_reqPath))
		{
			_reqPath = ResPathManager.GetResPath(ResPathManager.NGUIPath, Name + ".bundle");
			Logger.LogMsg("LoadUI: " + _reqPath);
			UnityFramework.Resource.UFResource.ReqGameObject(_reqPath, (go) =>
			{
				if (go)
				{
					// _reqPath is cleared only when the load succeeds.
					_reqPath = string.Empty;
					_frameObj = UnityFramework.Runtime.UFRuntime.Instantiate(go) as UnityEngine.GameObject;
					_frameObj.name = go.name;
					App.UI.AttachUIObj(_frameObj);
					// Init runs after the object is attached, and it applies whatever Actived
					// state was set while loading.
					Init();
					//Send Loaded Message
					tutorial.TutorialManager.Get().SendEvent(new tutorial.EventDefault((int)_frameID));
				}
			});
		}
	}

	/// <summary>
	/// Release Frame
	/// If a Frame only set to be inactived, its frame object will be kept in the memory
	/// Call this method will destory self and release frame object
	/// </summary>
	public void Release()
	{
		// A pending request is cancelled and cleared before the object is torn down.
		if (!string.IsNullOrEmpty(_reqPath))
		{
			UnityFramework.Resource.UFResource.CancelReqResource(_reqPath);
			_reqPath = string.Empty;
		}

		if (_frameObj)
		{
			//Release Texture
			DeInit();

			//Destroy Frame UI GameObject
			UnityFramework.Runtime.UFRuntime.Destroy(_frameObj);
			_frameObj = null;
		}

		// The viewports belonged to the destroyed object; clearing them makes LateUpdate skip
		// them.
		_viewports = null;
	}

	//After UI Object integration
	/// <summary>
	/// Initialize UI Object
	/// Will called after Load
	/// See Load
	/// </summary>
	public virtual void Init()
	{
		if (FrameObj)
		{
			_viewports = FrameObj.GetComponentsInChildren<UIViewport>(true);
		}

		// If Active was called before loading finished, it runs again now that FrameObj exists.
		// Otherwise the new object starts hidden.
		if (Actived)
		{
			Active();
		}
		else if (FrameObj)
		{
			FrameObj.SetActive(false);
		}
	}

	/// <summary>
	/// Release UI Object's resource
	/// Will called after Release
	/// See Release
	/// </summary>
	public virtual void DeInit()
	{

	}

	/// <summary>
	/// Called when player clicked back button
	/// </summary>
	public virtual bool OnBack()
	{
		App.UI.DeActive(ID);
		return true;
	}

	protected UIViewport[] _viewports;
	protected bool _disableViewports;

	protected bool _needFresh;
	protected virtual void RealRefresh() { }
	public virtual void Update()
	{
		if (_needFresh)
		{
			// The flag is cleared before RealRefresh, so any number of requests become one call,
			// and RealRefresh can queue another.
			_needFresh = false;
			RealRefresh();
		}
	}

	public virtual void LateUpdate()
	{
		// This is a one-shot pass: each viewport is fitted once and then disabled until
		// _disableViewports is set again.
		if (_viewports != null && _disableViewports)
		{
			for (int i = 0; i < _viewports.Length; ++i)
			{
				CalcViewport(_viewports[i]);
				_viewports[i].enabled = false;
			}
			_disableViewports = false;
		}
	}

	/// <summary>
	/// Maps the two anchor points to a normalized camera rect. Example: on a 1000x500 screen,
	/// topLeft (100,400) and bottomRight (600,100) give rect (0.1, 0.2, 0.5, 0.6) and orthoSize =
	/// fullSize * 0.6.
	/// </summary>
	private void CalcViewport(UIViewport viewport)
	{
		if (viewport.topLeft != null && viewport.bottomRight != null)
		{
			UnityEngine.Vector3 topLeft = viewport.sourceCamera.WorldToScreenPoint(viewport.topLeft.position);
			UnityEngine.Vector3 bottomRight = viewport.sourceCamera.WorldToScreenPoint(viewport.bottomRight.position);
			UnityEngine.Rect viewRect = new UnityEngine.Rect(
				topLeft.x/ UnityEngine.Screen.width,
				bottomRight.y / UnityEngine.Screen.height,
				(bottomRight.x - topLeft.x) / UnityEngine.Screen.width,
				(topLeft.y - bottomRight.y) / UnityEngine.Screen.height);
			float orthoSize = viewport.fullSize * viewRect.height;
			// The camera is written only when a value changes.
			if (viewRect != viewport.camera.rect)
				viewport.camera.rect = viewRect;
			if (viewport.camera.orthographicSize != orthoSize)
				viewport.camera.orthographicSize = orthoSize;
		}
	}

	public virtual void Refresh() { }
	/// <summary>
	/// Active a Frame
	/// If a Frame only set to be inactived, we doesn't kill its UIManager instance
	/// </summary>
	public virtual void Active()
	{
		// Set first so a frame that is still loading is shown once Init runs.
		_actived = true;
		if (FrameObj)
		{
			// The first activation turns on the object that Init hid. Later activations undo
			// DeActive, which moves the object off-screen and disables cameras instead of
			// deactivating it.
			if (!bFirstActive)
			{
				bFirstActive = true;
				NGUITools.SetActive(FrameObj, true);
			}
			else
			{
				FrameObj.transform.localPosition = UnityEngine.Vector3.zero;
				if (_viewports != null)
				{
					for (int i = 0; i < _viewports.Length; ++i)
					{
						_viewports[i].camera.enabled = true;
						_viewports[i].GetComponent<UICamera>().enabled = true;
					}
				}
			}
			Refresh();
			//Send Active Message
			tutorial.TutorialManager.Get().SendEvent(new tutorial.EventDefault((int)_frameID));
		}
		else if (string.IsNullOrEmpty(_reqPath))
		{
			// Nothing is loaded and nothing is pending, so Active is called again from Init after
			// loading.
			Load();
		}
	}

	private bool bFirstActive = false;
	public virtual void Active(UIData data)
	{
		_uiData = data;
		Active();
	}

	/// <summary>
	/// DeActive a Frame
	/// If a Frame only set to be inactived, we doesn't kill its UIManager instance
	/// </summary>
	public virtual void DeActive()
	{
		_actived = false;
		if (FrameObj)
		{
			// The object stays active; hiding is done by moving it far off-screen and disabling
			// its viewport cameras.
			FrameObj.transform.localPosition = new UnityEngine.Vector3(-100000, -100000, -100000);
			if (_viewports != null)
			{
				for (int i = 0; i < _viewports.Length; ++i)
				{
					_viewports[i].camera.enabled = false;
					_viewports[i].GetComponent<UICamera>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// 放大或缩小场景中心产生的物体，onCompleted可以为null
	/// </summary>
	/// <param name="go">目标物体</param>
	/// <param name="toOne"></param>
	/// <param name="onCompleted"></param>
	public void ScaleObj(UnityEngine.GameObject go, bool toOne, UIEventListener.VoidDelegate onCompleted)
	{
		if (go == null)
		{
			// The callback still fires with a null object, so callers that finish work in it, such
			// as DeActive, still complete.
			if (onCompleted != null)
			{
				onCompleted(go);
			}
			return;
		}

		// Scaling starts at the opposite end so the 0.2 s tween always spans the full range: 0 to
		// 1 with easeOutBack, or 1 to 0 with easeInBack.
		go.transform.localScale = toOne ? UnityEngine.Vector3.zero : UnityEngine.Vector3.one;
		Hashtable param = iTween.Hash("time", 0.2, "scale", toOne ? UnityEngine.Vector3.one : UnityEngine.Vector3.zero, "easetype", toOne ? iTween.EaseType.easeOutBack : iTween.EaseType.easeInBack);
		
		if (onCompleted != null)
		{
			// iTween sends this message name to the object when the tween ends. The helper
			// component added here invokes the callback and then removes itself.
			param.Add("oncomplete", "oncomplete");

			itweenCompleteScript itweenScript = go.AddComponent<itweenCompleteScript>();

			itweenScript.onTweenCompleted = (g) =>
				{
					onCompleted(go);
					UnityEngine.MonoBehaviour.Destroy(itweenScript);
				};
		}

		iTween.ScaleTo(go, param);
	}
}
