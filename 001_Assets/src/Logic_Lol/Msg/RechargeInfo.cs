/// <summary>
/// Wraps the ResCode enum of numeric result codes, with SUCCESS at zero.
/// </summary>
class RechargeDef
{
    public enum ResCode
    {
        SUCCESS = 0,
        NOT_ENOUGH_MONEY = 1,
        ONCE_ONLY = 2,
        ACCOUNT_ERROR = 3
    };
}
