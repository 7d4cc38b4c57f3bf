namespace Shop
{
    /// <summary>
    /// ストーリーのカテゴリー
    /// </summary>
    public class ShopCategoryControllerStory : ShopCategoryControllerBase
    {
    }
}
