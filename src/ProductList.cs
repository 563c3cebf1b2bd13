/// <summary>
/// Subscription levels in rising order. The names are the last part of the product ids; 0 is no subscription.
/// </summary>
public enum ProductList
{
    free = 0,
    standard = 1,
    premium = 2
}
