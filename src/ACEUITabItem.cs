using System;
using UnityEngine;
using ACE.Extensions.Unity;

/// <summary>
/// Representes a tab-item that shows its text and/or sprite.
/// </summary>
[ExecuteInEditMode]
public class ACEUITabItem : ACEMonoBehaviour
{
    #region Actions

    /// <summary>
    /// Raised from OnClick with this item as the argument; null means clicks are ignored.
    /// </summary>
    public Action<ACEUITabItem> onClicked;

    #endregion
    #region Fields

    [HideInInspector, SerializeField]
    private UISprite m_SpriteUnselected;
    [HideInInspector, SerializeField]
    private UISprite m_SpriteSelected;
    [HideInInspector, SerializeField]
    private UILabel m_TabLabel;

    [SerializeField]
    private int m_TabIndex;

    private BoxCollider m_BoxCollider;

    #endregion
    #region Properties

    /// <summary>
    /// Gets and sets the tab-index this item has.
    /// </summary>
    public int TabIndex 
    {
        get { return m_TabIndex; }
        set { m_TabIndex = value; }
    }

    /// <summary>
    /// Gets a value indicating if this item is selected.
    /// </summary>
    public bool IsSelected { get; private set; }

    /// <summary>
    /// Gets the cached box-collider for this item.
    /// </summary>
    public BoxCollider CachedBoxCollider
    {
        get
        {
            // The collider is looked up once and then cached; a widget collider is added only when
            // the object has none.
            if (m_BoxCollider == null)
            {
                m_BoxCollider = CachedGameObject.GetComponent<BoxCollider>();

                if (m_BoxCollider == null)
                {
                    m_BoxCollider = NGUITools.AddWidgetCollider(CachedGameObject);
                }
            }

            return m_BoxCollider;
        }
    }

    #endregion
    #region Methods

    /// <summary>
    /// Creates a new sprite with the given name.
    /// </summary>
    /// <param name="name">Name of the sprite.</param>
    /// <returns>The new sprite-instance.</returns>
    private UISprite CreateSprite(string name)
    {
        UISprite sprite = CachedGameObject.AddChild<UISprite>(name);
        // Sliced so the sprite can be stretched to the tab size without distorting its border.
        sprite.type = UISprite.Type.Sliced;

        return sprite;
    }

    /// <summary>
    /// Setups this tab-item with the given parameter.
    /// </summary>
    /// <param name="atlas">Atlas to use with for the sprites and font.</param>
    /// <param name="selectedSprite">Name of the sprite when item is selected.</param>
    /// <param name="unselectedSprite">Name of the sprite when item is not selected.</param>
    /// <param name="font">The font to use for the label.</param>
    public void Setup(UIAtlas atlas, string selectedSprite, string unselectedSprite, UIFont font, int depth)
    {
        // An empty or null sprite name clears the atlas, so that state shows no sprite instead of
        // a missing-sprite lookup.
        m_SpriteSelected.atlas = string.IsNullOrEmpty(selectedSprite) ? null : atlas;
        m_SpriteSelected.spriteName = selectedSprite;
        m_SpriteSelected.depth = depth;

        m_SpriteUnselected.atlas = string.IsNullOrEmpty(unselectedSprite) ? null : atlas;
        m_SpriteUnselected.spriteName = unselectedSprite;
        m_SpriteUnselected.depth = depth;

        // The label is drawn one depth above both sprites so the text stays on top of either
        // background.
        m_TabLabel.bitmapFont = font;
        m_TabLabel.depth = depth + 1;
    }

    /// <summary>
    /// Called when this monobehaviour is awaked.
    /// </summary>
    protected override void OnAwake()
    {
        // if not playing we can make some extra setup due to that we do not use Awake(), OnEnable() etc.

        if (Application.isPlaying)
        {
            // Everything below builds missing children and is skipped at play time, so it only
            // runs in the editor.
            return;
        }

        // layer
        CachedGameObject.layer = ACEApp.Root.gameObject.layer;

        // if we don't have any sprites, create them
        if (!m_SpriteUnselected)
        {
            m_SpriteUnselected = CreateSprite("Sprite - Unselected");
        }

        if (!m_SpriteSelected)
        {
            m_SpriteSelected = CreateSprite("Sprite - Selected");
        }

        // if we don't have a label, create it
        if (!m_TabLabel)
        {
            m_TabLabel = CachedGameObject.AddWidget<UILabel>();
            // The label scale is 20% of the collider width, e.g. a 200-wide collider gives a 40 x
            // 40 label scale.
            float extent = CachedBoxCollider.size.x * 0.20f;
            m_TabLabel.cachedTransform.localScale = new Vector3(extent, extent, 1);
        }

        // don't show selected-sprite unless we're playing
        m_SpriteSelected.enabled = false;

        // make sure we have a drag-status and we have not added one already
        if (ACE.Extensions.Unity.ACEExtensionsUnity.IsInHierarchy(ACEApp.Root.gameObject, CachedGameObject) && GetComponent<UIDragScrollView>() == false)
        {
            // The check on an existing UIDragScrollView prevents a second one being added every
            // time the editor awakes the item.
            CachedGameObject.AddComponent<UIDragScrollView>();
        }
    }

    /// <summary>
    /// Called when the current tab-item is selected.
    /// </summary>
    public void OnSelected()
    {
        // The selected and unselected sprites are toggled as a pair, so exactly one is enabled
        // whenever both exist.
        IsSelected = true;

        if (m_SpriteUnselected)
        {
            m_SpriteUnselected.enabled = false;
        }

        if (m_SpriteSelected)
        {
            m_SpriteSelected.enabled = true;
        }
    }

    /// <summary>
    /// Called when the current tab-item is deselected.
    /// </summary>
    public void OnDeselected()
    {
        IsSelected = false;

        if (m_SpriteUnselected)
        {
            m_SpriteUnselected.enabled = true;
        }

        if (m_SpriteSelected)
        {
            m_SpriteSelected.enabled = false;
        }
    }

    /// <summary>
    /// Called when this tab-item is clicked.
    /// </summary>
    private void OnClick()
    {
        // OnClick is not called from the shown code; NGUI sends it by message when the collider is
        // clicked.
        if (onClicked != null)
        {
            onClicked(this);
        }
    }

    #endregion
}
