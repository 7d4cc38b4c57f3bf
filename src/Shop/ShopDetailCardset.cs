namespace Shop
{
    /// <summary>
    /// カードセットの商品詳細
    /// </summary>
    public class ShopDetailCardset : ShopDetailBase
    {
    }
}
