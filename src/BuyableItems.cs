/*
 * Bundles the shop catalogue into one object: lists of coin packs, modes and colors, plus one
 * write-question item and one special-offer item. The constructor stores each argument reference
 * as given, so the lists are the caller's own instances.
 */
using System.Collections.Generic;

public class BuyableItems
{
    public BuyableItems (
        List<BuyableCoinPack> buyableCoinPack, 
        List<BuyableMode> buyableMode, 
        List<BuyableColor> buyableColor, 
        BuyableWriteQuestion buyableWriteQuestion,
        BuyableSpecialOffer buyableSpecialOffer
    ) {
		BuyableCoinPacks = buyableCoinPack;
		BuyableModes = buyableMode;
		BuyableColors = buyableColor;
        BuyableWriteQuestion = buyableWriteQuestion;
		BuyableSpecialOffer = buyableSpecialOffer;
    }

	public List<BuyableCoinPack> BuyableCoinPacks { get; set; }
	public BuyableSpecialOffer BuyableSpecialOffer { get; set; }
    public List<BuyableMode> BuyableModes { get; set; }
    public List<BuyableColor> BuyableColors { get; set; }
	public BuyableWriteQuestion BuyableWriteQuestion { get; set; }
}
