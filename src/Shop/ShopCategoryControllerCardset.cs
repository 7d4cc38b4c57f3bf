namespace Shop
{
    /// <summary>
    /// カードセットのカテゴリー
    /// </summary>
    public class ShopCategoryControllerCardset : ShopCategoryControllerBase
    {
    }
}
