namespace Shop
{
    /// <summary>
    /// サブストーリー商品リスト
    /// </summary>
    public class ShopListStory : ShopListBase
    {

    }
}
