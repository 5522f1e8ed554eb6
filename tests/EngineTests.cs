using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class EngineTests : SceneTest
{
	public static List<string> Log = new List<string>();

	class Probe : MonoBehaviour
	{
		void Awake() { Log.Add("Awake"); }
		void OnEnable() { Log.Add("OnEnable"); }
		void Start() { Log.Add("Start"); }
		void Update() { Log.Add("Update"); }
		void LateUpdate() { Log.Add("LateUpdate"); }
		void OnDisable() { Log.Add("OnDisable"); }
		void OnDestroy() { Log.Add("OnDestroy"); }
	}
	class BaseReceiver : MonoBehaviour { void Ping() { Log.Add("base"); } }
	class Receiver : BaseReceiver { void Ping() { Log.Add("derived"); } void Take(int n) { Log.Add("took " + n); } }
	class Waiter : MonoBehaviour
	{
		public IEnumerator Run()
		{
			yield return null;
			Log.Add("after null at " + Time.frameCount);
			yield return Inner();
			yield return new WaitForSeconds(1f);
			Log.Add("after wait at " + Time.time.ToString("0.0"));
		}
		IEnumerator Inner() { Log.Add("inner"); yield break; }
	}
	class Holder : MonoBehaviour
	{
		[SerializeField] GameObject m_Child;
		public Holder Self;
		public GameObject Outside;
		public List<Transform> Children = new List<Transform>();
		int m_Runtime;
		public GameObject Child { get { return m_Child; } set { m_Child = value; } }
		public int Runtime { get { return m_Runtime; } set { m_Runtime = value; } }
	}

	public EngineTests() { Log.Clear(); }

	[Fact]
	public void LifecycleRunsAwakeEnableStartUpdateInUnityOrder()
	{
		GameObject go = new GameObject("probe");
		go.AddComponent<Probe>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, Log);
		EngineHost.Frame(0.1f);
		EngineHost.Frame(0.1f);
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "Update", "LateUpdate" }, Log);
		Log.Clear();
		go.SetActive(false);
		EngineHost.Frame(0.1f);
		go.SetActive(true);
		Assert.Equal(new[] { "OnDisable", "OnEnable" }, Log);

		Log.Clear();
		GameObject parent = new GameObject("parent");
		parent.SetActive(false);
		new GameObject("child").transform.SetParent(parent.transform, false);
		parent.transform.GetChild(0).gameObject.AddComponent<Probe>();
		Assert.Empty(Log);
		parent.SetActive(true);
		Assert.Equal(new[] { "Awake", "OnEnable" }, Log);
	}

	[Fact]
	public void DestroyedObjectEqualsNullAfterTheFrame()
	{
		GameObject go = new GameObject("doomed");
		Probe p = go.AddComponent<Probe>();
		Object.Destroy(go);
		Assert.True(go != null);
		EngineHost.Frame(0.1f);
		Assert.True(go == null);
		Assert.True(p == null);
		Assert.False(p);
		Assert.Null(Object.FindObjectOfType<Probe>());
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" }, Log);
	}

	[Fact]
	public void SendMessageReachesPrivateMostDerivedMethodsAndReportsMissingReceivers()
	{
		GameObject go = new GameObject("receiver");
		go.AddComponent<Receiver>();
		go.SendMessage("Ping");
		go.SendMessage("Take", 3);
		go.SendMessage("Nobody", SendMessageOptions.DontRequireReceiver);
		Assert.Empty(m_Output);
		go.SendMessage("Nobody");
		Assert.Equal(new[] { "derived", "took 3" }, Log);
		Assert.Equal(new[] { "[Error] SendMessage Nobody has no receiver!" }, m_Output);
	}

	[Fact]
	public void CoroutinesResumeOnFramesAndGameTime()
	{
		Waiter w = new GameObject("waiter").AddComponent<Waiter>();
		w.StartCoroutine(w.Run());
		Assert.Empty(Log);
		EngineHost.Frame(0.5f);
		Assert.Equal(new[] { "after null at 1", "inner" }, Log);
		EngineHost.Frame(0.5f);
		Assert.Equal(2, Log.Count);
		EngineHost.Frame(0.5f);
		Assert.Equal("after wait at 1.5", Log[2]);

		Log.Clear();
		w.StartCoroutine(w.Run());
		w.gameObject.SetActive(false);
		w.gameObject.SetActive(true);
		EngineHost.Frame(0.5f);
		Assert.Empty(Log);
	}

	[Fact]
	public void InstantiatePointsReferencesInsideTheCopyAtTheCopies()
	{
		GameObject outside = new GameObject("outside");
		GameObject template = new GameObject("cell");
		GameObject child = new GameObject("label");
		child.transform.SetParent(template.transform, false);
		Holder h = template.AddComponent<Holder>();
		h.Child = child;
		h.Self = h;
		h.Outside = outside;
		h.Children.Add(child.transform);
		h.Runtime = 7;
		template.SetActive(false);

		Holder copy = Object.Instantiate(h);
		Assert.Equal("cell(Clone)", copy.name);
		Assert.False(copy.gameObject.activeSelf);
		GameObject copiedChild = copy.transform.GetChild(0).gameObject;
		Assert.NotSame(child, copiedChild);
		Assert.Same(copiedChild, copy.Child);
		Assert.Same(copy, copy.Self);
		Assert.Same(outside, copy.Outside);
		Assert.Same(copiedChild.transform, Assert.Single(copy.Children));
		Assert.NotSame(h.Children, copy.Children);
		Assert.Equal(0, copy.Runtime);
		Assert.Same(child, h.Child);
	}
}
