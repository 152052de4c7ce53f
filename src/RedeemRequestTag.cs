/// <summary>
/// String keys for the fields of a redeem request that carry bank account and mobile payout
/// details.
/// </summary>
public class RedeemRequestTag
{
    public const string AccountHolderNames= "AccountHolderNames";
    public const string AccountNumber = "AccountNumber";
    public const string IFSC = "IFSC";
    public const string PaytmMobile = "PaytmMobile";
}
