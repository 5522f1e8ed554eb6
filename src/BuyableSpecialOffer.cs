/// <summary>
/// Base for offers that present themselves with Show and grant their goods with Consume.
/// </summary>
public abstract class BuyableSpecialOffer : Buyable
{
    public abstract void Consume();
    public abstract void Show();
}
