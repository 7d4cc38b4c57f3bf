namespace Shop
{
    /// <summary>
    /// カード商品リスト
    /// </summary>
    public class ShopListCardset : ShopListBase
    {
    }
}
