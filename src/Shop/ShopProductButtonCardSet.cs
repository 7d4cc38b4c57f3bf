namespace Shop
{
    /// <summary>
    /// カードセットの商品ボタン
    /// </summary>
    public class ShopProductButtonCardSet : ShopProductButtonBase
    {
    }
}
