namespace QuasaLia.WAModel.Common
{
    /// <summary>
    /// 枚举:MoneyType
    /// </summary>
    public enum MoneyType
    {
        Balance,
        Locked
    }
}
