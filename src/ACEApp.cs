using System;
using System.Collections.Generic;
using UnityEngine;
using ACE.Extensions.Unity;

/// <summary>
/// Fixes screen height to fit fixed width
/// </summary>
[RequireComponent(typeof(ACEApp))]
[ExecuteInEditMode]
public class ACEApp : ACEMonoSingleton<ACEApp>
{
	#region ...Variables..
		#region ...New screen...
		// Use fixed width for scaling?
		[SerializeField]
		private bool m_UseFixedWith = false;

		// The fixed width
		[SerializeField]
		private int m_FixedWidth = 320;

		// How many frames per second to run at
		[SerializeField]
		private int m_MinFramerate = 30;

		// Max frames per sec we can reach
		[SerializeField]
		private int m_MaxFramerate = 60;
		#endregion
	#endregion

	private void RecalculateScreen()
	{
		if (!m_UseFixedWith) return;

		// Fix height after width
		int curHeight = Root.manualHeight; // Temporarly store for comparison later
		// The ratio is height over width, so 320 wide on a 1080x1920 screen gives 1.777 and a
		// manual height of 568.
		float ratio = (float)(Screen.height) / (float)(Screen.width);
		
		if (Application.isPlaying)
			Debug.Log("Ratio: " + ratio, this);

		// FloorToInt rounds down, so the UI height may be up to one unit short of the exact ratio.
		Root.manualHeight = Mathf.FloorToInt(m_FixedWidth * ratio);

		// Keep the screens unit scaled
		CachedTransform.localScale = Vector3.one;

		// Manually update constraints if manual height has changed..
		if (curHeight != Root.manualHeight)
		{
			// Constraints are only redone when the height really changed, since updating all of
			// them on every resize would be wasteful.
			ACEUIConstraintHandler.UpdateAllConstraints(false);
		}
	}

	// Performance
	#region ...Performance...
		// Tracks all objects that runs high performance
		private HashSet<object> m_PerformanceTracker = new HashSet<object>();
		
		// Increase frame rate
		public static void IncreaseFramerate(object caller)
		{
			// Make sure this caller isn't already tracked
			if (!Instance.m_PerformanceTracker.Add(caller)) return;
			
			// Apply max framerate
			Application.targetFrameRate = Instance.m_MaxFramerate;
		}
		
		// Decrease fps
		public static void DecreaseFramerate(object caller)
		{
			// Make sure someone actually needs this
			if (!Instance.m_PerformanceTracker.Remove(caller)) return;
			
			// No one needs this, then set to min...
			if (Instance.m_PerformanceTracker.Count == 0)
				Application.targetFrameRate = Instance.m_MinFramerate;
		}

		private void OnEnable()
		{
			RecalculateScreen();
		}
	#endregion

	#region ...Events...
		public static event ACE.Application.OnPress onPress;

		public static event ACE.Application.OnDrag onDrag;
	#endregion

	#region ...Static objects...
		#region ...Static prefabs...
		private GameObject m_ScreenPrefab;
		private static GameObject ScreenPrefab
		{
			get
			{
				// Search for the prefab
				if (!Instance.m_ScreenPrefab)
				{
					// A missing prefab disables this component but still returns null, so callers
					// must handle null.
					Instance.m_ScreenPrefab = (GameObject)Resources.Load("_Prefabs/ACEUIScreenPrefab");
					
					// Stop looking if not found
					if (!Instance.m_ScreenPrefab)
					{
						Debug.LogError("ACEApp: Couldn't find ACEUIScreenPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...");
						Instance.enabled = false;
					}
				}
				
				// Return the prefab
				return Instance.m_ScreenPrefab;
			}
		}

		private GameObject m_NavControllerPrefab;
		private static GameObject NavControllerPrefab
		{
			get
			{
				// Search for the prefab
				if (!Instance.m_NavControllerPrefab)
				{
					Instance.m_NavControllerPrefab = (GameObject)Resources.Load("_Prefabs/ACEUINavigationControllerPrefab");
					
					// Stop looking if not found
					if (!Instance.m_NavControllerPrefab)
					{
						Debug.LogError("ACEApp: Couldn't find ACEUINavigationTransitionPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...");
						Instance.enabled = false;
					}
				}
				
				// Return the prefab
				return Instance.m_NavControllerPrefab;
			}
		}

		private GameObject m_TransitionPrefab;
		private static GameObject TransitionPrefab
		{
			get
			{
				// Search for the prefab
				if (!Instance.m_TransitionPrefab)
				{
					Instance.m_TransitionPrefab = (GameObject)Resources.Load("_Prefabs/ACEUINavigationTransitionPrefab");

					// Stop looking if not found
					if (!Instance.m_TransitionPrefab)
					{
						Debug.LogError("ACEApp: Couldn't find ACEUINavigationTransitionPrefab! Make sure it is in: Resources/_Prefabs-folder. Disabling...");
						Instance.enabled = false;
					}
				}
				
				// Return the prefab
				return Instance.m_TransitionPrefab;
			}
		}
		#endregion

		#region ...GameObject cache...
		// UICamera cache
		private UICamera m_UICamera;
		public static UICamera UICamera
		{
			get
			{
				// Search for camera
				if (!Instance.m_UICamera)
				{
					// Caches
					int layerIndex = Root.gameObject.layer;
					// If no camera renders the root's layer this is null, and the error below logs.
					Camera camera = NGUITools.FindCameraForLayer(layerIndex);
					
					// Get UICamera component
					Instance.m_UICamera = camera ? camera.GetComponent<UICamera>() : null;
					
					// Warn if we've not found it
					if (!Instance.m_UICamera)
					{
						Debug.LogError("No UICamera could be found for layer: " + layerIndex, Instance.gameObject);
					}
				}
				
				// Return it
				return Instance.m_UICamera;
			}
		}
		
		// Root pointer
		private UIRoot m_UIRoot;
		public static UIRoot Root
		{
			get
			{
				if (!Instance.m_UIRoot)
				{
					Instance.m_UIRoot = NGUITools.FindInParents<UIRoot>(Instance.CachedGameObject);
					if (!Instance.m_UIRoot)
					{
						Debug.LogError("No UIRoot could be found! ACEApp must be placed as child to the GUI root!", Instance.CachedGameObject);
					}
					else
					{
						// Finding the root also parents the app under it, so this getter can
						// change the hierarchy as a side effect.
						Instance.CachedTransform.parent = Instance.m_UIRoot.transform;
					}
				}
				
				// Return
				return Instance.m_UIRoot;
			}
		}
		
		// Panel pointer
		private UIPanel m_Panel;
		public static UIPanel Panel
		{
			get
			{
				if (!Instance.m_Panel)
				{
					Instance.m_Panel = Instance.CachedGameObject.GetComponent<UIPanel>();
				}
				return Instance.m_Panel;
			}
		}

		// Screens pointer
		private UIWidget m_ScreenWidget;
		public static UIWidget ScreenWidget
		{
			get
			{
				if (!Instance.m_ScreenWidget)
				{
					// Reading ScreenWidget may create the Screens object; the widget itself is not
					// added if missing.
					Instance.m_ScreenWidget = Screens.gameObject.GetComponent<UIWidget>();
				}
				return Instance.m_ScreenWidget;
			}
		}

		// Screens GameObject pointer
		private GameObject m_ScreensGameObject;
		public static GameObject Screens
		{
			get
			{
				// Create a screens object if we don't have it..
				if (!Instance.m_ScreensGameObject)
				{
					// Check for existance
					Transform screenTransform = Instance.gameObject.transform.FindChild("Screens");
					if (screenTransform)
					{
						Instance.m_ScreensGameObject = screenTransform.gameObject;
					}
					else
					{
						Instance.m_ScreensGameObject = Instance.gameObject.AddChild("Screens");
						// AddChild can give a name ending in "(Clone)", which is removed so later
						// FindChild("Screens") calls find it.
						Instance.m_ScreensGameObject.name = Instance.m_ScreensGameObject.name.Replace("(Clone)", "");
					}
				}
				return Instance.m_ScreensGameObject;
			}
		}

		// NavigationController pointer
		private ACEUINavigationController m_NavigationController;
		public static ACEUINavigationController NavigationController
		{
			get
			{
				// Create a new one if we don't have it..
				if (!Instance.m_NavigationController)
				{
					// Check for existance
					Transform controllerTransform = Screens.transform.FindChild("Transitions");
					if (controllerTransform)
					{
						Instance.m_NavigationController = controllerTransform.gameObject.GetComponent<ACEUINavigationController>();
					}
					else
					{
						// The controller is made from the prefab and named "Transitions" so the
						// FindChild lookup above finds it next time.
						Instance.m_NavigationController = Screens.InstantiateChild<ACEUINavigationController>(NavControllerPrefab, true);
						Instance.m_NavigationController.name = "Transitions";
					}
				}
				return Instance.m_NavigationController;
			}
		}
		#endregion
	#endregion

	#region ...App settings & properties...
	[ACEIgnore] [SerializeField] private UILabel m_FPSLabel;
	public bool m_CreateNewScreen = false;
	public bool m_CreateNewTransition = false;
	#endregion

	// Awake
	private bool m_CountNotPressedTime = false;
	private float m_NotPressedCounter = -2.0f;
	private float m_FPSDelta = 0;
	private int m_FrameCounter = 0;
	protected override void OnAwake()
	{
		// Base
		base.OnAwake();

		// Go to minimum frame rate
		Application.targetFrameRate = m_MinFramerate;
		
		// Force user to stay at a high frame rate for a time
		OnPress(true); OnPress(false);

		// Fast-schmast, reset old GUI Cameras and UIRoots....
		Instance.m_UICamera = null;
		// Old cached UI references are cleared so the getters find the camera and root again for
		// this instance.
		Instance.m_UIRoot = null;

		// Make sure any UICamera uses the ACEApp-class for game events
		UICamera.genericEventHandler = CachedGameObject;

		// Recalculate screens
		RecalculateScreen();
	}

	// Start
	private void Start()
	{
		RecalculateScreen();
		// The handler is added in Start and is never removed here.
		UICamera.onScreenResize += RecalculateScreen;
	}
	
	// Update, Count timeout pause
	private void Update()
	{
		if (m_CountNotPressedTime)
		{
			m_NotPressedCounter += Time.deltaTime;
			// After more than 2 seconds with no press, the high-rate request is dropped and the
			// timer stops until the next release.
			if (m_NotPressedCounter > 2.0f)
			{
				// m_NotPressedCounter starts at -2, but the first OnPress sets it to 0, so the
				// first wait is also about 2 seconds.
				DecreaseFramerate(this);
				m_NotPressedCounter = 0;
				m_CountNotPressedTime = false;
			}
		}
	}
	
	// Set label
	private void LateUpdate()
	{
		if (Application.isPlaying && m_FPSLabel != null)
		{
			// Counting runs on two frames and the third frame shows the result, so the label
			// updates about every three frames and that frame's time is not counted.
			if (m_FrameCounter > 1)
			{
				// Average fps over the counted frames: two frames summing 0.033 s give 1/(0.033/2)
				// = 60.
				m_FPSLabel.text = ((int)(1 / (m_FPSDelta / m_FrameCounter))).ToString();
				m_FrameCounter = 0;
				m_FPSDelta = 0;
			}
			else
			{
				m_FPSDelta += Time.deltaTime;
				m_FrameCounter++;
			}
		}
	}

	
	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// While the idle timer is running the caller is still tracked, so it is only re-added
			// when it had already dropped to the low rate.
			if (!m_CountNotPressedTime)
			{
				IncreaseFramerate(this);
			}
			
			m_NotPressedCounter = 0;
			m_CountNotPressedTime = false;
		}
		else if (!isPressed)
		{
			m_CountNotPressedTime = true;
		}
		
		// Invoke global event
		if (onPress != null)
			onPress(isPressed);
	}
	
	private void OnDrag(Vector2 dragDelta)
	{
		if (onDrag != null)
			onDrag(dragDelta);
	}
}
