/*
 * Color swatch cell: adds a sprite tinted with the item's background color to BuyableItem's lock,
 * price and sale display, and accepts only BuyableColor items.
 */
using System;
using UnityEngine;

public class ColorTableItem : BuyableItem
{
    [SerializeField]
    private UISprite m_ColorSprite;

    public UnityEngine.Color Color
    {
        get { return m_ColorSprite.color; }
        set { m_ColorSprite.color = value; }
    }

    protected override void SetupCell(object item)
    {
        base.SetupCell(item);
        var buyableColor = (BuyableColor)item;
        Color = buyableColor.BGColor;
    }

    protected override bool IsValidItemType(Type itemType)
    {
        return itemType.Equals(typeof(BuyableColor));
    }
}
