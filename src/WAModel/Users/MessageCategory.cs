namespace QuasaLia.WAModel.Users
{
    /// <summary>
    /// 枚举:MessageCategory
    /// </summary>
    public enum MessageCategory
    {
        FrontToFront
    }
}
