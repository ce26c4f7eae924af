/// <summary>
/// Gem shop window, opened over the other shops when they ask for gems; MenuController closes it.
/// </summary>
public class GemShopController : ShopController
{
}
