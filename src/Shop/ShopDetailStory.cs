namespace Shop
{
    /// <summary>
    /// ストーリーの商品詳細
    /// </summary>
    public class ShopDetailStory : ShopDetailBase
    {

    }
}
