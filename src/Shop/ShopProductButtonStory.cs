namespace Shop
{
    /// <summary>
    /// ストーリーの商品ボタン
    /// </summary>
    public class ShopProductButtonStory : ShopProductButtonBase
    {

    }
}
