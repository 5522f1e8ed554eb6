/*
 * Base component that caches its GameObject and Transform on first use and routes Unity's Awake to
 * an overridable OnAwake.
 */
using UnityEngine;

/// <summary>Base component of the ACE framework: cached object/transform and a virtual OnAwake.</summary>
public class ACEMonoBehaviour : MonoBehaviour
{
	private GameObject m_CachedGameObject;
	private Transform m_CachedTransform;

	public GameObject CachedGameObject { get { if (m_CachedGameObject == null) m_CachedGameObject = gameObject; return m_CachedGameObject; } }
	public Transform CachedTransform { get { if (m_CachedTransform == null) m_CachedTransform = transform; return m_CachedTransform; } }
	public string ClassName { get { return GetType().Name; } }

	/// <summary>
	/// A subclass overriding Awake must call base.Awake, or OnAwake never runs; ACEMonoSingleton
	/// sets its instance before doing so.
	/// </summary>
	protected virtual void Awake() { OnAwake(); }

	protected virtual void OnAwake() { }

	public void DisableGO() { CachedGameObject.SetActive(false); }
}
