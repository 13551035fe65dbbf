/*
 * Declares two values, HomePage and Discover, numbered 0 and 1.
 */
namespace QuasaLia.WAModel.Common
{
    /// <summary>
    /// 枚举:RecommendCategory
    /// </summary>
    public enum RecommendCategory
    {
        HomePage,
        Discover
    }
}
