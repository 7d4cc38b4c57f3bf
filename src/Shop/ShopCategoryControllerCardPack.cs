namespace Shop
{
    /// <summary>
    /// カードパックのカテゴリー
    /// </summary>
    public class ShopCategoryControllerCardPack : ShopCategoryControllerBase
    {
    }
}
